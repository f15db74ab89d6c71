/*
 * Shows a rising animated sprite that Init places 0.2 units above a given point. FixedUpdate
 * drifts it up at one unit per second and changes frame every 0.1 s. After three full passes
 * through the sprites it hides itself and sets m_isPool.
 */
using UnityEngine;

public class Soul : MonoBehaviour
{
    private int m_nCurrIndex;
    private SpriteRenderer m_spriteRenderer;
    private Vector2 m_vecIntervalY = new Vector2(0, 0.2f);

    public Sprite[] m_sprite;
    public float m_fTime;
    public int m_nPlayCount;
    public bool m_isPool;

    private void FixedUpdate()
    {
        if (m_isPool == true)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        if (m_fTime >= 0.1f)
        {
            m_fTime = 0f;
            // The sprite is set before the index advances, so the first tick after Init shows
            // frame 0 again.
            m_spriteRenderer.sprite = m_sprite[m_nCurrIndex];
            m_nCurrIndex += 1;
            if (m_nCurrIndex >= m_sprite.Length)
            {
                m_nPlayCount += 1;
                m_nCurrIndex = 0;

                if (m_nPlayCount >= 3)
                {
                    m_isPool = true;
                    gameObject.SetActive(false);
                }
            }
        }

        transform.Translate(transform.up * 1 * Time.deltaTime);
    }

    public void Init(Vector2 _pos)
    {
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }
        m_fTime = 0f;
        m_nCurrIndex = 0;
        m_nPlayCount = 0;
        m_spriteRenderer.sprite = m_sprite[0];
        transform.position = _pos + m_vecIntervalY;
        m_isPool = false;
        gameObject.SetActive(true);
    }
}
