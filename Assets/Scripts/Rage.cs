/*
 * Drops a looping animated sprite under physics and pins it at a fixed height. Init plays the
 * skill sound, enables the Rigidbody2D with gravity scale 2 and shows the object. FixedUpdate
 * loops the frames every 0.1 s. On the first step where y is at or below m_fStopY, it turns
 * physics off, snaps to that y and spawns one dust effect. Stop hides the object and moves it back
 * up to m_fStartY.
 */
using UnityEngine;

public class Rage : MonoBehaviour
{
    private SpriteRenderer m_spriterRenderer;
    private Rigidbody2D m_rigidBody;

    private int m_nCurrAnimIndex;
    private float m_fAnimTime;

    private float m_fStopY = 1.378f;
    private float m_fStartY = 5.75f;
    private bool m_isStop;

    public Sprite[] m_arrSprite;
    public bool m_isAnim;
    public Transform m_dustTr;
    public AudioClip m_skillSound;

    private void FixedUpdate()
    {
        if (m_isAnim)
        {
            m_fAnimTime += Time.deltaTime;
            if (m_fAnimTime >= 0.1f)
            {
                m_fAnimTime = 0f;
                m_nCurrAnimIndex += 1;
                if (m_nCurrAnimIndex >= m_arrSprite.Length)
                {
                    m_nCurrAnimIndex = 0;
                }
                m_spriterRenderer.sprite = m_arrSprite[m_nCurrAnimIndex];
            }

            // m_isStop keeps the landing, and its dust, from repeating on later steps.
            if (m_isStop == false)
            {
                if (transform.position.y <= m_fStopY)
                {
                    m_rigidBody.gravityScale = 0f;
                    m_rigidBody.simulated = false;
                    transform.position = new Vector2(transform.position.x, m_fStopY);
                    m_isStop = true;
                    EffectManager.Instance.SpawnDust(m_dustTr.position, new Vector2(1.2f, 1.2f));
                }
            }
        }
    }

    /// <summary>
    /// Init sets no position, so the fall begins wherever Stop or the scene last left the object.
    /// </summary>
    public void Init()
    {
        if (m_spriterRenderer == null)
        {
            m_spriterRenderer = GetComponent<SpriteRenderer>();
        }

        if (m_rigidBody == null)
        {
            m_rigidBody = GetComponent<Rigidbody2D>();
        }

        OptionManager.Instance.PlayEffectSound(m_skillSound);
        m_rigidBody.simulated = true;
        m_rigidBody.gravityScale = 2f;
        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0f;
        m_isAnim = true;
        m_isStop = false;
        m_spriterRenderer.sprite = m_arrSprite[m_nCurrAnimIndex];
        gameObject.SetActive(true);
    }

    public void Stop()
    {
        m_isAnim = false;
        transform.position = new Vector2(transform.position.x, m_fStartY);
        gameObject.SetActive(false);
    }
}
