/*
 * Drives one allied mercenary unit in combat. Each physics step it advances a sprite animation and
 * walks until a short ray finds a foe. It then plays an attack whose chosen frame deals damage
 * once, rests for the attack interval and repeats. Init must run first: it caches the transform,
 * renderer and sprite lists, rolls every stat from the global managers and clears the flags that
 * the step and damage code read. Foes hurt it through the SetDamage overloads, which clamp HP
 * through SetHp and roll a mutant reaction and, on death, a resurrection soul. Death only sets
 * E_DIE; the next FixedUpdate calls SetDie, which hides the object until a later Init reuses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
public class Mercenary : MonoBehaviour
{
    /// <summary>
    /// The states FixedUpdate switches on. While a foe stays in range the unit cycles MOVE, ATTACK,
    /// STAND, ATTACK. Losing the foe before the hit sends it back to MOVE, and E_DIE hands off to
    /// SetDie.
    /// </summary>
    public enum eState
    {
        E_STAND,
        E_MOVE,
        E_ATTACK,
        E_DIE,
    }
    /// <summary>
    /// Passive trait that Init casts from an integer code, so the order matters: 0 is E_NONE, 1
    /// E_STUN and so on up to 7 E_REFLECT, and any other value matches no case. STUN, BLOW and
    /// BLOOD act when this unit strikes, while ABSORB and RAGE act when it survives a hit. BOMB
    /// acts only on death, and REFLECT acts both on death and while alive.
    /// </summary>
    public enum eMutant
    {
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
    /// Which component the current m_target carries, set by CheckAttack from the collider's tag.
    /// The attack code uses it to reach Enemy, BossInfo.m_Boss, EnemyAnt or AntQueen. E_NONE, set
    /// by Init, means no tag has matched yet, and then no target method is called at all.
    /// </summary>
    public enum eTarget
    {
        E_NONE,
        E_ENEMY,
        E_BOSS,
        E_ENEMY_ANT,
        E_ANT_QUEEN
    }

    /// <summary>
    /// Hides Component.transform with a field that Init fills once from GetComponent. Every method
    /// that moves, scales or reads the position uses this field, so none of them may run before the
    /// first Init.
    /// </summary>
    private Transform transform;
    private SpriteRenderer m_spriteRenderer;
    /// <summary>
    /// List that Animation cycles through; each state change points it at one of the three lists
    /// below, which SetSprite fills from AntSpriteManager.
    /// </summary>
    private List<Sprite> m_currSprite;
    private List<Sprite> m_animStand;
    private List<Sprite> m_animMove;
    private List<Sprite> m_animAttack;

    /// <summary>
    /// Seconds each frame of the current list stays on screen. It changes together with
    /// m_currSprite on each state change, taking one of the 0.1 s stand, move or attack speeds
    /// below.
    /// </summary>
    private ObscuredFloat m_fCurrAnimSpeed;

    // 상태 변수
    [Header("Ant Info")]
    public eState m_eState;
    public eMutant m_eMutant;
    public eTarget m_eTarget;

    // 기본 속성
    public ObscuredInt m_fActiveProb;
    /// <summary>
    /// Strength of the mutant effect as a percentage of the value it scales: attack, incoming
    /// damage or damage dealt. For E_STUN it is passed unchanged as the last argument of the
    /// target's SetDamage.
    /// </summary>
    public ObscuredFloat m_fAbilityProb;

    // 기본 정보
    public int m_nMercenaryCodeNum;
    private ObscuredFloat m_fStandAnimSpeed = 0.1f;
    private ObscuredFloat m_fMoveAnimSpeed = 0.1f;
    /// <summary>
    /// Seconds the unit stands between swings, copied from AntSpriteManager.GetAntAtkSpeed in Init.
    /// </summary>
    public ObscuredFloat m_fAttackSpeed;
    private ObscuredFloat m_fAttackAnimSpeed = 0.1f;
    /// <summary>
    /// Distance per second in E_MOVE, scaled by Time.fixedDeltaTime; at a 0.02 s step the unit
    /// moves 0.016 per step.
    /// </summary>
    private ObscuredFloat m_fMoveSpeed = 0.8f;
    private ObscuredInt m_nCurrAnimIndex = 0;
    /// <summary>
    /// Frame of the attack animation on which the hit lands. The value -1 means not yet read, so
    /// Init parses it from the info table only once per instance.
    /// </summary>
    private ObscuredInt m_nAttackIndex = -1;
    /// <summary>
    /// Scale handed to EffectManager.SpawnDust on every hit frame.
    /// </summary>
    private Vector2 m_dustScale = new Vector2(1.2f, 1.2f);

    // 시간 변수
    private ObscuredFloat m_fCureTime = 0f;
    /// <summary>
    /// Time since the last frame change. It is reset to 0 on each state change so the new list's
    /// first frame gets its full time.
    /// </summary>
    private ObscuredFloat m_fAnimTime = 0f;
    /// <summary>
    /// Time spent in E_STAND, compared with m_fAttackSpeed to start the next swing.
    /// </summary>
    private ObscuredFloat m_fStandTime = 0f;
    /// <summary>
    /// Time since the hit tint began, ended at 0.1 s in FixedUpdate.
    /// </summary>
    private ObscuredFloat m_fDamageTime = 0f;

    // 체력 변수
    public ObscuredDouble m_fMaxHp;
    public ObscuredDouble m_fHP;
    /// <summary>
    /// Image whose fillAmount FixedUpdate sets while the bar is enabled.
    /// </summary>
    public UnityEngine.UI.Image m_hpBarImage;
    /// <summary>
    /// True only while the HP bar canvas is shown; FixedUpdate skips the fill update otherwise.
    /// </summary>
    private ObscuredBool m_isHpProgress = false;

    // 공격력 변수
    public ObscuredDouble m_fAtkPoint;

    // 체크 변수
    private ObscuredBool m_isDamage = false;
    /// <summary>
    /// Set once SetSprite has run, so the sprite lists are fetched on the first Init only.
    /// </summary>
    private ObscuredBool m_isSetSprite = false;

    private ObscuredInt m_nStandNum = 0;
    private ObscuredInt m_nMoveNum = 0;
    private ObscuredInt m_nAtkNum = 0;
    private ObscuredInt m_nMutantCodeNum = 0;

    // 광폭화 변수
    private ObscuredBool m_isRage = false;

    /// <summary>
    /// True once the current swing has dealt its hit. It blocks a second hit on the same swing and
    /// lets ATTACK play out the animation before standing.
    /// </summary>
    private ObscuredBool m_isAttack = false;
    /// <summary>
    /// Result of the latest crit roll, shared by the attack and counterattack code and passed on to
    /// the target's SetDamage.
    /// </summary>
    private ObscuredBool m_isCri = false;
    /// <summary>
    /// Guards the one-time transform and scale caching in Init.
    /// </summary>
    private ObscuredBool m_isTransfromCahche = false;

    // 치명타 변수
    public ObscuredFloat m_fCriDmg;
    /// <summary>
    /// Crit chance in percent. A float roll from 0 to 100 crits when it is at most this value, and
    /// a value of 0 or less never crits.
    /// </summary>
    public ObscuredFloat m_fCriProb;

    private Ray2D m_ray;
    private RaycastHit2D m_rayHit;
    /// <summary>
    /// Origin of the range ray, which points along its right axis. m_hitTr places the dust, and
    /// m_damageTr places damage numbers and the stun effect.
    /// </summary>
    public Transform m_rayTr;
    public Transform m_hitTr;
    public Transform m_damageTr;
    /// <summary>
    /// Local scale captured on the first Init. Rage scaling grows from it, and SetDie and
    /// Co_StopRage restore it.
    /// </summary>
    private Vector2 m_originScale;

    // 타겟
    private GameObject m_target;

    /// <summary>
    /// Runs the unit once per physics step in a fixed order: HP bar, animation frame, state logic,
    /// then the hit-tint and stun timers. Animation runs before the switch, so the state code sees
    /// the frame index already advanced this step.
    /// </summary>
    private void FixedUpdate()
    {
        if(m_isHpProgress)
        {
            // For 50 of 200 HP the bar is filled to 0.25.
            double fillAmount = m_fHP / m_fMaxHp;
            m_hpBarImage.fillAmount = (float)fillAmount;
        }

        Animation();

        switch (m_eState)
        {
            case eState.E_MOVE:
                // A stunned unit neither checks range nor walks, and stays in E_MOVE until the
                // stun timer below ends.
                if (m_isStun)
                    break;
                // On finding a foe the attack list starts from frame 0, so the windup frames play
                // before the hit frame comes round.
                if (CheckAttack())
                {
                    m_fAnimTime = 0f;
                    m_nCurrAnimIndex = 0;
                    m_currSprite = m_animAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                else
                {
                    // Walks only while nothing is in range; the range check repeats every step.
                    transform.Translate(transform.right * m_fMoveSpeed * Time.fixedDeltaTime);
                }
                break;

            case eState.E_ATTACK:
                {
                    // Animation swaps in the stand list while stunned, so the attack list is put
                    // back once the stun has ended.
                    if (!m_isStun && m_currSprite != m_animAttack)
                        m_currSprite = m_animAttack;

                    // After the hit the swing plays on. When its last frame shows, the unit rests
                    // in E_STAND, whose timer decides the next swing.
                    if (m_isAttack)
                    {
                        if (m_nCurrAnimIndex == m_animAttack.Count - 1)
                        {
                            m_isAttack = false;
                            m_fAnimTime = 0f;
                            m_nCurrAnimIndex = 0;
                            m_currSprite = m_animStand;
                            m_fCurrAnimSpeed = m_fStandAnimSpeed;
                            m_eState = eState.E_STAND;
                        }
                    }
                    else
                    {
                        // Before the hit the foe must still be in range on every step. Losing it,
                        // or being stunned (CheckAttack then returns false), sends the unit back
                        // to E_MOVE below.
                        if (CheckAttack())
                        {
                            // 공격 시점
                            if (m_nCurrAnimIndex == m_nAttackIndex && !m_isAttack)
                            {
                                float fCri;
                                double fAtk;
                                int nRnd;

                                // Damage is built up in percent steps, rage skill first and crit
                                // on top, so the bonuses compound. For example 200 attack with
                                // rage 20 and crit bonus 50 goes 200, 240, 360.
                                fCri = UnityEngine.Random.Range(0f, 100f);
                                fAtk = m_fAtkPoint;
                                if (SkillManager.Instance.m_isRageRunning)
                                    fAtk += (fAtk / 100f) * SkillManager.Instance.m_fRageAbility;

                                m_isCri = false;
                                if (m_fCriProb > 0 && fCri <= m_fCriProb)
                                {
                                    fAtk += (fAtk / 100f) * m_fCriDmg;
                                    m_isCri = true;
                                }
                                
                                // One integer roll from 0 to 100 decides this hit's mutant effect,
                                // compared with m_fActiveProb in each branch below.
                                nRnd = UnityEngine.Random.Range(0, 101);
                                // The four branches apply the same mutant rules and differ only in
                                // how the target's SetDamage is reached. Enemy and AntQueen are
                                // called directly, a boss through BossInfo.m_Boss, and EnemyAnt
                                // also receives this unit as the source.
                                if (m_eTarget == eTarget.E_ENEMY)
                                {
                                    switch (m_eMutant)
                                    {
                                        // A successful stun roll sends type E_STUN, a label and
                                        // m_fAbilityProb; otherwise the hit is plain, with the two
                                        // trailing flags false.
                                        case eMutant.E_STUN:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri, false, false);
                                            }
                                            break;

                                        case eMutant.E_BLOW:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                // E_BLOW raises just this hit by m_fAbilityProb
                                                // percent, for example 360 with 50 becomes 540.
                                                fAtk += (fAtk / 100f) * m_fAbilityProb;
                                                m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_BLOW, "일격", m_isCri);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;


                                        case eMutant.E_BLOOD:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                // E_BLOOD heals only below max HP, by m_fAbilityProb
                                                // percent of the damage dealt. For example 360
                                                // damage with 10 heals 36, clamped by SetHp, and the
                                                // popup gets the truncated amount. At full HP the
                                                // hit is plain.
                                                if (m_fHP < m_fMaxHp)
                                                {
                                                    double cure = (fAtk / 100f) * m_fAbilityProb;
                                                    SetHp(cure);
                                                    m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(cure), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                                }
                                                else
                                                {
                                                    m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                }
                                            }
                                            else
                                            {
                                                m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;

                                        // Mutants with no strike effect (NONE, BOMB, ABSORB, RAGE,
                                        // REFLECT) deal a plain hit.
                                        default:
                                            m_target.GetComponent<Enemy>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            break;
                                    }
                                }
                                else if (m_eTarget == eTarget.E_BOSS)
                                {
                                    switch (m_eMutant)
                                    {
                                        case eMutant.E_STUN:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri, false, false);
                                            }
                                            break;

                                        case eMutant.E_BLOW:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                fAtk += (fAtk / 100f) * m_fAbilityProb;
                                                m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_BLOW, "일격", m_isCri);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;


                                        case eMutant.E_BLOOD:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                if (m_fHP < m_fMaxHp)
                                                {
                                                    double cure = (fAtk / 100f) * m_fAbilityProb;
                                                    SetHp(cure);
                                                    m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(cure), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                                }
                                                else
                                                {
                                                    m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                }
                                            }
                                            else
                                            {
                                                m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;

                                        default:
                                            m_target.GetComponent<BossInfo>().m_Boss.SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            break;
                                    }
                                }
                                else if (m_eTarget == eTarget.E_ENEMY_ANT)
                                {
                                    switch (m_eMutant)
                                    {
                                        case eMutant.E_STUN:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri, false, false);
                                            }
                                            break;

                                        case eMutant.E_BLOW:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                fAtk += (fAtk / 100f) * m_fAbilityProb;
                                                m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_BLOW, "일격", m_isCri);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;


                                        case eMutant.E_BLOOD:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                if (m_fHP < m_fMaxHp)
                                                {
                                                    double cure = (fAtk / 100f) * m_fAbilityProb;
                                                    SetHp(cure);
                                                    m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(cure), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                                }
                                                else
                                                {
                                                    m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                }
                                            }
                                            else
                                            {
                                                m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;

                                        default:
                                            m_target.GetComponent<EnemyAnt>().SetDamage(fAtk, this, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            break;
                                    }
                                }
                                else if (m_eTarget == eTarget.E_ANT_QUEEN)
                                {
                                    switch (m_eMutant)
                                    {
                                        case eMutant.E_STUN:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_STUN, "기절", m_isCri, false, true, m_fAbilityProb);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri, false, false);
                                            }
                                            break;

                                        case eMutant.E_BLOW:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                fAtk += (fAtk / 100f) * m_fAbilityProb;
                                                m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_BLOW, "일격", m_isCri);
                                            }
                                            else
                                            {
                                                m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;


                                        case eMutant.E_BLOOD:
                                            if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                                            {
                                                if (m_fHP < m_fMaxHp)
                                                {
                                                    double cure = (fAtk / 100f) * m_fAbilityProb;
                                                    SetHp(cure);
                                                    m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(cure), Damage.eType.E_BLOOD, "흡혈", false, true, true);
                                                }
                                                else
                                                {
                                                    m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                                }
                                            }
                                            else
                                            {
                                                m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            }
                                            break;

                                        default:
                                            m_target.GetComponent<AntQueen>().SetDamage(fAtk, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);
                                            break;
                                    }
                                }
                                // Sound and dust play on every hit frame, whichever branch ran.
                                // Setting m_isAttack ends the hit for this swing.
                                GameManager.Instance.PlaySoundForAntAtk();
                                EffectManager.Instance.SpawnDust(m_hitTr.position, m_dustScale);
                                m_isAttack = true;

                            }

                        }
                        else
                        {
                            // Target lost, so the move animation restarts from frame 0 and the
                            // unit walks again.
                            m_fAnimTime = 0f;
                            m_nCurrAnimIndex = 0;
                            m_currSprite = m_animMove;
                            m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                            m_eState = eState.E_MOVE;
                        }
                    }
                }
                break;

            case eState.E_STAND:
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this timer runs at
                // the same rate as the others. With an attack speed of 1 the unit stands about 1 s
                // between swings.
                m_fStandTime += Time.deltaTime;
                if (m_fStandTime >= m_fAttackSpeed)
                {
                    m_fAnimTime = 0f;
                    m_fStandTime = 0f;
                    m_nCurrAnimIndex = 0;
                    m_currSprite = m_animAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    // The next swing starts without a range check; if the foe is gone, the first
                    // ATTACK step returns to E_MOVE.
                    m_eState = eState.E_ATTACK;
                }
                break;

            // E_DIE is set by the SetDamage overloads. SetDie deactivates the object, which stops
            // further FixedUpdate calls.
            case eState.E_DIE:
                SetDie();
                break;

        }
        // The hit tint lasts 0.1 s from the first hit and then the sprite goes back to white; at a
        // 0.02 s step that is 5 steps.
        if (m_isDamage)
        {
            m_fDamageTime += Time.fixedDeltaTime;
            if (m_fDamageTime >= 0.1f)
            {
                m_fDamageTime = 0f;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }

        // Stun lasts m_fStunContinueTime seconds. On expiry the loop effect is ended and dropped,
        // and the frame index is reset so the animation restarts from frame 0.
        if(m_isStun)
        {
            m_fStunTime += Time.fixedDeltaTime;
            if(m_fStunTime >= m_fStunContinueTime)
            {
                m_fStunTime = 0f;
                m_nCurrAnimIndex = 0;
                if(m_stunEffect)
                {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }
                m_isStun = false;
            }
        }
    }

    /// <summary>
    /// Set only by the EnemyAnt SetDamage overload. While true, CheckAttack fails, movement stops
    /// and Animation shows the stand list.
    /// </summary>
    public ObscuredBool m_isStun = false;
    private ObscuredFloat m_fStunTime = 0f;
    /// <summary>
    /// Duration of the current stun, taken from the stun request in the EnemyAnt overload.
    /// </summary>
    private ObscuredFloat m_fStunContinueTime = 0f;
    /// <summary>
    /// Handle returned by EffectManager.SpawnStun; ended and cleared when the stun expires or the
    /// unit dies.
    /// </summary>
    private LoopEffect m_stunEffect;
    /// <summary>
    /// Readies the unit at _spawnPos with sorting order _nSortNum and recomputes all stats, so it
    /// is called on every spawn before the first FixedUpdate. One-time work is guarded by flags so
    /// a reused object skips it: the transform and scale cache, attack frame, sprite lists and
    /// renderer lookup.
    /// </summary>
    public void Init(Vector2 _spawnPos, int _nSortNum)
    {
        gameObject.SetActive(true);
        if(!m_isTransfromCahche)
        {
            // m_originScale is read only on this first pass; SetDie restores the scale before the
            // object goes inactive, so later Inits keep the same base.
            transform = GetComponent<Transform>();
            m_originScale = transform.localScale;
            m_isTransfromCahche = true;
        }
        
        // A reused object still carries the flags of its last life; clearing them here lets
        // SetDamage and the state code act again.
        m_isDie = false;
        m_isAllStop = false;
        m_isDamage = false;
        m_isAttack = false;
        m_isStun = false;
     
        m_fDamageTime = 0f;
        m_fStunContinueTime = 0f;
        m_fStunTime = 0f;
        
        transform.position = _spawnPos;
        // HP bar visibility follows the saved preference and is off when the key is missing.
        if(PlayerPrefs.GetString("Enable_HpBar", "Off") == "On")
            EnableHpBar();
        else
            DisableHpBar();
        m_eTarget = eTarget.E_NONE;
        m_eState = eState.E_MOVE;
        if (m_nAttackIndex < 0)
            m_nAttackIndex = int.Parse(GameManager.Instance.m_mercenaryController.m_jd_MercenaryInfo["rows"][m_nMercenaryCodeNum]["Atk_Index"]["S"].ToString());

        // The same value is added to both the HP and the attack percent sums below.
        float gawa = AntSpriteManager.Instance.GetMercenaryAbility();
        float baseValue, persent;
        double fResult;

        // Hp
        int fSkillLevel = DictionaryManager.Instance.GetSkillLevel((int)GameManager.Instance.m_nBiggerAntCodeNum);
        baseValue = AntSpriteManager.Instance.GetAntBaseHp((int)GameManager.Instance.m_nBiggerAntCodeNum);
        // fSkillLevel / 10 and / 20 are integer divisions, so those terms count whole steps only.
        // Level 25 gives multipliers 2 and 1, and level 9 gives 0 for both.
        persent = AntSpriteManager.Instance.GetAntPersentHp((int)GameManager.Instance.m_nBiggerAntCodeNum)
                    + AntSpriteManager.Instance.GetCaseAbility()
                    + gawa
                    + AntSpriteManager.Instance.GetAntSampleAbility(2)
                    + AntSpriteManager.Instance.GetAntSampleAbility(3)
                    + AntSpriteManager.Instance.GetAntSampleAbility(14)
                    + (fSkillLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(7)
                    + (fSkillLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(8)
                    + (fSkillLevel / 20) * AntSpriteManager.Instance.m_fAntSleepRoom;

        // The percent sum scales the base, so base 1000 with 30 percent gives 1000 + 10 × 30 =
        // 1300. From code 15 up, the trainer's max HP is added as a flat amount after the percent.
        fResult = baseValue + (baseValue / 100f * persent);
        if ((int)GameManager.Instance.m_nBiggerAntCodeNum >= 15)
            fResult += GameManager.Instance.m_trainerAI.m_fMaxHp;
        m_fMaxHp = fResult;
        // Each spawn starts at full HP.
        m_fHP = m_fMaxHp;

        // Atk
        baseValue = AntSpriteManager.Instance.GetAntBaseAtk((int)GameManager.Instance.m_nBiggerAntCodeNum);
        persent = AntSpriteManager.Instance.GetAntPersentAtk((int)GameManager.Instance.m_nBiggerAntCodeNum)
                    + AntSpriteManager.Instance.GetWeaponAbility()
                    + gawa
                    + AntSpriteManager.Instance.GetAntSampleAbility(0)
                    + AntSpriteManager.Instance.GetAntSampleAbility(1)
                    + AntSpriteManager.Instance.GetAntSampleAbility(14)
                    + (fSkillLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(5)
                    + (fSkillLevel / 10) * AntSpriteManager.Instance.GetAntSampleAbility(6)
                    + (fSkillLevel / 20) * AntSpriteManager.Instance.m_fAntSchool;

        // Attack follows the same rule, with its own percent sum and the trainer's attack as the
        // flat bonus.
        fResult = baseValue + (baseValue / 100f * persent);
        if ((int)GameManager.Instance.m_nBiggerAntCodeNum >= 15)
            fResult += GameManager.Instance.m_trainerAI.m_fAtk;
        m_fAtkPoint = fResult;

        // Cri
        m_fCriProb = AntSpriteManager.Instance.GetAntCriProb();
        // The hat ability adds directly to the crit bonus percent.
        m_fCriDmg = AntSpriteManager.Instance.GetAntCriDmg() + AntSpriteManager.Instance.GetHatAbility();

        // AtkSpeed
        m_fAttackSpeed = AntSpriteManager.Instance.GetAntAtkSpeed();

        // 돌연변이
        int nMutant = AntSpriteManager.Instance.GetAntMutantCodeNum((int)GameManager.Instance.m_nBiggerAntCodeNum);
        // Cast without a range check; see eMutant for which number means what.
        m_eMutant = (eMutant)nMutant;
        m_fActiveProb = AntSpriteManager.Instance.GetAntMutantActivityProb((int)GameManager.Instance.m_nBiggerAntCodeNum);
        m_fAbilityProb = AntSpriteManager.Instance.GetAntMutantAbilityProb((int)GameManager.Instance.m_nBiggerAntCodeNum);

        // E_BOMB doubles its trigger chance, for example from 15 to 30 percent, before any roll
        // uses it.
        if (m_eMutant == eMutant.E_BOMB)
            m_fActiveProb *= 2;

        // 스프라이트 세팅
        if (!m_isSetSprite)
            SetSprite();

        // The renderer is looked up once and reused by later Inits.
        if (m_spriteRenderer == null)
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_spriteRenderer.color = Color.white;
        m_spriteRenderer.sortingOrder = _nSortNum;

        m_fAnimTime = 0f;
        m_nCurrAnimIndex = 0;
        m_currSprite = m_animMove;
        m_fCurrAnimSpeed = m_fMoveAnimSpeed;

        // Frame 0 shows at once, so the first Animation step moves to frame 1 after 0.1 s.
        m_spriteRenderer.sprite = m_currSprite[0];

        // A unit spawned while the rage skill is running grows to rage size too; otherwise it
        // keeps its cached scale until StartRage runs.
        if (SkillManager.Instance.m_isRageRunning)
            StartCoroutine(Co_StartRage());
    }

    /// <summary>
    /// Fetches the stand, move and attack lists for m_nMercenaryCodeNum. Later Inits reuse them, so
    /// changing m_nMercenaryCodeNum on a reused object does not change its sprites.
    /// </summary>
    void SetSprite()
    {
        m_isSetSprite = true;
        m_animStand = AntSpriteManager.Instance.GetEnemyStandSpriteList(m_nMercenaryCodeNum);
        m_animMove = AntSpriteManager.Instance.GetEnemyMoveSpriteList(m_nMercenaryCodeNum);
        m_animAttack = AntSpriteManager.Instance.GetEnemyAttackSpriteList(m_nMercenaryCodeNum);
    }

    /// <summary>
    /// Advances one frame each time m_fCurrAnimSpeed seconds have built up and wraps to 0 past the
    /// end. With 0.1 s frames and a 4-frame list it shows 1, 2, 3, 0 at 0.1 s intervals. While
    /// stunned it forces the stand list, which ATTACK swaps back later.
    /// </summary>
    void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= m_fCurrAnimSpeed)
        {
            m_fAnimTime = 0f;
            if (m_isStun)
                m_currSprite = m_animStand;
            m_nCurrAnimIndex++;
            // The wrap also covers an index left past the end when a shorter list has been swapped
            // in.
            if (m_currSprite.Count <= m_nCurrAnimIndex)
                m_nCurrAnimIndex = 0;
            m_spriteRenderer.sprite = m_currSprite[m_nCurrAnimIndex];
        }
    }

    [HideInInspector]
    public ObscuredBool m_isDie = true;
    public ObscuredBool m_isAllStop = false;
    /// <summary>
    /// Finishes death: it ends a running stun effect, undoes any rage scaling and deactivates the
    /// object, which also stops its coroutines. FixedUpdate calls it in E_DIE.
    /// </summary>
    public void SetDie()
    {
        m_isDie = true;
        m_eState = eState.E_DIE;
        if(m_stunEffect != null)
        {
            m_stunEffect.EndLoop();
            m_stunEffect = null;
        }
        transform.localScale = m_originScale;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Canvas that holds the HP bar, toggled by the two methods below.
    /// </summary>
    public GameObject m_canvasObj;
    /// <summary>
    /// Shows the bar and turns on the per-step fill update in FixedUpdate.
    /// </summary>
    public void EnableHpBar()
    {
        m_isHpProgress = true;
        m_canvasObj.SetActive(true);
    }

    public void DisableHpBar()
    {
        m_isHpProgress = false;
        m_canvasObj.SetActive(false);
    }

    /// <summary>
    /// Draws the range ray in the editor at its full 0.1 length; CheckAttack accepts hits within
    /// only half of that.
    /// </summary>
    private void OnDrawGizmos()
    {
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * 0.1f, Color.green);
    }

    /// <summary>
    /// Returns true when a collider on the ENEMY layer lies within 0.05 units ahead of m_rayTr, and
    /// records it in m_target and m_eTarget. A stunned unit never finds a target.
    /// </summary>
    private bool CheckAttack()
    {
        if (m_isStun)
            return false;

        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        // The ray is 0.1 long and masked to the ENEMY layer, so colliders on other layers are
        // never hit.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 0.1f, 1 << LayerMask.NameToLayer("ENEMY"));
        if (m_rayHit.collider != null)
        {
            // Hits between 0.05 and 0.1 away do not count, so the unit keeps walking until it
            // nearly touches the foe.
            if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.05f)
            {
                // Tags map to target kinds. A collider with none of these tags still returns true,
                // and m_eTarget keeps its previous value.
                if (m_rayHit.collider.CompareTag("Enemy"))
                {
                    m_eTarget = eTarget.E_ENEMY;
                }
                else if (m_rayHit.collider.CompareTag("Boss"))
                {
                    m_eTarget = eTarget.E_BOSS;
                }
                else if (m_rayHit.collider.CompareTag("EnemyAnt"))
                {
                    m_eTarget = eTarget.E_ENEMY_ANT;
                }
                else if (m_rayHit.collider.CompareTag("AntQueen"))
                {
                    m_eTarget = eTarget.E_ANT_QUEEN;
                }
                m_target = m_rayHit.collider.gameObject;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Applies a hit from an Enemy. HP is reduced and shown first, then comes either the death path
    /// or the living path. The death path runs a mutant counterattack on _enemy, the resurrection
    /// roll and returns; the living path runs the mutant reaction and then the tint. Once m_isDie
    /// is set further hits do nothing, so a lethal hit is handled only once.
    /// </summary>
    public void SetDamage(double _fDmg, Enemy _enemy)
    {
        if (m_isDie)
            return;

        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);
        int nRnd = 0;
        // SetHp clamps at 0, so a lethal hit leaves exactly 0 here.
        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_fHP = 0;
            // Only the state changes here; the object stays active until the next FixedUpdate runs
            // SetDie.
            m_eState = eState.E_DIE;

            switch (m_eMutant)
            {
                case eMutant.E_BOMB:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        // The blast is attack plus m_fAbilityProb percent of it, then rage and
                        // crit compound on top. For example 200 with 50 gives 300, rage 20 makes
                        // 360 and crit 50 makes 540.
                        double fDamage = m_fAtkPoint + ((m_fAtkPoint / 100f) * m_fAbilityProb);
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemy.SetDamage(fDamage, Damage.eType.E_BOMB, "자폭");
                    }

                    break;

                case eMutant.E_REFLECT:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        // Sends back m_fAbilityProb percent of the lethal hit, for example 1000
                        // with 10 returns 100 before rage and crit.
                        double fDamage = (_fDmg / 100f) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemy.SetDamage(fDamage, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }

                    break;
            }

            // 부활
            int nResurrection = (int)AntSpriteManager.Instance.GetAntResurrection();
            int nRnum = UnityEngine.Random.Range(1, 101);
            if (nResurrection > 0 && (100 - nResurrection < nRnum))
            {
                GameManager.Instance.SetSpawnResurrectionSoulForMercenary(transform.position, m_nMercenaryCodeNum);
            }
            else
            {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }

            return;
        }

        // Living reactions roll only when the unit survived the hit.
        switch (m_eMutant)
        {
            case eMutant.E_ABSORB:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    // Heals m_fAbilityProb percent of the hit just taken, for example 500 with 20
                    // heals 100, clamped to max HP.
                    double fCure = (_fDmg / 100f) * m_fAbilityProb;
                    SetHp(fCure);
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fCure), Damage.eType.E_CURE, "흡수", false, true, true);
                }
                break;

            case eMutant.E_RAGE:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    // Each trigger adds to m_fAtkPoint itself, so gains compound: 100 with 10
                    // becomes 110, then 121.
                    double fRage = (m_fAtkPoint / 100f) * m_fAbilityProb;
                    m_fAtkPoint += fRage;
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fRage), Damage.eType.E_RAGE, "분노", false, true, true);
                }
                break;

            case eMutant.E_REFLECT:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    float fCri = UnityEngine.Random.Range(0f, 100f);
                    // Same formula as the death case, sent to _enemy while this unit lives.
                    double fReflect = (_fDmg / 100f) * m_fAbilityProb;
                    if (SkillManager.Instance.m_isRageRunning)
                        fReflect += (fReflect / 100f) * SkillManager.Instance.m_fRageAbility;

                    m_isCri = false;
                    if (m_fCriProb > 0 && fCri <= m_fCriProb)
                    {
                        fReflect += (fReflect / 100f) * m_fCriDmg;
                        m_isCri = true;
                    }
                    _enemy.SetDamage(fReflect, Damage.eType.E_REFLECT, "반사", m_isCri);
                }
                break;
        }
        // Starts the 0.1 s tint that FixedUpdate clears.
        if (!m_isDamage)
        {
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }
    }

    /// <summary>
    /// Hit from an EnemyAnt, which supplies its own damage type, label and stun request. Any
    /// non-empty label selects the labelled popup call with _isPlus. Unlike the other overloads it
    /// can stun; that check runs last and only on a unit that survived.
    /// </summary>
    public void SetDamage(double _fDmg, EnemyAnt _enemyAnt, Damage.eType _eType, string _sMutant = "", bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        if (m_isDie)
            return;

        SetHp(-_fDmg);
        // _sMutant defaults to the empty string, so a caller passing no label gets the plain
        // popup.
        if (_sMutant != string.Empty)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, _sMutant, false, true, _isPlus);
        else
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType);

        int nRnd = 0;
        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            switch (m_eMutant)
            {
                case eMutant.E_BOMB:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        double fDamage = m_fAtkPoint + ((m_fAtkPoint / 100f) * m_fAbilityProb);
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemyAnt.SetDamage(fDamage, this, Damage.eType.E_BOMB, "자폭");
                    }

                    break;

                case eMutant.E_REFLECT:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        double fDamage = (_fDmg / 100f) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _enemyAnt.SetDamage(fDamage, this, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }

                    break;
            }

            // 부활
            int nResurrection = (int)AntSpriteManager.Instance.GetAntResurrection();
            int nRnum = UnityEngine.Random.Range(1, 101);
            if (nResurrection > 0 && (100 - nResurrection < nRnum))
            {
                GameManager.Instance.SetSpawnResurrectionSoulForMercenary(transform.position, m_nMercenaryCodeNum);
            }
            else
            {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }

            return;
        }

        switch (m_eMutant)
        {
            case eMutant.E_ABSORB:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    double fCure = (_fDmg / 100f) * m_fAbilityProb;
                    SetHp(fCure);
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fCure), Damage.eType.E_CURE, "흡수", false, true, true);
                }
                break;

            case eMutant.E_RAGE:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    double fRage = (m_fAtkPoint / 100f) * m_fAbilityProb;
                    m_fAtkPoint += fRage;
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fRage), Damage.eType.E_RAGE, "분노", false, true, true);
                }
                break;

            case eMutant.E_REFLECT:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    float fCri = UnityEngine.Random.Range(0f, 100f);
                    double fReflect = (_fDmg / 100f) * m_fAbilityProb;
                    if (SkillManager.Instance.m_isRageRunning)
                        fReflect += (fReflect / 100f) * SkillManager.Instance.m_fRageAbility;

                    m_isCri = false;
                    if (m_fCriProb > 0 && fCri <= m_fCriProb)
                    {
                        fReflect += (fReflect / 100f) * m_fCriDmg;
                        m_isCri = true;
                    }
                    _enemyAnt.SetDamage(fReflect, this, Damage.eType.E_REFLECT, "반사", m_isCri);
                }
                break;
        }

        if (!m_isDamage)
        {
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }
        // A stun applies only when not already stunned, so a second request neither resets nor
        // extends the timer. Frame 0 restarts the animation, which Animation switches to the stand
        // list.
        if(_isStun && !m_isStun)
        {
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fStunContinueTime = _fStunTime;
            m_nCurrAnimIndex = 0;
        }

    }

    /// <summary>
    /// Hit from a boss. It takes the same steps as the Enemy overload, with counterattacks sent to
    /// _boss.
    /// </summary>
    public void SetDamage(double _fDmg, Boss _boss)
    {
        if (m_isDie)
            return;

        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);
        int nRnd = 0;
        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            switch (m_eMutant)
            {
                case eMutant.E_BOMB:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        double fDamage = m_fAtkPoint + ((m_fAtkPoint / 100f) * m_fAbilityProb);
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _boss.SetDamage(fDamage, Damage.eType.E_BOMB, "자폭");
                    }

                    break;

                case eMutant.E_REFLECT:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        double fDamage = (_fDmg / 100f) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _boss.SetDamage(fDamage, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }

                    break;
            }

            // 부활
            int nResurrection = (int)AntSpriteManager.Instance.GetAntResurrection();
            int nRnum = UnityEngine.Random.Range(1, 101);
            if (nResurrection > 0 && (100 - nResurrection < nRnum))
            {
                GameManager.Instance.SetSpawnResurrectionSoulForMercenary(transform.position, m_nMercenaryCodeNum);
            }
            else
            {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }

            return;
        }

        switch (m_eMutant)
        {
            case eMutant.E_ABSORB:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    double fCure = (_fDmg / 100f) * m_fAbilityProb;
                    SetHp(fCure);
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fCure), Damage.eType.E_CURE, "흡수", false, true, true);
                }
                break;

            case eMutant.E_RAGE:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    double fRage = (m_fAtkPoint / 100f) * m_fAbilityProb;
                    m_fAtkPoint += fRage;
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fRage), Damage.eType.E_RAGE, "분노", false, true, true);
                }
                break;

            case eMutant.E_REFLECT:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    float fCri = UnityEngine.Random.Range(0f, 100f);
                    double fReflect = (_fDmg / 100f) * m_fAbilityProb;
                    if (SkillManager.Instance.m_isRageRunning)
                        fReflect += (fReflect / 100f) * SkillManager.Instance.m_fRageAbility;

                    m_isCri = false;
                    if (m_fCriProb > 0 && fCri <= m_fCriProb)
                    {
                        fReflect += (fReflect / 100f) * m_fCriDmg;
                        m_isCri = true;
                    }
                    _boss.SetDamage(fReflect, Damage.eType.E_REFLECT, "반사");
                }
                break;
        }

        if (!m_isDamage)
        {
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }
    }

    /// <summary>
    /// Hit from the ant queen. It takes the same steps as the Enemy overload, with counterattacks
    /// sent to _antQueen.
    /// </summary>
    public void SetDamage(double _fDmg, AntQueen _antQueen)
    {
        if (m_isDie)
            return;

        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);
        int nRnd = 0;
        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            switch (m_eMutant)
            {
                case eMutant.E_BOMB:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        double fDamage = m_fAtkPoint + ((m_fAtkPoint / 100f) * m_fAbilityProb);
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _antQueen.SetDamage(fDamage, Damage.eType.E_BOMB, "자폭");
                    }

                    break;

                case eMutant.E_REFLECT:
                    nRnd = UnityEngine.Random.Range(0, 101);
                    if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                    {
                        float fCri = UnityEngine.Random.Range(0f, 100f);
                        double fDamage = (_fDmg / 100f) * m_fAbilityProb;
                        if (SkillManager.Instance.m_isRageRunning)
                            fDamage += (fDamage / 100f) * SkillManager.Instance.m_fRageAbility;

                        m_isCri = false;
                        if (m_fCriProb > 0 && fCri <= m_fCriProb)
                        {
                            fDamage += (fDamage / 100f) * m_fCriDmg;
                            m_isCri = true;
                        }
                        _antQueen.SetDamage(fDamage, Damage.eType.E_REFLECT, "반사", m_isCri);
                    }

                    break;
            }

            // 부활
            int nResurrection = (int)AntSpriteManager.Instance.GetAntResurrection();
            int nRnum = UnityEngine.Random.Range(1, 101);
            if (nResurrection > 0 && (100 - nResurrection < nRnum))
            {
                GameManager.Instance.SetSpawnResurrectionSoulForMercenary(transform.position, m_nMercenaryCodeNum);
            }
            else
            {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }

            return;
        }

        switch (m_eMutant)
        {
            case eMutant.E_ABSORB:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    double fCure = (_fDmg / 100f) * m_fAbilityProb;
                    SetHp(fCure);
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fCure), Damage.eType.E_CURE, "흡수", false, true, true);
                }
                break;

            case eMutant.E_RAGE:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    double fRage = (m_fAtkPoint / 100f) * m_fAbilityProb;
                    m_fAtkPoint += fRage;
                    GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(fRage), Damage.eType.E_RAGE, "분노", false, true, true);
                }
                break;

            case eMutant.E_REFLECT:
                nRnd = UnityEngine.Random.Range(0, 101);
                if (m_fActiveProb > 0 && nRnd <= m_fActiveProb)
                {
                    float fCri = UnityEngine.Random.Range(0f, 100f);
                    double fReflect = (_fDmg / 100f) * m_fAbilityProb;
                    if (SkillManager.Instance.m_isRageRunning)
                        fReflect += (fReflect / 100f) * SkillManager.Instance.m_fRageAbility;

                    m_isCri = false;
                    if (m_fCriProb > 0 && fCri <= m_fCriProb)
                    {
                        fReflect += (fReflect / 100f) * m_fCriDmg;
                        m_isCri = true;
                    }
                    _antQueen.SetDamage(fReflect, Damage.eType.E_REFLECT, "반사");
                }
                break;
        }

        if (!m_isDamage)
        {
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }
    }

    /// <summary>
    /// Hit with no source. It runs only the HP loss and popup, the resurrection roll on death and
    /// the tint; there are no mutant reactions or counterattacks.
    /// </summary>
    public void SetDamage(double _fDmg)
    {
        if (m_isDie)
            return;

        SetHp(-_fDmg);
        GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_ENEMY_NORMAL);

        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_fHP = 0;
            m_eState = eState.E_DIE;

            // 부활
            int nResurrection = (int)AntSpriteManager.Instance.GetAntResurrection();
            int nRnum = UnityEngine.Random.Range(1, 101);
            if (nResurrection > 0 && (100 - nResurrection < nRnum))
            {
                GameManager.Instance.SetSpawnResurrectionSoulForMercenary(transform.position, m_nMercenaryCodeNum);
            }
            else
            {
                GameManager.Instance.SetSpawnAntSoul(transform.position);
            }

            return;
        }

        if (!m_isDamage)
        {
            m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            m_isDamage = true;
        }
    }

    /// <summary>
    /// Adds a signed amount and clamps the result into [0, m_fMaxHp], and all damage and healing
    /// here go through it. With max 90, 80 HP plus 30 gives 90, and 10 HP minus 25 gives 0.
    /// </summary>
    private void SetHp(double _fHp)
    {
        m_fHP += _fHp;
        if (m_fHP > m_fMaxHp)
        {
            m_fHP = m_fMaxHp;
        }
        else if (m_fHP < 0)
        {
            m_fHP = 0;
        }
    }

    /// <summary>
    /// Grows this unit for the rage skill; Init also starts the same coroutine for units spawned
    /// while rage is on.
    /// </summary>
    public void StartRage()
    {
        StartCoroutine(Co_StartRage());
    }

    /// <summary>
    /// Shrinks this unit back to its cached scale through Co_StopRage.
    /// </summary>
    public void StopRage()
    {
        StartCoroutine(Co_StopRage());
    }

    /// <summary>
    /// Every 0.1 s it moves the scale 15 percent of the way toward 1.5 times m_originScale, and
    /// snaps to that size once within 0.1. From a scale of 1 the gap shrinks 0.5, 0.425 and so on,
    /// reaching 0.1 after 10 steps, about 1 s. If the skill ends midway it snaps back to the origin
    /// scale instead.
    /// </summary>
    IEnumerator Co_StartRage()
    {
        while (true)
        {
            if (!SkillManager.Instance.m_isRageRunning)
            {
                transform.localScale = m_originScale;
                break;
            }
            transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(m_originScale.x * 1.5f, m_originScale.y * 1.5f), 0.15f);
            // Only x is tested; y moves by the same factor each step.
            if (transform.localScale.x >= (m_originScale.x * 1.5f) - 0.1f)
            {
                transform.localScale = m_originScale * 1.5f;
                break;
            }

            // Yields the 0.1 s wait from YieldInstructionCache between steps.
            yield return YieldInstructionCache.WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Shrinks by 15 percent of the gap every 0.1 s until x is within 0.1 of the origin, then snaps
    /// to it. From 1.5 times a scale of 1 this takes 10 steps. It ignores the skill flag and runs
    /// until it reaches the origin scale, unless the object is deactivated first.
    /// </summary>
    IEnumerator Co_StopRage()
    {
        while (true)
        {
            transform.localScale = Vector2.Lerp(transform.localScale, m_originScale, 0.15f);
            if (transform.localScale.x <= m_originScale.x + 0.1f)
            {
                transform.localScale = m_originScale;
                break;
            }

            yield return YieldInstructionCache.WaitForSeconds(0.1f);
        }
    }
}
