/*
 * Shows a stationary tornado that plays its sprite list once and then pools itself. While it
 * plays, it damages Trainer, Ant or Mercenary colliders that enter its trigger. AntQueen calls
 * Init to place it with the full attack value and reads m_isPool to reuse it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class AntQueenTornado : MonoBehaviour
{
    private SpriteRenderer m_spriteRenderer;
    private ObscuredDouble m_fAtk;
    private ObscuredInt m_nCurrAnimIndex;
    private ObscuredFloat m_fAnimTime = 0.0f;

    public List<Sprite> m_listAnimSprite;
    public ObscuredBool m_isPool = false;

    private void FixedUpdate()
    {
        Animation();
    }

    public void Init(Vector2 _spawnPos, double _fAtk)
    {
        if(m_spriteRenderer == null)
            m_spriteRenderer = GetComponent<SpriteRenderer>();

        transform.position = _spawnPos;
        m_fAtk = _fAtk;

        m_fAnimTime = 0.0f;
        m_nCurrAnimIndex = 0;
        m_isPool = false;
        // Frame 0 is shown at once, because Animation only changes the sprite after 0.1 s.
        m_spriteRenderer.sprite = m_listAnimSprite[m_nCurrAnimIndex];
        gameObject.SetActive(true);
    }

    private void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= 0.1f)
        {
            m_fAnimTime = 0.0f;

            m_nCurrAnimIndex++;

            // Running past the last frame ends the tornado and leaves it pooled on frame 0, ready
            // for reuse. For example, 8 sprites last about 0.8 s.
            if (m_listAnimSprite.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
                SetPool();
            }

            m_spriteRenderer.sprite = m_listAnimSprite[m_nCurrAnimIndex];
        }
    }

    public void SetPool()
    {
        m_isPool = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each collider is hit once per trigger entry, so one tornado can damage several targets. Ant
    /// and Mercenary hits pass BattleManager.Instance.m_antQueen as the second argument.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Trainer"))
        {
            GameManager.Instance.PlaySoundForAntAtk();
            collision.GetComponent<TrainerAI>().SetDamage(m_fAtk);
        }
        else if(collision.CompareTag("Ant"))
        {
            collision.GetComponent<Ant>().SetDamage(m_fAtk, BattleManager.Instance.m_antQueen);
            GameManager.Instance.PlaySoundForAntAtk();
        }
        else if(collision.CompareTag("Mercenary"))
        {
            GameManager.Instance.PlaySoundForAntAtk();
            collision.GetComponent<Mercenary>().SetDamage(m_fAtk, BattleManager.Instance.m_antQueen);
        }
    }
}
