using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Small spider spawned and reused by Tarantula; it walks left, bites one trainer per attack cycle,
/// can be stunned, and on death asks the boss for a burst effect.
/// </summary>
public class ChildTrantula : MonoBehaviour
{
    public enum eState
    {
        E_STAND = 0,
        E_MOVE,
        E_ATTACK,
        E_DIE
    }

    [HeaderAttribute("Enemy Info")]
    public eState m_eState;                 //몬스터 상태 변수

    private List<Sprite> m_listAnimStand;   //몬스터 Stand 이미지
    private List<Sprite> m_listAnimMove;    //몬스터 Move 이미지
    private List<Sprite> m_listAnimAttack;  //몬스터 Attack 이미지

    private Transform m_tr;                  //몬스터 위치
    private SpriteRenderer m_spriteRenderer;//몬스터의 SpriteRenderer 객체
    [SerializeField]
    private List<Sprite> m_listCurrSprite;  //현재 몬스터의 애니메이션 이미지 리스트 변수
    [SerializeField]
    private ObscuredInt m_nCurrAnimIndex = 0;      //애니메이션 진행 순서 표시 변수
    [SerializeField]
    private ObscuredInt m_nAttackIndex;            //공격할 이미지 표시 변수
    [SerializeField]
    private ObscuredFloat m_fStandAnimSpeed = 0.1f;//몬스터 Stand 애니메이션 속도 조절 변수
    [SerializeField]
    private ObscuredFloat m_fMoveAnimSpeed = 0.1f; //몬스터 Move 애니메이션 속도 조절 변수
    [SerializeField]
    private ObscuredFloat m_fAttackAnimSpeed = 0.1f;//몬스터 Attack 애니메이션 속도 조절 변수
    private ObscuredFloat m_fCurrAnimSpeed;        //몬스터의 현재 애니메이션 속도 조절 변수

    private ObscuredFloat m_fAnimTime = 0; //몬스터 애니메이션 수행 시간 체크 변수
    private ObscuredFloat m_fStandTime = 0;//몬스터 Stand 애니메이션 시간 체크 변수
    private ObscuredFloat m_fDamageTime = 0;//몬스터 Damage 시간 체크 변수
    private ObscuredFloat m_fStunTime = 0; //몬스터 기절 시간 체크 변수
    private ObscuredFloat m_fStunContinueTime = 0; //몬스터 기절 지속 시간

    private ObscuredFloat m_fAttackSpeed = 0.75f;     //몬스터 공격 속도
    private ObscuredFloat m_fMoveSpeed = 0.9f;        //몬스터 진행 속도

    private Ray2D m_ray;                //몬스터의 닿을 수 있는 확인 레이
    private RaycastHit2D m_rayHit;      //몬스터의 닿을 수 있는 확인 레이
    private GameObject m_target;        //몬스터와 충돌하고 있는 아군객체

    private LoopEffect m_stunEffect;    //기절 효과

    private Tarantula m_tarantula;      //타란튤라(무기 참조)
    private Vector2 m_dustScale = new Vector2(1.2f, 1.2f); //먼지 이펙트 스케일

    public Transform m_rayTr;           //몬스터 Ray 기준 위치
    public Transform m_hitTr;           //몬스터 공격 기준 위치
    public Transform m_damageTr;        //몬스터 데미지 표시 위치
    public Transform m_bombTr;          //몬스터 폭발 효과 스폰 위치

    public ObscuredInt m_nEnemyCodeNum = -1;//적의 번호
    public ObscuredBool m_isDie = false;    //죽었는지 확인
    public ObscuredDouble m_fMaxHp;         //Boss 최대 Hp
    public ObscuredDouble m_fHP;            //Boss 현재 Hp
    public ObscuredDouble m_fAtkPoint;      //몬스터 공격력
    private ObscuredBool m_isHpProgress = false;    //Hp 바가 배면에 다른 이미지로 갱신되어야 하는지 체크 변수
    private ObscuredBool m_isDamage = false;//
    public ObscuredBool m_isStun = false;  //몬스터 기절 변수
    private ObscuredBool m_isAttack = false;//몬스터 공격 체크

    /// <summary>
    /// 애니메이션 설정 및 Ray 출력, 상태 구분
    /// </summary>
    void FixedUpdate()
    {
        Animation();

        // Animation runs first each step, so frame index checks below see the frame already shown
        // this step.
        switch (m_eState)
        {
            case eState.E_MOVE:
                // 기절 상태일 땐 Move 동작 무시
                if (m_isStun) break; 

                // Only when not stunned; CheckAttack also returns false while stunned, so a
                // stunned spider never switches to attack here.
                bool isTargetFound = CheckAttack();

                if (isTargetFound)
                {
                    m_fAnimTime = 0;
                    m_nCurrAnimIndex = 0;
                    m_listCurrSprite = m_listAnimAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                else
                {
                    if (m_listCurrSprite != m_listAnimMove)
                    {
                        m_listCurrSprite = m_listAnimMove;
                    }
                    // Moves left along its own right axis at 0.9 units per second; with a 0.02 s
                    // step that is 0.018 units per step.
                    m_tr.Translate(m_tr.right * -m_fMoveSpeed * Time.fixedDeltaTime);
                }
                break;
            case eState.E_ATTACK:
                // 기절 상태가 아닐 때만 공격 애니메이션 유지
                if (!m_isStun && m_listCurrSprite != m_listAnimAttack)
                {
                    m_listCurrSprite = m_listAnimAttack;
                }

                // Once the bite has landed, the spider waits for the last attack frame before
                // standing, so the bite lands at most once per attack animation.
                if (m_isAttack)//공격 애니메이션 진행 완료시
                {
                    // With seven attack frames this is index 6; the bite lands at index 4, two
                    // frames earlier.
                    if (m_nCurrAnimIndex == m_listAnimAttack.Count - 1)
                    {
                        m_isAttack = false;
                        m_fAnimTime = 0;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimStand;
                        m_fCurrAnimSpeed = m_fStandAnimSpeed;
                        m_eState = eState.E_STAND;
                    }
                }
                else
                {
                    // Before the bite, a target leaving range sends the spider back to moving with
                    // the animation reset.
                    bool isTargetStillOnRange = CheckAttack();

                    if (isTargetStillOnRange)
                    {
                        //공격 시점 체크
                        if (m_nCurrAnimIndex == m_nAttackIndex && !m_isAttack)
                        {
                            // m_target is the collider stored by the CheckAttack call just above,
                            // so it refers to this step's hit.
                            m_target.GetComponent<TrainerAI>().SetDamage(m_fAtkPoint); // 공격 판정 시점에 상대 객체에 데미지를 준다.

                            GameManager.Instance.PlaySoundForAntAtk();                          // 상대 몬스터를 공격 했을 경우 해당 SE를 출력
                            EffectManager.Instance.SpawnDust(m_hitTr.position, m_dustScale);    // 타격시 타격 이펙트 스폰

                            m_isAttack = true;
                        }
                    }
                    else
                    {
                        m_fAnimTime = 0;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimMove;
                        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                        m_eState = eState.E_MOVE;
                    }
                }
                break;
            case eState.E_STAND:
                // Stand is the pause between bites: 0.75 s here, then a fresh attack animation
                // from frame 0.
                m_fStandTime += Time.fixedDeltaTime;
                if (m_fStandTime >= m_fAttackSpeed)
                {
                    m_fAnimTime = 0;
                    m_fStandTime = 0;
                    m_nCurrAnimIndex = 0;
                    m_listCurrSprite = m_listAnimAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                break;
            // E_DIE is set by SetDamage without deactivating; this step turns it into SetDie, so
            // the object is hidden one physics step later.
            case eState.E_DIE:
                SetDie();
                break;
        }

        // Damage tint lasts 0.1 s, then reverts to white.
        if (m_isDamage)
        {
            m_fDamageTime += Time.fixedDeltaTime;
            if (m_fDamageTime >= 0.1f)
            {
                m_fDamageTime = 0;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }

        if (m_isStun)
        {
            m_fStunTime += Time.fixedDeltaTime;
            // Stun length comes from the hit that caused it; a value of 0 ends the stun on the
            // next step.
            if (m_fStunTime >= m_fStunContinueTime)
            {
                m_fStunTime = 0;
                // Restarting at frame 0 avoids indexing past the end of the list shown during stun
                // when the previous list is restored.
                m_nCurrAnimIndex = 0;

                // The stun effect is released and dropped so a later stun spawns a new one and
                // SetDie does not end it twice.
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
    /// 타란튤라 초기화
    /// </summary>
    /// <param name="_spawnPos">스폰 위치</param>
    public void Init(Vector2 _spawnPos, int _nOrderNum, Tarantula _tarantula = null,
        List<Sprite> _listStand = null, List<Sprite> _listAtk = null, List<Sprite> _listMove = null)
    {
        // Components are looked up only on the first call; pooled reuse keeps them.
        if (m_spriteRenderer == null) // 이미 SpriteRenderer가 있으면 GetComponent 생략
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
            m_tr = GetComponent<Transform>();
        }
        m_spriteRenderer.color = Color.white;
        m_spriteRenderer.sortingOrder = _nOrderNum;

        //타란튤라 요소 초기화
        m_eState = eState.E_MOVE;
        // Enabled before the reset, so Unity events may run on the object while the fields below
        // still hold the previous life's values.
        gameObject.SetActive(true);

        if (_listStand != null)
        {
            m_listAnimStand = _listStand;
        }
        if (_listAtk != null)
        {
            m_listAnimAttack = _listAtk;
        }
        if (_listMove != null)
        {
            m_listAnimMove = _listMove;
        }

        if (_tarantula != null)
        {
            m_tarantula = _tarantula;
        }
        m_nCurrAnimIndex = 0;
        m_fStandTime = 0;
        m_fAnimTime = 0;
        m_fDamageTime = 0;
        // Clearing m_isDie is what marks this slot as taken; Tarantula treats m_isDie == true as
        // free for reuse.
        m_isDie = false;
        m_isDamage = false;
        m_isStun = false;
        m_isAttack = false;

        m_nAttackIndex = 4; //이펙트, 타격음 출력 시점
        m_fMaxHp = 5249955;
        m_fHP = m_fMaxHp;
        m_fAtkPoint = 500000;
        m_tr.position = _spawnPos;
        m_listCurrSprite = m_listAnimMove;
        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
        // Needs a non-empty move list, or indexing element 0 throws.
        m_spriteRenderer.sprite = m_listCurrSprite[0];
    }

    /// <summary>
    /// 상태 별 타란튤라의 애니메이션 출력
    /// </summary>
    public void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;

        if (m_fAnimTime >= m_fCurrAnimSpeed)
        {
            m_fAnimTime = 0;
            // While stunned the stand frames are shown regardless of state; states switch lists
            // back when the stun ends.
            if (m_isStun)
            {
                m_listCurrSprite = m_listAnimStand;
            }
            m_nCurrAnimIndex++;

            // Checked after the increment so that a list shorter than the current index, after a
            // list swap, wraps safely.
            if (m_listCurrSprite.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
            }
            m_spriteRenderer.sprite = m_listCurrSprite[m_nCurrAnimIndex];
        }
    }

    /// <summary>
    /// 몬스터 이펙트 
    /// </summary>
    public void SetDie()
    {
        m_isDie = true;
        m_eState = eState.E_DIE;
        if (m_stunEffect != null)
        {
            m_stunEffect.EndLoop();
            m_stunEffect = null;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 보스 타격 처리 함수
    /// </summary>
    /// <param name="_fDmg">타격 데미지</param>
    /// <param name="_isCri">크리 여부</param>
    public void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0)
    {
        // Damage after death is ignored, so a second lethal hit cannot spawn another burst.
        if ((bool)m_isDie)
            return;

        m_fHP -= _fDmg;

        // Any non-empty mutant tag takes priority over the critical display.
        if (_sMutant != string.Empty)
        {
            // Truncate then cast to ulong; a negative damage value does not fit in ulong.
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg),
                _eType, _sMutant, _isCri, true, _isPlus);// 데미지 출력
        }
        else if (_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg),
                Damage.eType.E_CRITICAL, _sMutant, _isCri, true, _isPlus);// 데미지 출력
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg),
                _eType, string.Empty, false, false, false);// 데미지 출력
        }

        // Death spawns the burst with the spider's own attack power (500000) as its damage, at
        // m_bombTr.
        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_eState = eState.E_DIE;
            m_tarantula.SpawnBombEffect(m_bombTr.position, m_fAtkPoint);
        }
        else
        {
            if (!m_isDamage)
            {
                m_isDamage = true;
                m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            }
            // A stun that is already active is not extended or refreshed by a new stun hit.
            if (_isStun && !m_isStun)
            {
                m_isStun = true;
                m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
                m_fStunContinueTime = _fStunTime;
                m_nCurrAnimIndex = 0;
            }
        }
    }

    /// <summary>
    /// 몬스터와 닿은 적이 있는지 확인
    /// </summary>
    private bool CheckAttack()
    {
        // Stunned spiders never find a target, which keeps attack from starting or continuing.
        if (m_isStun)
            return false;

        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);

        // NameToLayer returns -1 for an unknown name, and 1 << -1 would give a single-bit mask on
        // the top layer.
        int trainerLayerMask = 1 << LayerMask.NameToLayer("TRAINER");
        // Distance -1 is treated by Physics2D as no limit; range is enforced by the 0.1 check
        // below instead.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, -1, trainerLayerMask);

        if (m_rayHit.collider != null && m_rayHit.collider.CompareTag("Trainer"))
        {
            float dist = Vector2.Distance(m_rayTr.position, m_rayHit.point);

            // A target counts only when its collider is within 0.1 units of the ray origin.
            if (dist <= 0.1f)
            {
                m_target = m_rayHit.collider.gameObject;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 디버그 시 라인 그리기
    /// </summary>
    void OnDrawGizmos()
    {
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * -0.1f, Color.green);
    }
}
