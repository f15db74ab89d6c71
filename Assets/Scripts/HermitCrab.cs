/*
 * A boss that runs its own tick-by-tick state machine and hits through an area collider rather
 * than damaging its target directly. Each FixedUpdate first advances the animation, then acts on
 * the state. Idle waits for spawned mobs, move walks until CheckAttack finds a target, attack
 * switches the splash collider on at frame m_nAttackIndex and off afterwards, and stand waits out
 * m_fAtkSpeed before the next swing. After the switch, unless dead, it runs the damage-flash, stun
 * and mob-spawn timers that SetDamage feeds, while Init arms the collider with the attack value.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;

using System;

public class HermitCrab : Boss
{
    /// <summary>
    /// Enabled from the attack frame until the animation moves past it; Init hands it m_fAtk and
    /// this boss.
    /// </summary>
    public GameObject m_splashCollider;
    /// <summary>
    /// True while the collider is on, so it is switched off exactly once per swing.
    /// </summary>
    ObscuredBool m_isCollOn = false;

    protected override void FixedUpdate()
    {
        // Animation runs before the switch, so the frame checks below see this tick's frame index.
        Animation();

        switch (m_eState)
        {
            case eState.E_IDLE:
                {
                    if (m_isStun)
                        break;

                    // Idle holds while mobs remain to spawn and leaves only to attack; once the
                    // count reaches 0 the boss starts walking.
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
                    // Attack cooldown: with a 0.02 s step and m_fAtkSpeed of 1.0, the boss stands
                    // for 50 ticks before the next swing. Stun and target are not checked here.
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
                    // After a stun, the attack frames are restored only once the stun has ended.
                    if (!m_isStun)
                        if (m_listCurrSprite != m_listAnimAttack)
                            m_listCurrSprite = m_listAnimAttack;

                    if (m_isAttack)
                    {
                        // Turns the collider off as soon as the frame leaves m_nAttackIndex, so
                        // the hit area exists only during that frame.
                        if(m_isCollOn && m_nCurrAnimIndex != m_nAttackIndex)
                        {
                            m_isCollOn = false;
                            m_splashCollider.SetActive(false);
                        }

                        // On the last attack frame (index 7 for eight sprites), the swing ends and
                        // the boss stands for the cooldown.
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
                            // Setting m_isAttack moves later ticks into the branch above, so the
                            // collider is enabled only once per swing.
                            if (m_nCurrAnimIndex == m_nAttackIndex && !m_isAttack)
                            {
                                m_isCollOn = true;
                                m_splashCollider.SetActive(true);

                                m_isAttack = true;
                                SpawnDust(m_dustScale);
                                GameManager.Instance.PlaySoundForAntAtk();
                            }
                        }
                        else
                        {
                            // If the target is gone before the hit frame, the swing is dropped and
                            // the boss walks again.
                            m_nCurrAnimIndex = 0;
                            m_listCurrSprite = m_listAnimMove;
                            m_fCurrAnimSpeed = m_fMoveAnimSpeed;

                            m_eState = eState.E_MOVE;
                        }
                    }
                }
                break;

            case eState.E_MOVE:
                {
                    // A stun freezes walking and attack starts, while the stun timer below keeps
                    // running.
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

                        // Moves against its right axis at m_fMoveSpeed units per second, because
                        // the step is scaled by the fixed delta.
                        transform.Translate(transform.right * -m_fMoveSpeed * Time.fixedDeltaTime);
                    }
                }
                break;

            case eState.E_DIE:
                {
                    // Ends a running stun effect before the boss object is deactivated.
                    if (m_stunEffect != null)
                    {
                        m_stunEffect.EndLoop();
                        m_stunEffect = null;
                    }

                    gameObject.SetActive(false);
                }
                break;
        }

        // Once dead, no timers run; the die state has already deactivated the object on this tick.
        if (m_isDie)
            return;

        if (m_isDamage)
        {
            m_fDamageTime += Time.fixedDeltaTime;
            // The red hit tint lasts 0.2 s of fixed time before returning to white.
            if (m_fDamageTime >= 0.2f)
            {
                m_fDamageTime = 0;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }

        if (m_isStun)
        {
            m_fStunTime += Time.fixedDeltaTime;
            // When the stun expires, the animation restarts from frame 0.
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
            // Spawns one mob every m_fSpawnTime, and the order number rises by one per spawn.
            // Three pending mobs therefore appear over three intervals with consecutive order
            // numbers.
            if (m_fSpawnTickTime >= m_fSpawnTime)
            {
                m_fSpawnTickTime = 0;
                if (m_nSpawnMobNum > 0)
                {
                    --m_nSpawnMobNum;

                    GameManager.Instance.SpawnBossMob(m_nStatusNum, m_nStatusStage, m_nBGNum, m_nSpawnMobOrderNum, m_mobSpawnTr.position);
                    ++m_nSpawnMobOrderNum;

                    // Reaching zero stops spawning, which lets the idle state switch to walking.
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

        m_dustScale = new Vector2(3.2f, 3.2f);
        // Runs after base.Init, so the collider receives m_fAtk as it stands after the base setup.
        m_splashCollider.GetComponent<SplashCollider>().Init(m_fAtk, this);
    }

    public override void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        if (m_isDie)
            return;

        m_fHp -= _fDmg;

        if (_sMutant != string.Empty)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        else if (_isCri)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);
        else
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (UInt64)Math.Truncate(_fDmg), _eType);

        // HP of exactly 0 also counts as death, and the state switch makes the next update
        // deactivate the boss.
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

        // The stun effect uses the renderer's sorting layer and order so it draws at the boss's
        // depth. A second stun hit while stunned does not extend the duration.
        if (_isStun && !m_isStun)
        {
            m_isStun = true;
            m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
            m_fContinueStunTime = _fStunTime;
        }
    }
}
