/*
 * A boss that runs its own state machine and damages its target directly, striking on a repeating
 * frame pattern within the attack animation. Each FixedUpdate advances the animation, then acts on
 * the state. Idle waits for spawned mobs, move walks until CheckAttack finds a target, and attack
 * hits whenever the frame index modulo m_nAttackIndex is 1, rearming when it is 0. The attack
 * state leaves only when the target is lost. After the switch, unless dead, the damage-flash, stun
 * and mob-spawn timers run, fed by SetDamage.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using System;

public class Mantis : Boss
{
    protected override void FixedUpdate()
    {
        // The frame index is advanced first, so the modulo tests below use this tick's frame.
        Animation();

        switch (m_eState)
        {
            case eState.E_IDLE:
                {
                    if (m_isStun)
                        break;

                    // Idle lasts while mobs remain to spawn; after that the boss walks.
                    if (m_nSpawnMobNum <= 0)
                    {
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimMove;
                        m_fCurrAnimSpeed = m_fMoveAnimSpeed;

                        m_eState = eState.E_MOVE;
                    }
                    else
                    {
                        if (CheckAttack())
                        {
                            m_nCurrAnimIndex = 0;
                            m_listCurrSprite = m_listAnimAttack;
                            m_fCurrAnimSpeed = m_fAtkAnimSpeed;

                            m_eState = eState.E_ATTACK;
                        }
                    }
                }
                break;

            case eState.E_STAND:
                {
                    // Stand waits m_fAtkSpeed of fixed time, then starts a fresh swing from frame
                    // 0.
                    m_fStandTime += Time.fixedDeltaTime;
                    if (m_fStandTime >= m_fAtkSpeed)
                    {
                        m_fStandTime = 0;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack;
                        m_fCurrAnimSpeed = m_fAtkAnimSpeed;

                        m_eState = eState.E_ATTACK;
                    }
                }
                break;

            case eState.E_ATTACK:
                {
                    if (!m_isStun)
                        if (m_listCurrSprite != m_listAnimAttack)
                            m_listCurrSprite = m_listAnimAttack;

                    if (m_isAttack)
                    {
                        // m_nAttackIndex must be non-zero for these tests. After a hit, each tick
                        // stops here until the frame index is a multiple of m_nAttackIndex, which
                        // rearms the attack; until then the target is not rechecked.
                        if (m_nCurrAnimIndex % m_nAttackIndex == 0)
                            m_isAttack = false;
                        else break;
                    }

                    if (CheckAttack())
                    {
                        // Hits land on frames with remainder 1. With m_nAttackIndex of 3 that is
                        // frames 1, 4 and 7, rearmed on 0, 3 and 6, so a long animation strikes
                        // several times. m_nAttackIndex must be at least 2 for this test to match.
                        // m_isAttack stops several ticks on the same frame from hitting twice.
                        if (m_nCurrAnimIndex % m_nAttackIndex == 1 && !m_isAttack)
                        {
                            // Damage goes to the component that matches m_eTarget. Any other
                            // target value still plays the swing dust and sound but deals no
                            // damage.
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
                            else if (m_eTarget == eTarget.E_MERCENARY)
                            {
                                m_target.GetComponent<Mercenary>().SetDamage(m_fAtk, this);
                                GameManager.Instance.PlaySoundForAntAtk();
                            }

                            m_isAttack = true;
                            SpawnDust(m_dustScale);
                            GameManager.Instance.PlaySoundForAntAtk();
                        }
                    }
                    else
                    {
                        // When the target is lost, the boss walks again from the first move frame.
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimMove;
                        m_fCurrAnimSpeed = m_fMoveAnimSpeed;

                        m_eState = eState.E_MOVE;
                    }
                }
                break;

            case eState.E_MOVE:
                {
                    // A stun freezes walking and attack starts.
                    if (m_isStun)
                        break;

                    if (CheckAttack())
                    {
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack;
                        m_fCurrAnimSpeed = m_fAtkAnimSpeed;

                        m_eState = eState.E_ATTACK;
                    }
                    else
                    {
                        if (m_listCurrSprite != m_listAnimMove)
                            m_listCurrSprite = m_listAnimMove;

                        // Moves against its right axis at m_fMoveSpeed per second of fixed time.
                        transform.Translate(transform.right * -m_fMoveSpeed * Time.fixedDeltaTime);
                    }
                }
                break;

            case eState.E_DIE:
                {
                    // Compares through UnityEngine.Object, so Unity's equality, which treats a
                    // destroyed object as null, decides whether the effect is ended.
                    if ((UnityEngine.Object)m_stunEffect != (UnityEngine.Object)null)
                    {
                        m_stunEffect.EndLoop();
                        m_stunEffect = null;
                    }

                    gameObject.SetActive(false);
                }
                break;
        }

        // After death the timers stop; the die state has already deactivated the object on this
        // tick.
        if (m_isDie)
            return;

        if(m_isDamage)
        {
            m_fDamageTime += Time.fixedDeltaTime;
            // The red hit tint lasts 0.2 s.
            if(m_fDamageTime >= 0.2f)
            {
                m_fDamageTime = 0;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }

        if (m_isStun)
        {
            m_fStunTime += Time.fixedDeltaTime;
            // The stun ends after m_fContinueStunTime, and the animation restarts at frame 0.
            if (m_fStunTime >= m_fContinueStunTime)
            {
                m_fStunTime = 0;
                m_nCurrAnimIndex = 0;

                if (m_stunEffect != null)
                {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }

                m_isStun = false;
            }
        }

        if (m_isSpawnMob)
        {
            m_fSpawnTickTime += Time.fixedDeltaTime;
            // Spawns one mob every m_fSpawnTime. Each mob gets the next order number, and spawning
            // stops when the count reaches 0.
            if (m_fSpawnTickTime >= m_fSpawnTime)
            {
                m_fSpawnTickTime = 0;
                if (m_nSpawnMobNum > 0)
                {
                    --m_nSpawnMobNum;

                    GameManager.Instance.SpawnBossMob(m_nStatusNum, m_nStatusStage, m_nBGNum, m_nSpawnMobOrderNum, m_mobSpawnTr.position);
                    ++m_nSpawnMobOrderNum;

                    if (m_nSpawnMobNum <= 0)
                    {
                        m_nSpawnMobNum = 0;
                        m_isSpawnMob = false;
                    }
                }
            }
        }
    }

    public override void Init(int _nBossCodeNum)
    {
        base.Init(_nBossCodeNum);

        // The base setup is kept; only the dust scale is replaced.
        m_dustScale = new Vector2(2.4f, 2.4f);
    }

    public override void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        if (m_isDie)
            return;

        m_fHp -= _fDmg;

        if (_sMutant != string.Empty)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)System.Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        else if (_isCri)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)System.Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);
        else
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)System.Math.Truncate(_fDmg), _eType);

        // HP of exactly 0 counts as death, and the die state deactivates the object on the next
        // update.
        if (m_fHp <= 0)
        {
            m_isDie = true;
            m_eState = eState.E_DIE;

            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            QuestManager.Instance.Check_Repeat_Quest((int)QuestManager.eRepeatType.E_BOSS, 1);
            QuestManager.Instance.Check_OnDayQuest((int)QuestManager.eOnDayType.E_BOSS, 1);
            return;
        }

        if (!m_isDamage)
        {
            m_isDamage = true;
            m_spriteRenderer.color = new Color32(255, 50, 50, 255);
        }

        // A stun hit while already stunned leaves the current duration unchanged.
        if (_isStun && !m_isStun)
        {
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fContinueStunTime = _fStunTime;
        }
    }
}
