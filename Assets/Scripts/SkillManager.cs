/*
 * Runs three timed skills (a lightning strike, a rage buff and a cow), all sharing a 390-second
 * base cooldown that is counted upward. Awake restores each counter from its saved value plus the
 * server time that has passed since the last save. FixedUpdate then advances the counters in
 * 0.1-second steps and fills their progress images, and the OnClick handlers fire a ready skill
 * and restart its count. Per-skill ticking state lives in three index-aligned arrays: 0 for
 * lightning, 1 for rage, 2 for cow. Lightning and rage run as coroutines: one opens clouds,
 * darkens the sky and strikes raycast targets from a pool, the other toggles rage on living ants
 * and mercenaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so the most recently awakened SkillManager is the
    /// one other scripts reach.
    /// </summary>
    public static SkillManager Instance;

    [Header("Lightning")]
    public List<Lightning> m_listLigntning;
    public GameObject m_lightningPrefab;
    public GameObject m_leftCloud;
    public GameObject m_rightCloud;
    public Transform m_leftCloudClosePos;
    public Transform m_leftCloudOpenPos;
    public Transform m_rightCloudClosePos;
    public Transform m_rightCloudOpenPos;
    public SpriteRenderer m_backAlphaRenderer;
    public Transform m_rayTr;
    public AudioClip m_cloudSoundClip;
    public AudioClip m_lightningSoundClip;
    public Image m_lightningProgressImage;
    /// <summary>
    /// Bolts still to strike in the current cast. It is set on click and decremented only when a
    /// bolt actually spawns.
    /// </summary>
    [HideInInspector] public ObscuredInt m_nLightningNum;

    [Header("Rage")]
    public Rage m_rageFlag;
    public AudioClip m_rageSoundClip;
    public GameObject m_rageProgressObj;
    public Image m_rageProgressImage;
    /// <summary>
    /// Loaded from a save key each time rage is activated; this class only writes it.
    /// </summary>
    public ObscuredFloat m_fRageAbility;

    [Header("Cow")]
    public Cow m_cow;
    public AudioClip m_cowSoundClip;
    public GameObject m_cowProgressObj;
    public Image m_cowProgressImage;

    /// <summary>
    /// Base cooldown in seconds. The ready threshold is this value minus a reduction, for example
    /// 390 - 0 = 390 seconds.
    /// </summary>
    private ObscuredFloat m_fSkillCoolTime = 390;
    /// <summary>
    /// True while lightning is ready to cast. The matching Remain time field below counts elapsed
    /// seconds upward, not seconds left.
    /// </summary>
    [HideInInspector] public ObscuredBool m_isLightning = false;
    [HideInInspector] public ObscuredFloat m_fLightningRemainTime = 0;
    [HideInInspector] public ObscuredBool m_isLightningRunning = false;

    [HideInInspector] public ObscuredBool m_isRage = false;
    [HideInInspector] public ObscuredFloat m_fRageRemainTime = 0;
    [HideInInspector] public ObscuredBool m_isRageRunning = false;

    [HideInInspector] public ObscuredBool m_isCow = false;
    [HideInInspector] public ObscuredFloat m_fCowRemainTime = 0;

    /// <summary>
    /// Targets that FixedUpdate eases the clouds toward; they start at the closed positions.
    /// </summary>
    private Vector2 m_currLeftCloudPos;
    private Vector2 m_currRihgtCloudPos;

    private Ray2D m_ray;
    private RaycastHit2D m_rayHit;

    /// <summary>
    /// Indexed 0 lightning, 1 rage, 2 cow. FillAmount holds the last computed fill, ElpasedTime
    /// accumulates toward the next 0.1-second step, and SuccessTime true means that skill's counter
    /// is not ticking.
    /// </summary>
    private ObscuredFloat[] m_fArrFillAmount;
    private ObscuredFloat[] m_fArrElpasedTime;
    private ObscuredBool[] m_isArrSuccessTime;

    private void Awake()
    {
        Instance = this;

        // Both cloud targets start closed, so the clouds stay shut until a lightning cast opens
        // them.
        m_currLeftCloudPos = m_leftCloudClosePos.position;
        m_currRihgtCloudPos = m_rightCloudClosePos.position;

        // The arrays must exist before the Init calls below, because those calls write
        // m_isArrSuccessTime.
        m_isArrSuccessTime = new ObscuredBool[3];
        m_fArrFillAmount = new ObscuredFloat[3];
        m_fArrElpasedTime = new ObscuredFloat[3];

        // Every slot starts as not ticking; each Init call decides whether its counter resumes.
        for (int i = 0; i < m_isArrSuccessTime.Length; ++i)
        {
            m_isArrSuccessTime[i] = true;
        }

        m_listLigntning = new List<Lightning>();

        // Lightning is restored unconditionally, and BackEndManager must already hold the server
        // time string here.
        Init_LightningRemainTime(BackEndManager.Instance.m_sServerTime);

        // A missing level key loads as -1, so rage and cow are only restored once they have a
        // level of 0 or more; otherwise their progress objects stay as the scene left them.
        int nLevel = CustomUtile.ES2_Load("Skill_RJ_Rage_Lv", -1);
        if (nLevel >= 0)
            Init_RageRemainTime(BackEndManager.Instance.m_sServerTime);

        nLevel = CustomUtile.ES2_Load("Skill_RJ_Bull_Lv", -1);
        if (nLevel >= 0)
            Init_CowRemainTime(BackEndManager.Instance.m_sServerTime);
    }

    private void FixedUpdate()
    {
        // Each fixed step moves the clouds 5% of the remaining distance, so they approach the
        // target smoothly without landing exactly on it.
        m_leftCloud.transform.position = Vector2.Lerp(m_leftCloud.transform.position, m_currLeftCloudPos, 0.05f);
        m_rightCloud.transform.position = Vector2.Lerp(m_rightCloud.transform.position, m_currRihgtCloudPos, 0.05f);

        if (m_isArrSuccessTime[0] == false)
        {
            // Time accumulates per fixed step, and the counter advances by exactly 0.1 once at
            // least 0.1 seconds have built up. Any overshoot beyond 0.1 is discarded when the
            // accumulator resets to 0.
            m_fArrElpasedTime[0] += Time.fixedDeltaTime;

            if (m_fArrElpasedTime[0] >= 0.1f)
            {
                m_fArrElpasedTime[0] = 0;
                m_fLightningRemainTime += 0.1f;

                // Here the threshold reduction comes from AntSpriteManager, while Init, Save and
                // the click handlers subtract a saved value instead. Example with no reduction:
                // after 195 seconds the fill is 195 / 390 = 0.5.
                m_fArrFillAmount[0] = m_fLightningRemainTime / (m_fSkillCoolTime - AntSpriteManager.Instance.GetAnalysisRoom());
                m_lightningProgressImage.fillAmount = m_fArrFillAmount[0];
                if (m_fArrFillAmount[0] >= 1.0f)
                {
                    // The counter is saved at the moment it reaches the threshold, before being
                    // zeroed in memory, so a later load sees a full value and marks the skill
                    // ready.
                    ES2.Save((float)m_fLightningRemainTime, "LightningRemainTime");

                    m_isArrSuccessTime[0] = true;
                    m_fLightningRemainTime = 0;
                    m_isLightning = true;
                }
            }
        }

        if (m_isArrSuccessTime[1] == false)
        {
            m_fArrElpasedTime[1] += Time.fixedDeltaTime;

            if (m_fArrElpasedTime[1] >= 0.1f)
            {
                m_fArrElpasedTime[1] = 0;
                // Same 0.1-second stepping as lightning, using slot 1 and the rage progress image.
                m_fRageRemainTime += 0.1f;

                m_fArrFillAmount[1] = m_fRageRemainTime / (m_fSkillCoolTime - AntSpriteManager.Instance.GetAnalysisRoom());
                m_rageProgressImage.fillAmount = m_fArrFillAmount[1];
                if (m_fArrFillAmount[1] >= 1.0f)
                {
                    ES2.Save((float)m_fRageRemainTime, "RageRemainTime");

                    m_isArrSuccessTime[1] = true;
                    m_fRageRemainTime = 0;
                    m_isRage = true;
                }
            }
        }

        if (m_isArrSuccessTime[2] == false)
        {
            m_fArrElpasedTime[2] += Time.fixedDeltaTime;

            if (m_fArrElpasedTime[2] >= 0.1f)
            {
                m_fArrElpasedTime[2] = 0;
                // Same 0.1-second stepping as lightning, using slot 2 and the cow progress image.
                m_fCowRemainTime += 0.1f;

                m_fArrFillAmount[2] = m_fCowRemainTime / (m_fSkillCoolTime - AntSpriteManager.Instance.GetAnalysisRoom());
                m_cowProgressImage.fillAmount = m_fArrFillAmount[2];
                if (m_fArrFillAmount[2] >= 1.0f)
                {
                    ES2.Save((float)m_fCowRemainTime, "CowRemainTime");

                    m_isArrSuccessTime[2] = true;
                    m_fCowRemainTime = 0;
                    m_isCow = true;
                }
            }
        }
    }

    /// <summary>
    /// This stores the elapsed seconds, or the full threshold for a ready skill. The "LastSaveTime"
    /// key that the Init methods read is not written here.
    /// </summary>
    public void Save()
    {
        // A ready skill is stored at the full threshold rather than its in-memory 0. That way, on
        // the next load, the saved value plus any non-negative offline time still reaches the
        // threshold and the skill comes back ready.
        ES2.Save(m_isLightning ? (float)m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f) : (float)m_fLightningRemainTime, "LightningRemainTime");
        ES2.Save(m_isRage ? (float)m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f) : (float)m_fRageRemainTime, "RageRemainTime");
        ES2.Save(m_isCow ? (float)m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f) : (float)m_fCowRemainTime, "CowRemainTime");
    }

    public void Init_LightningRemainTime(string sServerTime)
    {
        // The saved elapsed count is loaded first. It is discarded in favour of a full count if no
        // save timestamp exists.
        m_fLightningRemainTime = CustomUtile.ES2_Load("LightningRemainTime", 0f);
        string sSaveTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);

        // With no save timestamp, the skill starts ready and its progress image starts full.
        if (sSaveTime == string.Empty)
        {
            m_isArrSuccessTime[0] = true;
            m_fLightningRemainTime = m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f);
            m_isLightning = true;
            m_lightningProgressImage.fillAmount = 1.0f;
        }
        else
        {
            System.DateTime oldDate = System.DateTime.Parse(sSaveTime);
            System.DateTime currentDate = System.DateTime.Parse(sServerTime);
            System.TimeSpan diff = currentDate - oldDate;

            // Offline time is added to the saved count. For example, 100 saved plus 200 seconds
            // offline gives 300, which is below 390, so ticking resumes from 300.
            float fTotalTime = m_fLightningRemainTime + (float)diff.TotalSeconds;

            // A server time earlier than the saved time would give a negative total, which is
            // clamped to 0 here.
            if (fTotalTime < 0)
                fTotalTime = 0;

            // A total at or above the threshold is capped at the threshold and the skill becomes
            // ready, so the progress never overshoots 1.
            if (fTotalTime >= m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f))
            {
                m_isArrSuccessTime[0] = true;
                m_fLightningRemainTime = m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f);
                m_isLightning = true;
                m_lightningProgressImage.fillAmount = 1.0f;
            }
            else
            {
                m_fLightningRemainTime = fTotalTime;
                // Clearing the flag lets FixedUpdate resume ticking from the restored total.
                m_isArrSuccessTime[0] = false;
            }
        }
    }

    public void Init_RageRemainTime(string sServerTime)
    {
        // The rage progress object is shown as soon as rage is restored, whether or not it is
        // ready.
        m_rageProgressObj.SetActive(true);

        m_fRageRemainTime = CustomUtile.ES2_Load("RageRemainTime", 0f);
        string sSaveTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);

        if (sSaveTime == string.Empty)
        {
            m_isArrSuccessTime[1] = true;
            m_fRageRemainTime = m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f);
            m_isRage = true;
            m_rageProgressImage.fillAmount = 1.0f;
        }
        else
        {
            System.DateTime oldDate = System.DateTime.Parse(sSaveTime);
            System.DateTime currentDate = System.DateTime.Parse(sServerTime);
            System.TimeSpan diff = currentDate - oldDate;

            // Same offline catch-up as lightning: saved count plus the seconds between the save
            // time and server time, clamped at 0 and capped at the threshold.
            float fTotalTime = m_fRageRemainTime + (float)diff.TotalSeconds;

            if (fTotalTime < 0)
                fTotalTime = 0;

            if (fTotalTime >= m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f))
            {
                m_isArrSuccessTime[1] = true;
                m_fRageRemainTime = m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f);
                m_isRage = true;
                m_rageProgressImage.fillAmount = 1.0f;
            }
            else
            {
                m_fRageRemainTime = fTotalTime;
                m_isArrSuccessTime[1] = false;
            }
        }
    }

    /// <summary>
    /// Unlocks rage in a ready state, showing its progress object with a full fill.
    /// </summary>
    public void OpenSkill_Rage()
    {
        m_rageProgressObj.SetActive(true);

        m_rageProgressImage.fillAmount = 1.0f;
        m_fRageRemainTime = 0;
        // The in-memory counter is 0 while the stored value is full. Save also stores the full
        // value while the skill is ready.
        ES2.Save(m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f), "RageRemainTime");
        m_isRage = true;
    }

    public void Init_CowRemainTime(string sServerTime)
    {
        // The cow progress object is shown as soon as the cow is restored, whether or not it is
        // ready.
        m_cowProgressObj.SetActive(true);

        m_fCowRemainTime = CustomUtile.ES2_Load("CowRemainTime", 0f);
        string sSaveTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);

        if (sSaveTime == string.Empty)
        {
            m_isArrSuccessTime[2] = true;
            m_fCowRemainTime = m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f);
            m_isCow = true;
            m_cowProgressImage.fillAmount = 1.0f;
        }
        else
        {
            System.DateTime oldDate = System.DateTime.Parse(sSaveTime);
            System.DateTime currentDate = System.DateTime.Parse(sServerTime);
            System.TimeSpan diff = currentDate - oldDate;

            // Same offline catch-up as lightning, using slot 2 and the cow keys.
            float fTotalTime = m_fCowRemainTime + (float)diff.TotalSeconds;

            if (fTotalTime < 0)
                fTotalTime = 0;

            if (fTotalTime >= m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f))
            {
                m_isArrSuccessTime[2] = true;
                m_fCowRemainTime = m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f);
                m_isCow = true;
                m_cowProgressImage.fillAmount = 1.0f;
            }
            else
            {
                m_fCowRemainTime = fTotalTime;
                m_isArrSuccessTime[2] = false;
            }
        }
    }

    /// <summary>
    /// Unlocks the cow in a ready state. As with rage, memory holds 0 while storage holds the full
    /// threshold.
    /// </summary>
    public void OpenSkill_Cow()
    {
        m_cowProgressObj.SetActive(true);

        m_cowProgressImage.fillAmount = 1.0f;
        m_fCowRemainTime = 0;
        ES2.Save(m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f), "CowRemainTime");
        m_isCow = true;
    }

    public void OnClick_Skill_Lightning()
    {
        // Lightning clicks are ignored entirely during the tutorial; rage and cow have no such
        // check.
        if (TutorialManager.Instance.m_isTutorial == true)
            return;

        if (m_isLightning == false)
        {
            // Seconds left are the threshold minus the elapsed count, floored. For example, 390 -
            // 0 - 100.3 = 289.7 shows 289.
            float leftTime = (float)m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f) - m_fLightningRemainTime;
            GameManager.Instance.SetNotice(string.Format("재사용 대기시간 {0}초 남았습니다.", Mathf.FloorToInt(leftTime)));
            return;
        }

        m_isLightning = false;
        // Marks a strike sequence as active; Co_StartLightning clears it once every bolt has
        // fallen.
        m_isLightningRunning = true;

        // 일일 퀘스트 체크
        QuestManager.Instance.Check_OnDayQuest(3, 1);
        QuestManager.Instance.Check_Repeat_Quest(3, 1);

        // Opening the clouds only sets targets; FixedUpdate does the movement.
        m_currLeftCloudPos = m_leftCloudOpenPos.position;
        m_currRihgtCloudPos = m_rightCloudOpenPos.position;

        OptionManager.Instance.PlayEffectSound(m_cloudSoundClip);

        // The bolt count is floored from a saved float, defaulting to 1 when the key is absent;
        // for example, 2.9 gives 2 bolts.
        m_nLightningNum = Mathf.FloorToInt(CustomUtile.ES2_Load("Skill_RJ_DarkCloud", 1.0f));

        // The sky darkening and the strike loop run at the same time; the strike loop starts its
        // own fade-out when it finishes.
        StartCoroutine(Co_StartBalckSky());
        StartCoroutine(Co_StartLightning());

        // Zeroing the counter and clearing the ready slot restarts the cooldown from 0 on the next
        // FixedUpdate.
        m_fLightningRemainTime = 0;

        m_isArrSuccessTime[0] = false;
        m_fArrElpasedTime[0] = 0;
        m_fArrFillAmount[0] = 0;
    }

    public void OnClick_Skill_Rage()
    {
        if (m_isRage == false)
        {
            float leftTime = (float)m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f) - m_fRageRemainTime;
            GameManager.Instance.SetNotice(string.Format("재사용 대기시간 {0}초 남았습니다.", Mathf.FloorToInt(leftTime)));
            return;
        }

        m_isRage = false;

        // 일일 퀘스트 체크
        QuestManager.Instance.Check_OnDayQuest(3, 1);
        QuestManager.Instance.Check_Repeat_Quest(3, 1);

        // The rage strength is read fresh on each activation, defaulting to 0.
        m_fRageAbility = CustomUtile.ES2_Load("Skill_RJ_Rage", 0f);
        // The flag is initialised before the 30-second coroutine starts, and Co_StartRage stops it
        // at the end.
        m_rageFlag.Init();
        StartCoroutine(Co_StartRage());

        m_fRageRemainTime = 0;

        m_isArrSuccessTime[1] = false;
        m_fArrElpasedTime[1] = 0;
        m_fArrFillAmount[1] = 0;
    }

    public void OnClick_Skill_Cow()
    {
        if (m_isCow == false)
        {
            float leftTime = (float)m_fSkillCoolTime - CustomUtile.ES2_Load("TrainerField_RBJ_07", 0f) - m_fCowRemainTime;
            GameManager.Instance.SetNotice(string.Format("재사용 대기시간 {0}초 남았습니다.", Mathf.FloorToInt(leftTime)));
            return;
        }

        m_isCow = false;

        // 일일 퀘스트 체크
        QuestManager.Instance.Check_OnDayQuest(3, 1);
        QuestManager.Instance.Check_Repeat_Quest(3, 1);

        OptionManager.Instance.PlayEffectSound(m_cowSoundClip);

        // The cow has no running flag or coroutine here; its behaviour after Init belongs to the
        // Cow component.
        m_cow.Init();

        m_fCowRemainTime = 0;

        m_isArrSuccessTime[2] = false;
        m_fArrElpasedTime[2] = 0;
        m_fArrFillAmount[2] = 0;
    }


    private void OnDrawGizmos()
    {
        // Draws the same 4.7-unit ray that Co_StartLightning casts, so the strike range can be
        // seen in the editor.
        Debug.DrawRay(m_rayTr.transform.position, m_rayTr.transform.right * 4.7f, Color.green);
    }

    private IEnumerator Co_StartLightning()
    {
        // Waits 1.5 seconds after the cast before the first strike, while the clouds open and the
        // sky darkens.
        yield return YieldInstructionCache.WaitForSeconds(1.5f);

        bool isFind;
        float fSpawnX = 0.0f;

        bool isFindPool;

        while (true)
        {
            // Once every bolt has spawned, it waits one more second, fades the sky back and ends
            // the sequence. The clouds then close after the loop.
            if (m_nLightningNum <= 0)
            {
                yield return YieldInstructionCache.WaitForSeconds(1.0f);
                StartCoroutine(Co_EndBalckSky());

                m_isLightningRunning = false;
                break;
            }

            isFind = false;
            m_ray = new Ray2D(m_rayTr.transform.position, m_rayTr.transform.right);
            // Only the first collider on the ENEMY layer within 4.7 units along the ray is taken,
            // and its x position becomes the strike point.
            m_rayHit = Physics2D.Raycast(m_ray.origin, m_ray.direction, 4.7f, 1 << LayerMask.NameToLayer("ENEMY"));

            if (m_rayHit.collider != null)
            {
                fSpawnX = m_rayHit.collider.transform.position.x;
                isFind = true;
            }

            // With no enemy in range, it retries every 0.5 seconds without using up a bolt, so the
            // sequence lasts until enough enemies have been hit.
            if (isFind == false)
            {
                yield return YieldInstructionCache.WaitForSeconds(0.5f);
                continue;
            }

            // find pool object
            isFindPool = false;

            // The first bolt flagged as pooled is reused. Only one bolt is spawned per pass.
            foreach (Lightning lightning in m_listLigntning)
            {
                if (lightning.m_isPool)
                {
                    OptionManager.Instance.PlayEffectSound(m_lightningSoundClip);
                    lightning.Init(fSpawnX);
                    isFindPool = true;
                    break;
                }
            }

            if (isFindPool)
            {
                m_nLightningNum--;
                yield return YieldInstructionCache.WaitForSeconds(0.5f);
                continue;
            }
            // find pool object end

            GameObject newObj = Instantiate(m_lightningPrefab);
            OptionManager.Instance.PlayEffectSound(m_lightningSoundClip);
            newObj.GetComponent<Lightning>().Init(fSpawnX);
            m_listLigntning.Add(newObj.GetComponent<Lightning>());

            m_nLightningNum--;

            yield return YieldInstructionCache.WaitForSeconds(0.5f);
        }

        // Resetting the targets lets FixedUpdate ease both clouds back to their closed positions.
        m_currLeftCloudPos = m_leftCloudClosePos.position;
        m_currRihgtCloudPos = m_rightCloudClosePos.position;
    }

    private IEnumerator Co_StartBalckSky()
    {
        // Alpha rises by 10 every 0.01 seconds: 0, 10 and so on up to 170 are drawn. When the
        // value reaches 180, the final colour is set to 220.
        byte bAlpha = 0;
        while (true)
        {
            m_backAlphaRenderer.color = new Color32(0, 0, 0, bAlpha);
            bAlpha += 10;

            if (bAlpha >= 180)
            {
                m_backAlphaRenderer.color = new Color32(0, 0, 0, 220);
                break;
            }

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }
    }
    private IEnumerator Co_EndBalckSky()
    {
        // Alpha falls by 10 from 180. Because 180 is a multiple of 10, it reaches exactly 0, at
        // which point the sprite is made fully transparent.
        byte bAlpha = 180;

        while (true)
        {
            m_backAlphaRenderer.color = new Color32(0, 0, 0, bAlpha);
            bAlpha -= 10;

            if (bAlpha <= 0)
            {
                m_backAlphaRenderer.color = new Color32(0, 0, 0, 0);
                break;
            }

            yield return YieldInstructionCache.WaitForSeconds(0.01f);
        }
    }

    private IEnumerator Co_StartRage()
    {
        // Rage is applied to every living ant and mercenary in the GameManager collections; units
        // flagged dead are skipped.
        m_isRageRunning = true;

        foreach (KeyValuePair<int, List<GameObject>> ant in GameManager.Instance.m_dicAnt)
        {
            foreach (GameObject obj in ant.Value)
            {
                if (obj.GetComponent<Ant>().m_isDie)
                    continue;

                obj.GetComponent<Ant>().StartRage();
            }
        }

        // 용병 활성화
        foreach (KeyValuePair<int, List<GameObject>> mercenary in GameManager.Instance.m_dicMercenary)
        {
            foreach (GameObject obj in mercenary.Value)
            {
                if (obj.GetComponent<Mercenary>().m_isDie)
                    continue;

                obj.GetComponent<Mercenary>().StartRage();
            }
        }

        // Rage lasts a fixed 30 seconds of scaled time.
        yield return YieldInstructionCache.WaitForSeconds(30);

        // Stop is sent to the units alive in the collections as they stand after the wait, so
        // units that died during rage are skipped.
        foreach (KeyValuePair<int, List<GameObject>> ant in GameManager.Instance.m_dicAnt)
        {
            foreach (GameObject obj in ant.Value)
            {
                if (obj.GetComponent<Ant>().m_isDie)
                    continue;

                obj.GetComponent<Ant>().StopRage();
            }
        }

        // 용병 비활성화
        foreach (KeyValuePair<int, List<GameObject>> mercenary in GameManager.Instance.m_dicMercenary)
        {
            foreach (GameObject obj in mercenary.Value)
            {
                if (obj.GetComponent<Mercenary>().m_isDie)
                    continue;

                obj.GetComponent<Mercenary>().StopRage();
            }
        }

        // Clears the running state and stops the flag once every living unit has been reverted.
        m_isRageRunning = false;
        m_rageFlag.Stop();
    }
}
