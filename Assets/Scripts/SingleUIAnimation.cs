/*
 * Plays m_arrSprite once on the sibling Image, then deactivates the object. With three sprites and
 * a 0.1 s interval, sprite 0 shows at Init, sprite 1 at 0.1 s and sprite 2 at 0.2 s, and the
 * object hides at 0.3 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleUIAnimation : MonoBehaviour
{
    Image m_image;

    private int m_nCurrAnimIndex = 0;

    private float m_fAnimTime = 0.0f;
    private bool m_isAnim;

    private float m_fElapsedTime;
    public Sprite[] m_arrSprite;

    private void FixedUpdate()
    {
        if (m_isAnim)
        {
            m_fAnimTime += Time.deltaTime;
            if (m_fAnimTime >= m_fElapsedTime)
            {
                m_fAnimTime = 0;
                m_nCurrAnimIndex += 1;

                if (m_nCurrAnimIndex >= m_arrSprite.Length)
                {
                    m_isAnim = false;
                    gameObject.SetActive(false);
                }
                else
                    m_image.sprite = m_arrSprite[m_nCurrAnimIndex];
            }
        }
    }

    /// <summary>
    /// Restarts from the first sprite and caches the Image on first use. m_arrSprite needs at least
    /// one entry because index 0 is read here.
    /// </summary>
    public void Init(float _fElpasedTime)
    {
        if (m_image == null)
        {
            m_image = GetComponent<Image>();
        }

        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0.0f;
        m_fElapsedTime = _fElpasedTime;
        m_isAnim = true;
        m_image.sprite = m_arrSprite[m_nCurrAnimIndex];
        gameObject.SetActive(true);
    }
}
