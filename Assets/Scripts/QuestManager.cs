/*
 * Runs the quest screen's three quest kinds and the present list. The daily kind is a connect
 * timer plus counters that reset when the day changes, and also has an all-clear bonus. The
 * general kind is leveled milestones. The repeat kind is accumulators that can be claimed many
 * times. Awake reads the quest tables from PlayerPrefs. Init must then run before any Check_ or
 * OnClick_ call, because it allocates the per-row arrays and the badge counts. Progress and claim
 * flags go to ES2 under zero-padded keys such as "Quest_OneDay_03". Claiming a reward spawns
 * animated jellies through SpawnJelly. Every state change feeds AddQuestAlarm, which keeps the red
 * badge counts per tab and in total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance;

    // Quest indexes a boss's death adds to: it counts as a monster kill, as it does for an Enemy.
    // The boss win itself is counted by GameManager (repeat quest 4).
    public enum eRepeatType { E_BOSS = 5 }
    public enum eOnDayType { E_BOSS = 4 }

    /// <summary>
    /// Tables parsed in Awake; each has a "rows" array whose cells are read as row[field]["S"]
    /// strings and parsed with int.Parse.
    /// </summary>
    public JsonData m_jd_OneDay, m_jd_General, m_jd_Repeat, m_jd_Present;

    public GameObject m_redJellyPrefab;
    public GameObject m_rainbowJellyPrefab;
    public GameObject m_goldPrefab;

    public Transform m_redJellyPos;
    public Transform m_rainbowJellyPos;
    public Transform m_goldPos;

    public GameObject m_questPanel;
    public Image[] m_arrBtnImage;
    public GameObject[] m_arrScrollView;

    public GameObject m_allQuestAlarmObj;
    public GameObject[] m_arrQuestAlarmObj;
    public Text m_allQuestAlarmText;
    public Text[] m_arrQuestAlarmText;

    [Header("OneDay")]
    public Transform[] m_arr_OneDay_RBJTr;
    public Transform m_OneDay_AllClearRJTr;
    public GameObject[] m_arr_OneDay_LockPanel;
    public GameObject m_OneDay_AllClearLockPanel;
    public Button[] m_arr_OneDay_Button;
    public Text[] m_arr_OneDay_ObjectiveText;
    public Button m_OneDay_AllClearButton;
    public Text m_OneDay_AllClearText;

    /// <summary>
    /// Number of daily quests that must reach their objective before the all-clear bonus opens; set
    /// to 4 on init and on every reset.
    /// </summary>
    ObscuredInt m_nMaxClearQuest;
    /// <summary>
    /// Daily quests that have reached their objective today, whether claimed or not; rebuilt from
    /// saved state in Init_OnDayQuest and the timer coroutine.
    /// </summary>
    ObscuredInt m_nCurrClearQuest;

    [HideInInspector]
    public ObscuredInt[] m_nArr_OneDay_Base;
    ObscuredInt[] m_nArr_OneDay_Objective;
    ObscuredInt[] m_nArr_OneDay_Reward;
    /// <summary>
    /// True once a row has reached its objective, so Check_OnDayQuest stops adding to it; set both
    /// while claimable and after claiming.
    /// </summary>
    ObscuredBool[] m_isArr_OneDay_Complete;
    /// <summary>
    /// Makes sure the all-clear badge increment happens only once per day, however often
    /// Check_AllClearQuest runs.
    /// </summary>
    ObscuredBool m_is_AllClearAlarm = false;

    /// <summary>
    /// Set while the connect-timer coroutine is ticking, so a second StartCoroutine call exits at
    /// once instead of counting twice per second.
    /// </summary>
    bool m_is_Running_OneDay_Connect = false;

    [Header("General")]
    public Transform[] m_arrGeneral_JellyTr;
    public GameObject[] m_arr_General_LockPanel;
    public Button[] m_arr_General_Button;
    public Text[] m_arr_General_ObjectiveText;
    public Text[] m_arr_General_RewardText;
    public Text[] m_arr_General_QuestNameText;

    ObscuredInt[] m_nArr_General_Reward;
    ObscuredBool[] m_isArr_General_Alarm;

    /// <summary>
    /// Times each general quest has been claimed; it drives both its objective and its reward and
    /// is saved as "Quest_General_NN_Lv".
    /// </summary>
    ObscuredInt[] m_nGeneralQuestLevel;

    [Header("Repeat")]
    public Transform[] m_arrRepeat_JellyTr;
    public GameObject[] m_arr_Repeat_LockPanel;
    public Button[] m_arr_Repeat_Button;
    public Text[] m_arr_Repeat_ObjectiveText;

    ObscuredInt[] m_nArr_Repeat_Objective;
    ObscuredInt[] m_nArr_Repeat_Reward;
    ObscuredBool[] m_isArr_Repeat_Alarm;
    /// <summary>
    /// Running totals for repeat quests; claiming subtracts whole objectives and keeps the
    /// remainder.
    /// </summary>
    public ObscuredInt[] m_nRepeatAccumulate;

    [Header("Present")]
    public GameObject m_presentPanelPrefab;
    public Transform m_presentContentTr;

    private Image m_CurrBtnImage;
    private GameObject m_CurrScrollView;
    /// <summary>
    /// Sum of m_nArrQuestAlarmCount, shown on the main quest button.
    /// </summary>
    private int m_nAllQuestAlarmCount;
    /// <summary>
    /// Badge count per tab: 0 daily, 1 general, 2 repeat.
    /// </summary>
    private int[] m_nArrQuestAlarmCount;
    /// <summary>
    /// Pool of spawned jellies per type; entries whose m_isPool is true are free to reuse.
    /// </summary>
    Dictionary<Jelly.eJelly, List<Jelly>> m_dicJelly;
    /// <summary>
    /// Scratch values set by SpawnJelly's switch: the fly-to target and prefab for the requested
    /// jelly type.
    /// </summary>
    Vector2 m_jellyPosition;
    GameObject m_jellyPrefab;
    /// <summary>
    /// Only parses tables and sets the singleton; all arrays that depend on row counts are built
    /// later in Init.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        m_jd_OneDay = JsonMapper.ToObject(PlayerPrefs.GetString("Quest_OneDay"));
        m_jd_General = JsonMapper.ToObject(PlayerPrefs.GetString("Quest_General"));
        m_jd_Repeat = JsonMapper.ToObject(PlayerPrefs.GetString("Quest_Repeat"));
        m_jd_Present = JsonMapper.ToObject(PlayerPrefs.GetString("Present"));

        m_dicJelly = new Dictionary<Jelly.eJelly, List<Jelly>>();
    }

    /// <summary>
    /// Writes repeat totals and daily progress as plain ints; between these saves, daily counters
    /// persist only when they reach their objective or are reset.
    /// </summary>
    public void Save()
    {
        for (int n = 0; n < m_nRepeatAccumulate.Length; n++)
            ES2.Save((int)m_nRepeatAccumulate[n], "Quest_Repeat_Accumulate_" + n.ToString("00"));

        for (int n = 0; n < m_nArr_OneDay_Base.Length; n++)
            ES2.Save((int)m_nArr_OneDay_Base[n], "Quest_OneDay_" + n.ToString("00"));
    }

    /// <summary>
    /// Order matters: the tab is selected first, and the badge array must exist before Init_OneDay
    /// because its reset and load paths call AddQuestAlarm.
    /// </summary>
    public void Init()
    {
        OnClick_Tab(0);

        string sServerTime = BackEndManager.Instance.m_sServerTime;

        m_nArrQuestAlarmCount = new int[4];

        Init_OneDay(sServerTime);
        Init_General();
        Init_Repeat();
        Init_Present();
    }

    /// <summary>
    /// Reuses the first pooled jelly of the type, or else instantiates a new one and adds it to
    /// that type's list. Each jelly is started at _spawnPos, heading for the type's counter
    /// position and carrying _nNum as its amount.
    /// </summary>
    public void SpawnJelly(Jelly.eJelly _jellyType, int _nNum, Vector2 _spawnPos, bool isSound = true)
    {
        switch (_jellyType)
        {
            case Jelly.eJelly.E_RED_JELLY:
                m_jellyPosition = m_redJellyPos.position;
                m_jellyPrefab = m_redJellyPrefab;
                break;
            case Jelly.eJelly.E_RAINBOW_JELLY:
                m_jellyPosition = m_rainbowJellyPos.position;
                m_jellyPrefab = m_rainbowJellyPrefab;
                break;
            case Jelly.eJelly.E_GOLD:
                m_jellyPosition = m_goldPos.position;
                m_jellyPrefab = m_goldPrefab;
                break;
        }

        // A type seen before is searched for a free entry; a new instance is created only when
        // every existing one is busy.
        if (m_dicJelly.ContainsKey(_jellyType))
        {
            int count = m_dicJelly[_jellyType].Count;
            for (int n = 0; n < count; n++)
            {
                if (m_dicJelly[_jellyType][n].m_isPool)
                {
                    m_dicJelly[_jellyType][n].Init(_spawnPos, m_jellyPosition, _jellyType, _nNum, isSound);
                    return;
                }
            }

            GameObject obj = Instantiate(m_jellyPrefab, _spawnPos, Quaternion.identity);
            obj.GetComponent<Jelly>().Init(_spawnPos, m_jellyPosition, _jellyType, _nNum, isSound);
            m_dicJelly[_jellyType].Add(obj.GetComponent<Jelly>());
        }
        else
        {
            List<Jelly> list = new List<Jelly>();

            GameObject obj = Instantiate(m_jellyPrefab, _spawnPos, Quaternion.identity);
            obj.GetComponent<Jelly>().Init(_spawnPos, m_jellyPosition, _jellyType, _nNum, true);
            list.Add(obj.GetComponent<Jelly>());

            m_dicJelly.Add(_jellyType, list);
        }

        m_jellyPrefab = null;
    }

    /// <summary>
    /// Applies a badge delta to one tab, recomputes the total, and shows each badge only when its
    /// count is above zero. For example, with counts [2,1,0,0], AddQuestAlarm(-1,0) gives [1,1,0,0]
    /// and a total of 2. Passing 0 just redraws, and only the named tab's badge is refreshed.
    /// </summary>
    public void AddQuestAlarm(int _nNum, int _nQuestNum)
    {
        // Both badges are hidden first, so a count that drops to zero or below stays hidden.
        m_allQuestAlarmObj.SetActive(false);
        m_arrQuestAlarmObj[_nQuestNum].SetActive(false);
        
        m_nAllQuestAlarmCount = 0;

        m_nArrQuestAlarmCount[_nQuestNum] += _nNum;

        for (int n = 0; n < m_nArrQuestAlarmCount.Length; n++)
        {
            m_nAllQuestAlarmCount += m_nArrQuestAlarmCount[n];
        }

        

        if (m_nAllQuestAlarmCount > 0)
        {
            m_allQuestAlarmText.text = m_nAllQuestAlarmCount.ToString();
            m_allQuestAlarmObj.SetActive(true);
        }

        if (m_nArrQuestAlarmCount[_nQuestNum] > 0)
        {
            m_arrQuestAlarmText[_nQuestNum].text = m_nArrQuestAlarmCount[_nQuestNum].ToString();
            m_arrQuestAlarmObj[_nQuestNum].SetActive(true);
        }
    }

    #region OneDay
    /// <summary>
    /// Builds the daily arrays from the table, then picks one of three paths. With no saved time,
    /// or a saved date that differs from the server date, every daily quest is reset. Otherwise the
    /// saved progress is restored. Each path starts the connect timer.
    /// </summary>
    void Init_OneDay(string sServerTime)
    {
        m_nArr_OneDay_Base = new ObscuredInt[m_jd_OneDay["rows"].Count];
        m_nArr_OneDay_Objective = new ObscuredInt[m_jd_OneDay["rows"].Count];
        m_nArr_OneDay_Reward = new ObscuredInt[m_jd_OneDay["rows"].Count];
        m_isArr_OneDay_Complete = new ObscuredBool[m_jd_OneDay["rows"].Count];
        m_nMaxClearQuest = 4;
        m_nCurrClearQuest = 0;

        m_nArrQuestAlarmCount[0] = 0;

        string sLastSaveTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);

        for (int n = 0; n < m_jd_OneDay["rows"].Count; n++)
        {
            // Objective and reward come from the table on every start; only progress and claim
            // flags come from ES2.
            m_nArr_OneDay_Objective[n] = int.Parse(m_jd_OneDay["rows"][n]["Objective"]["S"].ToString());
            m_nArr_OneDay_Reward[n] = int.Parse(m_jd_OneDay["rows"][n]["Reward"]["S"].ToString());

            m_isArr_OneDay_Complete[n] = false; 
        }

        if (sLastSaveTime == string.Empty)
        {
            AllResetOneDayQuest();
            StartCoroutine(Co_Start_OneDayConnectTime());
            return;
        }

        // Only the calendar dates are compared, so any time on the same day keeps progress and
        // crossing midnight resets it.
        System.DateTime dtLast = System.DateTime.Parse(sLastSaveTime);
        System.DateTime dtNow = System.DateTime.Parse(sServerTime);

        if (dtLast.Date != dtNow.Date)
        {
            AllResetOneDayQuest();
            StartCoroutine(Co_Start_OneDayConnectTime());
            return;
        }

        for (int n = 0; n < m_nArr_OneDay_Base.Length; n++)
        {
            // Row 0's saved seconds are loaded here but not passed to Init_OnDayQuest; the timer
            // coroutine resumes counting from this value.
            m_nArr_OneDay_Base[n] = CustomUtile.ES2_Load("Quest_OneDay_" + n.ToString("00"), 0);

            if (n == 0)
                continue;

            Init_OnDayQuest(n, m_nArr_OneDay_Base[n]);
        }
        // A zero delta just redraws the daily badge after the restores above may have raised it.
        AddQuestAlarm(0, 0);
        StartCoroutine(Co_Start_OneDayConnectTime());
    }

    /// <summary>
    /// Day numbers come from the caller; any difference resets the daily quests and restarts the
    /// timer.
    /// </summary>
    public void CheckPrevDayToNowDay(int _nPrevDay, int _nNowDay)
    {
        if(_nPrevDay != _nNowDay)
        {
            AllResetOneDayQuest();
            // If the timer is still running, this start exits at once and the running loop
            // continues from the Base[0] value just reset.
            StartCoroutine(Co_Start_OneDayConnectTime());
        }
    }

    /// <summary>
    /// Puts every daily row back to the table's Base value, locks it and clears its saved claim
    /// flag. It then does the same for the all-clear bonus and zeroes the daily badge count. The
    /// badge refresh comes last so the count of 0 is what ends up displayed.
    /// </summary>
    public void AllResetOneDayQuest()
    {
        for (int n = 0; n < m_jd_OneDay["rows"].Count; n++)
        {
            m_nArr_OneDay_Base[n] = int.Parse(m_jd_OneDay["rows"][n]["Base"]["S"].ToString());

            m_arr_OneDay_LockPanel[n].SetActive(true);
            m_arr_OneDay_Button[n].enabled = false; 
            m_isArr_OneDay_Complete[n] = false;

            ES2.Save(int.Parse(m_jd_OneDay["rows"][n]["Base"]["S"].ToString()), "Quest_OneDay_" + n.ToString("00"));
            ES2.Save(0, "Quest_OneDay_" + n.ToString("00") + "_Complete");

            // Row 0 is the timer, so it shows a clock instead of a progress fraction.
            if (n == 0)
                m_arr_OneDay_ObjectiveText[n].text = "00 : 00";
            else
                m_arr_OneDay_ObjectiveText[n].text = string.Format("{0} / {1}", m_nArr_OneDay_Base[n], m_nArr_OneDay_Objective[n]);
        }

        m_nMaxClearQuest = 4;
        m_nCurrClearQuest = 0;

        m_is_AllClearAlarm = false;

        m_OneDay_AllClearLockPanel.SetActive(true);
        m_OneDay_AllClearButton.enabled = false;
        m_OneDay_AllClearText.text = m_nCurrClearQuest + " / " + m_nMaxClearQuest;
        ES2.Save(0, "Quest_OneDay_AllClear_Complete");

        // With the counter back at 0 and the saved flag cleared, this takes the locked branch and
        // redraws the all-clear state.
        Check_AllClearQuest();


        m_nArrQuestAlarmCount[0] = 0;
        AddQuestAlarm(0, 0);
    }

    /// <summary>
    /// Resets a single row's progress and its saved value; the lock panel, saved claim flag, clear
    /// counter and badge are left as they are.
    /// </summary>
    public void ResetOneDayQuest(int _nIndex)
    {
        m_nArr_OneDay_Base[_nIndex] = int.Parse(m_jd_OneDay["rows"][_nIndex]["Base"]["S"].ToString());
        m_arr_OneDay_Button[_nIndex].enabled = false;
        m_isArr_OneDay_Complete[_nIndex] = false;

        if (_nIndex == 0)
            m_arr_OneDay_ObjectiveText[_nIndex].text = "00 : 00";
        else
            m_arr_OneDay_ObjectiveText[_nIndex].text = m_nArr_OneDay_Base[_nIndex] + " / " + m_nArr_OneDay_Objective[_nIndex];

        ES2.Save(int.Parse(m_jd_OneDay["rows"][_nIndex]["Base"]["S"].ToString()), "Quest_OneDay_" + _nIndex.ToString("00"));
    }

    /// <summary>
    /// Restores one counter row after a same-day restart. A saved claim flag shows it as claimed.
    /// Otherwise it sets the saved progress and becomes claimable if that meets the objective; both
    /// cases count toward the all-clear total.
    /// </summary>
    public void Init_OnDayQuest(int _nIndex, int _nNum)
    {
        if (CustomUtile.ES2_Load("Quest_OneDay_" + _nIndex.ToString("00") + "_Complete", 0) == 1)
        {
            m_arr_OneDay_LockPanel[_nIndex].SetActive(true);
            m_isArr_OneDay_Complete[_nIndex] = true;
            m_arr_OneDay_Button[_nIndex].enabled = false;
            m_arr_OneDay_ObjectiveText[_nIndex].text = "완 료";
            m_nCurrClearQuest++;
             
            Check_AllClearQuest();
        }
        else
        {
            m_nArr_OneDay_Base[_nIndex] = _nNum;

            if (m_nArr_OneDay_Base[_nIndex] >= m_nArr_OneDay_Objective[_nIndex])
            {
                m_arr_OneDay_LockPanel[_nIndex].SetActive(false);
                m_isArr_OneDay_Complete[_nIndex] = true;
                m_arr_OneDay_Button[_nIndex].enabled = true;
                m_arr_OneDay_ObjectiveText[_nIndex].text = "받 기";

                m_nCurrClearQuest++;
                // A claimable but unclaimed row adds back the badge it had before the restart.
                AddQuestAlarm(1, 0);
            }
            else
            {
                m_arr_OneDay_LockPanel[_nIndex].SetActive(true);
                m_arr_OneDay_Button[_nIndex].enabled = false;
                m_arr_OneDay_ObjectiveText[_nIndex].text = m_nArr_OneDay_Base[_nIndex] + " / " + m_nArr_OneDay_Objective[_nIndex];
            }

            Check_AllClearQuest();
        } 
    }

    /// <summary>
    /// Adds _nNum to a daily counter and opens the claim once it reaches the objective. For
    /// example, progress 3, objective 5, +2 gives 5, so the row becomes claimable and the clear
    /// count rises by one. Rows already complete ignore further calls.
    /// </summary>
    public void Check_OnDayQuest(int _nIndex, int _nNum)
    {
        if (m_isArr_OneDay_Complete[_nIndex] == true)
            return;

        m_nArr_OneDay_Base[_nIndex] += _nNum;

        if (m_nArr_OneDay_Base[_nIndex] >= m_nArr_OneDay_Objective[_nIndex])
        {
            // Progress is saved here on completion; progress below the objective is saved only by
            // Save.
            ES2.Save((int)m_nArr_OneDay_Base[_nIndex], "Quest_OneDay_" + _nIndex.ToString("00"));
            m_arr_OneDay_LockPanel[_nIndex].SetActive(false);
            m_isArr_OneDay_Complete[_nIndex] = true;
            m_arr_OneDay_Button[_nIndex].enabled = true;
            m_arr_OneDay_ObjectiveText[_nIndex].text = "받 기";

            m_nCurrClearQuest++;
            AddQuestAlarm(1, 0);
            Check_AllClearQuest();
        }
        else
        {
            m_arr_OneDay_LockPanel[_nIndex].SetActive(true);
            m_arr_OneDay_ObjectiveText[_nIndex].text = m_nArr_OneDay_Base[_nIndex] + " / " + m_nArr_OneDay_Objective[_nIndex];
        }
    }

    /// <summary>
    /// Redraws the all-clear bonus. A saved claim flag wins. Otherwise the bonus opens when
    /// m_nCurrClearQuest reaches m_nMaxClearQuest, and m_is_AllClearAlarm keeps the badge from
    /// being added more than once.
    /// </summary>
    void Check_AllClearQuest()
    {
        if(CustomUtile.ES2_Load("Quest_OneDay_AllClear_Complete", 0) == 1)
        {
            m_OneDay_AllClearLockPanel.SetActive(true);
            m_OneDay_AllClearButton.enabled = false;
            m_OneDay_AllClearText.text = "완 료";
        }
        else
        {
            if (m_nCurrClearQuest >= m_nMaxClearQuest)
            {
                if(m_is_AllClearAlarm == false)
                    AddQuestAlarm(1, 0);

                m_is_AllClearAlarm = true;
                m_OneDay_AllClearLockPanel.SetActive(false);
                m_OneDay_AllClearButton.enabled = true;
                m_OneDay_AllClearText.text = "받 기";
            }
            else
            {
                m_OneDay_AllClearLockPanel.SetActive(true);
                m_OneDay_AllClearButton.enabled = false;
                m_OneDay_AllClearText.text = m_nCurrClearQuest + " / " + m_nMaxClearQuest;
            }
        }
    }

    /// <summary>
    /// Counts connected seconds for daily row 0, one per second, until the objective is reached. It
    /// then opens the claim and stops. If the row was already claimed today, it only marks it done
    /// and counts it toward the all-clear.
    /// </summary>
    IEnumerator Co_Start_OneDayConnectTime()
    {
        if(m_is_Running_OneDay_Connect == true)
        {
            yield break;
        }

        if (CustomUtile.ES2_Load("Quest_OneDay_" + "00" + "_Complete", 0) == 1)
        {
            m_arr_OneDay_LockPanel[0].SetActive(true);
            m_arr_OneDay_ObjectiveText[0].text = "완 료";
            m_arr_OneDay_Button[0].enabled = false;
            m_isArr_OneDay_Complete[0] = true;
            m_nCurrClearQuest++;
            Check_AllClearQuest();
            yield break;
        }

        // The guard flag is set only once the loop will really run, and cleared when the objective
        // is reached.
        m_is_Running_OneDay_Connect = true;

        m_arr_OneDay_LockPanel[0].SetActive(true);

        while (true)
        {
            // The first increment happens right away, before the first wait; the text is minutes
            // and seconds, so 125 shows "02 : 05".
            m_nArr_OneDay_Base[0]++;
            m_arr_OneDay_ObjectiveText[0].text = (m_nArr_OneDay_Base[0] / 60).ToString("00") + " : " + (m_nArr_OneDay_Base[0] % 60).ToString("00");

            if (m_nArr_OneDay_Base[0] >= m_nArr_OneDay_Objective[0])
            {
                m_arr_OneDay_LockPanel[0].SetActive(false);
                m_arr_OneDay_ObjectiveText[0].text = "받 기";
                m_arr_OneDay_Button[0].enabled = true;
                m_isArr_OneDay_Complete[0] = true;
                m_is_Running_OneDay_Connect = false;
                m_nCurrClearQuest++;
                Check_AllClearQuest();
                AddQuestAlarm(1, 0);
                break;
            }

            yield return YieldInstructionCache.WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Claims a daily row: saves the claim flag and puts saved progress back to the table Base. It
    /// then drops one badge and flies the row's rainbow-jelly reward from its slot. The clear
    /// counter is unchanged, since it was raised when the row became claimable.
    /// </summary>
    public void OnClick_OneDay_ReceiveReward(int _index)
    {
        m_arr_OneDay_LockPanel[_index].SetActive(true);
        m_isArr_OneDay_Complete[_index] = true;
        m_arr_OneDay_Button[_index].enabled = false;
        m_arr_OneDay_ObjectiveText[_index].text = "완 료";
        ES2.Save(1, "Quest_OneDay_" + _index.ToString("00") + "_Complete");
        ES2.Save(int.Parse(m_jd_OneDay["rows"][_index]["Base"]["S"].ToString()), "Quest_OneDay_" + _index.ToString("00"));

        AddQuestAlarm(-1, 0);
        SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, m_nArr_OneDay_Reward[_index], m_arr_OneDay_RBJTr[_index].position);
    }

    /// <summary>
    /// Claims the all-clear bonus: saves its flag, drops one badge and spawns a fixed 10 red
    /// jellies.
    /// </summary>
    public void OnClick_OneDay_AllClearReceiveReward()
    {
        m_OneDay_AllClearLockPanel.SetActive(true);
        m_OneDay_AllClearButton.enabled = false;
        m_OneDay_AllClearText.text = "완 료";
        ES2.Save(1, "Quest_OneDay_AllClear_Complete");

        AddQuestAlarm(-1, 0);
        SpawnJelly(Jelly.eJelly.E_RED_JELLY, 10, m_OneDay_AllClearRJTr.position);
    }
    #endregion

    #region General
    /// <summary>
    /// Loads each general quest's level and redraws rows 0, 1, 2 and 6. Alarm flags start false, so
    /// any quest whose objective is already met adds one general badge here.
    /// </summary>
    void Init_General()
    {
        m_isArr_General_Alarm = new ObscuredBool[m_jd_General["rows"].Count];
        m_nArr_General_Reward = new ObscuredInt[m_jd_General["rows"].Count];
        m_nGeneralQuestLevel = new ObscuredInt[m_jd_General["rows"].Count];

        for (int n = 0; n < m_jd_General["rows"].Count; n++)
        {
            m_nGeneralQuestLevel[n] = CustomUtile.ES2_Load(string.Format("Quest_General_{0}_Lv", n.ToString("00")), 0);
        }

        Check_General_Stage();
        Check_General_Compose();
        Check_General_Boss();
        Check_General_ManyAmount();
    }

    /// <summary>
    /// Stage milestone. The objective is Base * (level + Increase); for example Base 10, Increase
    /// 1, level 2 gives stage 30. The reached stage comes from StageManager when it exists, else
    /// from ES2 with a default of 1.
    /// </summary>
    public void Check_General_Stage()
    {
        int nArrivalStage = 0;
        if (StageManager.Instance != null)
            nArrivalStage = StageManager.Instance.m_nArrivalStage;
        else
            nArrivalStage = CustomUtile.ES2_Load("ArrivalStage", 1);

        int nBase = int.Parse(m_jd_General["rows"][0]["Base"]["S"].ToString());
        int nIncrease = int.Parse(m_jd_General["rows"][0]["Increase"]["S"].ToString());

        // Unlike rows 1, 2 and 6, the level is added to Increase and the sum multiplied by Base.
        int nObjective = nBase * (m_nGeneralQuestLevel[0] + nIncrease);

        // Reward grows linearly: Reward_Num + level * Reward_Increase; for example 5 + 2 * 3 = 11.
        m_nArr_General_Reward[0] = int.Parse(m_jd_General["rows"][0]["Reward_Num"]["S"].ToString()) + (m_nGeneralQuestLevel[0] * int.Parse(m_jd_General["rows"][0]["Reward_Increase"]["S"].ToString()));

        m_arr_General_RewardText[0].text = OptionManager.Instance.CalcMoneyToString(m_nArr_General_Reward[0]) + "개";
        // The reached stage is not yet cleared, so cleared stages are shown as one less, and the
        // claim needs arrival strictly greater than the objective.
        m_arr_General_ObjectiveText[0].text = (nArrivalStage - 1) + " / " + nObjective;

        m_arr_General_QuestNameText[0].text = "스테이지 <" + nObjective + "> 클리어";

        if (nArrivalStage > nObjective)
        {
            // The flag stops repeated checks from adding the badge more than once while the quest
            // stays claimable.
            if(m_isArr_General_Alarm[0] == false)
                AddQuestAlarm(1, 1);

            m_isArr_General_Alarm[0] = true;
            m_arr_General_Button[0].enabled = true;
            m_arr_General_LockPanel[0].SetActive(false);

        }
        else
        {
            m_isArr_General_Alarm[0] = false;
            m_arr_General_Button[0].enabled = false;
            m_arr_General_LockPanel[0].SetActive(true);
        }
    }

    /// <summary>
    /// Milestone for the highest merged unit. The stored code is zero-based, so 1 is added before
    /// it is compared with Base + level * Increase. A negative argument, the default, reads the
    /// saved code instead of a live one.
    /// </summary>
    public void Check_General_Compose(int nBiggerCodeNum = -1)
    {
        if(nBiggerCodeNum < 0)
        {
            nBiggerCodeNum = CustomUtile.ES2_Load("BiggerAntCodeNum", 0);
        }

        int nArrivalCode = nBiggerCodeNum + 1;

        int nBase = int.Parse(m_jd_General["rows"][1]["Base"]["S"].ToString());
        int nIncrease = int.Parse(m_jd_General["rows"][1]["Increase"]["S"].ToString());

        int nObjective = nBase + (m_nGeneralQuestLevel[1] * nIncrease);

        m_nArr_General_Reward[1] = int.Parse(m_jd_General["rows"][1]["Reward_Num"]["S"].ToString()) + (m_nGeneralQuestLevel[1] * int.Parse(m_jd_General["rows"][1]["Reward_Increase"]["S"].ToString()));

        m_arr_General_RewardText[1].text = OptionManager.Instance.CalcMoneyToString(m_nArr_General_Reward[1]) + "개";
        m_arr_General_ObjectiveText[1].text = nArrivalCode + " / " + nObjective;

        m_arr_General_QuestNameText[1].text = "<" + nObjective + "> 번째 개미 최초 합성";

        if (nArrivalCode >= nObjective)
        {
            if(m_isArr_General_Alarm[1] == false)
                AddQuestAlarm(1, 1);

            m_isArr_General_Alarm[1] = true;
            m_arr_General_Button[1].enabled = true;
            m_arr_General_LockPanel[1].SetActive(false);
        }
        else
        {
            m_isArr_General_Alarm[1] = false;
            m_arr_General_Button[1].enabled = false;
            m_arr_General_LockPanel[1].SetActive(true);
        }
    }

    /// <summary>
    /// Same milestone shape as Compose, but the saved boss code is compared as stored, with no +1.
    /// </summary>
    public void Check_General_Boss()
    {
        int nArrivalCode = CustomUtile.ES2_Load("BiggerBossCodeNum", 0);

        int nBase = int.Parse(m_jd_General["rows"][2]["Base"]["S"].ToString());
        int nIncrease = int.Parse(m_jd_General["rows"][2]["Increase"]["S"].ToString());

        int nObjective = nBase + (m_nGeneralQuestLevel[2] * nIncrease);

        m_nArr_General_Reward[2] = int.Parse(m_jd_General["rows"][2]["Reward_Num"]["S"].ToString()) + (m_nGeneralQuestLevel[2] * int.Parse(m_jd_General["rows"][2]["Reward_Increase"]["S"].ToString()));

        m_arr_General_RewardText[2].text = OptionManager.Instance.CalcMoneyToString(m_nArr_General_Reward[2]) + "개";
        m_arr_General_ObjectiveText[2].text = nArrivalCode + " / " + nObjective;

        m_arr_General_QuestNameText[2].text = "<" + nObjective + "> 번째 보스 최초 처치";

        if (nArrivalCode >= nObjective)
        {
            if (m_isArr_General_Alarm[2] == false)
                AddQuestAlarm(1, 1);

            m_isArr_General_Alarm[2] = true;
            m_arr_General_Button[2].enabled = true;
            m_arr_General_LockPanel[2].SetActive(false);
        }
        else
        {
            m_isArr_General_Alarm[2] = false;
            m_arr_General_Button[2].enabled = false;
            m_arr_General_LockPanel[2].SetActive(true);
        }

    }

    /// <summary>
    /// Gold-spent milestone whose objective grows geometrically, Base * Increase^level; for example
    /// Base 1000, Increase 10, level 3 gives 1,000,000. At level 21 or above the row is locked and
    /// shows MAX. Only the reward and name texts are set here, not the progress text, button or
    /// lock state.
    /// </summary>
    public void Check_General_AccumulateGold()
    {
        if(m_nGeneralQuestLevel[3] >= 21)
        {
            m_arr_General_Button[3].enabled = false;
            m_arr_General_LockPanel[3].SetActive(true);
            m_arr_General_ObjectiveText[3].text = "MAX";
            m_arr_General_QuestNameText[3].text = "누적 골드 사용 <MAX>";
            return;
        }

        int nBase = int.Parse(m_jd_General["rows"][3]["Base"]["S"].ToString());
        int nIncrease = int.Parse(m_jd_General["rows"][3]["Increase"]["S"].ToString());

        int nObjective = nBase;

        for (int n = 0; n < m_nGeneralQuestLevel[3]; n++)
            nObjective *= nIncrease;

        m_nArr_General_Reward[3] = int.Parse(m_jd_General["rows"][3]["Reward_Num"]["S"].ToString()) + (m_nGeneralQuestLevel[3] * int.Parse(m_jd_General["rows"][3]["Reward_Increase"]["S"].ToString()));

        m_arr_General_RewardText[3].text = OptionManager.Instance.CalcMoneyToString(m_nArr_General_Reward[3]) + "개";

        m_arr_General_QuestNameText[3].text = string.Format("누적 골드 사용 <{0}>", OptionManager.Instance.CalcMoneyToString(nObjective));
    }

    /// <summary>
    /// Red-jelly-spent milestone with the same geometric objective as the gold quest, Base *
    /// Increase^level, but without a level cap; only reward and name texts are set.
    /// </summary>
    public void Check_General_AccumulateRedJelly()
    {
        int nBase = int.Parse(m_jd_General["rows"][4]["Base"]["S"].ToString());
        int nIncrease = int.Parse(m_jd_General["rows"][4]["Increase"]["S"].ToString());

        int nObjective = nBase;

        for (int n = 0; n < m_nGeneralQuestLevel[4]; n++)
            nObjective *= nIncrease;

        m_nArr_General_Reward[4] = int.Parse(m_jd_General["rows"][4]["Reward_Num"]["S"].ToString()) + (m_nGeneralQuestLevel[4] * int.Parse(m_jd_General["rows"][4]["Reward_Increase"]["S"].ToString()));

        m_arr_General_RewardText[4].text = OptionManager.Instance.CalcMoneyToString(m_nArr_General_Reward[4]) + "개";

        m_arr_General_QuestNameText[4].text = string.Format("누적 레드 젤리 사용 <{0}>", OptionManager.Instance.CalcMoneyToString(nObjective));
    }

    /// <summary>
    /// Rainbow-jelly-spent milestone using the same geometric objective; only reward and name texts
    /// are set.
    /// </summary>
    public void Check_General_AccumulateRainbowJelly()
    {
        int nBase = int.Parse(m_jd_General["rows"][5]["Base"]["S"].ToString());
        int nIncrease = int.Parse(m_jd_General["rows"][5]["Increase"]["S"].ToString());

        int nObjective = nBase;

        for (int n = 0; n < m_nGeneralQuestLevel[5]; n++)
            nObjective *= nIncrease;

        m_nArr_General_Reward[5] = int.Parse(m_jd_General["rows"][5]["Reward_Num"]["S"].ToString()) + (m_nGeneralQuestLevel[5] * int.Parse(m_jd_General["rows"][5]["Reward_Increase"]["S"].ToString()));

        m_arr_General_RewardText[5].text = OptionManager.Instance.CalcMoneyToString(m_nArr_General_Reward[5]) + "개";

        m_arr_General_QuestNameText[5].text = string.Format("누적 무지개 젤리 사용 <{0}>", OptionManager.Instance.CalcMoneyToString(nObjective));
    }

    /// <summary>
    /// Milestone for the highest level won in the many-amount mode: objective Base + level *
    /// Increase, compared with the saved best level.
    /// </summary>
    public void Check_General_ManyAmount()
    {
        int nBiggerManyAmountNum = CustomUtile.ES2_Load("BiggerManyAmountNum", 0);

        int nBase = int.Parse(m_jd_General["rows"][6]["Base"]["S"].ToString());
        int nIncrease = int.Parse(m_jd_General["rows"][6]["Increase"]["S"].ToString());

        int nObjective = nBase + (m_nGeneralQuestLevel[6] * nIncrease);

        m_nArr_General_Reward[6] = int.Parse(m_jd_General["rows"][6]["Reward_Num"]["S"].ToString()) + (m_nGeneralQuestLevel[6] * int.Parse(m_jd_General["rows"][6]["Reward_Increase"]["S"].ToString()));

        m_arr_General_RewardText[6].text = OptionManager.Instance.CalcMoneyToString(m_nArr_General_Reward[6]) + "개";
        m_arr_General_ObjectiveText[6].text = nBiggerManyAmountNum + " / " + nObjective;

        m_arr_General_QuestNameText[6].text = "<" + nObjective + ">단계 물량전 최초 승리";

        if (nBiggerManyAmountNum >= nObjective)
        {
            if (m_isArr_General_Alarm[6] == false)
                AddQuestAlarm(1, 1);

            m_isArr_General_Alarm[6] = true;
            m_arr_General_Button[6].enabled = true;
            m_arr_General_LockPanel[6].SetActive(false);
        }
        else
        {
            m_isArr_General_Alarm[6] = false;
            m_arr_General_Button[6].enabled = false;
            m_arr_General_LockPanel[6].SetActive(true);
        }
    }

    /// <summary>
    /// Claims a general quest: removes one badge, raises and saves the level, spawns the reward,
    /// then redraws that row.
    /// </summary>
    public void OnClick_Quest_General(int _nIndex)
    {
        AddQuestAlarm(-1, 1);
        m_nGeneralQuestLevel[_nIndex]++;

        ES2.Save((int)m_nGeneralQuestLevel[_nIndex], string.Format("Quest_General_{0}_Lv", _nIndex.ToString("00")));

        int nRewardCode = int.Parse(m_jd_General["rows"][_nIndex]["Reward_Code"]["S"].ToString());

        // The reward is the amount computed for the old level, because m_nArr_General_Reward is
        // recalculated only in the redraw below; Reward_Code is cast straight to a jelly type.
        SpawnJelly((Jelly.eJelly)nRewardCode, m_nArr_General_Reward[_nIndex], m_arrGeneral_JellyTr[_nIndex].position);

        // Cleared so the redraw adds a new badge if the next level's objective is already met.
        m_isArr_General_Alarm[_nIndex] = false;

        switch (_nIndex)
        {
            case 0:
                Check_General_Stage();
                break;

            case 1:
                // The live code from GameManager is passed in so the check does not read the saved
                // value.
                Check_General_Compose(GameManager.Instance.m_nBiggerAntCodeNum);
                break;

            case 2:
                Check_General_Boss();
                break;
            case 3:
                Check_General_AccumulateGold();
                break;
            case 4:
                Check_General_AccumulateRedJelly();
                break;
            case 5:
                Check_General_AccumulateRainbowJelly();
                break;
            case 6:
                Check_General_ManyAmount();
                break;
        }
    }
    #endregion

    #region Repeat
    /// <summary>
    /// Loads objectives, rewards and saved totals for each repeat row and redraws each with a zero
    /// add. It then starts a coroutine that adds one to row 0 every second.
    /// </summary>
    void Init_Repeat()
    {
        m_nArr_Repeat_Objective = new ObscuredInt[m_jd_Repeat["rows"].Count];
        m_nArr_Repeat_Reward = new ObscuredInt[m_jd_Repeat["rows"].Count];
        m_isArr_Repeat_Alarm = new ObscuredBool[m_jd_Repeat["rows"].Count];
        m_nRepeatAccumulate = new ObscuredInt[m_jd_Repeat["rows"].Count];

        for (int n = 0; n < m_jd_Repeat["rows"].Count; n++)
        {
            m_nArr_Repeat_Objective[n] = int.Parse(m_jd_Repeat["rows"][n]["Objective"]["S"].ToString());
            m_nArr_Repeat_Reward[n] = int.Parse(m_jd_Repeat["rows"][n]["Reward"]["S"].ToString());
            m_nRepeatAccumulate[n] = CustomUtile.ES2_Load("Quest_Repeat_Accumulate_" + n.ToString("00"), 0);

            Check_Repeat_Quest(n, 0);
        }

        StartCoroutine(Co_Start_RepeatConnectTime());
    }

    /// <summary>
    /// Adds _nAddNum, which may be negative, to a repeat total, redraws it and returns whether the
    /// total still meets the objective. The badge is added only on the false-to-true change of the
    /// alarm flag.
    /// </summary>
    public bool Check_Repeat_Quest(int _nIndex, int _nAddNum)
    {
        m_nRepeatAccumulate[_nIndex] += _nAddNum;
        m_arr_Repeat_ObjectiveText[_nIndex].text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nRepeatAccumulate[_nIndex]), OptionManager.Instance.CalcMoneyToString(m_nArr_Repeat_Objective[_nIndex]));

        if (m_nRepeatAccumulate[_nIndex] >= m_nArr_Repeat_Objective[_nIndex])
        {
            if (m_isArr_Repeat_Alarm[_nIndex] == false)
                AddQuestAlarm(1, 2);

            m_isArr_Repeat_Alarm[_nIndex] = true;
            m_arr_Repeat_LockPanel[_nIndex].SetActive(false);
            m_arr_Repeat_Button[_nIndex].enabled = true;
            return true;
        }
        else
        {
            m_isArr_Repeat_Alarm[_nIndex] = false;
            m_arr_Repeat_LockPanel[_nIndex].SetActive(true);
            m_arr_Repeat_Button[_nIndex].enabled = false;
            return false;
        }
    }

    /// <summary>
    /// Claims as many whole objectives as the total covers and pays reward times that count. For
    /// example, with objective 100 and total 250, the first loop check leaves 150 and returns true,
    /// so the count becomes 2. The next leaves 50 and returns false. Two rewards are paid and 50
    /// carries over.
    /// </summary>
    public void OnClick_Quest_Repeat(int _nIndex)
    {
        AddQuestAlarm(-1, 2);
        m_isArr_Repeat_Alarm[_nIndex] = false;

        int nRewardCount = 1;

        while (Check_Repeat_Quest(_nIndex, -m_nArr_Repeat_Objective[_nIndex]))
        {
            // Each extra round also removes the badge that Check_Repeat_Quest just re-added, so
            // the tab count ends one lower than before the claim.
            AddQuestAlarm(-1, 2);
            m_isArr_Repeat_Alarm[_nIndex] = false;
            nRewardCount++;
        }

        SpawnJelly((Jelly.eJelly)int.Parse(m_jd_Repeat["rows"][_nIndex]["Reward_Code"]["S"].ToString()), m_nArr_Repeat_Reward[_nIndex] * nRewardCount, m_arrRepeat_JellyTr[_nIndex].position);
    }

    /// <summary>
    /// Repeat row 0 counts connected seconds; it runs until this component stops.
    /// </summary>
    IEnumerator Co_Start_RepeatConnectTime()
    {
        while (true)
        {
            yield return YieldInstructionCache.WaitForSeconds(1f);
            Check_Repeat_Quest(0, 1);
        }
    }
    #endregion

    #region Present
    /// <summary>
    /// Creates one present panel per table row, passing the row index, name and amount.
    /// </summary>
    void Init_Present()
    {
        for (int n = 0; n < m_jd_Present["rows"].Count; n++)
        {
            GameObject obj = Instantiate(m_presentPanelPrefab, m_presentContentTr);
            obj.GetComponent<PresentPanel>().Init
                (
                    n,
                    m_jd_Present["rows"][n]["Name"]["S"].ToString(),
                    int.Parse(m_jd_Present["rows"][n]["Num"]["S"].ToString())
                );
        }
    }
    #endregion

    /// <summary>
    /// Routes the back key to closing this panel and turns swipe off while it is open.
    /// </summary>
    public void OnClick_OpenQuest()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseQuest;
        SwipeManager.Instance.m_isSwipe = false;
        m_questPanel.SetActive(true);
    }

    /// <summary>
    /// Hands the back key back to GameManager's final handler and turns swipe back on.
    /// </summary>
    public void OnClick_CloseQuest()
    {
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        SwipeManager.Instance.m_isSwipe = true;
        m_questPanel.SetActive(false);
    }

    /// <summary>
    /// Shows one tab at a time: the previous button goes back to white and its scroll view is
    /// hidden, then the chosen ones are greyed and shown.
    /// </summary>
    public void OnClick_Tab(int index)
    {
        if (m_CurrBtnImage != null)
        {
            m_CurrBtnImage.color = Color.white;
        }

        if (m_CurrScrollView != null)
        {
            m_CurrScrollView.SetActive(false);
        }

        m_CurrBtnImage = m_arrBtnImage[index];
        m_CurrBtnImage.color = Color.grey;
        m_CurrScrollView = m_arrScrollView[index];
        m_CurrScrollView.SetActive(true);
    }
}
