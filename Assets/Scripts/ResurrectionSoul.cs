/*
 * Plays a rising soul animation twice and then respawns a unit through the GameManager. m_isAnt
 * chooses whether to respawn an ant or a mercenary with the stored code number. Init sets the
 * position, code and type, and FixedUpdate runs the frames and the movement.
 */
using UnityEngine;

public class ResurrectionSoul : MonoBehaviour
{
    public Sprite[] m_sprite;

    private int m_nCurrIndex;

    public float m_fTime;

    private SpriteRenderer m_spriteRenderer;

    public int m_nPlayCount;

    private bool m_isAnt;
    private int m_nAntCodeNum;          // 개미의 코드넘버 , 용병의 코드넘버.

    public bool m_isPool;

    private Vector2 m_vecIntervalY = new Vector2(0, 0.2f);

    private void FixedUpdate()
    {
        // Once finished, the object does nothing more, even if it is still updated.
        if (m_isPool) return;

        m_fTime += Time.deltaTime;

        if (m_fTime >= 0.1f)
        {
            m_fTime = 0;

            // Each frame is shown before the index advances. Since Init already shows sprite 0,
            // that sprite stays for about 0.2 s on the first cycle.
            m_spriteRenderer.sprite = m_sprite[m_nCurrIndex];

            m_nCurrIndex++;

            if (m_nCurrIndex >= m_sprite.Length)
            {
                ++m_nPlayCount;
                m_nCurrIndex = 0;

                // With 8 sprites, two cycles take 16 ticks of 0.1 s, or 1.6 s.
                if (m_nPlayCount >= 2)
                {
                    // 개미 - 용병의 타입에 따라서 부활 시켜줘야함.
                    if (!m_isPool)
                    {
                        if (m_isAnt)
                        {
                            GameManager.Instance.AddSpawnAnt(m_nAntCodeNum);                            
                        }
                        else
                        {
                            GameManager.Instance.AddMercenary(m_nAntCodeNum);
                        }
                    }


                    m_isPool = true;
                    gameObject.SetActive(false);
                }
            }
        }
        
        // The soul rises about 1 unit per second while it plays.
        transform.Translate(transform.up * 1f * Time.deltaTime);
    }

    /// <summary>
    /// Resets the timer, frame and play count so a pooled instance can run again. The soul appears
    /// 0.2 units above _pos.
    /// </summary>
    public void Init(Vector2 _pos , int _antCodeNum , bool _isAnt = true)
    {
        if( m_spriteRenderer == null)
        {
            m_spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        }

        m_fTime = 0f;
        m_nCurrIndex = 0;
        m_nPlayCount = 0;

        m_isAnt = _isAnt;
        m_nAntCodeNum = _antCodeNum;

        m_spriteRenderer.sprite = m_sprite[0];

        transform.position = _pos + m_vecIntervalY;

        m_isPool = false;
        gameObject.SetActive(true);
    }
}
