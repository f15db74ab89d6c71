using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 타란튤라 폭발 이펙트 처리
/// </summary>
public class TarantulaBombEffect : MonoBehaviour
{
    public SpriteRenderer m_spriteRenderer;     //스프라이트 랜더러

    private int m_nCurrAnimIndex;               //애니메이션 진행 순서 표시 인덱스
    private int m_nSplashCount;                 //타격 횟수 체크 변수
    private double m_dDmg;                      //데미지랑임
    private float m_fAnimTime = 0.1f;           //이미지 재생 시간
    public Sprite[] m_animSprite;               //이펙트 이미지
    public bool m_isPool;                       //Pool 상태 체크변수

    /// <summary>
    /// 애니메이션 재생 이펙트 처리
    /// </summary>
    void FixedUpdate()
    {
        m_fAnimTime += Time.fixedDeltaTime;
        if(m_fAnimTime >= 0.1f)
        {
            m_spriteRenderer.sprite = m_animSprite[m_nCurrAnimIndex];
            m_fAnimTime = 0;
            m_nCurrAnimIndex++;
            // Plays each frame for 0.1 s, then pools itself after the last frame.
            if (m_nCurrAnimIndex >= m_animSprite.Length)
            {
                m_nCurrAnimIndex = 0;
                EndEffect();
            }
        }
    }

    /// <summary>
    /// 초기화 함수
    /// </summary>
    public void Init(Vector2 _pos, double _dDmg)
    {
        m_isPool = false;
        m_dDmg = _dDmg;

        //이팩트 요소 초기화
        m_nCurrAnimIndex = 0;
        m_nSplashCount = 0;
        // Zero so the first frame set here is shown a full 0.1 s before advancing.
        m_fAnimTime = 0;
        m_spriteRenderer.sprite = m_animSprite[m_nCurrAnimIndex];
        transform.position = _pos;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 이펙트 종료
    /// </summary>
    public void EndEffect()
    {
        m_isPool = true;
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_isPool)
        {
            return;
        }

        // Counter starts at 0 and is checked before incrementing, so up to six units are hit per
        // burst.
        if(m_nSplashCount > 5) //폭발 대상 체크
        {
            return;
        }

        // Each unit type is damaged through its own component; other tags are ignored and not
        // counted.
        if (collision.CompareTag("Trainer"))    //폭발 효과 닿은 대상이 사용자라면 체력 변동 적용
        {
            GameManager.Instance.PlaySoundForAntAtk(); //대상에게 SE 출력
            collision.GetComponent<TrainerAI>().SetDamage(m_dDmg);
            m_nSplashCount++;
        }
        else if (collision.CompareTag("Ant"))   //폭발 효과 닿은 대상이 아군몬스터라면 체력 변동 적용
        {
            m_nSplashCount++;
            GameManager.Instance.PlaySoundForAntAtk(); //대상에게 SE 출력
            collision.GetComponent<Ant>().SetDamage(m_dDmg);
        }
        else if (collision.CompareTag("Mercenary")) //폭발 효과 닿은 대상이 용병이라면 체력 변동 적용
        {
            m_nSplashCount++;
            GameManager.Instance.PlaySoundForAntAtk(); //대상에게 SE 출력
            collision.GetComponent<Mercenary>().SetDamage(m_dDmg);
        }
    }
}
