/*
 * Runs an enemy as a fixed-step state machine that swaps sprite lists, fires pooled acid shots and
 * tornadoes, and handles damage, stun and death. FixedUpdate first advances the frame through
 * Animation and then runs the current eState case. Those cases read the frame index to decide when
 * a projectile spawns and when an attack animation ends, so Animation must run before the switch.
 * Init must run before the first FixedUpdate, since it caches the renderer and transform and picks
 * the starting sprite list. SetDamage can move the enemy into E_DIE, after which SetDie pools
 * every projectile and disables the object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AntQueen : MonoBehaviour
{
    private Transform transform = null;
    private Ray2D m_ray;
    private RaycastHit2D m_rayHit;
    private SpriteRenderer m_spriteRenderer = null;
    /// <summary>
    /// Seconds spent in E_STAND or E_ACID_STAND after an attack animation before the next attack.
    /// </summary>
    private ObscuredFloat m_fAtkSpeed = 0.7f;
    private ObscuredFloat m_fMoveSpeed = 0.8f;
    private List<Sprite> m_listCurrSprite = null;
    private ObscuredBool m_isAnim = false;
    private ObscuredBool m_isStun = false;
    /// <summary>
    /// Frame shown from m_listCurrSprite. The state cases compare it with the two spawn frames
    /// below and with the last frame of an attack list. Frames advance every 0.1 s, so index 4
    /// comes about 0.4 s and index 3 about 0.3 s after a list restarts at 0.
    /// </summary>
    private ObscuredInt m_nCurrAnimIndex = 0;
    private ObscuredInt m_nAcidAttackIndex = 4;
    private ObscuredInt m_nAttackIndex = 3;
    private ObscuredFloat m_fAnimTime = 0.0f;
    private ObscuredFloat m_fDamageTime = 0.0f;
    private ObscuredFloat m_fStunTime = 0.0f;
    private ObscuredFloat m_fContinueStunTime = 0.0f;
    private ObscuredFloat m_fStandTime = 0.0f;
    private ObscuredFloat m_fStandAcidTime = 0.0f;
    private ObscuredBool m_isDamage = false;
    private ObscuredBool m_isAttack = false;
    private Vector2 m_dustScale = new Vector2(3.0f, 3.0f);
    private GameObject m_target = null;
    /// <summary>
    /// Projectile pools owned by this AntQueen. An entry whose m_isPool is true is free to Init
    /// again, and a new instance is created only when no entry is free.
    /// </summary>
    private List<AntQueenAcid> m_listAcid = new List<AntQueenAcid>();
    private List<AntQueenTornado> m_listTornado = new List<AntQueenTornado>();
    private LoopEffect m_stunEffect = null;

    public GameObject m_acidPrefab = null;
    public GameObject m_tornadoPrefab = null;
    public List<Sprite> m_listAnimStand = null;
    public List<Sprite> m_listAnimMove = null;
    public List<Sprite> m_listAnimAttack_01 = null;
    public List<Sprite> m_listAnimAttack_02 = null;
    public Transform m_rayTr = null;
    public Transform m_hitTr = null;
    public Transform m_damageTr = null;
    public Transform m_tornadoSpawnTr = null;
    public AudioClip m_tornadoAudioClip;

    public ObscuredDouble m_fMaxHp;
    public ObscuredDouble m_fHp;
    public ObscuredDouble m_fAtk;

    public eState m_eState;
    public eTarget m_eTarget;

    public enum eState
    {
        E_IDLE = 0,
        E_STAND,
        E_ACID_STAND,
        E_MOVE,
        E_ATTACK,
        E_DIE,
    }

    public enum eTarget
    {
        E_NONE = 0,
        E_ANT,
        E_TRAINER,
        E_MERCENARY,
    }

    public ObscuredBool m_isDie = false;

    private void FixedUpdate()
    {
        Animation();

        switch(m_eState)
        {
            case eState.E_IDLE:
                {
                    if (m_isStun == true)
                        break;

                    // When GameManager's m_nStageEnemy is zero or below, the enemy walks instead
                    // of attacking.
                    if (GameManager.Instance.m_nStageEnemy <= 0)
                    {
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimMove;
                        m_eState = eState.E_MOVE;
                        break;
                    }

                    // While an acid shot is under way m_isAttack is true, so the ray check is
                    // skipped and AcidAttack finishes its animation before a contact target can
                    // take over.
                    if (m_isAttack == false && CheckAttack() == true)
                    {
                        m_nCurrAnimIndex = 0;
                        m_isAttack = false;
                        m_listCurrSprite = m_listAnimAttack_02;
                        m_eState = eState.E_ATTACK;
                    }
                    else
                    {
                        // With nothing in contact range, the acid attack plays and returns through
                        // E_ACID_STAND to E_IDLE.
                        AcidAttack();
                    }
                }
                break;

            case eState.E_ACID_STAND:
                {
                    // This is the cooldown after an acid shot. Clearing m_isAttack lets the next
                    // E_IDLE pass fire again. The stand frames stay shown until AcidAttack swaps
                    // the list back.
                    m_fStandAcidTime += Time.fixedDeltaTime;
                    if(m_fStandAcidTime >= m_fAtkSpeed)
                    {
                        m_fStandAcidTime = 0.0f;
                        m_nCurrAnimIndex = 0;
                        m_isAttack = false;
                        m_eState = eState.E_IDLE;
                    }
                }
                break;

            case eState.E_STAND:
                {
                    // This is the cooldown after a tornado, and it leads straight back to
                    // E_ATTACK. E_ATTACK checks the ray again and falls back to E_MOVE if the
                    // target is gone.
                    m_fStandTime += Time.fixedDeltaTime;
                    if(m_fStandTime >= m_fAtkSpeed)
                    {
                        m_fStandTime = 0.0f;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack_02;
                        m_eState = eState.E_ATTACK;
                    }
                }
                break;

            case eState.E_ATTACK:
                {
                    // While stunned, Animation forces the stand frames, so the attack list is only
                    // restored once the stun ends.
                    if (m_isStun == false)
                    {
                        if (m_listCurrSprite != m_listAnimAttack_02)
                            m_listCurrSprite = m_listAnimAttack_02;
                    }

                    if (m_isAttack == true)
                    {
                        // Once the tornado has fired, wait for the last attack_02 frame. Then
                        // clear m_isAttack so the next E_ATTACK can fire, and stand for
                        // m_fAtkSpeed.
                        if(m_nCurrAnimIndex == (ObscuredInt)(m_listAnimAttack_02.Count - 1))
                        {
                            m_isAttack = false;
                            m_nCurrAnimIndex = 0;
                            m_listCurrSprite = m_listAnimStand;
                            m_eState = eState.E_STAND;
                        }
                    }
                    else
                    {
                        if (CheckAttack() == true)
                        {
                            // Fire only on frame m_nAttackIndex. Several fixed steps can show the
                            // same frame, and m_isAttack keeps those later steps from spawning a
                            // second tornado.
                            if (m_nCurrAnimIndex == m_nAttackIndex && m_isAttack == false)
                            {
                                bool isActive = false;
                                int nCount = m_listTornado.Count;
                                for (int i = 0; i < nCount; ++i)
                                {
                                    if(m_listTornado[i].m_isPool)
                                    {
                                        m_listTornado[i].Init(m_tornadoSpawnTr.position, m_fAtk);
                                        isActive = true;
                                        break;
                                    }
                                }

                                // No pooled tornado was free, so a new one is created and added to
                                // the pool list.
                                if(isActive == false)
                                {
                                    GameObject kGo = Instantiate(m_tornadoPrefab);
                                    kGo.GetComponent<AntQueenTornado>().Init(m_tornadoSpawnTr.position, m_fAtk);
                                    m_listTornado.Add(kGo.GetComponent<AntQueenTornado>());
                                }

                                m_isAttack = true;
                                OptionManager.Instance.PlayEffectSound(m_tornadoAudioClip);
                            }
                        }
                        else
                        {
                            // The target was lost before the tornado fired, so walking resumes.
                            m_nCurrAnimIndex = 0;
                            m_listCurrSprite = m_listAnimMove;
                            m_eState = eState.E_MOVE;
                        }
                    }
                }
                break;
            case eState.E_MOVE:
                {
                    if (m_isStun == true)
                        break;

                    if (CheckAttack() == true)
                    {
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimAttack_02;
                        m_eState = eState.E_ATTACK;
                    }
                    else
                    {
                        if (m_listCurrSprite != m_listAnimMove)
                            m_listCurrSprite = m_listAnimMove;

                        // Walks along the negative of transform.right at m_fMoveSpeed units per
                        // second of fixed time. With the default speed that is 0.8 units per
                        // second.
                        transform.Translate(transform.right * (ObscuredFloat)(-m_fMoveSpeed) * Time.fixedDeltaTime);
                    }
                }
                break;

            case eState.E_DIE:
                {
                    SetDie();
                }
                break;
        }

        // After death, the hit tint and stun timers no longer run.
        if (m_isDie == true)
            return;

        // The red hit tint lasts 0.2 s of fixed time. More hits during the tint do not restart it,
        // because SetDamage only starts it when m_isDamage is false.
        if (m_isDamage == true)
        {
            m_fDamageTime += Time.fixedDeltaTime;
            if(m_fDamageTime >= 0.2f)
            {
                m_fDamageTime = 0.0f;
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }
        // The stun lasts the m_fContinueStunTime that SetDamage stored. When it ends, the looping
        // stun effect is stopped and the frame restarts at 0. While stunned, E_IDLE and E_MOVE do
        // nothing and CheckAttack returns false.
        if(m_isStun == true)
        {
            m_fStunTime += Time.fixedDeltaTime;
            if(m_fStunTime >= m_fContinueStunTime)
            {
                m_fStunTime = 0.0f;
                m_nCurrAnimIndex = 0;
                if(m_stunEffect != null)
                {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }

                m_isStun = false;
            }
        }
    }

    /// <summary>
    /// Prepares the enemy for a spawn or for reuse. On the first call it caches the renderer and
    /// transform, using a null renderer to detect that call. It then resets health, attack, every
    /// flag and every timer, and starts in E_IDLE on the first stand frame. m_listAnimStand needs
    /// at least one sprite.
    /// </summary>
    public void Init(Vector2 _spawnPos, double _fHp, double _fAtk)
    {
        if(m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
            transform = GetComponent<Transform>();
        }

        transform.position = _spawnPos;

        m_fMaxHp = _fHp;
        m_fHp = _fHp;
        m_fAtk = _fAtk;

        m_isDamage = false;
        m_isAttack = false;
        m_isStun = false;
        m_isDie = false;

        m_nCurrAnimIndex = 0;

        m_fStunTime = 0.0f;
        m_fDamageTime = 0.0f;
        m_fContinueStunTime = 0.0f;
        m_fAnimTime = 0.0f;
        m_fStandTime = 0.0f;
        m_fStandAcidTime = 0.0f;

        m_listCurrSprite = m_listAnimStand;
        m_spriteRenderer.sprite = m_listCurrSprite[m_nCurrAnimIndex];
        m_spriteRenderer.color = Color.white;

        m_eTarget = eTarget.E_NONE;
        m_eState = eState.E_IDLE;

        m_isAnim = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Steps to the next sprite every 0.1 s of fixed time and wraps after the last one. For
    /// example, 6 sprites show indices 0 to 5 and then 0 again. Because the wrap check follows the
    /// increment, an index left over from a longer list also falls back to 0.
    /// </summary>
    private void Animation()
    {
        if (m_isAnim == false)
            return;

        m_fAnimTime += Time.fixedDeltaTime;
        if (m_fAnimTime >= 0.1f)
        {
            m_fAnimTime = 0.0f;

            // While stunned, the stand frames are shown whatever the current state chose.
            if (m_isStun)
                m_listCurrSprite = m_listAnimStand;

            m_nCurrAnimIndex++;
            if (m_listCurrSprite.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
            }

            m_spriteRenderer.sprite = m_listCurrSprite[m_nCurrAnimIndex];
        }
    }

    /// <summary>
    /// Casts a ray from m_rayTr against the ANT and TRAINER layers. A target counts only if the hit
    /// point is within 0.1 units of the ray origin. On success the hit object goes to m_target and
    /// its tag's kind to m_eTarget. A stunned enemy never finds a target.
    /// </summary>
    private bool CheckAttack()
    {
        if (m_isStun == true)
            return false;
        // Trainer & Ant 
        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        // One bit per named layer, ORed so that a single cast tests both layers.
        int layerMask = ((1 << LayerMask.NameToLayer("ANT")) |
                        (1 << LayerMask.NameToLayer("TRAINER")));

        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, -5.0f, layerMask);

        if(m_rayHit.collider != null)
        {
            if (m_rayHit.collider.CompareTag("Ant"))
            {
                // Each tag uses the same contact test, so a hit farther than 0.1 units counts as
                // no target.
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.1f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_ANT;
                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("Trainer"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.1f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_TRAINER;
                    return true;
                }
            }
            else if (m_rayHit.collider.CompareTag("Mercenary"))
            {
                if (Vector2.Distance(m_rayTr.position, m_rayHit.point) <= 0.1f)
                {
                    m_target = m_rayHit.collider.gameObject;
                    m_eTarget = eTarget.E_MERCENARY;
                    return true;
                }
            }
        }

        return false;


    }

    /// <summary>
    /// Runs the ranged attack from E_IDLE on each fixed step. Before firing, it shows the attack_01
    /// frames. On frame m_nAcidAttackIndex it reuses a free pooled acid shot or creates one at
    /// m_hitTr, then sets m_isAttack. After firing, it waits for the last attack_01 frame and hands
    /// over to E_ACID_STAND on the stand frames.
    /// </summary>
    private void AcidAttack()
    {
        if (m_isStun == true)
            return;

        if(m_isAttack == false)
        {
            // 오브젝트 풀링
            if (m_listCurrSprite != m_listAnimAttack_01)
                m_listCurrSprite = m_listAnimAttack_01;

            if(m_nCurrAnimIndex == m_nAcidAttackIndex)
            {
                // Pool 
                int nCount = m_listAcid.Count;
                for (int i = 0; i < nCount; ++i)
                {
                    if(m_listAcid[i].m_isPool == true)
                    {
                        m_listAcid[i].Init(m_hitTr.position, m_fAtk);
                        m_isAttack = true;
                        return;
                    }
                }

                GameObject kGo = Instantiate(m_acidPrefab);
                kGo.GetComponent<AntQueenAcid>().Init(m_hitTr.position, m_fAtk);
                m_listAcid.Add(kGo.GetComponent<AntQueenAcid>());
                m_isAttack = true;
            }
        }
        else
        {
            if (m_listCurrSprite != m_listAnimAttack_01)
                m_listCurrSprite = m_listAnimAttack_01;

            if(m_nCurrAnimIndex == (m_listAnimAttack_01.Count - 1))
            {
                m_nCurrAnimIndex = 0;
                m_eState = eState.E_ACID_STAND;
                m_listCurrSprite = m_listAnimStand;
            }
        }
    }

    /// <summary>
    /// Subtracts _fDmg from m_fHp and shows a damage number without its fraction, so 12.7 shows as
    /// 12. A non-empty _sMutant decides the popup style ahead of _isCri. At zero or below the enemy
    /// is marked dead and enters E_DIE, which the next FixedUpdate turns into SetDie. Otherwise it
    /// tints red and may start a stun. Hits after death are ignored.
    /// </summary>
    public void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0.0f)
    {
        if (m_isDie == true)
            return;

        m_fHp -= _fDmg;

        if (_sMutant != string.Empty)
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        else if (_isCri) // 아니고 크리티컬이면
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);
        else
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType);

        if (m_fHp <= 0.0f)
        {
            m_isDie = true;
            m_eState = eState.E_DIE;

            GameManager.Instance.SetSpawnEnemySoul(transform.position);
        }
        else
        {
            if (m_isDamage == false)
            {
                m_isDamage = true;
                m_spriteRenderer.color = new Color32(255, 50, 50, 255);
            }

            // A stun only starts when none is running, so a second stunning hit neither extends
            // nor restarts it.
            if(_isStun == true)
            {
                if(m_isStun == false)
                {
                    m_isStun = true;
                    m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position,
                                                                    m_spriteRenderer.sortingLayerID,
                                                                    m_spriteRenderer.sortingOrder);

                    m_fContinueStunTime = _fStunTime;
                }
            }
        }
        
    }

    /// <summary>
    /// Pools every projectile that is still active, ends any running stun effect and disables the
    /// object. The pool lists are kept, so a later Init reuses them.
    /// </summary>
    public void SetDie()
    {
        m_isDie = true;
        m_eState = eState.E_DIE;

        if(m_stunEffect != null)
        {
            m_stunEffect.EndLoop();
            m_stunEffect = null;
        }

        int nCount = m_listAcid.Count;
        for(int i = 0; i<nCount; ++i)
        {
            if(m_listAcid[i].m_isPool == false)
                m_listAcid[i].SetPool();
        }

        nCount = m_listTornado.Count;
        for(int i = 0;i<nCount; ++i)
        {
            if (m_listTornado[i].m_isPool == false)
                m_listTornado[i].SetPool();
        }

        gameObject.SetActive(false);
    }

    private void SpawnDust(Vector2 _scale)
    {
        EffectManager.Instance.SpawnDust(m_hitTr.position, _scale);
    }

    private void OnDrawGizmos()
    {
        // Editor line that matches CheckAttack's contact reach: 0.1 units along the negative of
        // m_rayTr.right.
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * -0.1f, Color.green);
    }
}
