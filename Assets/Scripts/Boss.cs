/*
 * Drives a boss enemy from the physics step. Each FixedUpdate first advances the sprite animation,
 * then runs a state machine (idle, move, attack, stand, die), then ticks the hit-flash, stun and
 * mob-spawn timers. Init must run before the first step: it resets all runtime state for reuse and
 * loads stats from the boss table row selected by the boss code. CheckAttack probes ahead with a
 * raycast and records the target that the attack state then damages. The state machine and
 * Animation share m_listCurrSprite and m_nCurrAnimIndex, and every state change resets the index
 * to 0 so the new clip starts at its first frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Boss : MonoBehaviour
{
    /// <summary>
    /// Idle holds while mobs remain to be spawned, unless something comes into reach. Move walks
    /// until CheckAttack succeeds, and attack swings once before stand waits out the attack speed.
    /// Die deactivates the object.
    /// </summary>
    protected enum eState { E_IDLE, E_STAND, E_MOVE, E_ATTACK, E_DIE }
    protected enum eTarget { E_NONE, E_ANT, E_TRAINER, E_MERCENARY }

    protected List<Sprite> m_listAnimStand = new List<Sprite>();
    protected List<Sprite> m_listAnimMove = new List<Sprite>();
    protected List<Sprite> m_listAnimAttack = new List<Sprite>();
    /// <summary>
    /// Points at one of the three clip lists. FixedUpdate compares it by reference to tell which
    /// clip is playing.
    /// </summary>
    protected List<Sprite> m_listCurrSprite;
    protected ObscuredInt m_nCurrAnimIndex = 0;
    /// <summary>
    /// Seconds between mob spawns. Init does not reset it.
    /// </summary>
    protected ObscuredFloat m_fSpawnTime = 1.2f;
    protected ObscuredFloat m_fSpawnTickTime = 0f;
    protected ObscuredFloat m_fAnimTime = 0f;
    protected ObscuredFloat m_fStandTime = 0f;
    protected ObscuredInt m_nSkillCount = 0;
    protected ObscuredBool m_isStun = false;
    protected ObscuredFloat m_fDamageTime = 0f;
    protected ObscuredFloat m_fStunTime = 0f;
    /// <summary>
    /// Stun length given by the hit that caused the stun; m_fStunTime counts up to it.
    /// </summary>
    protected ObscuredFloat m_fContinueStunTime = 0f;
    protected Ray2D m_ray;
    protected RaycastHit2D m_rayHit;
    protected LoopEffect m_stunEffect;
    protected SpriteRenderer m_spriteRenderer;
    protected ObscuredBool m_isSetSprite = false;
    /// <summary>
    /// Frame of the attack clip on which damage is dealt, read from the table's AtkIndex.
    /// </summary>
    protected ObscuredInt m_nAttackIndex;
    protected ObscuredBool m_isDamage = false;
    protected ObscuredBool m_isAllStop = false;
    /// <summary>
    /// True once the current swing has landed, so a swing damages only once.
    /// </summary>
    protected ObscuredBool m_isAttack = false;

    public ObscuredDouble m_fMaxHp;
    public ObscuredDouble m_fHp;
    protected ObscuredDouble m_fAtk;
    protected ObscuredFloat m_fAtkSpeed;
    protected ObscuredFloat m_fMoveSpeed;

    protected eState m_eState;
    protected eTarget m_eTarget;
    protected GameObject m_target;
    protected ObscuredInt m_nBossCodeNum = 0;
    /// <summary>
    /// Mobs still to spawn. While above zero, an idle boss does not start walking.
    /// </summary>
    protected ObscuredInt m_nSpawnMobNum = 0;
    protected ObscuredInt m_nSpawnMobOrderNum = 0;
    protected ObscuredInt m_nStatusStage;
    protected ObscuredInt m_nStatusNum;
    protected ObscuredInt m_nBGNum;
    protected ObscuredBool m_isAnimation = false;
    [HideInInspector] public ObscuredBool m_isDie = false;
    protected ObscuredBool m_isSpawnMob = false;

    protected ObscuredFloat m_fCurrAnimSpeed;
    protected ObscuredFloat m_fStandAnimSpeed;
    protected ObscuredFloat m_fMoveAnimSpeed;
    protected ObscuredFloat m_fAtkAnimSpeed;

    protected Vector2 m_dustScale;

    public Transform m_rayTr;
    public Transform m_hitTr;
    public Transform m_damageTr;
    public Transform m_mobSpawnTr;

    /// <summary>
    /// Animation runs first, so the state checks below see the frame that was just shown.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        Animation();
        switch (m_eState)
        {
            case eState.E_IDLE:
                // A stunned idle boss keeps its state until the stun timer below clears.
                if (m_isStun) break;
                if (m_nSpawnMobNum <= 0)
                {
                    m_nCurrAnimIndex = 0;
                    m_listCurrSprite = m_listAnimMove;
                    m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                    m_eState = eState.E_MOVE;
                }
                else
                {
                    if(CheckAttack())
                    {
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack;
                        m_fCurrAnimSpeed = m_fAtkAnimSpeed;
                        m_eState = eState.E_ATTACK;
                    }
                }
                break;

            case eState.E_STAND:
                // Waits out the attack speed before the next swing. For example, an AtkSpeed of
                // 1.5 at a 0.02 s step takes 75 steps.
                m_fStandTime += Time.fixedDeltaTime;
                if (m_fStandTime >= m_fAtkSpeed)
                {
                    m_fStandTime = 0f;
                    m_nCurrAnimIndex = 0;
                    m_listCurrSprite = m_listAnimAttack;
                    m_fCurrAnimSpeed = m_fAtkAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                break;

            case eState.E_ATTACK:
                // Animation swaps in the stand clip while stunned; this puts the attack clip back
                // once the stun ends.
                if (!m_isStun && m_listCurrSprite != m_listAnimAttack)
                {
                    m_listCurrSprite = m_listAnimAttack;
                }

                if (m_isAttack)
                {
                    // After the hit has landed, the swing finishes on the clip's last frame and
                    // the boss drops to stand.
                    if (m_nCurrAnimIndex == m_listAnimAttack.Count - 1)
                    {
                        m_isAttack = false;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimStand;
                        m_fCurrAnimSpeed = m_fStandAnimSpeed;
                        m_eState = eState.E_STAND;
                    }
                }
                else
                {
                    if (CheckAttack())
                    {
                        // Damage lands only on the one frame that equals m_nAttackIndex. m_eTarget
                        // and m_target were just set by CheckAttack in the same step.
                        if (m_nCurrAnimIndex == m_nAttackIndex && !m_isAttack)
                        {
                            if (m_eTarget == eTarget.E_ANT)
                            {
                                m_target.GetComponent<Ant>().SetDamage(m_fAtk, this);
                                GameManager.Instance.PlaySoundForAntAtk();
                            }
                            else if (m_eTarget == eTarget.E_TRAINER)
                            {
                                GameManager.Instance.PlaySoundForAntAtk();
                                m_target.GetComponent<TrainerAI>().SetDamage(m_fAtk);
                            }
                            else if(m_eTarget == eTarget.E_MERCENARY)
                            {
                                GameManager.Instance.PlaySoundForAntAtk();
                                m_target.GetComponent<Mercenary>().SetDamage(m_fAtk, this);
                            }
                            m_isAttack = true;
                            SpawnDust(m_dustScale);
                            GameManager.Instance.PlaySoundForAntAtk();
                        }
                    }
                    else
                    {
                        // Nothing in reach any more, so the boss resumes walking instead of
                        // standing.
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimMove;
                        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                        m_eState = eState.E_MOVE;
                    }
                }
                break;

            case eState.E_MOVE:
                if (!m_isStun)
                {
                    if (CheckAttack())
                    {
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack;
                        m_fCurrAnimSpeed = m_fAtkAnimSpeed;
                        m_eState = eState.E_ATTACK;
                    }
                    else
                    {
                        if(m_listCurrSprite != m_listAnimMove)
                        {
                            m_listCurrSprite = m_listAnimMove;
                        }
                        // Walks against its right axis at m_fMoveSpeed. At 0.6 and a 0.02 s step,
                        // that is 0.012 units per step.
                        transform.Translate(transform.right * -(float)m_fMoveSpeed * Time.fixedDeltaTime);
                    }
                }
                break;

            case eState.E_DIE:
                // The stun effect is ended before deactivation so it does not keep looping.
                if(m_stunEffect != null)
                {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }
                gameObject.SetActive(false);
                break;
        }

        // Timers stop once dead. This also covers a death from SetDamage or SetStop that happens
        // between steps.
        if (m_isDie)
        {
            return;
        }

        if (m_isDamage)
        {
            m_fDamageTime += Time.fixedDeltaTime;
            // The red hit tint lasts 0.2 s, then reverts to white.
            if (m_fDamageTime >= 0.2f)
            {
                m_fDamageTime = 0f;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }
        if (m_isStun)
        {
            m_fStunTime += Time.fixedDeltaTime;
            // The stun clears after its accumulated time reaches m_fContinueStunTime. The frame
            // index resets so the next clip starts cleanly.
            if (m_fStunTime >= m_fContinueStunTime)
            {
                m_fStunTime = 0f;
                m_nCurrAnimIndex = 0;
                if (m_stunEffect)
                {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }
                m_isStun = false;
            }
        }

        if(m_isSpawnMob)
        {
            m_fSpawnTickTime += Time.fixedDeltaTime;
            // Spawns one mob per m_fSpawnTime. With SpawnMob 3 and 1.2 s, mobs appear at 1.2, 2.4
            // and 3.6 s with order numbers 0, 1 and 2. The flag then turns off, which lets an idle
            // boss start moving.
            if(m_fSpawnTickTime >= m_fSpawnTime)
            {
                m_fSpawnTickTime = 0f;
                if (m_nSpawnMobNum > 0)
                {
                    m_nSpawnMobNum--;
                    GameManager.Instance.SpawnBossMob(m_nStatusNum, m_nStatusStage, m_nBGNum, m_nSpawnMobOrderNum, m_mobSpawnTr.position);
                    m_nSpawnMobOrderNum++;
                    if(m_nSpawnMobNum <= 0)
                    {
                        m_nSpawnMobNum = 0;
                        m_isSpawnMob = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets every runtime field so a pooled instance starts fresh. Each table field must parse,
    /// or Parse throws. Decimal fields use the invariant culture, so "1.5" reads the same on any
    /// device locale.
    /// </summary>
    public virtual void Init(int _nBossCodeNum)
    {
        m_nBossCodeNum = _nBossCodeNum;
        m_eTarget = eTarget.E_NONE;
        m_eState = eState.E_IDLE;
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }
        m_spriteRenderer.color = Color.white;
        m_isAnimation = true;
        m_isDie = false;
        m_isSpawnMob = false;
        m_isStun = false;
        m_isDamage = false;
        m_isAllStop = false;
        m_isAttack = false;
        m_nAttackIndex = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["AtkIndex"]["S"].ToString());
        m_nSpawnMobNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["SpawnMob"]["S"].ToString());
        m_nStatusStage = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["StatusStage"]["S"].ToString());
        m_nStatusNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["StatusNum"]["S"].ToString());
        m_nBGNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["BackgroundNum"]["S"].ToString());
        m_fMaxHp = double.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fHp = m_fMaxHp;
        m_fAtk = double.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fAtkSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["AtkSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);

        // Clip lists are fetched on the first Init only; later Inits on the same instance keep
        // them.
        if(!m_isSetSprite)
        {
            SetSprite();
        }
        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0f;
        m_fStandTime = 0f;
        m_fDamageTime = 0f;
        m_fStunTime = 0f;
        m_fContinueStunTime = 0f;
        m_fSpawnTickTime = 0f;
        m_nSpawnMobOrderNum = 0;

        // Move speed is fixed here rather than read from the table.
        m_fMoveSpeed = 0.6f;

        m_listCurrSprite = m_listAnimStand;
        m_fStandAnimSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["StandAnimSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fMoveAnimSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["MoveAnimSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fAtkAnimSpeed = float.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["AtkAnimSpeed"]["S"].ToString(), CultureInfo.InvariantCulture);
        m_fCurrAnimSpeed = m_fStandAnimSpeed;
        // Requires a non-empty stand clip, or indexing frame 0 throws.
        m_spriteRenderer.sprite = m_listCurrSprite[0];
    }

    /// <summary>
    /// Advances one frame each time m_fAnimTime reaches m_fCurrAnimSpeed, wrapping to frame 0. For
    /// example, with 0.1 s and 4 frames, the clip loops every 0.4 s.
    /// </summary>
    protected virtual void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= m_fCurrAnimSpeed)
        {
            m_fAnimTime = 0f;

            // While stunned, the stand clip plays regardless of state.
            if(m_isStun)
            {
                m_listCurrSprite = m_listAnimStand;
            }

            m_nCurrAnimIndex++;
            // Wraps at the end, and also when a clip swap leaves the index past the new clip's
            // length.
            if (m_listCurrSprite.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
            }

            m_spriteRenderer.sprite = m_listCurrSprite[m_nCurrAnimIndex];
        }
    }

    /// <summary>
    /// Only raises the flag; FixedUpdate's timer does the actual spawning.
    /// </summary>
    public virtual void StartMobSpawn()
    {
        m_isSpawnMob = true;
    }

    /// <summary>
    /// Fetches the three clips for this boss code from AntSpriteManager and marks them loaded.
    /// </summary>
    protected virtual void SetSprite()
    {
        int nStandNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["StandNum"]["S"].ToString());
        int nMoveNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["MoveNum"]["S"].ToString());
        int nAtkNum = int.Parse(BattleManager.Instance.m_jd_Boss["rows"][m_nBossCodeNum]["AtkNum"]["S"].ToString());

        m_listAnimStand = AntSpriteManager.Instance.GetBossStandAnim(m_nBossCodeNum);
        m_listAnimMove = AntSpriteManager.Instance.GetBossMoveAnim(m_nBossCodeNum);
        m_listAnimAttack = AntSpriteManager.Instance.GetBossAttackAnim(m_nBossCodeNum);
        m_isSetSprite = true;
    }

    /// <summary>
    /// Left empty here. Subclasses supply HP loss, death and stun handling.
    /// </summary>
    public virtual void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0f)
    {
        
    }

    /// <summary>
    /// Forces the death path without any rewards; the next FixedUpdate deactivates the object.
    /// </summary>
    public virtual void SetStop()
    {
        m_isDie = true;
        m_eState = eState.E_DIE;
    }

    protected virtual void SpawnDust(Vector2 _scale)
    {
        EffectManager.Instance.SpawnDust(m_hitTr.position, _scale);
    }

    /// <summary>
    /// Returns true only when a hit lies within 0.1 units of m_rayTr. As a side effect, it records
    /// m_target and m_eTarget for the attack state.
    /// </summary>
    public virtual bool CheckAttack()
    {
        if (m_isStun)
        {
            return false;
        }

        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        // The mask covers only the ANT and TRAINER layers, so a Mercenary-tagged collider is found
        // only if it sits on one of those layers.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, -5f, (1 << LayerMask.NameToLayer("ANT")) | (1 << LayerMask.NameToLayer("TRAINER")));
        if (m_rayHit.collider != null)
        {
            if (m_rayHit.collider.CompareTag("Ant"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.1f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_ANT;
                    return true;
                }
            }
            else if(m_rayHit.collider.CompareTag("Trainer"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.1f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_TRAINER;
                    return true;
                }
            }
            else if(m_rayHit.collider.CompareTag("Mercenary"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.1f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_MERCENARY;
                    return true;
                }
            }            
        }
        return false;
    }

    /// <summary>
    /// Draws a 0.1-unit line against the right axis, the same length as the reach check in
    /// CheckAttack.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * -0.1f, Color.green);
    }

    /// <summary>
    /// A coroutine form of the stun timeout. It waits _fStunTime, then ends the effect and clears
    /// the stun, just as the timer in FixedUpdate does.
    /// </summary>
    protected virtual IEnumerator Co_StartStun(float _fStunTime)
    {
        m_nCurrAnimIndex = 0;
        yield return YieldInstructionCache.WaitForSeconds(_fStunTime);
        m_nCurrAnimIndex = 0;
        if(m_stunEffect)
        {
            m_stunEffect.EndLoop();
            m_stunEffect = null;
        }
        m_isStun = false;
    }
}
