/*
 * A pet projectile that moves along its right direction every fixed step until a trigger hits a
 * recognized target. On a hit it rolls a critical, damages the target through that target's own
 * component, spawns a dust effect, plays an attack sound and deactivates. Init sets the damage
 * values and position for each shot. Stop ends a shot from outside.
 */
using System;
using UnityEngine;

public class PetMissile : MonoBehaviour
{
    private Transform transform;
    private SpriteRenderer m_spriteRenderer;
    private int m_nCurrAnimIndex;
    private float m_fAnimTime;

    private double m_dDmg;
    private float m_fCriProb;
    private float m_fCriDmg;
    private bool m_isCri;

    /// <summary>
    /// This is distance per fixed step, not per second. At a 0.02 s fixed step it comes to 5 units
    /// per second.
    /// </summary>
    private float m_fMoveSpeed = 0.1f;

    /// <summary>
    /// Init shows frame 0 of this array, so the array must hold at least one sprite.
    /// </summary>
    public Sprite[] m_arrAnimSrite;

    [HideInInspector]
    public bool m_isPool;

    /// <summary>
    /// Scale passed to the dust effect spawned at the impact point.
    /// </summary>
    private Vector2 m_vecDustScale = new Vector2(2.1f, 2.1f);

    private void FixedUpdate()
    {
        // 정적인속도로 오른쪽 포지션 진행으로 이동.
        transform.Translate(transform.right * m_fMoveSpeed);
    }


    /// <summary>
    /// Caches components on the first call and then resets the per-shot values, so the same
    /// instance can be fired again.
    /// </summary>
    public void Init(Vector2 _startPos , double _dDmg , float _fCriProb , float _fCriDmg)
    {
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
            transform = GetComponent<Transform>();
        }

        m_dDmg = _dDmg;
        m_fCriProb = _fCriProb;
        m_fCriDmg = _fCriDmg;

        transform.position = _startPos;

        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0f;
        m_isPool = false;

        m_spriteRenderer.sprite = m_arrAnimSrite[m_nCurrAnimIndex];

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Advances one frame every 0.1 s of fixed time and returns to frame 0 after the last sprite.
    /// </summary>
    private void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;

        if( m_fAnimTime >= 0.1f)
        {
            m_fAnimTime = 0;

            m_nCurrAnimIndex = ++m_nCurrAnimIndex;

            if( m_arrAnimSrite.Length <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
            }

            m_spriteRenderer.sprite = m_arrAnimSrite[m_nCurrAnimIndex];
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        double _dFactoryDmg = 0d;

        _dFactoryDmg = m_dDmg;
        
        m_isCri = false;

        // Random.Range with float arguments includes both ends, so the roll lies from 0 to 100.
        float _fCriProb = UnityEngine.Random.Range(0f, 100f);

        // With m_fCriProb at 25, any roll of 25 or less is a critical. m_fCriDmg is a percentage
        // added on top, so 200 damage with 50 becomes 200 + 2 × 50 = 300. A probability of 0 never
        // crits.
        if (m_fCriProb > 0 && _fCriProb <= m_fCriProb)
        {
            m_isCri = true;
            _dFactoryDmg += (_dFactoryDmg / 100.0d) * m_fCriDmg;
        }

        // The critical is rolled before the tag is checked. A collider matching none of the five
        // tags changes nothing, and the missile keeps flying.
        if (collision.CompareTag("Enemy"))
        {
            // 데미지 효과줘야함.
            collision.GetComponent<Enemy>().SetDamage(_dFactoryDmg , Damage.eType.E_ANT_NORAMAL , string.Empty , m_isCri);

            // 이펙트 발생
            EffectManager.Instance.SpawnDust(transform.position, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();

            // Setting m_isPool to true and deactivating marks the shot as spent. Init sets the
            // flag back to false.
            m_isPool = true;
            gameObject.SetActive(false);
        }
        else if( collision.CompareTag("Boss"))
        {
            // Boss colliders carry a BossInfo, and its m_Boss receives the damage.
            collision.GetComponent<BossInfo>().m_Boss.SetDamage(_dFactoryDmg, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            // 이펙트 발생
            EffectManager.Instance.SpawnDust(transform.position, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();

            m_isPool = true;
            gameObject.SetActive(false);
        }
        else if( collision.CompareTag("EnemyAnt"))
        {
            collision.GetComponent<EnemyAnt>().SetDamage(_dFactoryDmg, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            // 이펙트 발생
            EffectManager.Instance.SpawnDust(transform.position, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();

            m_isPool = true;
            gameObject.SetActive(false);
        }
        else if (collision.CompareTag("AntQueen"))
        {
            collision.GetComponent<AntQueen>().SetDamage(_dFactoryDmg, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            // 이펙트 발생
            EffectManager.Instance.SpawnDust(transform.position, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();

            m_isPool = true;
            gameObject.SetActive(false);
        }
        else if( collision.CompareTag("ChildTarantula"))
        {
            collision.GetComponent<ChildTrantula>().SetDamage(_dFactoryDmg, Damage.eType.E_ANT_NORAMAL, string.Empty, m_isCri);

            // 이펙트 발생
            EffectManager.Instance.SpawnDust(transform.position, m_vecDustScale);

            GameManager.Instance.PlaySoundForAntAtk();

            m_isPool = true;
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Ends a shot without dealing damage, using the same spent state as a hit.
    /// </summary>
    public void Stop()
    {
        m_isPool = true;
        gameObject.SetActive(false);
    }
}
