/*
 * Drives one pooled ant fighter. Init rebuilds its stats, sprite lists and position each time the
 * object is brought back, and FixedUpdate then runs a walk, attack, rest and die cycle alongside
 * frame animation, the HP bar, the hit tint and the stun timer. CheckAttack casts a short ray
 * ahead; on a hit the ant stops, plays its attack frames, and on the configured attack frame
 * damages the hit object through the component that matches its tag, adding rage, critical and
 * mutant bonuses. Attackers call the SetDamage overloads, which lower HP, run mutant reactions
 * back at the attacker, and on death spawn a soul or resurrection soul, while the die state
 * deactivates the object on the next step. Init must run before the first FixedUpdate, because the
 * cached transform, stats and sprite lists are only set there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Most fields use the Obscured wrapper types but are read, compared and combined like the plain
/// numbers and bools they hold. The enum values below matter by number because eMutant is cast from
/// an int mutant code in Init.
/// </summary>
public class Ant : MonoBehaviour {

    /// <summary>
    /// Selects the branch of the switch in FixedUpdate. E_DIE is set by a killing SetDamage and
    /// acted on one step later, when FixedUpdate calls SetDie.
    /// </summary>
    public enum eState {
        E_STAND,
        E_MOVE,
        E_ATTACK,
        E_DIE
    }
    /// <summary>
    /// Init casts the mutant code from AntSpriteManager straight to this enum, so E_NONE has to
    /// stay 0 and the order has to match those codes. STUN, BLOW and BLOOD act when this ant lands
    /// a hit; ABSORB, RAGE and REFLECT act when it is hit and survives; BOMB and REFLECT act when a
    /// hit kills it.
    /// </summary>
    public enum eMutant {
        E_NONE,
        E_STUN,
        E_BLOW,
        E_BOMB,
        E_BLOOD,
        E_ABSORB,
        E_RAGE,
        E_REFLECT
    }
    /// <summary>
    /// CheckAttack picks this from the hit collider's tag, and the hit code in FixedUpdate uses it
    /// to choose which component receives the damage. Init resets it to E_NONE.
    /// </summary>
    public enum eTarget {
        E_NONE,
        E_ENEMY,
        E_BOSS,
        E_ENEMY_ANT,
        E_ANT_QUEEN,
        E_CHILD_TARANTULA
    }
    
    
    /// <summary>
    /// Hides Component.transform with a reference cached once in Init. It stays null until the
    /// first Init, so FixedUpdate, SetDie and the rage coroutines all depend on Init having run.
    /// </summary>
    private new Transform transform;
    [SerializeField]
    private SpriteRenderer m_spriteRenderer;
    [SerializeField]
    private ObscuredInt m_nCurrAnimIndex = 0;
    [SerializeField]
    private List<Sprite> m_currSprite;
    /// <summary>
    /// Attack frame on which damage lands. A value of -1 means it has not been loaded yet; Init
    /// reads it once from the ant info table for m_nAntCodeNum and keeps it for every later reuse
    /// of this object.
    /// </summary>
    private ObscuredInt m_nAttackIndex = -1;     // 공격 인덱스
    /// <summary>
    /// Seconds per frame for the current list, copied from one of the three speeds below on each
    /// state change.
    /// </summary>
    private ObscuredFloat m_fCurrAnimSpeed;
    
    /// <summary>
    /// At 0.1 s per frame and a 0.02 s fixed step, Animation advances one frame every five
    /// FixedUpdate calls.
    /// </summary>
    private ObscuredFloat m_fStandAnimSpeed = 0.1f; // 대기 애니메이션 속도
    private ObscuredFloat m_fMoveAnimSpeed = 0.1f;  // 이동 애니메이션 속도
    private ObscuredFloat m_fAttackAnimSpeed = 0.1f;    // 공격 애니메이션 속도
    
    /// <summary>
    /// Reused by CheckAttack on every call; m_rayHit still holds the last result after it returns.
    /// </summary>
    private Ray2D m_ray;
    private RaycastHit2D m_rayHit;

    /// <summary>
    /// Units moved per second in E_MOVE. At a 0.02 s fixed step that is 0.016 units per
    /// FixedUpdate.
    /// </summary>
    private ObscuredFloat m_fMoveSpeed = 0.8f;  // 이동 속도
    /// <summary>
    /// Scale captured at the first Init. SetDie and both rage coroutines return the ant to it, and
    /// rage grows the ant toward 1.5 times it.
    /// </summary>
    private Vector2 m_originScale;
    /// <summary>
    /// Scale passed to the dust effect spawned at m_hitTr on each landed hit.
    /// </summary>
    private Vector2 m_dustScale = new Vector2(1.2f, 1.2f);

    // Normal
    public List<Sprite> m_animStand;
    /// <summary>
    /// Filled by SetSprite or SetMutantSprite from AntSpriteManager. Init indexes the move list at
    /// 0 and Animation indexes the current list, so each list must hold at least one sprite.
    /// </summary>
    public List<Sprite> m_animMove;
    public List<Sprite> m_animAttack;


    /// <summary>
    /// Time since the last frame change, compared against m_fCurrAnimSpeed.
    /// </summary>
    private ObscuredFloat m_fAnimTime = 0;
    /// <summary>
    /// Time spent in E_STAND since the last swing ended, compared against m_fAttackSpeed.
    /// </summary>
    private ObscuredFloat m_fStandTime = 0;
    /// <summary>
    /// Time the hit tint has been shown. FixedUpdate clears the tint once this reaches 0.1 s.
    /// </summary>
    private ObscuredFloat m_fDamageTime = 0;

    /// <summary>
    /// When true, FixedUpdate refreshes the HP bar fill on every step. Only EnableHpBar and
    /// DisableHpBar change it.
    /// </summary>
    private ObscuredBool m_isHpProgress = false;
    /// <summary>
    /// True while the hit tint is on. SetDamage only applies the tint when this is false, so
    /// further hits within 0.1 s do not restart the timer.
    /// </summary>
    private ObscuredBool m_isDamage = false;

    /// <summary>
    /// Object last hit by CheckAttack's ray. The damage code looks up its component according to
    /// m_eTarget.
    /// </summary>
    private GameObject m_target;
    /// <summary>
    /// Set once SetSprite has loaded the normal lists, so later Inits of a non-mutant ant reuse
    /// those lists instead of loading them again.
    /// </summary>
    private ObscuredBool m_isSetSprite = false;
    /// <summary>
    /// Image whose fillAmount shows HP. It is written every step while the bar is enabled.
    /// </summary>
    public Image m_hpBarImage;

    /// <summary>
    /// Start point and direction of the attack ray used by CheckAttack and drawn by OnDrawGizmos.
    /// </summary>
    public Transform m_rayTr;
    /// <summary>
    /// Point where the dust effect appears on a landed hit.
    /// </summary>
    public Transform m_hitTr;
    /// <summary>
    /// Point where damage numbers, heal numbers and the stun effect appear.
    /// </summary>
    public Transform m_damageTr;
    /// <summary>
    /// Canvas that EnableHpBar and DisableHpBar switch on and off.
    /// </summary>
    public GameObject m_canvasObj;

    [HideInInspector]
    public ObscuredBool m_isDie = true;
    public ObscuredBool m_isAllStop = false;

    [Header("Ant Info")]
    //서버
    public eState m_eState;     // 상태
    public eMutant m_eMutant;   // 돌연변이 상태
    public eTarget m_eTarget;   // 타겟 상태
    private ObscuredInt m_nStandNum = 0; // 대기 번호
    private ObscuredInt m_nMoveNum = 0;  // 이동 번호
    private ObscuredInt m_nAtkNum = 0;   // 공격 번호
    private ObscuredInt m_nMutantCodeNum = 0;   // 돌연변이 번호
    /// <summary>
    /// Mutant trigger chance in percent, compared with an integer roll from 0 to 100 inclusive.
    /// Init doubles it for E_BOMB.
    /// </summary>
    public ObscuredInt m_fActiveProb;   // 돌연변이 발동확률
    /// <summary>
    /// Mutant strength in percent. Depending on the mutant it is a share of attack or of damage
    /// taken, or it is passed on with a stun hit.
    /// </summary>
    public ObscuredFloat m_fAbilityProb;  // 돌연변이 능력치 확률
    /// <summary>
    /// Row index of this ant in the info table, and the key for every AntSpriteManager and
    /// DictionaryManager lookup in Init. Codes 15 and above also get the trainer AI's HP and attack
    /// added.
    /// </summary>
    public int m_nAntCodeNum = 0; // 개미 코드
    
    private ObscuredBool m_isRage = false; // 분노상태인지?
    private ObscuredBool m_isAttack = false;    // 공격상태인지?
    /// <summary>
    /// Result of the latest critical roll, passed with the following SetDamage call so the hit can
    /// be marked as critical.
    /// </summary>
    private ObscuredBool m_isCri = false;   // 크리티컬 유효
    /// <summary>
    /// Guards the one-time transform cache in Init.
    /// </summary>
    private ObscuredBool m_isTransfromCahche = false;   // 트랜스폼 캐싱 유무
    
    /// <summary>
    /// Seconds the ant rests in E_STAND between swings.
    /// </summary>
    public ObscuredFloat m_fAttackSpeed; // 공격 속도
    /// <summary>
    /// SetHp keeps m_fHP between 0 and this value.
    /// </summary>
    public ObscuredDouble m_fMaxHp; // 최대체력
    public ObscuredDouble m_fHP;    // 체력
    /// <summary>
    /// Attack power. An E_RAGE trigger raises it in place, so the gains stack until the next Init
    /// recomputes it.
    /// </summary>
    public ObscuredDouble m_fAtkPoint;  // 공격력
    /// <summary>
    /// Percent added on a critical hit: with 50, a hit of 200 becomes 300.
    /// </summary>
    public ObscuredFloat m_fCriDmg;   // 치명타 데미지
    /// <summary>
    /// Critical chance in percent, compared with a float roll from 0 to 100.
    /// </summary>
    public ObscuredFloat m_fCriProb;  // 치명타 확률

    /// <summary>
    /// Stun effect spawned by the EnemyAnt SetDamage overload. It is ended by FixedUpdate when the
    /// stun runs out, or by SetDie.
    /// </summary>
    private LoopEffect m_stunEffect;    // 기절 이펙트
    /// <summary>
    /// Stun length in seconds, taken from the stunning hit. m_fStunTime counts up to it in
    /// FixedUpdate.
    /// </summary>
    private float m_fStunContinueTime;  // 기절 지속 시간
    private float m_fStunTime;  // 기절 시간
    private ObscuredBool m_isStun = false;  // 기절 유무 체크

    /// <summary>
    /// Each physics step updates the HP bar, advances the animation, runs the current state, then
    /// ticks the hit tint and the stun timer. Because Animation runs first, a list switched here
    /// first appears on screen when Animation next advances a frame.
    /// </summary>
    void FixedUpdate() {
        // Hp Bar
        if (m_isHpProgress) {
            // Fill fraction: 30 of 120 HP gives 0.25.
            double fHPPercent = m_fHP / m_fMaxHp;
            m_hpBarImage.fillAmount = (float)fHPPercent;
        }

        Animation();

        switch (m_eState) {
            #region MOVE
            case eState.E_MOVE:
                // A stunned ant neither moves nor looks for a target.
                if (m_isStun) {
                    break;
                }
                // A target is in reach, so switch to the attack list from frame 0 at the attack
                // frame speed.
                if (CheckAttack()) {
                    m_fAnimTime = .0f;
                    m_nCurrAnimIndex = 0;
                    m_currSprite = m_animAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                else {
                    // No target ahead, so step forward by m_fMoveSpeed times the fixed step.
                    transform.Translate(transform.right * m_fMoveSpeed * Time.fixedDeltaTime);
                }
                break;
            #endregion

            #region ATTACK
            case eState.E_ATTACK:
                // Puts the attack frames back if Animation swapped in the stand list during a
                // stun.
                if (!m_isStun && m_currSprite != m_animAttack) {
                    m_currSprite = m_animAttack;
                }
                // The hit has already landed in this swing. Wait for the last attack frame, then
                // rest in E_STAND until the attack interval has passed.
                if (m_isAttack) {
                    if (m_nCurrAnimIndex == m_animAttack.Count - 1) {
                        m_isAttack = false;
                        m_fAnimTime = .0f;
                        m_nCurrAnimIndex = 0;
                        // Back to the stand list; STAND will count m_fAttackSpeed before starting
                        // the next swing.
                        m_currSprite = m_animStand;
                        m_fCurrAnimSpeed = m_fStandAnimSpeed;
                        m_eState = eState.E_STAND;
                    }
                }
                else {
                    // Checks every step that the target is still in reach. If it is gone before
                    // the hit frame, the swing is dropped and the ant walks again.
                    if (CheckAttack()) {
                        // Damage is applied only on the configured attack frame and only once per
                        // swing, because m_isAttack is set at the end of this block.
                        if (m_nCurrAnimIndex == m_nAttackIndex && !m_isAttack) {
                            // 데미지 처리
                            float fAttackProb = UnityEngine.Random.Range(0f, 100f);
                            double fAttackPoint = m_fAtkPoint;
                            // Rage and critical bonuses are both percentages of the running total,
                            // so they compound: attack 100 with rage 20 gives 120, and a 50
                            // critical then gives 180.
                            if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                                fAttackPoint += (fAttackPoint / 100.0) * SkillManager.Instance.m_fRageAbility;
                            }
                            // 크리티컬 유효 판단
                            m_isCri = false;
                            // A critical chance of 0 never crits, even on a roll of exactly 0.
                            if (m_fCriProb > 0 && fAttackProb <= m_fCriProb) {
                                fAttackPoint += (fAttackPoint / 100.0) * m_fCriDmg;
                                m_isCri = true;
                            }

                            // 돌연변이 능력 데미지 처리
                            int nProb = UnityEngine.Random.Range(0, 101);
                            // Every target kind repeats the same mutant handling. The branches
                            // differ only in which component receives the damage and whether this
                            // ant is passed along as the attacker.
                            if (m_eTarget == eTarget.E_ENEMY) {    // 몬스터 공격
                                switch (m_eMutant) {
                                    // The stun mutant sends the hit as a stun hit with
                                    // m_fAbilityProb passed on; it adds no extra damage.
                                    case eMutant.E_STUN:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                        }
                                        else {
                                            m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOW:
                                        // The blow mutant adds m_fAbilityProb percent after the
                                        // critical bonus, so 150 with 30 becomes 195.
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            fAttackPoint += (fAttackPoint / 100.0) * m_fAbilityProb;
                                            m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_BLOW, "일격", m_isCri);
                                        }
                                        else {
                                            m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOOD:
                                        // The blood mutant heals this ant by m_fAbilityProb
                                        // percent of the damage dealt, while the target still
                                        // takes the full damage. For example, 200 damage with 10
                                        // heals 20, clamped by SetHp.
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            // At full HP the blood mutant gives only a normal hit,
                                            // and no heal number is shown.
                                            if (m_fHP < m_fMaxHp) {
                                                double fHealHp = fAttackPoint / 100.0 * m_fAbilityProb;
                                                SetHp(fHealHp);
                                                m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                                // Shows the heal amount, truncated to a whole
                                                // number, at m_damageTr.
                                                GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealHp), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                            }
                                            else {
                                                m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                            }
                                        }
                                        else {
                                            m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    // With no on-hit mutant, the hit is plain damage.
                                    default:
                                        m_target.GetComponent<Enemy>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        break;
                                }
                                
                            }
                            else if(m_eTarget == eTarget.E_BOSS) {    // 보스 공격
                                switch (m_eMutant) {
                                    case eMutant.E_STUN:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                        }
                                        else {
                                            m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOW:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            fAttackPoint += (fAttackPoint / 100.0) * m_fAbilityProb;
                                            m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_BLOW, "일격", m_isCri);
                                        }
                                        else {
                                            m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOOD:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            if (m_fHP < m_fMaxHp) {
                                                double fHealHp = fAttackPoint / 100.0 * m_fAbilityProb;
                                                SetHp(fHealHp);
                                                m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                                GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealHp), Damage.eType.E_BLOOD, "흡혈", false, true, true);

                                            }
                                            else {
                                                m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                            }
                                        }
                                        else {
                                            m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    default:
                                        m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        break;
                                }
                                
                            }
                            else if (m_eTarget == eTarget.E_ENEMY_ANT) {    // 적개미 공격
                                switch (m_eMutant) {
                                    case eMutant.E_STUN:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                        }
                                        else {
                                            m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOW:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            fAttackPoint += (fAttackPoint / 100.0) * m_fAbilityProb;
                                            m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_BLOW, "일격", m_isCri);
                                        }
                                        else {
                                            m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOOD:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            if (m_fHP < m_fMaxHp) {
                                                double fHealHp = fAttackPoint / 100.0 * m_fAbilityProb;
                                                SetHp(fHealHp);
                                                m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                                GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealHp), Damage.eType.E_BLOOD, "흡혈", false, true, true);

                                            }
                                            else {
                                                m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                            }
                                        }
                                        else {
                                            m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    default:
                                        m_target.GetComponent<EnemyAnt>().SetDamage(fAttackPoint, this, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        break;
                                }
                            }
                            else if (m_eTarget == eTarget.E_ANT_QUEEN) {    // 적개미여왕 공격
                                switch (m_eMutant) {
                                    case eMutant.E_STUN:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                        }
                                        else {
                                            m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOW:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            fAttackPoint += (fAttackPoint / 100.0) * m_fAbilityProb;
                                            m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_BLOW, "일격", m_isCri);
                                        }
                                        else {
                                            m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOOD:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            if (m_fHP < m_fMaxHp) {
                                                double fHealHp = fAttackPoint / 100.0 * m_fAbilityProb;
                                                SetHp(fHealHp);
                                                m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                                GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealHp), Damage.eType.E_BLOOD, "흡혈", false, true, true);

                                            }
                                            else {
                                                m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                            }
                                        }
                                        else {
                                            m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    default:
                                        m_target.GetComponent<AntQueen>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        break;
                                }
                            }
                            else if(m_eTarget == eTarget.E_CHILD_TARANTULA) {   // 티탄튤라 새끼 공격
                                switch (m_eMutant) {
                                    case eMutant.E_STUN:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                        }
                                        else {
                                            m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOW:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            fAttackPoint += (fAttackPoint / 100.0) * m_fAbilityProb;
                                            m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_BLOW, "일격", m_isCri);
                                        }
                                        else {
                                            m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    case eMutant.E_BLOOD:
                                        if (m_fActiveProb > 0 && nProb <= m_fActiveProb) {
                                            if (m_fHP < m_fMaxHp) {
                                                double fHealHp = fAttackPoint / 100.0 * m_fAbilityProb;
                                                SetHp(fHealHp);
                                                m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                                GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealHp), Damage.eType.E_BLOOD, "흡혈", false, true, true);

                                            }
                                            else {
                                                m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                            }
                                        }
                                        else {
                                            m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        }
                                        break;
                                    default:
                                        m_target.GetComponent<ChildTrantula>().SetDamage(fAttackPoint, Damage.eType.E_ANT_NORAMAL, "", m_isCri);
                                        break;
                                }
                            }
                            
                            
                            // Sound and dust play for every landed swing, even when m_eTarget
                            // matched none of the branches above.
                            GameManager.Instance.PlaySoundForAntAtk();
                            EffectManager.Instance.SpawnDust((Vector2)m_hitTr.position, m_dustScale);
                            // Marks the hit as landed, so the later frames of this swing do not
                            // hit again.
                            m_isAttack = true;
                        }
                    }
                    else {
                        // Target lost before the hit frame: return to walking from the first move
                        // frame.
                        m_fAnimTime = .0f;
                        m_nCurrAnimIndex = 0;
                        m_currSprite = m_animMove;
                        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                        m_eState = eState.E_MOVE;
                    }
                }
                break;
            #endregion

            #region STAND
            case eState.E_STAND:
                // Inside FixedUpdate, Time.deltaTime reports the fixed step, so this counts the
                // same seconds as the other timers.
                m_fStandTime += Time.deltaTime;
                // With an attack speed of 1, the ant rests about one second between the end of one
                // swing and the start of the next.
                if (m_fStandTime >= m_fAttackSpeed) {
                    m_fAnimTime = .0f;
                    m_fStandTime = .0f;
                    m_nCurrAnimIndex = 0;
                    m_currSprite = m_animAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                break;
            #endregion

            #region DIE
            case eState.E_DIE:
                // SetDie deactivates the object, so FixedUpdate stops running until Init brings it
                // back.
                SetDie();
                break;
            #endregion

        }

        // 데미지
        if (m_isDamage) {
            // The hit tint lasts 0.1 s of fixed time, then the sprite returns to white.
            m_fDamageTime += Time.fixedDeltaTime;
            if (m_fDamageTime >= 0.1f) {
                m_fDamageTime = 0;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }


        // 기절
        if (m_isStun) {
            // Counts stun time. When it reaches the length given by the stunning hit, the effect
            // ends, the frame index resets and the ant acts again.
            m_fStunTime += Time.fixedDeltaTime;
            if (m_fStunTime >= m_fStunContinueTime) {
                m_fStunTime = 0f;
                m_nCurrAnimIndex = 0;
                if (m_stunEffect) {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }
                m_isStun = false;
            }
        }
    }

    /// <summary>
    /// Brings a pooled ant back at _spawnPos with the given sorting order. It resets flags, timers,
    /// target and state to walking, and recomputes every stat from the managers, so values changed
    /// in battle, such as rage-boosted attack, are dropped. If the rage skill is already running,
    /// it starts the rage growth.
    /// </summary>
    public void Init(Vector2 _spawnPos, int _nSortNum) {
        // Activates the object first, so the coroutine started at the end of Init can run.
        gameObject.SetActive(true);

        // Done only on the first Init, so m_originScale is never taken from a rage-enlarged scale.
        if (!m_isTransfromCahche) {
            transform = GetComponent<Transform>();
            m_originScale = transform.localScale;
            m_isTransfromCahche = true;
        }

        m_isDie = false;
        m_isAllStop = false;
        m_isDamage = false;
        m_isAttack = false;
        m_isStun = false;

        // curr time reset
        m_fDamageTime = 0;
        m_fStunTime = 0f;

        transform.position = _spawnPos;

        // Check Hp Bar Enable
        if (PlayerPrefs.GetString("Enable_HpBar", "Off") == "On") {
            EnableHpBar();
        }
        else {
            DisableHpBar();
        }
        // Starts with no target kind; CheckAttack sets it on the first hit.
        m_eTarget = eTarget.E_NONE;


        m_eState = eState.E_MOVE;

        // 공격 인덱스 체크
        if (m_nAttackIndex < 0) {
            // Read from the ant info table only while the index is still -1, then cached across
            // reuses.
            m_nAttackIndex = int.Parse(GameManager.Instance.m_jd_Ant_Info["rows"][m_nAntCodeNum]["AtkIndex"]["S"].ToString());
        }


        // 개미 체력 계산
        float fRandomAbility = AntSpriteManager.Instance.GetMercenaryAbility(); // 제주도 트리플 용병 능력치
        float fBaseHp, fPersentHp ;
        double fRealHp;

        // nLevel feeds the integer-divided bonuses below: level 25 counts 2 steps of 10 and 1 step
        // of 20.
        int nLevel = DictionaryManager.Instance.GetSkillLevel(m_nAntCodeNum);    // 테크트리에서 찍어서 얻은 능력치
        
        fBaseHp = AntSpriteManager.Instance.GetAntBaseHp(m_nAntCodeNum); // 개미의 기본 적용치
        fPersentHp = AntSpriteManager.Instance.GetAntPersentHp(m_nAntCodeNum)   // 개미 %적용치 + 
            + AntSpriteManager.Instance.GetCaseAbility()  // 가방 적용치 +
            + fRandomAbility   // 용병능력치 +
            + AntSpriteManager.Instance.GetAntSampleAbility(2) // 싹틔우기 체력 능력치 +
            + AntSpriteManager.Instance.GetAntSampleAbility(3) // 싹틔우기 보호막 능력치 +      
            + AntSpriteManager.Instance.GetAntSampleAbility(14) // 제주도 트리플 체력 능력치 +
            + (nLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(7)// 제주도 체력성장 레벨당 + 
            + (nLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(8) // 제주도 강화훈련 레벨당 +
            + (nLevel / 20) * AntSpriteManager.Instance.m_fAntSleepRoom;//수면실 능력+
        // Final HP is the base plus the summed percent of the base: base 100 with 50 percent gives
        // 150.
        fRealHp = fBaseHp + (fBaseHp / 100.0f) * fPersentHp;

        // 여왕
        if(m_nAntCodeNum >= 15) {
            // Ants with code 15 and above also add the trainer AI's max HP as a flat amount after
            // the percent step.
            fRealHp += GameManager.Instance.m_trainerAI.m_fMaxHp;
        }
        // Every Init starts the ant at full HP.
        m_fMaxHp = fRealHp;
        m_fHP = m_fMaxHp;

        // 개미 공격력 계산
        float fBaseAtk = AntSpriteManager.Instance.GetAntBaseAtk(m_nAntCodeNum);
        // fPersentHp is reused here to hold the attack percent.
        fPersentHp = AntSpriteManager.Instance.GetAntPersentAtk(m_nAntCodeNum)   // 개미 %적용치 + 
            + AntSpriteManager.Instance.GetWeaponAbility()    // 무기 적용치 +
            + fRandomAbility   // 용병능력치 +
            + AntSpriteManager.Instance.GetAntSampleAbility(0) // 싹틔우기 공격력 능력치
            + AntSpriteManager.Instance.GetAntSampleAbility(1) // 싹틔우기 치명타 능력치 +
            + AntSpriteManager.Instance.GetAntSampleAbility(14) // 제주도 트리플 공격력 능력치 +
            + (nLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(5) // 제주도 공격성장 레벨당 +
            + (nLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(6) // 제주도 강화훈련 레벨당 +
            + (nLevel / 20) * AntSpriteManager.Instance.m_fAntSchool;//생각용 레벨당 +
        // Attack follows the same rule: base 40 with 25 percent gives 50.
        double fRealAtk = fBaseAtk + (fBaseAtk / 100.0f) * fPersentHp;

        
        // 여왕
        if(m_nAntCodeNum >= 15) {
            fRealAtk += GameManager.Instance.m_trainerAI.m_fAtk;
        }
        m_fAtkPoint = fRealAtk;

        // 치명타율 계산
        m_fCriProb = AntSpriteManager.Instance.GetAntCriProb();
        // 치명타 데미지 계산
        m_fCriDmg = AntSpriteManager.Instance.GetAntCriDmg() + AntSpriteManager.Instance.GetHatAbility() + AntSpriteManager.Instance.GetAntSampleAbility(9);

        // 공속 적용
        m_fAttackSpeed = AntSpriteManager.Instance.GetAntAtkSpeed();

        // 돌연변이 적용
        int nMutantCode = AntSpriteManager.Instance.GetAntMutantCodeNum(m_nAntCodeNum);
        // The mutant code maps straight onto eMutant by value.
        m_eMutant = (eMutant)nMutantCode;
        m_fActiveProb = AntSpriteManager.Instance.GetAntMutantActivityProb(m_nAntCodeNum);
        m_fAbilityProb = AntSpriteManager.Instance.GetAntMutantAbilityProb(m_nAntCodeNum);
        if (m_eMutant == eMutant.E_BOMB) {
            // The bomb chance is doubled, so 15 becomes 30.
            m_fActiveProb = m_fActiveProb * 2;
        }
        
        // Sprite 적용 (기본 : 노말 , 돌연변이 : 돌연변이)
        if (m_eMutant != eMutant.E_NONE && m_nMutantCodeNum != nMutantCode) {
            m_nMutantCodeNum = nMutantCode;
            SetMutantSprite();
        }
        else if (m_eMutant == eMutant.E_NONE && !m_isSetSprite) {
            SetSprite();
        }


        // 색깔 초기화
        if (m_spriteRenderer == null) {
            // Falls back to the renderer on this object when none was assigned in the Inspector.
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }
        // Clears any hit tint left over from the previous life.
        m_spriteRenderer.color = Color.white;
        m_spriteRenderer.sortingOrder = _nSortNum;

        // 변수 초기화
        m_fAnimTime = 0;
        m_nCurrAnimIndex = 0;
        m_currSprite = m_animMove;
        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
        // Shows the first move frame at once, which needs m_animMove to be non-empty.
        m_spriteRenderer.sprite = m_currSprite[0];

        // An ant spawned while the rage skill runs starts growing immediately.
        if (SkillManager.Instance.m_isRageRunning) {
            StartCoroutine(Co_StartRage());
        }
    }

    /// <summary>
    /// Loads the stand, move and attack lists for this ant code and m_nMutantCodeNum, and marks
    /// them as loaded so later Inits skip the reload.
    /// </summary>
    private void SetSprite() {
        m_isSetSprite = true;
        m_animStand = AntSpriteManager.Instance.GetStandSpriteList(m_nAntCodeNum,m_nMutantCodeNum);
        m_animMove = AntSpriteManager.Instance.GetMoveSpriteList(m_nAntCodeNum,m_nMutantCodeNum);
        m_animAttack = AntSpriteManager.Instance.GetAttackSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
    }

    /// <summary>
    /// Loads the same three lists without setting m_isSetSprite. Init calls it whenever the mutant
    /// code changes.
    /// </summary>
    private void SetMutantSprite() {
        m_animStand = AntSpriteManager.Instance.GetStandSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
        m_animMove = AntSpriteManager.Instance.GetMoveSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
        m_animAttack = AntSpriteManager.Instance.GetAttackSpriteList(m_nAntCodeNum, m_nMutantCodeNum);
    }

    /// <summary>
    /// Advances one frame each time m_fAnimTime reaches m_fCurrAnimSpeed and wraps to frame 0 past
    /// the end of the list; while stunned it plays the stand list instead. With 4 frames, index 3
    /// advances to 4, which wraps to 0.
    /// </summary>
    private void Animation() {
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= m_fCurrAnimSpeed) {
            m_fAnimTime = 0;

            if (m_isStun) {
                // Only the list changes here. The index keeps counting, and the wrap check below
                // keeps it within the stand list.
                m_currSprite = m_animStand;
            }
            m_nCurrAnimIndex++;
            if (m_currSprite.Count <= m_nCurrAnimIndex) {
                m_nCurrAnimIndex = 0;
            }
            m_spriteRenderer.sprite = m_currSprite[m_nCurrAnimIndex];
        }
    }

    /// <summary>
    /// Ends any stun effect, restores the original scale and deactivates the object. FixedUpdate
    /// calls it from E_DIE, one step after a killing hit.
    /// </summary>
    public void SetDie() {
        // Die
        m_isDie = true;
        m_eState = eState.E_DIE;

        if(m_stunEffect != null) {
            m_stunEffect.EndLoop();
            m_stunEffect = null;
        }

        // Undoes any rage scaling, so the next Init starts at normal size.
        transform.localScale = m_originScale;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns on the per-step fill update and shows the canvas.
    /// </summary>
    public void EnableHpBar() {
        m_isHpProgress = true;
        m_canvasObj.SetActive(true);
    }

    /// <summary>
    /// Stops the fill update and hides the canvas.
    /// </summary>
    public void DisableHpBar() {
        m_isHpProgress = false;
        m_canvasObj.SetActive(false);
    }

    #region 충돌체크
    /// <summary>
    /// Draws the same 0.1-long ray that CheckAttack casts, in the Scene view.
    /// </summary>
    private void OnDrawGizmos() {
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * 0.1f, Color.green);
    }

    /// <summary>
    /// Casts 0.1 units along m_rayTr's right against the ENEMY layer only, and counts a hit only
    /// within 0.05 units of the ray start. On a hit it records the object and its target kind and
    /// returns true. It always returns false while the ant is stunned.
    /// </summary>
    private bool CheckAttack() {
        if (m_isStun) {
            return false;
        }
        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        // 1 shifted left by the layer index builds a mask for that single layer.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 0.1f, (1 << LayerMask.NameToLayer("ENEMY")));
        if (m_rayHit.collider != null) {
            // A collider between 0.05 and 0.1 units away is seen but ignored, so the ant keeps
            // walking until it is closer.
            if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.05f) {
                if (m_rayHit.collider.CompareTag("Enemy")) {  // 적
                    m_eTarget = eTarget.E_ENEMY;
                }
                else if (m_rayHit.collider.CompareTag("Boss")) {    // 보스
                    m_eTarget = eTarget.E_BOSS;
                }
                else if (m_rayHit.collider.CompareTag("EnemyAnt")) {    // 적개미
                    m_eTarget = eTarget.E_ENEMY_ANT;
                }
                else if (m_rayHit.collider.CompareTag("AntQueen")) {    // 적개미 여왕
                    m_eTarget = eTarget.E_ANT_QUEEN;
                }
                else if (m_rayHit.collider.CompareTag("ChildTarantula")) {  // 적티탄튤라 새끼
                    m_eTarget = eTarget.E_CHILD_TARANTULA;
                }
                // If the tag matches none of the five, m_eTarget keeps its previous value while
                // m_target still changes.
                m_target = m_rayHit.collider.gameObject;
                return true;
            }
        }
        return false;
    }
    #endregion


    #region 데미지
    /// <summary>
    /// Applies a hit from an Enemy: lowers HP and shows the number. On death it fires the bomb or
    /// reflect mutant back at that enemy, then spawns a soul or a resurrection soul. If the ant
    /// survives it runs absorb, rage or reflect and the hit tint. Hits after death are ignored.
    /// </summary>
    public void SetDamage(double _fDmg, Enemy _enemy) {
        if (m_isDie) {
            return;
        }
        // SetHp clamps at 0, so the death check below sees the clamped value.
        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);

        int nProbValue = 0;
        // Death only flags the state here; the object stays active until the next FixedUpdate
        // calls SetDie.
        if (m_fHP <= 0.0) {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            // 돌연변이 체크
            switch (m_eMutant) {
                case eMutant.E_BOMB:    // 폭탄
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    // On death the bomb deals attack plus m_fAbilityProb percent, then the rage
                    // and critical bonuses, to the enemy that landed the killing hit: attack 100
                    // with 50 gives 150 before the bonuses.
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fAttackProb = UnityEngine.Random.Range(0f, 100f);
                        double fAttackPoint = m_fAtkPoint + (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fAttackPoint += (fAttackPoint / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fAttackProb <= m_fCriProb) {
                            fAttackPoint += (fAttackPoint / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemy.SetDamage(fAttackPoint, Damage.eType.E_BOMB, "자폭");
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    // Reflect sends back m_fAbilityProb percent of the incoming hit, raised by
                    // rage and critical: a hit of 200 with 25 reflects 50 before the bonuses.
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemy.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }
                    break;
            }

            // Resurrection chance in percent, truncated to an int. The roll runs from 1 to 100 and
            // succeeds when it exceeds 100 minus that chance, so a chance of 30 succeeds on 71 to
            // 100, exactly 30 values.
            int nPercent = (int)AntSpriteManager.Instance.GetAntResurrection(); // 몇 %인지
            int nProb = UnityEngine.Random.Range(1, 101);
            if (nPercent > 0 && 100 - nPercent < nProb) {
                // 부활
                GameManager.Instance.SetSpawnResurrectionSoul(transform.position, m_nAntCodeNum);
            }
            else {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }
            return;
        }
        else {
            switch (m_eMutant) {
                // Absorb heals m_fAbilityProb percent of the hit taken: 50 with 20 heals 10,
                // clamped by SetHp.
                case eMutant.E_ABSORB:  // 흡수
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fHealProb = _fDmg / 100.0 * m_fAbilityProb;
                        SetHp(fHealProb);
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealProb), Damage.eType.E_CURE, "흡수", false, true, true);
                    }
                    break;
                // Rage raises m_fAtkPoint by m_fAbilityProb percent of its current value. Repeated
                // triggers compound, so with 10 the attack goes 100, then 110, then 121.
                case eMutant.E_RAGE:    // 분노
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fAddAtkProb = (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        m_fAtkPoint += fAddAtkProb;
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fAddAtkProb), Damage.eType.E_RAGE, "분노", false, true, true);
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemy.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }
                    break;
            }

            // Tints the sprite for 0.1 s; FixedUpdate turns it white again.
            if (!m_isDamage) {
                m_spriteRenderer.color = GameManager.DamageColor.critiacl;
                m_isDamage = true;
            }
        }
    }

    /// <summary>
    /// Applies a hit from an enemy ant. It works like the Enemy overload, but the caller chooses
    /// the damage type and an optional label, and the hit can stun this ant. The label and _isPlus
    /// reach the damage number only when _sMutant is not empty.
    /// </summary>
    public void SetDamage(double _fDmg, EnemyAnt _enemyAnt, Damage.eType _eType, string _sMutant = "", bool _isPlus = false, bool _isStun = false, float _fStunTime = 0f) {
        if (m_isDie) {
            return;
        }
        SetHp(-_fDmg);
        if(_sMutant != string.Empty) {
            GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, _sMutant, false, true, _isPlus);
        }
        else {
            GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType);
        }

        int nProbValue = 0;
        if (m_fHP <= 0.0) {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            // 돌연변이 체크
            switch (m_eMutant) {
                case eMutant.E_BOMB:    // 폭탄
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fAttackProb = UnityEngine.Random.Range(0f, 100f);
                        double fAttackPoint = m_fAtkPoint + (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fAttackPoint += (fAttackPoint / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fAttackProb <= m_fCriProb) {
                            fAttackPoint += (fAttackPoint / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        // Bomb and reflect go back to the attacking enemy ant, with this ant
                        // passed as the source.
                        _enemyAnt.SetDamage(fAttackPoint, this, Damage.eType.E_BOMB, "자폭");
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemyAnt.SetDamage(fReflectDmg, this, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }
                    break;
            }

            int nPercent = (int)AntSpriteManager.Instance.GetAntResurrection(); // 몇 %인지
            int nProb = UnityEngine.Random.Range(1, 101);
            if (nPercent > 0 && 100 - nPercent < nProb) {
                // 부활
                GameManager.Instance.SetSpawnResurrectionSoul(transform.position, m_nAntCodeNum);
            }
            else {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }
            return;
        }
        else {
            switch (m_eMutant) {
                case eMutant.E_ABSORB:  // 흡수
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fHealProb = _fDmg / 100.0 * m_fAbilityProb;
                        SetHp(fHealProb);
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealProb), Damage.eType.E_CURE, "흡수", false, true, true);
                    }
                    break;
                case eMutant.E_RAGE:    // 분노
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fAddAtkProb = (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        m_fAtkPoint += fAddAtkProb;
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fAddAtkProb), Damage.eType.E_RAGE, "분노", false, true, true);
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemyAnt.SetDamage(fReflectDmg, this, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }
                    break;
            }

            if (!m_isDamage) {
                m_spriteRenderer.color = GameManager.DamageColor.critiacl;
                m_isDamage = true;
            }

            // A stun starts only if the ant is not already stunned, so a second stunning hit
            // neither extends nor restarts it. A killing hit returns earlier and never stuns.
            if (_isStun && !m_isStun) {
                m_isStun = true;
                // The effect is drawn on the same sorting layer and order as this ant.
                m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
                m_fStunContinueTime = _fStunTime;
                m_nCurrAnimIndex = 0; // 대기 스프라이트로 머물러야함
            }
        }
    }

    /// <summary>
    /// Applies a hit from a boss, following the same flow as the Enemy overload with the reactions
    /// sent to _boss.
    /// </summary>
    public void SetDamage(double _fDmg, Boss _boss) {
        if (m_isDie) {
            return;
        }
        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);


        int nProbValue = 0;
        if (m_fHP <= 0.0) {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            // 돌연변이 체크
            switch (m_eMutant) {
                case eMutant.E_BOMB:    // 폭탄
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fAttackProb = UnityEngine.Random.Range(0f, 100f);
                        double fAttackPoint = m_fAtkPoint + (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fAttackPoint += (fAttackPoint / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fAttackProb <= m_fCriProb) {
                            fAttackPoint += (fAttackPoint / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _boss.SetDamage(fAttackPoint, Damage.eType.E_BOMB, "자폭");
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _boss.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }
                    break;
            }

            int nPercent = (int)AntSpriteManager.Instance.GetAntResurrection(); // 몇 %인지
            int nProb = UnityEngine.Random.Range(1, 101);
            if (nPercent > 0 && 100 - nPercent < nProb) {
                // 부활
                GameManager.Instance.SetSpawnResurrectionSoul(transform.position, m_nAntCodeNum);
            }
            else {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }
            return;
        }

        else {
            switch (m_eMutant) {
                case eMutant.E_ABSORB:  // 흡수
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fHealProb = _fDmg / 100.0 * m_fAbilityProb;
                        SetHp(fHealProb);
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealProb), Damage.eType.E_CURE, "흡수", false, true, true);
                    }
                    break;
                case eMutant.E_RAGE:    // 분노
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fAddAtkProb = (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        m_fAtkPoint += fAddAtkProb;
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fAddAtkProb), Damage.eType.E_RAGE, "분노", false, true, true);
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _boss.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사");
                    }
                    break;
            }

            if (!m_isDamage) {
                m_spriteRenderer.color = GameManager.DamageColor.critiacl;
                m_isDamage = true;
                
            }
        }
    }

    /// <summary>
    /// Applies a hit from an ant queen, following the same flow with the reactions sent to
    /// _antQueen.
    /// </summary>
    public void SetDamage(double _fDmg, AntQueen _antQueen) {
        if (m_isDie) {
            return;
        }
        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);

        int nProbValue = 0;
        if (m_fHP <= 0.0) {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            // 돌연변이 체크
            switch (m_eMutant) {
                case eMutant.E_BOMB:    // 폭탄
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fAttackProb = UnityEngine.Random.Range(0f, 100f);
                        double fAttackPoint = m_fAtkPoint + (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fAttackPoint += (fAttackPoint / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fAttackProb <= m_fCriProb) {
                            fAttackPoint += (fAttackPoint / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _antQueen.SetDamage(fAttackPoint, Damage.eType.E_BOMB, "자폭");
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _antQueen.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }
                    break;
            }

            int nPercent = (int)AntSpriteManager.Instance.GetAntResurrection(); // 몇 %인지
            int nProb = UnityEngine.Random.Range(1, 101);
            if (nPercent > 0 && 100 - nPercent < nProb) {
                // 부활
                GameManager.Instance.SetSpawnResurrectionSoul(transform.position, m_nAntCodeNum);
            }
            else {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }
            return;
        }

        else {
            switch (m_eMutant) {
                case eMutant.E_ABSORB:  // 흡수
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fHealProb = _fDmg / 100.0 * m_fAbilityProb;
                        SetHp(fHealProb);
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fHealProb), Damage.eType.E_CURE, "흡수", false, true, true);
                    }
                    break;
                case eMutant.E_RAGE:    // 분노
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        double fAddAtkProb = (m_fAtkPoint / 100.0) * m_fAbilityProb;
                        m_fAtkPoint += fAddAtkProb;
                        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(fAddAtkProb), Damage.eType.E_RAGE, "분노", false, true, true);
                    }
                    break;
                case eMutant.E_REFLECT: // 반사
                    nProbValue = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nProbValue <= m_fActiveProb) {
                        float fReflectProb = UnityEngine.Random.Range(0f, 100f);
                        double fReflectDmg = _fDmg / 100.0 * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning) {    // 분노 유무
                            fReflectDmg += (fReflectDmg / 100.0) * SkillManager.Instance.m_fRageAbility;
                        }
                        // 크리티컬 유효 판단
                        m_isCri = false;
                        if (m_fCriProb > 0 && fReflectProb <= m_fCriProb) {
                            fReflectDmg += (fReflectDmg / 100.0) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _antQueen.SetDamage(fReflectDmg, Damage.eType.E_REFLECT, "반사");
                    }
                    break;
            }

            if (!m_isDamage) {
                m_spriteRenderer.color = GameManager.DamageColor.critiacl;
                m_isDamage = true;
            }
        }
    }

    /// <summary>
    /// Applies a hit with no known attacker. There are no mutant reactions: only HP loss, the
    /// damage number, and then either death with a soul or resurrection soul, or the tint.
    /// </summary>
    public void SetDamage(double _fDmg) {
        if (m_isDie) {
            return;
        }
        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage((Vector2)m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);

        if (m_fHP <= 0.0) {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            int nPercent = (int)AntSpriteManager.Instance.GetAntResurrection(); // 몇 %인지
            int nProb = UnityEngine.Random.Range(1, 101);
            if (nPercent > 0 && 100 - nPercent < nProb) {
                // 부활
                GameManager.Instance.SetSpawnResurrectionSoul(transform.position, m_nAntCodeNum);
            }
            else {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }
            return;
        }

        if (!m_isDamage) {
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }
    }

    #endregion

    /// <summary>
    /// Adds a signed amount and clamps the result into the range 0 to m_fMaxHp: 90 of 100 plus 30
    /// gives 100, and 10 minus 25 gives 0.
    /// </summary>
    private void SetHp(double _fHp) {
        m_fHP += _fHp;
        if (m_fHP > m_fMaxHp) {
            m_fHP = m_fMaxHp;
        }
        else if (m_fHP < 0.0) {
            m_fHP = 0.0;
        }
    }

    // 분노
    public void StartRage() {
        // Starts growth toward 1.5 times the original scale. Co_StartRage stops by itself once the
        // rage skill ends.
        StartCoroutine(Co_StartRage());
    }
    public void StopRage() {
        // If the rage skill has already ended, a running Co_StartRage snaps to the original scale
        // on its next step as this shrink runs.
        StartCoroutine(Co_StopRage());
    }
    /// <summary>
    /// Every 0.1 s moves the scale 15 percent of the way to 1.5 times the original; when rage ends
    /// it snaps back and stops. With an original x of 1, the gap starts at 0.5 and shrinks by a
    /// factor of 0.85 per step, reaching 0.1 or less after ten steps, then snaps to 1.5.
    /// </summary>
    IEnumerator Co_StartRage() {
        while (true) {
            if (!SkillManager.Instance.m_isRageRunning) {
                transform.localScale = m_originScale;
                break;
            }
            transform.localScale = Vector2.Lerp(transform.localScale
                , new Vector2(m_originScale.x * 1.5f, m_originScale.y * 1.5f)
                , 0.15f);

            // The Lerp only approaches its target, so the loop ends once x is within 0.1 of it and
            // sets the exact value.
            if (transform.localScale.x >= m_originScale.x * 1.5f - 0.1f) {  // +_0.1f는 오차값
                transform.localScale = m_originScale * 1.5f;
                break;
            }
            yield return YieldInstructionCache.WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// Moves the scale 15 percent toward the original every 0.1 s and snaps to it once x is within
    /// 0.1. Starting from 1.5 with an original of 1, this also takes ten steps.
    /// </summary>
    IEnumerator Co_StopRage() {
        while (true) {
            transform.localScale = Vector2.Lerp(transform.localScale
                , m_originScale, 0.15f);
            if (transform.localScale.x <= m_originScale.x + 0.1f) { // +_0.1f는 오차값
                transform.localScale = m_originScale;
                break;
            }
            yield return YieldInstructionCache.WaitForSeconds(0.1f);
        }
    }
}
