/*
 * Plays a looping sprite animation at a given position and sort order. Init shows the object and
 * starts the frames, FixedUpdate advances one frame per 0.1 s of accumulated time, and EndLoop
 * stops and hides it, marking it free for pooling.
 */
using UnityEngine;

public class LoopEffect : MonoBehaviour {

    SpriteRenderer m_spriteRenderer;

    public Sprite[] m_animSprite;
    int m_nCurrAnimIndex;
    float m_fAnimTime;
    bool m_isAnimation;

    public bool m_isPool;
    
	void FixedUpdate () {
        if (m_isAnimation) {
            m_fAnimTime += Time.deltaTime;
            if (m_fAnimTime >= 0.1f) {
                m_spriteRenderer.sprite = m_animSprite[m_nCurrAnimIndex];
                m_fAnimTime = 0f;
                m_nCurrAnimIndex++;
                if (m_nCurrAnimIndex >= m_animSprite.Length) {
                    m_nCurrAnimIndex = 0;
                }
            }
        }
	}

    /// <summary>
    /// The frame index is not reset here, so a reused effect resumes from the frame where it
    /// stopped.
    /// </summary>
    public void Init(Vector2 _pos, int _nSortLayerID, int _nSortOrder) {
        if (m_spriteRenderer == null) {
            m_spriteRenderer = this.GetComponent<SpriteRenderer>();
        }
        m_spriteRenderer.sortingLayerID = _nSortLayerID;
        m_spriteRenderer.sortingOrder = _nSortOrder;

        m_isAnimation = true;
        m_isPool = false;

        m_fAnimTime = 0f;

        this.transform.position = _pos;

        this.gameObject.SetActive(true);
    }

    public void EndLoop() {
        m_isPool = true;
        m_isAnimation = false;
        this.gameObject.SetActive(false);
    }

}
