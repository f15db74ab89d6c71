/*
 * Pulses a heart: each fixed step its scale eases 10% toward m_targetScale, then snaps back to
 * m_initScale once x reaches 0.99.
 */
using UnityEngine;

public class ThumpHeart : MonoBehaviour
{
    public Vector2 m_initScale = new Vector2(0.5f, 0.5f);
    public Vector2 m_targetScale = new Vector2(1, 1);

    private void FixedUpdate()
    {

        transform.localScale = Vector2.Lerp(transform.localScale, m_targetScale, 0.1f);

        if (transform.localScale.x >= 0.99f)
        {
            transform.localScale = m_initScale;
        }
    }
}
