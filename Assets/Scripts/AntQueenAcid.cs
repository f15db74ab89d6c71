/*
 * Moves an acid shot along its negative right direction while looping its sprites. It damages the
 * first Trainer-tagged collider it enters and then returns itself to the pool. AntQueen calls Init
 * to launch or relaunch it and SetPool to recall it, and reads m_isPool to find a free instance.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class AntQueenAcid : MonoBehaviour
{
    private Transform transform;
    private SpriteRenderer m_spriteRenderer;
    private ObscuredDouble m_fAtk;
    private float m_fAnimTime = 0.0f;
    private Vector2 m_dustScale = new Vector2(2.4f, 2.4f);
    private ObscuredInt m_nCurrAnimIndex = 0;

    public List<Sprite> m_listAnimSprite;
    public ObscuredBool m_isPool = false;
    public ObscuredFloat m_fMoveSpeed = (ObscuredFloat)2.0f;

    public void Init(Vector2 _spawnPos, double _fAntQueenAtk)
    {
        if(m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
            transform = GetComponent<Transform>();
        }

        // The shot deals a fifth of the AntQueen attack, so an attack of 100 gives 20 damage.
        m_fAtk = _fAntQueenAtk * 0.2f;
        m_isPool = false;
        transform.position = _spawnPos;
        m_fAnimTime = 0.0f;
        m_nCurrAnimIndex = 0;
        gameObject.SetActive(true);
    }

    private void FixedUpdate()
    {
        Move();
        Animation();
    }

    private void Move()
    {
        transform.Translate(transform.right * (ObscuredFloat)(-m_fMoveSpeed) * Time.deltaTime);
    }

    /// <summary>
    /// Loops the sprite list every 0.1 s of fixed time, wrapping to frame 0 after the last sprite.
    /// </summary>
    private void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= 0.1f)
        {
            m_fAnimTime = 0.0f;

            m_nCurrAnimIndex++;

            if(m_listAnimSprite.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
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
    /// Only Trainer-tagged colliders are hit, and the shot passes through anything else.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Trainer"))
        {
            collision.GetComponent<TrainerAI>().SetDamage(m_fAtk);

            EffectManager.Instance.SpawnDust(transform.position, m_dustScale);
            GameManager.Instance.PlaySoundForAntAtk();
            SetPool();
        }
    }
}
