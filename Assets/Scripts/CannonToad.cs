/*
 * Runs a boss's state machine once per physics step, moving it between idle, stand, attack, move
 * and die. After that it runs timers for the damage flash, the stun and minion spawning, all of
 * which add up Time.fixedDeltaTime. CheckAttack casts a short ray from m_rayTr, and when it finds
 * a tagged ant, trainer or mercenary within 0.9 units it stores m_target and m_eTarget. The attack
 * state reads those two fields to choose which component takes the hit. SetDamage lowers HP, shows
 * a damage number, and either marks the boss dead, which makes the next FixedUpdate deactivate it,
 * or starts the red tint and a stun.
 */
using UnityEngine;

// 대포 두꺼비
public class CannonToad : Boss
{
    /// 변수
    [SerializeField]
    public ToadWeapon m_toadWeapon = null;
    /// 함수
    //--- FixedUpdate----------------------------
    protected override void FixedUpdate()
    {
        // 보스의 상태 Animation
        Animation();

        // 보스의 상태에 따라서 행동
        switch (m_eState)
        {
            // Idle 일 때
            case eState.E_IDLE:
                // While stunned, idle does nothing and waits for the stun timer below to clear
                // m_isStun.
                if (m_isStun)
                    break;
                // 소환 해야할 몬스터가 없을 때 
                if (m_nSpawnMobNum <= 0)
                {
                    // With no minions left to spawn the boss starts walking; otherwise it stays
                    // idle until a target is in range. Each transition resets the frame index to 0
                    // and swaps the sprite list and its speed together, so the new clip starts
                    // cleanly.
                    m_nCurrAnimIndex = 0;
                    m_listCurrSprite = m_listAnimMove;
                    m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                    m_eState = eState.E_MOVE;
                }
                else
                {
                    // 공격 가능 여부 판단
                    if (CheckAttack())
                    {
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack;
                        m_fCurrAnimSpeed = m_fAtkAnimSpeed;
                        m_eState = eState.E_ATTACK;
                    }
                }
                break;

            // Stand 일 때 : 공격 상태 끝 => 공격 상태로 바로 가지 않고 멈춰있다가 정해진 초가 되면 Attack 상태로 바꾸기
            case eState.E_STAND:
                {
                    // Stand works as a cooldown between attacks. For example, with m_fAtkSpeed 1.5
                    // and a 0.02 s fixed step, 75 steps pass before the attack clip starts again.
                    m_fStandTime += Time.fixedDeltaTime;
                    if (m_fStandTime >= m_fAtkSpeed)
                    {
                        m_fStandTime = 0f;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack;
                        m_fCurrAnimSpeed = m_fAtkAnimSpeed;
                        m_eState = eState.E_ATTACK;
                    }
                }
                break;

            // Attack 일 때 (범위 or 차지)
            case eState.E_ATTACK:
                {
                    // Puts the attack clip back if the sprite list was swapped while not stunned.
                    if (!m_isStun)
                        if (m_listCurrSprite != m_listAnimAttack)
                            m_listCurrSprite = m_listAnimAttack;

                    // 공격을 했는지 판단하는 bool
                    if (m_isAttack)
                    {
                        // 다음에 Stand로 전환
                        if (m_nCurrAnimIndex == m_listAnimAttack.Count - 1)
                        {
                            // Once a hit has landed, the clip plays to its last frame and then
                            // switches to stand so the cooldown runs; m_isAttack is cleared here
                            // for the next clip.
                            m_isAttack = false;
                            m_nCurrAnimIndex = 0;
                            m_listCurrSprite = m_listAnimStand;
                            m_fCurrAnimSpeed = m_fStandAnimSpeed;
                            m_eState = eState.E_STAND;
                        }
                    }
                    else
                    {
                        // 공격 가능 여부 판단
                        if (CheckAttack())
                        {
                            // 공격 타이밍의 AnimationIndex일 때
                            if (m_nCurrAnimIndex == m_nAttackIndex)
                            {
                                // 만약 공격 전
                                if (!m_isAttack)
                                {
                                    // 근접
                                    if (m_eTarget == eTarget.E_ANT)
                                    {
                                        // The hit lands at most once per attack clip: only on
                                        // frame m_nAttackIndex and only while m_isAttack is false,
                                        // using the target that CheckAttack just stored.
                                        m_target.GetComponent<Ant>().SetDamage(m_fAtk, this);
                                        GameManager.Instance.PlaySoundForAntAtk();
                                    }
                                    else if (m_eTarget == eTarget.E_TRAINER)
                                    {
                                        GameManager.Instance.PlaySoundForAntAtk();
                                        m_target.GetComponent<TrainerAI>().SetDamage(m_fAtk);
                                        // Only a hit on the trainer spawns dust, at the size Init
                                        // sets.
                                        SpawnDust(m_dustScale);
                                    }
                                    else if (m_eTarget == eTarget.E_MERCENARY)
                                    {
                                        m_target.GetComponent<Mercenary>().SetDamage(m_fAtk, this);
                                        GameManager.Instance.PlaySoundForAntAtk();
                                    }
                                    m_isAttack = true;
                                    GameManager.Instance.PlaySoundForAntAtk();
                                }
                            }
                        }
                        else
                        {
                            // If the target has left range before the hit frame, the boss goes
                            // back to walking.
                            m_nCurrAnimIndex = 0;
                            m_listCurrSprite = m_listAnimMove;
                            m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                            m_eState = eState.E_MOVE;
                        }
                    }
                    break;
                }

            // Move 일 때
            case eState.E_MOVE:
                {
                    // A stunned boss neither attacks nor moves.
                    if (m_isStun)
                        break;
                    // 공격 여부 판단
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
                        // Moves against transform.right at m_fMoveSpeed units per second.
                        transform.Translate((transform.right) * -m_fMoveSpeed * Time.fixedDeltaTime);
                    }
                    break;
                }

            // Die 일 때
            case eState.E_DIE:
                {
                    // Ends any running stun effect before the object is deactivated.
                    if (m_stunEffect != null)
                    {
                        m_stunEffect.EndLoop();
                        m_stunEffect = null;
                    }
                    gameObject.SetActive(false);
                    break;
                }
        }

        // After death nothing below runs, so the flash, stun and spawn timers all stop.
        if (m_isDie)
            return;

        // 현재 보스의 대미지 입었는지 판단
        if (m_isDamage)
        {
            // The red damage tint lasts 0.2 s of fixed time, then the colour returns to white.
            m_fDamageTime += Time.fixedDeltaTime;
            if (m_fDamageTime >= 0.2f)
            {
                m_fDamageTime = 0f;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }

        // 기절했는지 판단
        if (m_isStun)
        {
            // The stun length comes from SetDamage; when it expires the animation restarts at
            // frame 0.
            m_fStunTime += Time.fixedDeltaTime;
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

        // 몬스터 Spawn 가능 판단
        if (m_isSpawnMob)
        {
            // Spawns one minion every m_fSpawnTime seconds at m_mobSpawnTr, and each spawn gets
            // the next order number. With m_nSpawnMobNum at 3 there are three spawns, then
            // m_isSpawnMob turns off and idle switches to walking.
            m_fSpawnTickTime += Time.fixedDeltaTime;
            if (m_fSpawnTickTime >= m_fSpawnTime)
            {
                m_fSpawnTickTime = 0f;
                if (m_nSpawnMobNum > 0)
                {
                    m_nSpawnMobNum -= 1;
                    GameManager.Instance.SpawnBossMob(m_nStatusNum, m_nStatusStage, m_nBGNum, m_nSpawnMobOrderNum, m_mobSpawnTr.position);
                    m_nSpawnMobOrderNum += 1;

                    if (m_nSpawnMobNum <= 0)
                    {
                        m_nSpawnMobNum = 0;
                        m_isSpawnMob = false;
                    }
                }
            }
        }
    }

    //--- 생성 Method ---
    public override void Init(int _nBossCodeNum)
    {
        // Base setup runs first, then the weapon resets its animation, and the dust scale becomes
        // 2.2.
        base.Init(_nBossCodeNum);
        m_toadWeapon.Init();
        m_dustScale = new Vector2(2.2f, 2.2f);
    }

    //--- Damage ---
    public override void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0f)
    {
        if (m_isDie)
            return;

        // The displayed number truncates toward zero before the cast to ulong, so 12.9 damage
        // shows as 12.
        m_fHp -= _fDmg;

        // Damage Effect
        if (_sMutant != string.Empty)
        {
            // A mutant label takes priority and keeps the given type and crit flag. Otherwise a
            // critical hit shows as E_CRITICAL, and a plain hit drops every flag.
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        }
        else if (_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType, string.Empty, false, false, false);
        }

        // On death, m_isDie blocks later damage, E_DIE makes the next step deactivate the boss, a
        // soul drops, and the kill counts toward two quests.
        if (m_fHp <= 0d)
        {
            // 보스가 죽는 행동 코드 입력
            m_isDie = true;
            m_eState = eState.E_DIE;
            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            QuestManager.Instance.Check_Repeat_Quest(5, 1);   // 몬스터 처치 횟수 추가
            QuestManager.Instance.Check_OnDayQuest(4, 1);   // 당일 퀘스트 몬스터 처치 추가
        }
        else
        {
            // 대미지를 받음
            if (!m_isDamage)
            {
                // The tint starts only when no flash is running, so later hits inside the 0.2 s
                // window do not restart it.
                m_isDamage = true;
                m_spriteRenderer.color = new Color32(255, 50, 50, 255);
            }
            // 기절이 발생하고 기절 상태가 아닐 때
            if (_isStun && !m_isStun)
            {
                // A new stun is ignored while already stunned, so an existing stun is never
                // extended or replaced.
                m_isStun = true;
                m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
                m_fContinueStunTime = _fStunTime;
            }
        }
    }

    public override bool CheckAttack()
    {
        // A stunned boss never picks up a target.
        if (m_isStun)
            return false;

        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        // Casts along m_rayTr.right against the ANT and TRAINER layers, and accepts a hit only if
        // its point is within 0.9 units of the ray origin.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, -0.9f, (1 << LayerMask.NameToLayer("ANT")) | (1 << LayerMask.NameToLayer("TRAINER")));

        // A null collider means nothing was hit, so the method falls through to false.
        if (m_rayHit.collider != null)
        {
            if (m_rayHit.collider.CompareTag("Ant"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.9f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_ANT;
                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("Trainer"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.9f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_TRAINER;
                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("Mercenary"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.9f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_MERCENARY;
                    return true;
                }
            }
        }
        return false;
    }

    // Debug 로 Ray 그리기 : Code에서 작성된 Ray만 그릴수있음
    protected override void OnDrawGizmos()
    {
        // Shows the 0.9-unit reach that CheckAttack uses.
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * -0.9f, Color.green);
    }
}
