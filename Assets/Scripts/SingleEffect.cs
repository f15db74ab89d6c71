/*
 * Plays a one-shot sprite effect and then deactivates itself. Init places, scales and starts the
 * effect. FixedUpdate shows one frame every 0.1 s, and after the last frame EndEffect marks it for
 * pooling.
 */
using UnityEngine;

public class SingleEffect : MonoBehaviour
{
    public Sprite[] m_animSprite;

    private SpriteRenderer m_spriteRenderer;
    private int m_nCurrAnimIndex;

    public bool m_isPool;
    
    private float m_fAnimTime;
    private bool m_isAnimation;

    private Vector2 m_dustNormalScale = new Vector2(1.2f, 1.2f);

    private void FixedUpdate()
    {
        if (m_isAnimation)
        {
            m_fAnimTime += Time.deltaTime;

            if (m_fAnimTime >= 0.1f)
            {
                // The frame is shown before the index advances, so every sprite appears once. N
                // sprites take N ticks.
                m_spriteRenderer.sprite = m_animSprite[m_nCurrAnimIndex];

                m_fAnimTime = 0;

                m_nCurrAnimIndex++;

                if ( m_nCurrAnimIndex >=  m_animSprite.Length)
                {
                    m_nCurrAnimIndex = 0;

                    EndEffect();
                }
            }
        }
    }

    public void Init(Vector2 _pos , float _fAnimTime , Vector2 _localScale)
    {
        if ( m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }

        
        m_isAnimation = true;
        m_isPool = false;

        // The timer starts at the given value. A value of 0.1 or more shows the first frame on the
        // first fixed step, while 0 delays it by 0.1 s.
        m_fAnimTime = _fAnimTime;
        gameObject.transform.localScale = _localScale;

        m_nCurrAnimIndex = 0;

        transform.position = _pos;

        gameObject.SetActive(true);
    }


    // 이펙트 강제종료.
    public void EndEffect()
    {
        // Also callable from outside to stop the effect early. Init restarts it.
        m_isAnimation = false;
        m_isPool = true;

        gameObject.SetActive(false);
    }
}
