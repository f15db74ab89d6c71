/*
 * Animates a cannon mounted on the boss and fires reusable projectiles. FixedUpdate advances the
 * frames, and every 2 s of fixed time it switches to the attack clip, whose frame 2 calls Fire.
 * Fire relaunches the first Cannon flagged m_isPool or creates a new one. Init must run before
 * animation starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToadWeapon : MonoBehaviour
{
    /// 변수
    // 조건 변수
    private bool m_isAnim = false;
    private List<Sprite> m_listStandSprite;
    private List<Sprite> m_listAttackSprite;
    private List<Sprite> m_listCurrSprite;

    // 필요 변수
    private SpriteRenderer m_spriteRenderer;
    private float m_fAnimSpeed = 0.1f;
    private float m_fAnimElpasedTime = 0f;
    private float m_fAnimTime = 0f;
    private int m_nCurrAnimIndex = 0;
    private bool m_isFire = false;
    // Fire하기 위한 Cannon Pool에 비활성화가 있는 지 판단
    private bool m_isFindPool = false;
    private float m_fFireTime = 0f;

    // 확인 변수
    public List<Cannon> m_listCannon = new List<Cannon>();

    // Serial 변수
    public Transform m_firePos = null;
    public GameObject m_cannonPrefab = null;
    /// 함수
    //--- Update ---
    private void FixedUpdate()
    {
        if (m_isAnim)
        {
            Animation();

            m_fFireTime += Time.fixedDeltaTime;
            // If a firing clip is still playing when the 2 s tick comes, that tick is skipped.
            if (m_fFireTime >= 2f)
            {
                m_fFireTime = 0f;
                if (!m_isFire)
                {
                    m_isFire = true;
                    m_listCurrSprite = m_listAttackSprite;
                    m_nCurrAnimIndex = 0;
                }
            }
        }
    }

    //--- 생성 ---
    public void Init()
    {
        // Sprites load only once, when the renderer is first fetched; later Init calls just reset
        // the clip.
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
            SetSprite();
        }
        m_listCurrSprite = m_listStandSprite;
        m_nCurrAnimIndex = 0;
        m_fAnimTime = 0f;
        m_isFire = false;
        m_isAnim = true;
    }

    // 애니메이션에 넣을 Sprite를 AssetBundle에서 Load하여 Set
    public void SetSprite()
    {
        m_listStandSprite = new List<Sprite>();
        m_listAttackSprite = new List<Sprite>();

        // Six attack frames and four stand frames are loaded by numeric suffix.
        for (int i = 0; i < 6; i++)
        {
            m_listAttackSprite.Add(AssetBundleManager.Instance.LoadSpriteAsset("Boss_06_Weapon_A_" + i));
        }

        for (int i = 0; i < 4; i++)
        {
            m_listStandSprite.Add(AssetBundleManager.Instance.LoadSpriteAsset("Boss_06_Weapon_S_" + i));
        }
    }

    //--- Fire, Attack ---
    public void Fire()
    {
        int nCount = m_listCannon.Count;
        m_isFindPool = false;
        // The force scales with distance to the trainer, so 5 units gives 350, which Cannon.Init
        // pushes leftward.
        float fForce = Vector2.Distance(GameManager.Instance.m_trainerAI.transform.position, m_firePos.position) * 70;
        for (int i = 0; i < nCount; i++)
        {
            // The first pooled cannon is reused and the search stops there.
            if (m_listCannon[i].m_isPool)
            {
                m_listCannon[i].transform.position = m_firePos.position;
                m_listCannon[i].Init(fForce);
                return;
            }
        }

        // 없으면 만들어서 Init
        GameObject obj = Instantiate(m_cannonPrefab, m_firePos.position, Quaternion.identity);
        // New cannons join the list so later shots can reuse them after they deactivate on hitting
        // the trainer.
        obj.GetComponent<Cannon>().Init(fForce);
        m_listCannon.Add(obj.GetComponent<Cannon>());
    }

    //--- Animation ---
    private void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= m_fAnimSpeed)
        {
            m_fAnimTime = 0f;

            // During the attack clip Fire runs when the index reaches 2. When the index wraps to 0
            // the clip ends and stand resumes, so each clip fires exactly once.
            m_nCurrAnimIndex += 1;
            if (m_isFire)
            {
                if (m_nCurrAnimIndex == 2)
                    Fire();                
            }
            if (m_listCurrSprite.Count <= m_nCurrAnimIndex)
                m_nCurrAnimIndex = 0;
            if (m_isFire && m_nCurrAnimIndex == 0)
            {
                m_isFire = false;
                m_listCurrSprite = m_listStandSprite;
            }

            m_spriteRenderer.sprite = m_listCurrSprite[m_nCurrAnimIndex];
        }
    }
}
