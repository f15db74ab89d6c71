/*
 * Loops m_sprite on a UI Image, one frame every m_fAnimTime seconds, wrapping after the last.
 * Resetting the timer to zero drops any overshoot, and m_sprite must not be empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopUIAnimtion : MonoBehaviour
{
    public float m_fAnimTime = 0.1f;
    private float m_fCurrTime;

    public Image m_Image;
    public Sprite[] m_sprite;

    private int m_nCurrIndex;

    void FixedUpdate()
    {
        m_fCurrTime += Time.deltaTime;

        if (m_fCurrTime >= m_fAnimTime)
        {
            m_fCurrTime = 0;
            m_Image.sprite = m_sprite[m_nCurrIndex];

            m_nCurrIndex++;
            if (m_nCurrIndex >= m_sprite.Length)
            {
                m_nCurrIndex = 0;
            }
        }
    }
}
