/*
 * Drives one reusable enemy sprite. FixedUpdate refreshes the HP bar, advances the frame animation
 * and runs a state machine: the enemy walks along its negative local x axis, raycasts ahead for an
 * ant, trainer or mercenary, lands one hit on a chosen attack frame, then stands before swinging
 * again. SetDamage takes incoming hits, spawns damage numbers through GameManager, and starts a
 * short colour flash or a stun. On lethal damage it hands out rewards and quest progress, and the
 * next FixedUpdate calls SetDie to deactivate the object. Init must run before the first
 * FixedUpdate, because it caches the transform and renderer and loads the sprite lists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    public enum eState
    {
        E_STAND,
        E_MOVE,
        E_ATTACK,
        E_DIE
    }

    public enum eTarget
    {
        E_NONE,
        E_ANT,
        E_TRAINER,
        E_MERCENARY,
    }

    /// <summary>
    /// Hides the inherited transform property and stays null until Init caches it.
    /// </summary>
    private Transform transform;
    private SpriteRenderer m_spriteRenderer;
    [SerializeField]
    private List<Sprite> m_listCurrSprite;
    [SerializeField]
    private ObscuredInt m_nCurrAnimIndex = 0;
    [SerializeField]
    private ObscuredFloat m_fStandAnimSpeed = 0.1f;   //모션이 넘어가는 시간
    [SerializeField]
    private ObscuredFloat m_fMoveAnimSpeed = 0.1f;
    [SerializeField]
    private ObscuredFloat m_fAttackAnimSpeed = 0.1f;
    [SerializeField]
    private ObscuredInt m_nAttackIndex;
    private ObscuredFloat m_fAnimTime = 0;
    private ObscuredFloat m_fStandTime = 0;
    private ObscuredFloat m_fDamageTime = 0;
    /// <summary>
    /// Walking speed in units per second.
    /// </summary>
    private ObscuredFloat m_fMoveSpeed = 0.9f;
    private ObscuredFloat m_fStunTime = 0;
    private ObscuredFloat m_fStunContinueTime = 0;
    private ObscuredFloat m_fCurrAnimSpeed;
    /// <summary>
    /// Seconds spent in E_STAND before the next swing.
    /// </summary>
    private ObscuredFloat m_fAttackSpeed = 0.75f;

    private Ray2D m_ray;
    private RaycastHit2D m_rayHit;
    /// <summary>
    /// Set by CheckAttack together with m_eTarget; the attack branch looks up the matching
    /// component on it.
    /// </summary>
    private GameObject m_target;

    private List<Sprite> m_listAnimStand;
    private List<Sprite> m_listAnimMove;
    private List<Sprite> m_listAnimAttack;

    public GameObject m_canvasObj;
    public Image m_hpBarImage;
    public ObscuredInt m_nEnemyCodeNum = -1;
    public Transform m_rayTr;
    public Transform m_hitTr;
    public Transform m_damageTr;

    [Header("Enemy Info")]
    public eState m_eState;
    public eTarget m_eTarget;
    public ObscuredDouble m_fMaxHp;
    public ObscuredDouble m_fHP;
    public ObscuredDouble m_fAtkPoint;

    public ObscuredBool m_isDie = false;
    public ObscuredBool m_isStun = false;
    public ObscuredBool m_isAllStop = false;
    /// <summary>
    /// True while the 0.1-second hit flash is showing.
    /// </summary>
    private ObscuredBool m_isDamage = false;
    /// <summary>
    /// True once the current swing has landed, so one swing deals damage only once.
    /// </summary>
    private ObscuredBool m_isAttack = false;
    public ObscuredInt m_nStopCoroutineCount = 0;
    /// <summary>
    /// Records whether the last Init doubled the scale, so the scale changes only when the enemy
    /// switches between mileage and normal.
    /// </summary>
    private ObscuredBool m_isMileageMob = false;
    private ObscuredBool m_isTransformCache = false;

    private Vector2 m_dustScale = new Vector2(1.2f, 1.2f);
    private ObscuredBool m_isHpProgress = false;

    private LoopEffect m_stunEffect;
    private Vector2 m_vecOriginScale;

    private void FixedUpdate()
    {
        if (m_isHpProgress)
        {
            // For example, 30 HP left of 120 gives a fill of 0.25.
            double updateValue = (m_fHP / m_fMaxHp);
            m_hpBarImage.fillAmount = (float)updateValue;
        }

        Animation();
        switch (m_eState)
        {
            case eState.E_MOVE:
                if (m_isStun)
                    break;

                // Checked before moving, so the enemy stops as soon as a target is in reach and
                // starts the attack frames from frame 0.
                if(CheckAttack())
                {
                    m_fAnimTime = 0;
                    m_nCurrAnimIndex = 0;

                    m_listCurrSprite = m_listAnimAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                else
                {
                    if (m_listCurrSprite != m_listAnimMove)
                    {
                        m_listCurrSprite = m_listAnimMove;
                    }

                    transform.Translate(transform.right * -m_fMoveSpeed * Time.fixedDeltaTime);
                }
                break;

            case eState.E_ATTACK:
                if (!m_isStun)
                {
                    if(m_listCurrSprite != m_listAnimAttack)
                    {
                        m_listCurrSprite = m_listAnimAttack;
                    }
                }

                // After the hit lands, the rest of the swing plays out. On the last attack frame
                // the enemy drops to stand and waits m_fAttackSpeed.
                if (m_isAttack)
                {
                    if (m_nCurrAnimIndex == m_listAnimAttack.Count - 1)
                    {
                        m_isAttack = false;
                        m_fAnimTime = 0;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimStand;
                        m_fCurrAnimSpeed = m_fStandAnimSpeed;
                        m_eState = eState.E_STAND;
                    }
                }
                else
                {
                    // The target is rechecked every step. The hit lands only on frame
                    // m_nAttackIndex, and losing the target before then sends the enemy back to
                    // walking.
                    if(CheckAttack())
                    {
                        if (m_nCurrAnimIndex == m_nAttackIndex)
                        {
                            if (!m_isAttack)
                            {
                                if (m_eTarget == eTarget.E_ANT)
                                {
                                    m_target.GetComponent<Ant>().SetDamage(m_fAtkPoint, this);
                                }
                                else if (m_eTarget == eTarget.E_TRAINER)
                                {
                                    m_target.GetComponent<TrainerAI>().SetDamage(m_fAtkPoint);
                                }
                                else if (m_eTarget == eTarget.E_MERCENARY)
                                {
                                    m_target.GetComponent<Mercenary>().SetDamage(m_fAtkPoint, this);
                                }         
                                
                                GameManager.Instance.PlaySoundForAntAtk();
                                EffectManager.Instance.SpawnDust(m_hitTr.position, m_dustScale);
                                m_isAttack = true;
                            }
                        }
                    }
                    else
                    {
                        m_fAnimTime = 0;
                        m_nCurrAnimIndex = 0;
                        m_listCurrSprite = m_listAnimMove;
                        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
                        m_eState = eState.E_MOVE;
                    }
                }
                
                break;

            case eState.E_STAND:
                m_fStandTime += Time.fixedDeltaTime;

                // With the default 0.75, the enemy stands 0.75 seconds and then restarts the
                // attack frames without a check; the attack branch rechecks the target itself.
                if (m_fStandTime >= m_fAttackSpeed)
                {
                    m_fAnimTime = 0;
                    m_fStandTime = 0;
                    m_nCurrAnimIndex = 0;

                    m_listCurrSprite = m_listAnimAttack;
                    m_fCurrAnimSpeed = m_fAttackAnimSpeed;
                    m_eState = eState.E_ATTACK;
                }
                break;

            case eState.E_DIE:
                // SetDamage only marks the state; the object is deactivated here on the next step.
                SetDie();
                break;
        }

        // Clears the hit flash 0.1 seconds after SetDamage tinted the sprite.
        if (m_isDamage)
        {
            m_fDamageTime += Time.fixedDeltaTime;

            if (m_fDamageTime >= 0.1f)
            {
                m_fDamageTime = 0;               
                m_isDamage = false;
                m_spriteRenderer.color = Color.white;
            }
        }

        if (m_isStun)
        {
            m_fStunTime += Time.fixedDeltaTime;

            // The stun length comes from SetDamage. When it runs out, the stun effect ends and the
            // animation restarts from frame 0.
            if (m_fStunTime >= m_fStunContinueTime)
            {
                m_fStunTime = 0;
                m_nCurrAnimIndex = 0;

                if (m_stunEffect)
                {
                    m_stunEffect.EndLoop();
                    m_stunEffect = null;
                }
                m_isStun = false;
            }
        }
    }

    /// <summary>
    /// Prepares the enemy for a new spawn. It resets every flag and timer, reads the attack frame
    /// for _nEnemyCodeNum from the enemy info table, loads that enemy's sprite lists and starts it
    /// walking at _spawnPos.
    /// </summary>
    public void Init(int _nEnemyCodeNum, double _fHp, double _fMinAtk, double _fMaxAtk, Vector2 _spawnPos, int _nOrderNum, bool _isMileageMob = false)
    {
        if(!m_isTransformCache)
        {
            transform = GetComponent<Transform>();
            m_vecOriginScale = transform.localScale;
       
            m_isTransformCache = true;
        }
      
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // The HP bar follows the saved option and is off unless the option reads On.
        if(PlayerPrefs.GetString("Enable_HpBar", "Off") == "On")
        {
            EnableHpBar();
        }
        else
        {
            DisableHpBar();
        }

        m_spriteRenderer.color = Color.white;
        m_spriteRenderer.sortingOrder = _nOrderNum;

        m_eTarget = eTarget.E_NONE;
        m_eState = eState.E_MOVE;
        gameObject.SetActive(true);
        
        m_nCurrAnimIndex = 0;
        m_fStandTime = 0;
        m_fAnimTime = 0;
        m_fDamageTime = 0;
        
        m_isDie = false;
        m_isAllStop = false;
        m_isDamage = false;
        m_isStun = false;
        m_isAttack = false;

        m_nAttackIndex = int.Parse(GameManager.Instance.m_jd_Enemy_Info["rows"][_nEnemyCodeNum]["Atk_Index"]["S"].ToString());

        if (m_nEnemyCodeNum != _nEnemyCodeNum)
        {
            m_nEnemyCodeNum = _nEnemyCodeNum;
        }
        m_nEnemyCodeNum = _nEnemyCodeNum;
        SetSprite();
 
        // A mileage mob gets ten times the HP and five times the maximum attack, so 200 HP and 30
        // attack become 2000 and 150. The scale doubles only if the previous spawn was not a
        // mileage mob, so repeated spawns do not keep growing.
        if(_isMileageMob)
        {
            m_fMaxHp = _fHp * 10;
            m_fHP = m_fMaxHp;
            m_fAtkPoint = _fMaxAtk * 5;           

            if(!m_isMileageMob)
            {
                transform.localScale = new Vector2(transform.localScale.x * 2, transform.localScale.y * 2);
            }
            m_isMileageMob = true;
        }
        else
        {
            // Turning back into a normal enemy restores the scale saved on the first Init.
            if(m_isMileageMob)
            {
                m_isMileageMob = false;
                transform.localScale = m_vecOriginScale;
            }

            m_fMaxHp = _fHp;
            m_fHP = m_fMaxHp;
            m_fAtkPoint = _fMaxAtk;
        }
        
        transform.position = _spawnPos;

        m_listCurrSprite = m_listAnimMove;
        m_fCurrAnimSpeed = m_fMoveAnimSpeed;
        // Shows the first walk frame right away, before the first frame advance.
        m_spriteRenderer.sprite = m_listCurrSprite[0];
    }

    /// <summary>
    /// Advances one frame each time the summed fixed time reaches m_fCurrAnimSpeed, wrapping to 0
    /// past the end. With speed 0.1 and a 0.02-second step it advances every 5 steps, and with 4
    /// frames index 3 wraps back to 0. While stunned it switches to the stand frames at each
    /// advance.
    /// </summary>
    public void Animation()
    {
        m_fAnimTime += Time.fixedDeltaTime;

        if (m_fAnimTime >= m_fCurrAnimSpeed)        
        {
            m_fAnimTime = 0;

            if(m_isStun)
            {
                m_listCurrSprite = m_listAnimStand;
            }

            m_nCurrAnimIndex++;

            if (m_listCurrSprite.Count <= m_nCurrAnimIndex)
            {
                m_nCurrAnimIndex = 0;
            }
            m_spriteRenderer.sprite = m_listCurrSprite[m_nCurrAnimIndex];
        }
    }

    /// <summary>
    /// Ends any running stun effect before deactivating, so the effect is not left behind.
    /// </summary>
    public void SetDie()
    {
        m_isDie = true;
        m_eState = eState.E_DIE;

        if (m_stunEffect != null)
        {
            m_stunEffect.EndLoop();
            m_stunEffect = null;
        }

        gameObject.SetActive(false);
    }

    public void EnableHpBar()
    {
        m_isHpProgress = true;
        m_canvasObj.SetActive(true);
    }

    public void DisableHpBar()
    {
        m_isHpProgress = false;
        m_canvasObj.SetActive(false);
    }

    public void SetSprite()
    {
        m_listAnimStand = AntSpriteManager.Instance.GetEnemyStandSpriteList(m_nEnemyCodeNum);
        m_listAnimMove = AntSpriteManager.Instance.GetEnemyMoveSpriteList(m_nEnemyCodeNum);
        m_listAnimAttack = AntSpriteManager.Instance.GetEnemyAttackSpriteList(m_nEnemyCodeNum);
    }

    /// <summary>
    /// Ignored once the enemy is dead, so later hits cannot hand out the death rewards again.
    /// </summary>
    public void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0f)
    {
        if (m_isDie == true)
        {
            return;
        }

        m_fHP -= _fDmg;

        // The shown number is truncated, so 12.7 shows as 12. A mutant label keeps the given type
        // and a plain critical uses E_CRITICAL, both with the pop; an ordinary hit uses the given
        // type without it.
        if (_sMutant != string.Empty)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);
        }
        else if(_isCri)
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), Damage.eType.E_CRITICAL, _sMutant, _isCri, true, _isPlus);
        }
        else
        {
            GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)System.Math.Truncate(_fDmg), _eType);           
        }

        // Lethal damage spawns soul and gold, lowers the stage enemy count, and counts quests and
        // kills. Mileage progress advances only outside boss and many-amount battles. Returning
        // here skips the flash and any stun.
        if (m_fHP <= 0)
        {
            m_isDie = true;
            m_eState = eState.E_DIE;

            GameManager.Instance.SetSpawnEnemySoul(transform.position);
            GameManager.Instance.SetSpawnGold(transform.position);
            GameManager.Instance.m_nStageEnemy--;

            QuestManager.Instance.Check_Repeat_Quest(5, 1);
            QuestManager.Instance.Check_OnDayQuest(4, 1);

            GameManager.Instance.m_nAccumulateKillEnemy++;

            if (BattleManager.Instance.m_isBoss == false && BattleManager.Instance.m_isManyAmount == false)
            {
                GameManager.Instance.SetMileageMonster();
            }

            if (m_isMileageMob)
            {
                GameManager.Instance.SetSpawnMileage(transform.position);
            }
            return;
        }
        else
        {
            // The flash starts only if none is running, so repeated hits do not extend it.
            if (!m_isDamage)
            {
                m_isDamage = true;
                m_spriteRenderer.color = GameManager.DamageColor.critiacl;
            }
        }
        
        // A stun is neither refreshed nor lengthened while one is active.
        if (_isStun)
        {
            if (!m_isStun)
            {
                m_isStun = true;
                m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
                m_fStunContinueTime = _fStunTime;
                
                m_nCurrAnimIndex = 0;
            }
        }
    }

    /// <summary>
    /// Only a stunned enemy skips the ray. The ray starts at m_rayTr along its right axis and tests
    /// the ANT and TRAINER layers. The first collider counts only if the hit point is within 0.1
    /// units of the origin, and its tag decides which component the attack will call.
    /// </summary>
    private bool CheckAttack()
    {
        if (m_isStun)
        {
            return false;
        }

        m_ray = new Ray2D(m_rayTr.position, m_rayTr.right);
        m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, -1, 1 << LayerMask.NameToLayer("ANT") | 1 << LayerMask.NameToLayer("TRAINER"));

        if (m_rayHit.collider != null)
        {          
            if (m_rayHit.collider.CompareTag("Ant"))
            {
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

    private void OnDrawGizmos()
    {
        Debug.DrawRay(m_rayTr.position, m_rayTr.right * -0.1f, Color.green);
    }
}
