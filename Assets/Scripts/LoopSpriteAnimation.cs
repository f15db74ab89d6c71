/*
 * Cycles m_spriteRenderer through m_sprite, showing the next sprite each time m_fAnimTime seconds
 * accumulate and wrapping to index 0 after the last. The first sprite appears only after one full
 * interval, and m_sprite must not be empty.
 */
using UnityEngine;

public class LoopSpriteAnimation : MonoBehaviour
{
    public float m_fAnimTime = 0.1f;
    private float m_fCurrTime;

    public SpriteRenderer m_spriteRenderer;
    public Sprite[] m_sprite;

    private int m_nCurrIndex;

    void FixedUpdate()
    {
        m_fCurrTime += Time.deltaTime;

        if (m_fCurrTime >= m_fAnimTime)
        {
            m_fCurrTime = 0;
            m_spriteRenderer.sprite = m_sprite[m_nCurrIndex];

            m_nCurrIndex++;
            if (m_nCurrIndex >= m_sprite.Length)
            {
                m_nCurrIndex = 0;
            }
        }
    }
}
