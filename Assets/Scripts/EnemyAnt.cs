/*
 * Drives one pooled enemy ant. It walks forward, finds a target with a short raycast, hits it on a
 * set attack frame, and takes damage from ants, mercenaries, trainers or sourceless hits. Init
 * reactivates and resets the object and loads its sprite lists. Each FixedUpdate then advances the
 * sprite frame, runs one step of the state machine, and ticks the damage-flash and stun timers.
 * The SetDamage overloads lower HP through SetHp and spawn damage numbers. They roll mutant
 * effects, and on death set the DIE state, which the next FixedUpdate turns into SetDie and
 * deactivation. m_isStun is shared by CheckAttack, Animation and FixedUpdate, and blocks attacking
 * and moving while it is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 몬스터 개미 Class
/// </summary>
public class EnemyAnt : MonoBehaviour
{
    #region SelfClass
    /// <summary>
    /// 몬스터(개미) 상태 class
    /// </summary>
    public enum eState
    {
        /// <summary>
        /// FixedUpdate handles one of these states per physics step. MOVE becomes ATTACK when
        /// CheckAttack finds something in reach. ATTACK becomes STAND after a landed hit reaches
        /// its last frame. STAND becomes ATTACK again after m_fAttackSpeed, and DIE is set once HP
        /// reaches zero.
        /// </summary>
        E_STAND,
        E_MOVE,
        E_ATTACK,
        E_DIE
    }

    /// <summary>
    /// Init casts its mutant code straight to this enum, so code 0 is E_NONE. Mutant table rows are
    /// looked up at code minus one.
    /// </summary>
    public enum eMutant
    {
        E_NONE,                      //평범
        E_STUN,                      //기절 - 성공시 공격받은개미 n초 멈춤, 주기적으로 붙는 애니메이션은 붙는 상태와 동일하게 처리
        E_BLOW,                      //일격 - 공격력 n퍼센트 추가 데미지(개미공격력의 n퍼센트만큼 추가됨)
        E_BOMB,                      //자폭 - 개미 사망시 공격한 대상에게 공격력 + 공격력의 n퍼센트 데미지
        E_BLOOD,                     //흡혈 - 몬스터가 가격 한 공격력의 n 퍼센트만큼 몬스터 체력 회복
        E_ABSORB,                    //흡수 - 피격당했을시 받은 데미지의 n퍼센트만큼 체력 회복
        E_RAGE,                      //분노 - 피격당했을시 현재 공격력의 n퍼센트만큼 공격력상승, 성장효과
        E_REFLECT,                   //반사 - 피격당했을시 받은 데미지의 n퍼센트만큼 반사
    }

    /// <summary>
    /// CheckAttack sets this from the hit collider's tag, and Init resets it to E_NONE. The attack
    /// step uses it to pick which component's SetDamage to call. If a hit collider matches none of
    /// the tags, the previous value stays.
    /// </summary>
    public enum eTarget
    {
        E_NONE,
        E_ANT,
        E_TRAINER,
        E_MERCENARY
    }
    #endregion/* SelfClass */

    /* TransForm 캐쉬 */
    private Transform transform;

    /* 몬스터 Ant Sprite Renderer */
    private SpriteRenderer m_spriteRenderer;
    /* 해당 프레임에 그려질 Ant의 스프라이트 */
    private List<Sprite> m_currSprite;
    /* 해당 프레임의 애니메이션이 실행될 간격(속도) */
    private ObscuredFloat m_fCurrAnimSpeed;

    /* Ray */
    private Ray2D m_ray;
    /* RayHit */
    private RaycastHit2D m_rayHit;
    /* 공격할 타겟 Object */
    private GameObject m_target;

    /* 효과 Effect */
    private LoopEffect m_stunEffect;
    /* 몬스터 Hp Progress*/
    public Image m_hpBarImage;

    /* 효과 지속시간 */
    private float m_fStunContinueTime;

    /* 인덱스 캐쉬 */
    private ObscuredInt m_nCurrAnimIndex = 0;
    /// <summary>
    /// -1 means not loaded yet. Init reads the real value from the ant info table only while it is
    /// negative, so each instance parses it once. FixedUpdate applies damage only when the shown
    /// attack frame equals this index.
    /// </summary>
    private ObscuredInt m_nAttackIndex = -1;

    /* 몬스터 State */
    [HeaderAttribute("Ant Info")]
    public eState m_eState;
    public eMutant m_eMutant;
    /// <summary>
    /// Holds the kind of the most recent target found by CheckAttack.
    /// </summary>
    public eTarget m_eTarget;
    /* 몬스터 변이 확률 */
    public ObscuredInt m_fActiveProb;
    /* 몬스터 변이 능력치% */
    public ObscuredFloat m_fAbilityProb;
    /// <summary>
    /// The row in the ant info table and the key passed to AntSpriteManager. It must be set before
    /// Init runs.
    /// </summary>
    public int m_nAntCodeNum;

    /* 몬스터 공격속도 */
    public ObscuredFloat m_fAttackSpeed;
    /* 몬스터 체력 / 공격력 */
    public ObscuredDouble m_fMaxHp;
    public ObscuredDouble m_fHP;
    public ObscuredDouble m_fAtkPoint;
    public ObscuredFloat m_fCriDmg;
    public ObscuredFloat m_fCriProb;
    /// <summary>
    /// Stun time built up since the current stun began. It is compared with m_fStunContinueTime and
    /// reset to 0 when the stun ends.
    /// </summary>
    private float m_fStunTime;
    private ObscuredFloat m_fStandTime = 0;

    /* 몬스터 애니메이션 속도 */
    private ObscuredFloat m_fStandAnimSpeed = 0.1f;
    private ObscuredFloat m_fMoveAnimSpeed = 0.1f;
    private ObscuredFloat m_fAttackAnimSpeed = 0.1f;
    /* 몬스터 이동속도 */
    private ObscuredFloat m_fMoveSpeed = 0.8f;
    /* 공격시 Dust Effect Scale */
    private Vector2 m_dustScale = new Vector2(1.2f, 1.2f);

    private ObscuredFloat m_fAnimTime = 0; //애니메이션 시간
    private ObscuredFloat m_fDamageTime = 0; //공격 받았을때 색상 변화 시간


    /* 데미지 받을시 HpProgressBar On/Off */
    private ObscuredBool m_isHpProgress = false;
    [HideInInspector]
    public ObscuredBool m_isDie = true;
    private ObscuredBool m_isDamage = false;
    private ObscuredBool m_isRage = false;
    private ObscuredBool m_isAttack = false;
    /// <summary>
    /// Makes Init look up the Transform only once per instance, storing it in the private field
    /// that hides Component.transform.
    /// </summary>
    private ObscuredBool m_isTransfromCahche = false;
    /// <summary>
    /// While set, CheckAttack returns false, MOVE does nothing, and Animation forces the stand
    /// frames.
    /// </summary>
    private ObscuredBool m_isStun = false;
    /* 스폰된 몬스터 모든 동작 stop */
    public ObscuredBool m_isAllStop = false;

    private ObscuredBool m_isSetSprite = false;

    /// <summary>
    /// The ray origin used by CheckAttack and drawn by OnDrawGizmos.
    /// </summary>
    public Transform m_rayTr;
    /// <summary>
    /// Where the dust effect spawns when a hit lands.
    /// </summary>
    public Transform m_hitTr;
    /// <summary>
    /// Where damage numbers and the stun effect spawn.
    /// </summary>
    public Transform m_damageTr;

    /// <summary>
    /// The HP bar canvas, switched on or off by EnableHpBar and DisableHpBar.
    /// </summary>
    public GameObject m_canvasObj;

    /* 각 상태의 애니메이션 캐쉬(각 상태별로 스프라이트 시트가 다름) */
    /* Sprite Sheet 인덱스 */
    private ObscuredInt m_nStandNum = 0;
    private ObscuredInt m_nMoveNum = 0;
    private ObscuredInt m_nAtkNum = 0;
    /// <summary>
    /// The mutant code whose sprites are currently loaded. Init compares against it to skip
    /// reloading the same mutant sprites on reuse.
    /// </summary>
    private ObscuredInt m_nMutantCodeNum = 0;
    /* Sprite들 */
    private List<Sprite> m_animStand;
    private List<Sprite> m_animMove;
    private List<Sprite> m_animAttack;


    /// <summary>
    /// Animation runs before the state switch, so the attack check sees the frame index that was
    /// just drawn. The flash and stun timers run after the state step.
    /// </summary>
    private void FixedUpdate()
    {
        // The bar fill is the HP ratio, for example 30 / 120 gives 0.25. It only updates while the
        // HP bar option is on.
        if (m_isHpProgress)
            m_hpBarImage.fillAmount = (float)(m_fHP / m_fMaxHp);
        Animation();
        switch (m_eState)
        {
            case eState.E_MOVE:
                // A stunned ant in MOVE neither checks for targets nor moves. It just plays the
                // stand frames that Animation forces.
                if (m_isStun)
                    break;
                //행동 변화

                //공격 판단
                if (CheckAttack())
                {
                    // The frame index and timer are reset so the attack animation starts from the
                    // beginning. The damage frame is then reached after a full, predictable number
                    // of steps.
                    m_fAnimTime = 0;
                    m_nCurrAnimIndex = 0;
                    m_currSprite = m_animAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                else
                {
                    // Animation swaps in the stand list during a stun, so this puts the move
                    // frames back once walking resumes.
                    if (m_currSprite != m_animMove)
                        m_currSprite = m_animMove;
                    /* 실제 움직이는 부분 */
                    transform.Translate(transform.right * -m_fMoveSpeed * Time.fixedDeltaTime);
                }
                // The step moves by the negative transform.right vector, scaled by move speed and
                // the fixed step.
                break;
            case eState.E_ATTACK:
                // This restores the attack frames after a stun has ended, because Animation had
                // switched to stand frames.
                if (!m_isStun && m_currSprite != m_animAttack)
                    m_currSprite = m_animAttack;
                //공격 종료 판단
                if (m_isAttack)
                {
                    //타겟 공격 종료
                    if (m_nCurrAnimIndex == m_animAttack.Count - 1)
                    {
                        // After a hit has landed, the ant waits for the last attack frame before
                        // going to STAND. With six attack frames, that means waiting for index 5.
                        m_isAttack = false;
                        m_fAnimTime = 0;
                        m_nCurrAnimIndex = 0;
                        m_currSprite = m_animStand;
                        m_fCurrAnimSpeed = m_fStandAnimSpeed;
                        m_eState = eState.E_STAND;
                    }
                }
                else
                {
                    //타겟이 범위내 있을때 계속 공격
                    if (CheckAttack())
                    {
                        //공격 타이밍마다 데미지 계산
                        if (m_nCurrAnimIndex == m_nAttackIndex && !m_isAttack)
                        {
                            // Base damage is the current attack point, which rage growth may have
                            // raised. The mutant cases below may raise it further.
                            double fDmg = m_fAtkPoint;
                            int randomNum = UnityEngine.Random.Range(0, 101);
                            // The roll is made on every landed hit. Only the stun, blow and blood
                            // cases read it, and the default case hits normally.
                            bool isActive = m_fActiveProb > 0 && randomNum <= m_fActiveProb;
                            // If no known tag was ever matched, m_eTarget stays E_NONE and no
                            // SetDamage is called. The sound, dust and m_isAttack lines below
                            // still run.
                            if (m_eTarget == eTarget.E_ANT)
                            {
                                switch (m_eMutant)
                                {
                                    // On a successful roll, the stun hit passes m_fAbilityProb as
                                    // the last argument to Ant.SetDamage. Otherwise it is a normal
                                    // hit.
                                    case eMutant.E_STUN:
                                        if (isActive)
                                            m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_STUN, "기절", false, true, (float)m_fAbilityProb);
                                        else
                                            m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                    case eMutant.E_BLOW:
                                        if (isActive)
                                        {
                                            // Worked example: attack 200 with ability 50 gives 200
                                            // + 200 / 100 * 50 = 300.
                                            fDmg = fDmg + fDmg / 100 * m_fAbilityProb;
                                            m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_BLOW, "일격", false, false, 0f);
                                        }
                                        else
                                            m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                    case eMutant.E_BLOOD:
                                        if (isActive)
                                        {
                                            // Blood only triggers below max HP. At full HP the hit
                                            // is normal and no heal number appears.
                                            if (m_fHP < m_fMaxHp)
                                            {
                                                // The heal is a share of the dealt damage. For
                                                // example, 200 damage with ability 10 heals 20,
                                                // which SetHp caps at max HP.
                                                double fBloodDmg = fDmg / 100 * m_fAbilityProb;
                                                SetHp(fBloodDmg);
                                                m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                                // The heal amount is truncated to a whole number
                                                // only for the popup. The HP itself keeps the
                                                // fraction.
                                                GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fBloodDmg), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                            }
                                            else
                                                m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        }
                                        else
                                            m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                    default:
                                        m_target.GetComponent<Ant>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                }
                            }
                            else if (m_eTarget == eTarget.E_TRAINER)
                            {
                                // The trainer branch has no stun case, so a stun mutant attacking
                                // a trainer falls through to the normal hit.
                                switch (m_eMutant)
                                {
                                    case eMutant.E_BLOW:
                                        if (isActive)
                                        {
                                            fDmg = fDmg + fDmg / 100 * m_fAbilityProb;
                                            m_target.GetComponent<TrainerAI>().SetDamage(fDmg, Damage.eType.E_BLOW, "일격");
                                        }
                                        else
                                            m_target.GetComponent<TrainerAI>().SetDamage(fDmg, Damage.eType.E_ANT_NORAMAL, string.Empty);
                                        break;
                                    case eMutant.E_BLOOD:
                                        if (isActive)
                                        {
                                            if (m_fHP < m_fMaxHp)
                                            {
                                                double fBloodDmg = fDmg / 100 * m_fAbilityProb;
                                                SetHp(fBloodDmg);
                                                m_target.GetComponent<TrainerAI>().SetDamage(fDmg, Damage.eType.E_ANT_NORAMAL, string.Empty);
                                                GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fBloodDmg), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                            }
                                            else
                                                m_target.GetComponent<TrainerAI>().SetDamage(fDmg, Damage.eType.E_ANT_NORAMAL, string.Empty);
                                        }
                                        else
                                            m_target.GetComponent<TrainerAI>().SetDamage(fDmg, Damage.eType.E_ANT_NORAMAL, string.Empty);
                                        break;
                                    default:
                                        m_target.GetComponent<TrainerAI>().SetDamage(fDmg, Damage.eType.E_ANT_NORAMAL, string.Empty);
                                        break;
                                }
                            }
                            else if (m_eTarget == eTarget.E_MERCENARY)
                            {
                                // The mercenary branch mirrors the ant branch, with the same stun,
                                // blow and blood rules.
                                switch (m_eMutant)
                                {
                                    case eMutant.E_STUN:
                                        if (isActive)
                                            m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_STUN, "기절", false, true, (float)m_fAbilityProb);
                                        else
                                            m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                    case eMutant.E_BLOW:
                                        if (isActive)
                                        {
                                            fDmg = fDmg + fDmg / 100 * m_fAbilityProb;
                                            m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_BLOW, "일격", false, false, 0f);
                                        }
                                        else
                                            m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                    case eMutant.E_BLOOD:
                                        if (isActive)
                                        {
                                            if (m_fHP < m_fMaxHp)
                                            {
                                                double fBloodDmg = fDmg / 100 * m_fAbilityProb;
                                                SetHp(fBloodDmg);
                                                m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                                GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fBloodDmg), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                            }
                                            else
                                                m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        }
                                        else
                                            m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                    default:
                                        m_target.GetComponent<Mercenary>().SetDamage(fDmg, this, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, 0f);
                                        break;
                                }
                            }

                            // m_isAttack is set below because an attack frame lasts several
                            // physics steps. At 0.1 s per frame and a 0.02 s step, about five
                            // steps pass, and without the flag the hit would repeat on each of
                            // them.
                            GameManager.Instance.PlaySoundForAntAtk();
                            EffectManager.Instance.SpawnDust(m_hitTr.position, m_dustScale);
                            m_isAttack = true;
                        }
                    }
                    else //타겟이 범위를 벗어났을때
                    {
                        // The target left reach before a hit landed, so the ant goes back to
                        // walking from the first move frame.
                        m_fAnimTime = 0;
                        m_nCurrAnimIndex = 0;
                        m_currSprite = m_animMove;
                        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                        m_eState = eState.E_MOVE;
                    }
                }
                break;
            case eState.E_STAND:
                // Inside FixedUpdate, Unity returns the fixed step for Time.deltaTime. With 0.75 s
                // and a 0.02 s step, attacks resume after about 38 steps.
                m_fStandTime = m_fStandTime + Time.deltaTime;
                if (m_fStandTime >= m_fAttackSpeed) //공격속도만큼 Delay주고 공격
                {
                    m_fAnimTime = 0;
                    m_fStandTime = 0;
                    m_nCurrAnimIndex = 0;
                    m_currSprite = m_animAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                break;
            case eState.E_DIE:
                // SetDamage only sets DIE. Deactivation happens here on the next physics step, and
                // FixedUpdate then stops until Init reactivates the object.
                SetDie();
                break;
        }

        if (m_isDamage)
        {
            // The hit color lasts 0.1 s of fixed time and then goes back to white. The next hit's
            // flash can only start after that reset.
            m_fDamageTime = m_fDamageTime + Time.fixedDeltaTime;
            if (m_fDamageTime >= 0.1f)
            {
                m_fDamageTime = 0;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }

        if (m_isStun)
        {
            // When the stun time runs out, the frame index restarts, the looping stun effect is
            // ended and released, and movement and attacking resume on the next step.
            m_fStunTime = m_fStunTime + Time.fixedDeltaTime;
            if (m_fStunTime >= m_fStunContinueTime)
            {
                m_fStunTime = 0;
                m_nCurrAnimIndex = 0;
                if (m_stunEffect)
                {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }
                m_isStun = false;
            }
        }
    }

    /// <summary>
    /// Resets a pooled instance for a new spawn. HP comes from _fHP, attack from _fMaxAtk, and the
    /// mutant from _nMutantCodeNum. It must run before the ant can be hit, because m_isDie stays
    /// true until then.
    /// </summary>
    public void Init(Vector2 _spawnPos, int _nSortNum, double _fHP, double _fMinAtk, double _fMaxAtk, int _nMutantCodeNum)
    {
        // Activation comes first, because SetDie deactivates the object when it dies.
        gameObject.SetActive(true);
        if (!m_isTransfromCahche)
        {
            transform = GetComponent<Transform>();
            m_isTransfromCahche = true;
        }

        m_isDie = false;
        m_isDamage = false;
        m_isAttack = false;
        m_isStun = false;
        m_fDamageTime = 0;
        m_fStunTime = 0;

        transform.position = _spawnPos;

        // The HP bar setting is read on each spawn. It is on only when the stored string is
        // exactly "On", and a missing key counts as "Off".
        if (PlayerPrefs.GetString("Enable_HpBar", "Off") == "On")
            EnableHpBar();
        else
            DisableHpBar();

        m_eTarget = eTarget.E_NONE;
        m_eState = eState.E_MOVE;
        // int.Parse throws if the table value is not an integer, which would stop Init before HP
        // and sprites are set.
        if (m_nAttackIndex < 0)
            m_nAttackIndex = int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][m_nAntCodeNum]["AtkIndex"]["S"].ToString());

        m_fMaxHp = _fHP;
        m_fHP = m_fMaxHp;
        m_fAtkPoint = _fMaxAtk;
        // Every spawn gets the same stand delay, whatever stats are passed in.
        m_fAttackSpeed = 0.75f;
        m_eMutant = (eMutant)_nMutantCodeNum;
        if (m_eMutant != eMutant.E_NONE)
        {
            /* 몬스터 변이 발동 확률 고정 */
            m_fActiveProb = 15;
            // The row is code minus one because code 0 means no mutant. InvariantCulture makes a
            // value like "12.5" parse the same way in any locale. After this, the trigger chance
            // is fixed at 15, and a bomb mutant doubles it to 30.
            m_fAbilityProb = float.Parse(GameManager.Instance.m_jd_Mutant["rows"][_nMutantCodeNum - 1]["Max_Prob"]["S"].ToString(), CultureInfo.InvariantCulture);
        }

        /* 자폭하는 변이인 경우 발동 확률 올림 */
        if (m_eMutant == eMutant.E_BOMB)
            m_fActiveProb *= 2;

        // Mutant sprites are fetched only when the mutant code changes, so respawning as the same
        // mutant reuses the loaded lists. A normal ant reloads the base sprites and clears the
        // code to 0 every time.
        if (m_eMutant != eMutant.E_NONE && m_nMutantCodeNum != _nMutantCodeNum)
        {
            m_nMutantCodeNum = _nMutantCodeNum;
            SetMutantSprite();
        }
        else if (m_eMutant == eMutant.E_NONE)
        {
            m_nMutantCodeNum = 0;
            SetSprite();
        }

        // The renderer is looked up once and kept across reuses.
        if (m_spriteRenderer == null)
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_spriteRenderer.color = Color.white;
        // The caller's sort number sets the draw order among overlapping ants.
        m_spriteRenderer.sortingOrder = _nSortNum;
        m_fAnimTime = 0;
        m_nCurrAnimIndex = 0;
        m_currSprite = m_animMove;
        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
        // The first move frame is shown at once rather than waiting for the first frame tick. This
        // needs a non-empty move list.
        m_spriteRenderer.sprite = m_currSprite[0];
    }

    #region SetSprite
    /// <summary>
    /// Variant 0 asks AntSpriteManager for the base sprites of this ant type, one list per state.
    /// </summary>
    private void SetSprite()
    {
        m_isSetSprite = true;
        m_animStand = AntSpriteManager.Instance.GetStandSpriteList(m_nAntCodeNum, 0);
        m_animMove = AntSpriteManager.Instance.GetMoveSpriteList(m_nAntCodeNum, 0);
        m_animAttack = AntSpriteManager.Instance.GetAttackSpriteList(m_nAntCodeNum, 0);
    }

    /// <summary>
    /// The same three lookups as SetSprite, using the current mutant code as the variant.
    /// </summary>
    private void SetMutantSprite()
    {
        m_isSetSprite = false;
        m_animStand = AntSpriteManager.Instance.GetStandSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
        m_animMove = AntSpriteManager.Instance.GetMoveSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
        m_animAttack = AntSpriteManager.Instance.GetAttackSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
    }
    #endregion /* SetSprite */

    #region Animation
    /// <summary>
    /// 몬스터 개미 움직임 관련 Animation
    /// </summary>
    private void Animation()
    {
        // The timer builds up in fixed time until it reaches the current frame duration. Then one
        // frame is advanced and the timer restarts from 0, so any extra time is dropped.
        m_fAnimTime = m_fAnimTime + Time.fixedDeltaTime;
        if (m_fAnimTime >= m_fCurrAnimSpeed)
        {
            m_fAnimTime = 0;

            // While stunned, the stand frames are shown whatever the state is. MOVE and ATTACK
            // restore their own lists after the stun.
            if (m_isStun)
                m_currSprite = m_animStand;

            // The index goes up before the sprite is drawn, so after a reset to 0 the next frame
            // drawn is index 1.
            m_nCurrAnimIndex++;

            // This wraps past the end of the list. With four frames, index 4 goes back to 0.
            if (m_currSprite.Count <= m_nCurrAnimIndex)
                m_nCurrAnimIndex = 0;
            m_spriteRenderer.sprite = m_currSprite[m_nCurrAnimIndex];
        }
    }
    #endregion /* Animation */

    #region BattleAction
    /// <summary>
    /// 개미 사망 처리.
    /// </summary>
    public void SetDie()
    {
        // Called from FixedUpdate once SetDamage has set DIE. The stun effect is ended here so it
        // does not stay on screen after the ant is deactivated.
        m_isDie = true;
        m_eState = eState.E_DIE;
        if (m_stunEffect != null)
        {
            m_stunEffect.EndLoop();
            m_stunEffect = null;
        }
        gameObject.SetActive(false);
    }
    #endregion /* BattleAction */

    /// <summary>
    /// 몬스터의 HpProgress 구현 활성화
    /// </summary>
    public void EnableHpBar()
    {
        // The flag gates the per-step fill update in FixedUpdate, so hidden bars cost nothing.
        m_isHpProgress = true;
        m_canvasObj.SetActive(true);
    }
    /// <summary>
    /// 몬스터의 HpProgress 구현 비활성화
    /// </summary>
    public void DisableHpBar()
    {
        // Hiding the canvas and clearing the flag together keep the bar from updating while it is
        // invisible.
        m_isHpProgress = false;
        m_canvasObj.SetActive(false);
    }

    /* 실제 RayCast를 발사하는걸 그림 */
    private void OnDrawGizmos()
    {
        // Debug.DrawRay only shows the 0.1-unit check ray in the editor view. It has no effect on
        // play.
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * 0.1f, Color.green);
    }



    /// <summary>
    /// A target counts only when the 0.1-unit ray on the ANT or TRAINER layers hits within 0.05 of
    /// the origin. The tag then picks the target kind. A stunned ant never finds a target.
    /// </summary>
    private bool CheckAttack()
    {
        if (m_isStun)
            return false;

        //플레이어 체크
        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        // Shift binds tighter than OR, so this builds a mask that has both layer bits set.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 0.1f, 1 << LayerMask.NameToLayer("ANT") | 1 << LayerMask.NameToLayer("TRAINER"));
        if (m_rayHit.collider != null && Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.05f)
        {
            if (m_rayHit.collider.CompareTag("Ant"))
                m_eTarget = eTarget.E_ANT;
            else if (m_rayHit.collider.CompareTag("Trainer"))
                m_eTarget = eTarget.E_TRAINER;
            else if (m_rayHit.collider.CompareTag("Mercenary"))
                m_eTarget = eTarget.E_MERCENARY;

            // The collider's object becomes the target even when no tag matched. In that case
            // m_eTarget keeps its earlier value.
            m_target = m_rayHit.collider.gameObject;
            return true;
        }

        return false;
    }

    #region SetDamage
    /// <summary>
    /// 개미 공격력에 의한 데미지 처리.
    /// </summary>
    /// <param name="_fDmg">받을 데미지</param>
    public void SetDamage(double _fDmg, Ant _ant, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        /* 몬스터가 죽으면 체력 감소 없음 */
        if (m_isDie)
        {
            return;
        }

        // Damage is applied before the death check. SetHp stops HP at 0, so an overkill hit still
        // ends at exactly zero.
        SetHp(-_fDmg);

        // The popup uses the mutant label when there is one. Otherwise it uses the critical style
        // if critical, and the plain style if not.
        if (_sMutant != string.Empty)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        }
        else if (_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, true, _isPlus);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, string.Empty, false, false, false);
        }

        // Each mutant roll below draws a fresh integer from 0 to 100 against m_fActiveProb.
        var randomNum = 0;
        //죽었을때 사망시 변이/확률 적용
        if (m_fHP <= 0)
        {
            // On a lethal hit the ant is marked dead, which blocks later hits. Only the bomb and
            // reflect mutants roll here. Loot and counters are updated once, and the return skips
            // the hit-time effects and the flash.
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;
            switch (m_eMutant)
            {
                case eMutant.E_BOMB:
                    // Bomb damage is attack plus the ability percentage, answered back at the
                    // attacking ant. For example, attack 200 with ability 50 gives 300. If the
                    // rage skill is running at 20, that becomes 360.
                    randomNum = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                    {
                        float random = UnityEngine.Random.Range(0f, 100.0f);
                        double fBombDmg = m_fAtkPoint + (m_fAtkPoint / 100 * m_fAbilityProb);
                        if (SkillManager.Instance.m_isRageRunning)
                            fBombDmg += fBombDmg / 100 * SkillManager.Instance.m_fRageAbility;
                        _ant.SetDamage(fBombDmg, this, Damage.eType.E_BOMB, "자폭", false, false, 0f);
                    }
                    break;
                case eMutant.E_REFLECT:
                    randomNum = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                    {
                        float random = UnityEngine.Random.Range(0f, 100.0f);
                        // Reflect uses the incoming damage, not this ant's attack. For example,
                        // 1000 damage with ability 10 sends back 100, before any rage skill bonus.
                        double fReflectDmg = _fDmg / 100 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning)
                            fReflectDmg += fReflectDmg / 100 * SkillManager.Instance.m_fRageAbility;
                        _ant.SetDamage(fReflectDmg, this, Damage.eType.E_REFLECT, "반사", false, false, 0f);
                    }
                    break;
            }
            // Soul and gold drops spawn where the ant died. Then the stage's remaining-enemy count
            // and the kill total are updated.
            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            GameManager.Instance.SetSpawnGold(transform.position);
            GameManager.Instance.m_nStageEnemy--;
            BattleManager.Instance.m_nAccumulateKillEnemyAnt++;
            return;
        }

        // These effects roll only on hits that the ant survives.
        switch (m_eMutant)
        {
            case eMutant.E_ABSORB:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    // Absorb heals a share of the hit just taken. For example, 500 damage with
                    // ability 20 heals 100, capped at max HP.
                    EnemyAnt enemyCharacter = this;
                    double fIncreasedHp = _fDmg / 100 * enemyCharacter.m_fAbilityProb;
                    SetHp(fIncreasedHp);
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fIncreasedHp), Damage.eType.E_CURE, "흡수", false, true, true);
                }
                break;
            case eMutant.E_RAGE:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    // Rage growth compounds and lasts until the next Init. With ability 10, attack
                    // goes 200, then 220, then 242.
                    double fIncreaseAtk = m_fAtkPoint / 100 * m_fAbilityProb;
                    m_fAtkPoint = m_fAtkPoint + fIncreaseAtk;
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fIncreaseAtk), Damage.eType.E_RAGE, "분노", false, true, true);
                }
                break;
            // Reflect can also trigger on a hit the ant survives, and it sends damage back to the
            // attacking ant.
            case eMutant.E_REFLECT:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    float random = UnityEngine.Random.Range(0f, 100.0f);
                    double fReflectDmg = _fDmg / 100 * m_fAbilityProb;
                    if (SkillManager.Instance.m_isRageRunning)
                        fReflectDmg += fReflectDmg / 100 * SkillManager.Instance.m_fRageAbility;
                    _ant.SetDamage(fReflectDmg, this, Damage.eType.E_REFLECT, "반사", false, false, 0f);
                }
                break;
        }

        //데미지 변경 효과
        if (!m_isDamage)
        {
            // The flash color is set only when no flash is running. FixedUpdate resets it to white
            // after 0.1 s.
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }

        /* 스턴 관련 */
        if (_isStun && !m_isStun)
        {
            // A new stun is ignored while one is active, so it neither extends nor restarts the
            // running stun. The effect spawns at the ant's sorting layer and order so it draws
            // with the ant.
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fStunContinueTime = _fStunTime;
            /* 아이들 상태로 보여지도록 */
            m_nCurrAnimIndex = 0;
        }
    }

    /// <summary>
    /// 용병에 의한 데미지 처리
    /// </summary>
    /// <param name="_fDmg">받을 데미지</param>
    public void SetDamage(double _fDmg, Mercenary _mercenary, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        /* 몬스터가 죽으면 체력 감소 없음 */
        if (m_isDie)
        {
            return;
        }

        // This follows the same steps as the ant overload, but bomb and reflect damage go back to
        // the attacking mercenary.
        SetHp(-_fDmg);

        if (_sMutant != string.Empty)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        }
        else if (_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, true, _isPlus);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, string.Empty, false, false, false);
        }
        var randomNum = 0;
        //죽었을때 사망시 변이/확률 적용
        if (m_fHP <= 0)
        {
            // A lethal mercenary hit runs the same death rolls, loot and counters as the ant
            // overload.
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;
            switch (m_eMutant)
            {
                case eMutant.E_BOMB:
                    randomNum = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                    {
                        float random = UnityEngine.Random.Range(0f, 100.0f);
                        double fBombDmg = m_fAtkPoint + (m_fAtkPoint / 100 * m_fAbilityProb);
                        if (SkillManager.Instance.m_isRageRunning)
                            fBombDmg += fBombDmg / 100 * SkillManager.Instance.m_fRageAbility;
                        // Bomb damage is worked out as in the ant overload and sent to the
                        // mercenary.
                        _mercenary.SetDamage(fBombDmg, this, Damage.eType.E_BOMB, "자폭", false, false, 0f);
                    }
                    break;
                case eMutant.E_REFLECT:
                    randomNum = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                    {
                        float random = UnityEngine.Random.Range(0f, 100.0f);
                        double fReflectDmg = _fDmg / 100 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning)
                            fReflectDmg += fReflectDmg / 100 * SkillManager.Instance.m_fRageAbility;
                        // The reflected share of the lethal hit goes back to the mercenary.
                        _mercenary.SetDamage(fReflectDmg, this, Damage.eType.E_REFLECT, "반사", false, false, 0f);
                    }
                    break;
            }
            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            GameManager.Instance.SetSpawnGold(transform.position);
            GameManager.Instance.m_nStageEnemy--;
            BattleManager.Instance.m_nAccumulateKillEnemyAnt++;
            return;
        }

        // Hit-time absorb, rage and reflect work as in the ant overload, with reflect sent to the
        // mercenary.
        switch (m_eMutant)
        {
            case eMutant.E_ABSORB:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    EnemyAnt enemyCharacter = this;
                    double fIncreasedHp = _fDmg / 100 * enemyCharacter.m_fAbilityProb;
                    SetHp(fIncreasedHp);
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fIncreasedHp), Damage.eType.E_CURE, "흡수", false, true, true);
                }
                break;
            case eMutant.E_RAGE:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    double fIncreaseAtk = m_fAtkPoint / 100 * m_fAbilityProb;
                    m_fAtkPoint = m_fAtkPoint + fIncreaseAtk;
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fIncreaseAtk), Damage.eType.E_RAGE, "분노", false, true, true);
                }
                break;
            case eMutant.E_REFLECT:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    float random = UnityEngine.Random.Range(0f, 100.0f);
                    double fReflectDmg = _fDmg / 100 * m_fAbilityProb;
                    if (SkillManager.Instance.m_isRageRunning)
                        fReflectDmg += fReflectDmg / 100 * SkillManager.Instance.m_fRageAbility;
                    // The reflected share of a hit the ant survives goes back to the mercenary.
                    _mercenary.SetDamage(fReflectDmg, this, Damage.eType.E_REFLECT, "반사", false, false, 0f);
                }
                break;
        }

        //데미지 변경 효과
        if (!m_isDamage)
        {
            // This starts the same 0.1 s flash as the other overloads.
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }

        /* 스턴 관련 */
        if (_isStun && !m_isStun)
        {
            // The stun handling matches the other overloads, ignoring a new stun while one is
            // active.
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fStunContinueTime = _fStunTime;
            /* 아이들 상태로 보여지도록 */
            m_nCurrAnimIndex = 0;
        }
    }

    /// <summary>
    /// 몬스터 트레이너에 의한 데미지 처리.
    /// </summary>
    /// <param name="_fDmg">받을 데미지</param>
    public void SetDamage(double _fDmg, TrainerAI _trainerAI, Damage.eType _eType, bool _isCri = false)
    {
        /* 몬스터가 죽으면 체력 감소 없음 */
        if (m_isDie)
        {
            return;
        }

        // The trainer overload takes no mutant label and no stun, so its popups are only critical
        // or plain and it can never stun.
        SetHp(-_fDmg);

        // A critical hit uses the critical popup style, and other hits use the given type with no
        // label.
        if (_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, string.Empty, _isCri, true, false);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, string.Empty, false, false, false);
        }
        var randomNum = 0;
        //죽었을때 사망시 변이/확률 적용
        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_fHP = 0;
            // Death handling matches the other overloads. Bomb and reflect are answered through
            // the trainer's three-argument SetDamage.
            m_eState = eState.E_DIE;
            switch (m_eMutant)
            {
                case eMutant.E_BOMB:
                    randomNum = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                    {
                        float random = UnityEngine.Random.Range(0f, 100.0f);
                        double fBombDmg = m_fAtkPoint + (m_fAtkPoint / 100 * m_fAbilityProb);
                        if (SkillManager.Instance.m_isRageRunning)
                            fBombDmg += fBombDmg / 100 * SkillManager.Instance.m_fRageAbility;
                        // Bomb damage is attack plus the ability percentage, plus the rage skill
                        // bonus when it is running.
                        _trainerAI.SetDamage(fBombDmg, Damage.eType.E_BOMB, "자폭");
                    }
                    break;
                case eMutant.E_REFLECT:
                    randomNum = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                    {
                        float random = UnityEngine.Random.Range(0f, 100.0f);
                        double fReflectDmg = _fDmg / 100 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning)
                            fReflectDmg += fReflectDmg / 100 * SkillManager.Instance.m_fRageAbility;
                        _trainerAI.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사");
                    }
                    break;
            }
            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            GameManager.Instance.SetSpawnGold(transform.position);
            GameManager.Instance.m_nStageEnemy--;
            BattleManager.Instance.m_nAccumulateKillEnemyAnt++;
            return;
        }

        // The trainer overload applies the same absorb, rage and reflect rolls to hits the ant
        // survives.
        switch (m_eMutant)
        {
            case eMutant.E_ABSORB:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    EnemyAnt enemyCharacter = this;
                    double fIncreasedHp = _fDmg / 100 * enemyCharacter.m_fAbilityProb;
                    SetHp(fIncreasedHp);
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fIncreasedHp), Damage.eType.E_CURE, "흡수", false, true, true);
                }
                break;
            case eMutant.E_RAGE:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    double fIncreaseAtk = m_fAtkPoint / 100 * m_fAbilityProb;
                    m_fAtkPoint = m_fAtkPoint + fIncreaseAtk;
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fIncreaseAtk), Damage.eType.E_RAGE, "분노", false, true, true);
                }
                break;
            case eMutant.E_REFLECT:
                randomNum = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && randomNum <= m_fActiveProb)
                {
                    float random = UnityEngine.Random.Range(0f, 100.0f);
                    double fReflectDmg = _fDmg / 100 * m_fAbilityProb;
                    if (SkillManager.Instance.m_isRageRunning)
                        fReflectDmg += fReflectDmg / 100 * SkillManager.Instance.m_fRageAbility;
                    // The reflected share of a hit the ant survives goes back to the trainer.
                    _trainerAI.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사");
                }
                break;
        }

        //데미지 변경 효과
        if (!m_isDamage)
        {
            // The flash starts here, but this overload has no stun step after it.
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }
    }

    /// <summary>
    /// 몬스터 개미에 의한 데미지 처리.
    /// </summary>
    /// <param name="_fDmg">받을 데미지</param>
    public void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        /* 몬스터가 죽으면 체력 감소 없음 */
        if (m_isDie)
        {
            return;
        }

        // With no attacker, lethal hits only drop loot and update counters. Bomb, reflect, absorb
        // and rage are never rolled on this path.
        SetHp(-_fDmg);

        if (_sMutant != string.Empty)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        }
        else if (_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, true, _isPlus);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, string.Empty, false, false, false);
        }

        //죽었을때 사망 처리
        if (m_fHP <= 0)
        {
            // The dead mark and the DIE state come before the drops, so a second call in the same
            // step returns early and is not counted twice.
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            GameManager.Instance.SetSpawnGold(transform.position);
            GameManager.Instance.m_nStageEnemy--;
            BattleManager.Instance.m_nAccumulateKillEnemyAnt++;
            return;
        }

        //데미지 변경 효과
        if (!m_isDamage)
        {
            // Hits without an attacker still flash the ant for 0.1 s.
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }

        /* 스턴 관련 */
        if (_isStun && !m_isStun)
        {
            // A stun from this overload behaves like the others, and only starts when no stun is
            // running.
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fStunContinueTime = _fStunTime;
            /* 아이들 상태로 보여지도록 */
            m_nCurrAnimIndex = 0;
        }
    }
    #endregion /* SetDamge */

    /// <summary>
    /// 몬스터 개미의 HP정보 SET
    /// </summary>
    private void SetHp(double _fHp)
    {
        // Adds a signed change and keeps HP within 0 to max. For example, 90 plus 20 with max 100
        // gives 100, and 30 minus 50 gives 0.
        m_fHP = m_fHP + _fHp;
        if (m_fHP > m_fMaxHp)
            m_fHP = m_fMaxHp;
        else if (m_fHP < 0)
            m_fHP = 0;
    }

}
