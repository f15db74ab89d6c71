/*
 * Plays a single lightning strike at a given x. Init resets state, disables the hit box and shows
 * the first frame, then FixedUpdate steps through the sprites once. The box collider is switched
 * on when the frame reaches m_nAttackIndex. OnTriggerEnter2D then applies normal damage equal to
 * the trainer AI's attack to at most three tagged targets. After the last frame the object hides
 * itself and sets m_isPool so it can be reused.
 */
using UnityEngine;

public class Lightning : MonoBehaviour
{
    private SpriteRenderer m_spriteRenderer;
    private int m_nCurrAnimNum;
    private float m_fAnimTime;
    private bool m_isAnim;
    /// <summary>
    /// Counts the tagged targets hit by the current strike; Init resets it to zero.
    /// </summary>
    private int m_nSplashNum;

    public Sprite[] m_arrSprite;
    public int m_nAttackIndex = 2;
    public bool m_isPool;

    private void FixedUpdate()
    {
        if (m_isAnim)
        {
            // Example with six sprites: frame 2 appears about 0.14 s after Init and enables the
            // hit box. The wrap back to frame 0 at about 0.42 s ends the strike.
            m_fAnimTime += Time.deltaTime;
            if (m_fAnimTime >= 0.07f)
            {
                m_fAnimTime = 0f;
                m_nCurrAnimNum += 1;
                if (m_nCurrAnimNum >= m_arrSprite.Length)
                {
                    m_nCurrAnimNum = 0;
                    m_isAnim = false;
                    // Frame 0 is still assigned below after hiding, so a reused strike already
                    // shows its first sprite.
                    gameObject.SetActive(false);
                    m_isPool = true;
                }
                m_spriteRenderer.sprite = m_arrSprite[m_nCurrAnimNum];

                if (m_nCurrAnimNum == m_nAttackIndex)
                {
                    // The collider stays enabled from here until the next Init disables it.
                    GetComponent<BoxCollider2D>().enabled = true;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only colliders with one of the five tags below count toward the cap of three, so other
        // colliders never use up the splash.
        if (m_nSplashNum >= 3)
        {
            return;
        }

        if (collision.CompareTag("Enemy"))
        {
            m_nSplashNum += 1;
            double atk = GameManager.Instance.m_trainerAI.m_fAtk;
            collision.GetComponent<Enemy>().SetDamage(atk, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, false, 0f);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("Boss"))
        {
            m_nSplashNum += 1;
            double atk = GameManager.Instance.m_trainerAI.m_fAtk;
            collision.GetComponent<BossInfo>().m_Boss.SetDamage(atk, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, false, 0f);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("EnemyAnt"))
        {
            m_nSplashNum += 1;
            double atk = GameManager.Instance.m_trainerAI.m_fAtk;
            collision.GetComponent<EnemyAnt>().SetDamage(atk, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, false, 0f);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("AntQueen"))
        {
            m_nSplashNum += 1;
            double atk = GameManager.Instance.m_trainerAI.m_fAtk;
            collision.GetComponent<AntQueen>().SetDamage(atk, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, false, 0f);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if (collision.CompareTag("ChildTarantula"))
        {
            m_nSplashNum += 1;
            double atk = GameManager.Instance.m_trainerAI.m_fAtk;
            collision.GetComponent<ChildTrantula>().SetDamage(atk, Damage.eType.E_ANT_NORAMAL, string.Empty, false, false, false, 0f);
            GameManager.Instance.PlaySoundForAntAtk();
        }
    }

    public void Init(float posX)
    {
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }
        GetComponent<BoxCollider2D>().enabled = false;
        m_isAnim = true;
        m_isPool = false;
        m_nCurrAnimNum = 0;
        m_fAnimTime = 0f;
        m_nSplashNum = 0;

        // Only the x position changes; y is kept from the object's current placement.
        m_spriteRenderer.sprite = m_arrSprite[0];

        transform.position = new Vector2(posX, transform.position.y);
        gameObject.SetActive(true);
    }
}
