/*
 * Drives a one-shot charging sprite that sweeps right across the screen and stuns enemies it
 * touches. Init places it at the left start X, shows it and starts Co_DelayStart. After two
 * seconds that coroutine caches the renderer, loads the stun duration and sets m_isAnim. Only then
 * does FixedUpdate animate and move it, hiding it once it passes the end X. OnTriggerEnter2D deals
 * stun damage equal to the trainer AI's max HP to any of five tagged target kinds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cow : MonoBehaviour
{
    private SpriteRenderer m_spriteRenderer;
    private int m_nCurrAnimIndex;
    private float m_fAnimTime;
    private float m_fStunTime;

    /// <summary>
    /// Horizontal bounds in world units: each run starts at m_fStartX and ends on the first physics
    /// step where x has reached m_fEndX.
    /// </summary>
    private float m_fStartX = -5.14f;
    private float m_fEndX = 4.23f;
    public float m_fMoveSpeed = 8f;

    public Sprite[] m_arrSprite;
    public bool m_isAnim;

    private void FixedUpdate()
    {
        if (m_isAnim)
        {
            // Frames advance every 0.07 s of accumulated step time. The timer is reset to zero
            // rather than reduced, so any overshoot past 0.07 s is dropped.
            m_fAnimTime += Time.deltaTime;
            if (m_fAnimTime >= 0.07f)
            {
                m_fAnimTime = 0f;
                m_nCurrAnimIndex += 1;
                if (m_nCurrAnimIndex >= m_arrSprite.Length)
                {
                    m_nCurrAnimIndex = 0;
                }
                m_spriteRenderer.sprite = m_arrSprite[m_nCurrAnimIndex];
            }

            // Deactivating here does not skip the Translate below, which still runs once in this
            // call.
            if (transform.position.x >= m_fEndX)
            {
                m_isAnim = false;
                gameObject.SetActive(false);
            }

            transform.Translate(transform.right * m_fMoveSpeed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            // Damage is the trainer AI's max HP, not its attack. m_fStunTime is whatever
            // Co_DelayStart last loaded, so hits during the two-second wait use the previous run's
            // value, which is 0 on the first run.
            double atk = GameManager.Instance.m_trainerAI.m_fMaxHp;
            collision.GetComponent<Enemy>().SetDamage(atk, Damage.eType.E_STUN, "기절", false, false, true, m_fStunTime);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("Boss"))
        {
            double atk = GameManager.Instance.m_trainerAI.m_fMaxHp;
            collision.GetComponent<BossInfo>().m_Boss.SetDamage(atk, Damage.eType.E_STUN, "기절", false, false, true, m_fStunTime);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("EnemyAnt"))
        {
            double atk = GameManager.Instance.m_trainerAI.m_fMaxHp;
            collision.GetComponent<EnemyAnt>().SetDamage(atk, Damage.eType.E_STUN, "기절", false, false, true, m_fStunTime);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("AntQueen"))
        {
            double atk = GameManager.Instance.m_trainerAI.m_fMaxHp;
            collision.GetComponent<AntQueen>().SetDamage(atk, Damage.eType.E_STUN, "기절", false, false, true, m_fStunTime);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("ChildTarantula"))
        {
            double atk = GameManager.Instance.m_trainerAI.m_fMaxHp;
            collision.GetComponent<ChildTrantula>().SetDamage(atk, Damage.eType.E_STUN, "기절", false, false, true, m_fStunTime);
            GameManager.Instance.PlaySoundForAntAtk();
        }
    }

    public void Init()
    {
        transform.position = new Vector2(m_fStartX, transform.position.y);
        gameObject.SetActive(true);
        // The object is activated before the coroutine starts because Unity cannot start a
        // coroutine on an inactive object.
        StartCoroutine(Co_DelayStart());
    }

    IEnumerator Co_DelayStart()
    {
        yield return YieldInstructionCache.WaitForSeconds(2f);

        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }

        m_fAnimTime = 0f;
        m_nCurrAnimIndex = 0;
        m_isAnim = true;
        // The stun duration defaults to 0 when nothing has been stored under this key.
        m_fStunTime = CustomUtile.ES2_Load<float>("Skill_RJ_Bull", 0f);
        m_spriteRenderer.sprite = m_arrSprite[m_nCurrAnimIndex];
    }
}
