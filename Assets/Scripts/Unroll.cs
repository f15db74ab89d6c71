/*
 * Unrolls the object horizontally. Start(float) targets full width, and after the given number of
 * seconds Stop targets zero width again.
 */
using UnityEngine;

public class Unroll : MonoBehaviour
{
    float m_fStayTime = 0f;
    float m_fTickTime = 0f;
    Vector2 m_currScale = new Vector2(0f, 1f);
    Vector2 m_openScale = new Vector2(1f, 1f);
    Vector2 m_closeScale = new Vector2(0f, 1f);
    bool m_isTickTime = false;

    private void FixedUpdate()
    {
        if (m_isTickTime)
        {
            m_fTickTime += Time.fixedDeltaTime;
            if (m_fTickTime >= m_fStayTime)
            {
                m_fTickTime = 0f;
                Stop();
            }
        }

        // Runs every step even when idle, easing x a quarter of the way toward the target. From 0
        // that gives 0.25, then 0.4375.
        transform.localScale = Vector2.Lerp(transform.localScale, m_currScale, 0.25f);
    }

    public void Start(float _fStayTime)
    {
        m_fStayTime = _fStayTime;
        m_currScale = m_openScale;
        m_fTickTime = 0f;
        m_isTickTime = true;
    }

    void Stop()
    {
        m_isTickTime = false;
        m_currScale = m_closeScale;
    }
}
