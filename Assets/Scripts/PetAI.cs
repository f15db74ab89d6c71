using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Companion pet: idles until an enemy is within range, plays its attack animation, fires one
/// missile on the attack frame, then stands for m_fAtkSpeed seconds before trying again.
/// </summary>
public class PetAI : MonoBehaviour
{
    private SpriteRenderer m_spriteRenderer;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble m_dAtkPoint;       // 펫 공격력 (레이즈 팩토리만)
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_fAtkSpeed;        // 펫 공격속도
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_fCriProb;         // 펫 치명타 확률
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_fCriDmg;          // 펫 치명타 피해
    private float m_fAnimSpeed = 0.1f;                                          // 펫 Attack Animation 속도 지정
    private Ray2D m_ray;                                                        // 펫 사정거리를 위한 Ray2D
    private RaycastHit2D m_rayHit;                                              // 펫 사정거리 Ray2D의 RaycastHit2D

    private List<Sprite> m_listCurrAnim;                                        // 현재 재생되는 애니메이션
    private List<Sprite> m_listStandAnim;                                       // 펫 IDLE 애니메이션만
    private List<Sprite> m_listAtkAnim;                                         // 펫 Attack 애니메이션만

    private int m_nCurrAnimIndex;                                               // 현재 애니메이션 프레임
    private int m_nAtkIndex;                                                    // 펫 공격 순간의 인덱스

    private float m_fAnimTime;

    public enum eState
    {
        E_IDLE,
        E_ATTACK,
        E_STAND
    }

    public eState m_eState;

    public Transform m_rayTr;
    public Transform m_fireTr;

    private float m_fStandTime;                                                 // IDLE 상태일때 동안의 시간 측정 변수

    private int m_nCurrPetCodeNum;                                              // 현재 펫 코드넘버
    private bool m_isAttack;                                                    // 펫이 공격중인지 확인하는 변수

    private void FixedUpdate()
    {
        // Animation runs before the state switch, so the index checked below is the frame just
        // shown.
        Animation();

        switch (m_eState)
        {
            // 만약 펫이 대기상태일 때.
            case eState.E_IDLE:

                // 현재 펫이 공격할 수 있는 거리인지 체크.
                if (CheckAttack())
                {
                    // 상태를 공격으로 변경
                    m_eState = eState.E_ATTACK;

                    // 현재 애니메이션 공격으로 변경.
                    m_listCurrAnim = m_listAtkAnim;
                    m_nCurrAnimIndex = 0;
                    m_fAnimTime = 0f;
                }

                break;

                // 펫이 공격중일때.
            case eState.E_ATTACK:

                // 만약 펫이 실제 공격 중이라면
                if(m_isAttack)
                {
                    //현재 애니메이션 인덱스가 끝이라면.
                    if( m_nCurrAnimIndex == m_listAtkAnim.Count -1)
                    {
                        // 실제 공격은 끝났고, 펫의 상태를 대기상태로 변경.

                        m_isAttack = false;

                        m_eState = eState.E_STAND;

                        // 펫의 애니메이션을 서있을때의 값으로 변경.
                        m_listCurrAnim = m_listStandAnim;
                        m_nCurrAnimIndex = 0;
                        m_fAnimTime = 0f;
                        m_fStandTime = 0f;
                    }
                }
                // 펫이 공격중이 아닐때.
                else
                {
                    // 추가로 공격이 가능하다는 전제하에.
                    if (CheckAttack())
                    {
                        // 현재 애니메이션 인덱스가 공격 순간의 인덱스 라면.
                        if( m_nCurrAnimIndex == m_nAtkIndex )
                        {
                            m_isAttack = true;
                            Fire();
                        }
                    }
                    // 추가로 공격이 불가능하면.
                    else
                    {
                        // 펫의 상태를 IDLE로 변경.
                        m_eState = eState.E_IDLE;

                        // 펫 애니메이션을 서있을때의 값으로 변경.
                        m_listCurrAnim = m_listStandAnim;
                        m_nCurrAnimIndex = 0;
                        m_fAnimTime = 0f;
                    }
                }
                break;

            case eState.E_STAND:

                // Uses fixedDeltaTime because this runs in FixedUpdate; the cooldown is in
                // seconds.
                m_fStandTime += Time.fixedDeltaTime;

                // 만일 펫 공격속도만큼의 시간이 흘렀을때.
                if (m_fStandTime >= m_fAtkSpeed)
                {
                    m_fStandTime = 0f;

                    // 펫을 공격상태로 변경.
                    m_eState = eState.E_ATTACK;

                    // 펫의 현재 애니메이션 인덱스를 0으로 변경.
                    m_listCurrAnim = m_listAtkAnim;
                    m_nCurrAnimIndex = 0;
                    m_fAnimTime = 0f;
                }

                break;
        }
    }
    
    public void Init(int _nPetCodeNum , double _dAtkPoint , float _fAtkSpeed , float _fCriProb , float _fCriDmg)
    {
        // 만약에 팩토리 코드넘버가 0이라면.
        if (_nPetCodeNum == 0)
        {
            gameObject.SetActive(false);

            return;
        }

        // 펫 오브젝트에서 펫 스프라이트렌더러를 세팅해야함.
        if (m_spriteRenderer == null)
            m_spriteRenderer = GetComponent<SpriteRenderer>();

        // Sprites are reloaded only when the pet code changes, so reinitialising the same pet
        // keeps its cached lists.
        if( m_nCurrPetCodeNum != _nPetCodeNum)
        {
            m_nCurrPetCodeNum = _nPetCodeNum;

            SetSprite();
        }

        // Final damage is the given attack times the global pet multiplier.
        m_dAtkPoint = _dAtkPoint * AntSpriteManager.Instance.GetPetAttackPoint();
        m_fAtkSpeed = _fAtkSpeed;
        m_fCriProb = _fCriProb;
        m_fCriDmg = _fCriDmg;


        // 펫 상태 초기화.
        m_isAttack = false;

        m_listCurrAnim = m_listStandAnim;
        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0f;
        m_fStandTime = 0f;
        m_eState = eState.E_IDLE;

        // 펫 스프라이트 초기화.
        m_spriteRenderer.sprite = m_listCurrAnim[m_nCurrAnimIndex];

        gameObject.SetActive(true);
    }

    private void SetSprite()
    {
        // 팩토리 펫의 Idle애니메이션 스프라이트를 받아옴.
        m_listStandAnim = PetManager.Instance.GetStandSprite(m_nCurrPetCodeNum - 1);

        // 팩토리 펫의 Attack애니메이션 스프라이트를 받아옴.
        m_listAtkAnim = PetManager.Instance.GetAtkSprite(m_nCurrPetCodeNum - 1);

        // 팩토리 펫의 공격 순간의 Index를 받아옴.
        m_nAtkIndex = PetManager.Instance.GetAtkIndex(m_nCurrPetCodeNum - 1);
    }

    // 애니메이션 제어
    private void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;

        if (m_fAnimTime >= m_fAnimSpeed)
        {
            m_fAnimTime = 0f;

            m_nCurrAnimIndex++;

            // Wraps to frame 0 so the current list loops; an empty list would throw on the read
            // below.
            if( m_listCurrAnim.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
            }

            m_spriteRenderer.sprite = m_listCurrAnim[m_nCurrAnimIndex];
        }
    }


    private void Fire()
    {
        // m_nCurrPetCodeNum - 1 (배열의 시작은 0)
        PetManager.Instance.FireMissile(m_nCurrPetCodeNum - 1 , m_dAtkPoint , m_fCriProb , m_fCriDmg , m_fireTr.position);
    }


    // Ray를 이용하여 사거리에 타깃이 들어왔는지 체크하는 함수.
    private bool CheckAttack()
    {
        // Ray를 만들어줌.
        m_ray = new Ray2D(m_rayTr.position , m_rayTr.right);

        // ENEMY 레이어만 충돌할 수 있는 Ray를 발사하고 충돌여부를 체크.
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 5f, ( 1 << LayerMask.NameToLayer("ENEMY")));

        // Ray가 충돌하여 감지된 대상이 있고, 감지된 지점과 처음 Ray포지션의 거리가 사거리(5) 이내일때.
        if (m_rayHit.collider != null && Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 5f)
        {
            // 공격 가능.
            return true;
        }
        else
        {
            // 공격 불가능.
            return false;
        }
    }
}
