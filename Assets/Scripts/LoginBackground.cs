/*
 * Scrolls two backgrounds as a leapfrogging pair. Only the head instance moves, and it places its
 * partner 6 units to its left. When the head reaches x = 6, the two swap roles and positions.
 */
using UnityEngine;

public class LoginBackground : MonoBehaviour
{
    private float m_fMoveSpeed = 2;
    private float m_fPosX;
    public bool m_isHead;
    public Transform m_nextBackgroundTr;

    public Vector2 m_vec2 = new Vector2();

    private void FixedUpdate()
    {
        if (m_isHead)
        {
            m_fPosX += 0.02f;
            m_vec2.x = m_fPosX;
            transform.position = m_vec2;

            m_vec2.x = m_fPosX - 6;
            m_nextBackgroundTr.transform.position = m_vec2;

            // At Unity's default 0.02 s fixed step the head moves 1 unit per second, so a swap
            // comes after about 300 steps. The swap writes y = 0, while the moving steps use
            // m_vec2.y.
            if (m_fPosX >= 6)
            {
                m_fPosX = 0;
                m_nextBackgroundTr.position = new Vector2(0, 0);
                transform.position = new Vector2(-6, 0);

                m_isHead = false;
                m_nextBackgroundTr.gameObject.GetComponent<LoginBackground>().m_isHead = true;
            }
        }
    }
}
