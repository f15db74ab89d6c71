/*
 * Runs the battle menu's four side modes: boss fights, the stepped "ManyAmount" wave fights, the
 * ant tunnel floors and the day-of-week dungeon. GameManager runs the actual combat and reports
 * back through the GameSet_* methods. Init takes the server time and the previous save time and
 * passes them to each mode's init. Each init loads its JSON table from PlayerPrefs and its
 * progress through CustomUtile.ES2_Load, then shortens running cooldowns by the time spent
 * offline. FixedUpdate stays idle until Init has finished; after that it ticks the per-entry
 * cooldowns, the tunnel ticket refill and the active fight's readout. SetAlarm keeps the badge
 * counts, and Save writes progress back under the same ES2 keys the inits read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Awake sets the static Instance, and other scripts reach this manager through it. Init must run
/// after BackEndManager holds a server time, because every mode parses that string with
/// DateTime.Parse.
/// </summary>
public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// Escape handler that was current when a next-challenge prompt opened. The prompt's No handler
    /// puts it back.
    /// </summary>
    private GameManager.voidvoid m_onPrevEscape;
    private Image m_prevButtonImage;
    private GameObject m_prevScrollView;

    /// <summary>
    /// One flag per boss row. True means no countdown runs for that row, either because it is ready
    /// or because it is still locked above the best unlocked boss. TickBossTime skips rows whose
    /// flag is true.
    /// </summary>
    private ObscuredBool[] m_isArrSuccessBossTime;
    private ObscuredBool[] m_isArrSuccessManyAmountTime;

    /// <summary>
    /// Per-row fraction of a second gathered from fixed steps. It resets to 0 each time it reaches
    /// 1, so the remaining time drops by one whole second per real second.
    /// </summary>
    private ObscuredFloat[] m_fArrBossElapsedTime;
    private ObscuredFloat[] m_fArrManyAmountElpasedTime;

    /// <summary>
    /// Previous save timestamp, read once in Init. An empty value means a first launch, and each
    /// mode then applies no offline time.
    /// </summary>
    private string m_sLastSaveTime;

    /// <summary>
    /// Stays false until Init has run all four mode inits. Until then FixedUpdate returns at once,
    /// because the arrays it walks are still null.
    /// </summary>
    private bool m_isSuccessInit;

    public static BattleManager Instance;

    private void Awake()
    {
        Instance = this;
        // Selects tab 0 at startup so that m_prevButtonImage and m_prevScrollView hold values
        // before the first real tab switch.
        OnClick_ChangeBatte(0);

        // Two badge counters, boss at index 0 and waves at index 1. They are created in Awake
        // because the mode inits called later by Init already call SetAlarm.
        m_nArr_AlarmCount = new int[2] { 0, 0 };
        m_nAccumulateKillEnemyAnt = CustomUtile.ES2_Load<int>("AccumulateKillEnemyAnt", 0);
    }

    public void Init()
    {
        // Server time as a string. Every offline-time calculation below subtracts the saved time
        // from it.
        var sServerTime = BackEndManager.Instance.m_sServerTime;
        m_sLastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);


        // Each init reads m_sLastSaveTime, so that field must be loaded above before these calls
        // run.
        Init_Boss(sServerTime);
        Init_ManyAmount(sServerTime);
        Init_AntTunnel(sServerTime);
        Init_DayOfWeekDungeon(sServerTime);

        m_isSuccessInit = true;
    }

    private void FixedUpdate()
    {
        if (!m_isSuccessInit)
        {
            return;
        }
        // Ticks every boss row and every wave row each fixed step. Rows that are ready or locked
        // return at once inside the tick methods.
        for (int i = 0; i < m_isArrSuccessBossTime.Length; ++i)
        {
            TickBossTime(i);
        }
        for (int i = 0; i < m_isArrSuccessManyAmountTime.Length; ++i)
        {
            TickManyAmountTime(i);
        }

        // Only one mode flag is expected to be set at a time. The first true flag in this chain
        // decides which readout is refreshed.
        if (m_isBoss)
        {
            if (GameManager.Instance.m_currBoss != null)
            {
                // Boss HP as a 0..1 fill. For example, 250 HP left of 1000 gives a fill of 0.25.
                m_bossHpProgressImage.fillAmount = (float)(GameManager.Instance.m_currBoss.m_Boss.m_fHp / GameManager.Instance.m_currBoss.m_Boss.m_fMaxHp);
            }
        }
        else if (m_isManyAmount)
        {
            // Wave mode shows the number of enemies left on the stage instead of an HP bar.
            m_ManyAmount_ReaminEnemyText.text = string.Format("남은 적 : {0}", GameManager.Instance.m_nStageEnemy);
        }
        else if (m_isAntTunnel)
        {
            // Tunnel and dungeon fights both use the shared m_antQueen, so they drive the same HP
            // bar from its values.
            m_bossHpProgressImage.fillAmount = (float)((double)m_antQueen.m_fHp / (double)m_antQueen.m_fMaxHp);
        }
        else if (m_isDOWDungeon)
        {
            m_bossHpProgressImage.fillAmount = (float)((double)m_antQueen.m_fHp / (double)m_antQueen.m_fMaxHp);
        }

        // 아지트 개미굴
        if (!m_isAntTunnelTime)
        {
            // The ticket refill runs only while tickets are below the maximum. It takes one second
            // off the 1800 s timer per whole second. When the timer hits 0, a ticket is added and
            // the timer restarts. At 5 tickets the timer stops and its display is hidden.
            m_nAntTunnelElpasedTime += Time.fixedDeltaTime;
            if (m_nAntTunnelElpasedTime >= 1)
            {
                m_nAntTunnelElpasedTime = 0;
                m_fAntTunnelTicketRemainTime -= 1;

                if (m_fAntTunnelTicketRemainTime <= 0)
                {
                    // Restarts the full cooldown for the next ticket, so any fraction past zero is
                    // dropped.
                    m_fAntTunnelTicketRemainTime = m_fAntTunnelTicketCoolTime;
                    m_nAntTunnelCurrTicketNum += 1;
                    if (m_nAntTunnelCurrTicketNum >= m_nAntTunnelMaxTicketNum)
                    {
                        m_nAntTunnelCurrTicketNum = m_nAntTunnelMaxTicketNum;
                        m_isAntTunnelTime = true;
                        m_antTunnelTicketRemainTimeObj.SetActive(false);
                    }
                    m_antTunnelTicketProssText.text = string.Format("{0} / {1}", m_nAntTunnelCurrTicketNum, m_nAntTunnelMaxTicketNum);
                }
                // Shows the timer as minutes : seconds. For example, 1799 s gives "29 : 59" and 65
                // s gives "01 : 05".
                m_antTunnelticketRemainTimeText.text = string.Format("{0} : {1}", (Mathf.FloorToInt((float)m_fAntTunnelTicketRemainTime) / 60).ToString("00"), (Mathf.FloorToInt((float)m_fAntTunnelTicketRemainTime) % 60).ToString("00"));
            }
        }
    }

    #region Boss
    /// <summary>
    /// Shared battle-menu UI: the tab buttons and their scroll views, the reward popup and the two
    /// badge layers.
    /// </summary>
    [Header("Public")]
    public JsonData m_jd_Boss;
    public JsonData m_jd_ManyAmount;
    public JsonData[] m_arr_jd_AntTunnel;

    public Image[] m_arrButtonImage;
    public GameObject[] m_arrScrollView;
    public GameObject m_battlePanel;
    public GameObject m_blackAlphaPanel;
    public GameObject m_stageTextObj;
    public GameObject m_bossNameTextObj;
    public GameObject m_battleAlarmObj;
    public GameObject[] m_arrInsideAlarmObj;
    public Text m_battleBtnText;
    public Text m_bossNameTextForStage;
    public Text m_battleArarmText;
    public Text[] m_arrInsideAlarmText;
    public GameObject m_rewardPanel;
    public GameObject m_rewardRJObj;
    public GameObject m_rewardRBJObj;
    public Text m_reward_JPText;
    public Text m_reward_RJText;
    public Text m_reward_RBJText;
    [HideInInspector]
    public int[] m_nArr_AlarmCount;

    [Header("Boss")]
    public GameObject m_bossHpObj;
    public Image m_bossPortraitImage;
    public Image m_bossHpProgressImage;
    public Button[] m_arrBossBtn;
    public Text[] m_arrBossBtnText;
    public Text m_fBossAtkText;
    public GameObject[] m_arrLockPanel;

    public GameObject m_checkBossPanel;
    public GameObject m_nextBossChallegePanel;
    public Text m_nextBossNameText;
    public Text m_bossNameText;
    public Text m_boss_GoldText;
    public Text m_boss_RJText;
    public Text m_boss_RBJText;
    public Text m_boss_ChallengeRemainTimeText;
    
    [HideInInspector]
    public ObscuredInt[] m_nArr_Boss_RemainTime;
    [HideInInspector]
    public ObscuredInt[] m_nArr_Boss_CoolTime;

    /// <summary>
    /// Row of the boss being fought or about to be fought. The start and continue methods read it.
    /// </summary>
    private ObscuredInt m_nCurrBossCodeNum = 0;
    private ObscuredInt m_nNextBossCodeNum;
    /// <summary>
    /// True while a boss fight runs. FixedUpdate uses it to draw boss HP, and the start, continue
    /// and auto-start paths use it as a guard.
    /// </summary>
    public ObscuredBool m_isBoss = false;
    /// <summary>
    /// Set by the next-boss prompt's No path so that the auto-start coroutine ends without starting
    /// a fight.
    /// </summary>
    private ObscuredBool m_isCancelContiueBoss = false;

    public void Init_Boss(string _sServerTime)
    {
        // The boss table is a JSON object whose "rows" array holds one object per boss. Each
        // column is wrapped as {"S": value}, which is why every read ends in ["S"].
        m_jd_Boss = JsonMapper.ToObject(PlayerPrefs.GetString("Boss"));
        m_nArr_Boss_RemainTime = new ObscuredInt[m_jd_Boss["rows"].Count];
        m_nArr_Boss_CoolTime = new ObscuredInt[m_jd_Boss["rows"].Count];
        m_fArrBossElapsedTime = new ObscuredFloat[m_jd_Boss["rows"].Count];
        m_isArrSuccessBossTime = new ObscuredBool[m_jd_Boss["rows"].Count];
        // All rows start as not counting down. The loop below turns counting on only for unlocked
        // rows.
        for (int i = 0; i < m_isArrSuccessBossTime.Length; ++i)
        {
            m_isArrSuccessBossTime[i] = true;
        }

        // Index of the highest unlocked boss. For example, with 2, lock panels 0 and 1 are hidden
        // and rows 0 to 2 take part in cooldowns and badges.
        var nBiggerBossNum = CustomUtile.ES2_Load<int>("BiggerBossCodeNum", 0);

        for (var i = 0; i < m_jd_Boss["rows"].Count; i++)
        {
            // Lock panel i-1 covers row i, and row 0 has no lock panel, which is why the index is
            // shifted by one.
            if (i > 0 && i <= nBiggerBossNum)
            {
                m_arrLockPanel[i - 1].SetActive(false);
            }
            if (i <= nBiggerBossNum)
            {
                m_isArrSuccessBossTime[i] = false;
            }
            m_nArr_Boss_CoolTime[i] = int.Parse(m_jd_Boss["rows"][i]["CoolTime"]["S"].ToString());
            // Must run after the cooldown above is parsed, because it clamps the saved remaining
            // time to that value.
            Check_RemainTime_Boss(i, nBiggerBossNum, _sServerTime);
        }
    }

    public void Check_RemainTime_Boss(int _nIndex, int nBiggerBoss, string _sServerTime)
    {
        // Saved remaining time under a key such as "Boss_03_RemainTime". It defaults to 0, which
        // means ready.
        m_nArr_Boss_RemainTime[_nIndex] = CustomUtile.ES2_Load<int>("Boss_" + _nIndex.ToString("00") + "_RemainTime", 0);

        // A saved value larger than the current table cooldown is cut down to it.
        if (m_nArr_Boss_RemainTime[_nIndex] > m_nArr_Boss_CoolTime[_nIndex])
        {
            m_nArr_Boss_RemainTime[_nIndex] = m_nArr_Boss_CoolTime[_nIndex];
        }

        var sLastSaveTime = m_sLastSaveTime;

        // Ready when nothing is left or when there is no previous save time, so no offline
        // subtraction is tried.
        if (m_nArr_Boss_RemainTime[_nIndex] <= 0 || sLastSaveTime == string.Empty)
        {
            m_isArrSuccessBossTime[_nIndex] = true;
            m_arrBossBtn[_nIndex].enabled = true;
            m_arrBossBtnText[_nIndex].text = "입 장";
            // Only rows up to the highest unlocked one raise the boss badge. Locked rows can be
            // ready without counting.
            if (_nIndex <= nBiggerBoss)
            {
                SetAlarm(0, 1);
            }
        }
        else
        {
            // Subtracts the time spent offline. For example, 600 s saved, saved at 10:00:00 and
            // server time 10:04:00 gives 240 s, leaving 360 s with the button disabled while
            // FixedUpdate keeps counting.
            var preDateTime = DateTime.Parse(sLastSaveTime);
            var sDateTime = DateTime.Parse(_sServerTime);
            var nTimeSpan = sDateTime - preDateTime;
            m_nArr_Boss_RemainTime[_nIndex] = m_nArr_Boss_RemainTime[_nIndex] - (int)nTimeSpan.TotalSeconds;

            if (m_nArr_Boss_RemainTime[_nIndex] <= 0)
            {
                m_nArr_Boss_RemainTime[_nIndex] = 0;
                // Stores the cleared cooldown right away so that a later load also finds it at 0.
                ES2.Save<int>(m_nArr_Boss_RemainTime[_nIndex], "Boss_" + _nIndex.ToString("00") + "_RemainTime");
                m_isArrSuccessBossTime[_nIndex] = true;
                m_arrBossBtn[_nIndex].enabled = true;
                m_arrBossBtnText[_nIndex].text = "입 장";
                if (_nIndex <= nBiggerBoss)
                {
                    SetAlarm(0, 1);
                }
            }
            else
            {
                // The row flag stays false, so TickBossTime carries on the countdown from this
                // reduced value.
                m_arrBossBtn[_nIndex].enabled = false;
            }
        }
    }

    /// <summary>
    /// Hides lock panel _nIndex, which by the init mapping covers row _nIndex + 1, and adds one to
    /// the boss badge. Indexes past the last panel do nothing.
    /// </summary>
    public void OpenBoss(int _nIndex)
    {
        if (_nIndex >= m_arrLockPanel.Length)
        {
            return;
        }
        m_arrLockPanel[_nIndex].SetActive(false);
        SetAlarm(0, 1);
    }

    /// <summary>
    /// Starts a row's full cooldown: it removes one badge count, disables the button, stores the
    /// full time and turns on ticking with a fresh sub-second counter.
    /// </summary>
    public void ResetBoss(int _nIndex)
    {
        SetAlarm(0, -1);
        m_arrBossBtn[_nIndex].enabled = false;
        m_nArr_Boss_RemainTime[_nIndex] = m_nArr_Boss_CoolTime[_nIndex];
        // 보스 남은 시간 저장
        ES2.Save<int>(m_nArr_Boss_RemainTime[_nIndex], "Boss_" + _nIndex.ToString("00") + "_RemainTime");
        m_isArrSuccessBossTime[_nIndex] = false;
        m_fArrBossElapsedTime[_nIndex] = 0;
    }

    /// <summary>
    /// boss 끝
    /// </summary>
    public void GameSet_Boss(bool isWin, int _nBossCodeNum)
    {
        // Runs when GameManager ends a boss fight. It restores the stage header and clears
        // m_isBoss so FixedUpdate stops drawing boss HP. A loss gives nothing.
        m_battleBtnText.text = "전투";
        m_isBoss = false;
        m_bossHpObj.SetActive(false);
        m_stageTextObj.SetActive(true);
        m_bossNameTextObj.SetActive(false);

        if (isWin)
        {
            // 보상 준다.
            var fGold = float.Parse(m_jd_Boss["rows"][_nBossCodeNum]["Gold"]["S"].ToString(), CultureInfo.InvariantCulture);
            // Gold is parsed with the invariant culture so a decimal point reads the same on any
            // device locale. The jelly counts are plain integers.
            var nRedJelly = int.Parse(m_jd_Boss["rows"][_nBossCodeNum]["RedJelly"]["S"].ToString());
            var nRainbowJelly = int.Parse(m_jd_Boss["rows"][_nBossCodeNum]["RainbowJelly"]["S"].ToString());
            Trainer.Instance.AddGold(fGold);
            Trainer.Instance.AddRedJelly(nRedJelly);
            Trainer.Instance.AddRainbowJelly(nRainbowJelly);
            // Lifetime boss win count, read and rewritten straight in ES2 storage.
            ES2.Save<int>(CustomUtile.ES2_Load<int>("BossWin", 0) + 1, "BossWin");
            GameManager.Instance.PlaySoundNewAnt();


            // 다음 보스가 도전 가능 상태이면 도전 여부를 묻는다
            if (_nBossCodeNum < m_arrLockPanel.Length)
            {
                // The next-boss offer appears only when the next row is flagged as not counting
                // down, which is how a ready row is marked.
                if (m_isArrSuccessBossTime[_nBossCodeNum + 1])
                {
                    OpenCheckNextBossChallenge(_nBossCodeNum + 1);
                }
            }
        }
        else
        {
            // 보상 없다.
        }
    }

    private void OpenCheckNextBossChallenge(int _nNextBossCodeNum)
    {
        // Keeps the current escape handler so OnClick_NextBossChallenge_No can put it back, then
        // makes escape close this prompt.
        m_onPrevEscape = GameManager.Instance.OnCurrEscape;
        GameManager.Instance.OnCurrEscape = OnClick_NextBossChallenge_No;
        m_nNextBossCodeNum = _nNextBossCodeNum;

        m_nextBossNameText.text = string.Format("다음 보스 <color=#00ff00>{0}</color>\n도전 하시겠습니까?", m_jd_Boss["rows"][_nNextBossCodeNum]["Kor_Name"]["S"].ToString());
        m_nextBossChallegePanel.SetActive(true);

        // Starts a 10-second countdown that begins the next boss on its own unless the player
        // answers first.
        StartCoroutine(Co_StartContinueBossRemainTime());
    }

    private void TickBossTime(int _nIndex)
    {
        if (m_isArrSuccessBossTime[_nIndex])
        {
            return;
        }
        m_fArrBossElapsedTime[_nIndex] += Time.fixedDeltaTime;
        if (m_fArrBossElapsedTime[_nIndex] >= 1)
        {
            m_fArrBossElapsedTime[_nIndex] = 0;
            // The label shows the time before the decrement. For example, 61 s left shows "01 :
            // 01" and then drops to 60.
            m_arrBossBtnText[_nIndex].text = string.Format("{0} : {1}", ((int)m_nArr_Boss_RemainTime[_nIndex] / 60).ToString("00"), ((int)m_nArr_Boss_RemainTime[_nIndex] % 60).ToString("00"));
            m_nArr_Boss_RemainTime[_nIndex]--;
            if (m_nArr_Boss_RemainTime[_nIndex] <= 0)
            {
                m_nArr_Boss_RemainTime[_nIndex] = 0;
                // Builds the same key as Check_RemainTime_Boss, for example "Boss_03_RemainTime".
                ES2.Save<int>(m_nArr_Boss_RemainTime[_nIndex], string.Format("Boss_{0}_RemainTime", _nIndex.ToString("00")));
                m_isArrSuccessBossTime[_nIndex] = true;
                m_arrBossBtnText[_nIndex].text = "입 장";
                m_arrBossBtn[_nIndex].enabled = true;
                // 알림
                SetAlarm(0, 1);
            }
        }
    }

    public void EnableBossHp()
    {
        // Shows the boss HP bar. It is hidden again when the fight ends through GameSet_Boss.
        m_bossHpObj.SetActive(true);
    }

    #endregion

    #region 물량전 (많은자)
    private void Init_ManyAmount(string _sServerTime)
    {
        // Loads the wave table in the same row and {"S": value} layout as the boss table, with one
        // row per wave stage.
        m_jd_ManyAmount = JsonMapper.ToObject(PlayerPrefs.GetString("ManyAmount"));
        m_nArr_ManyAmount_RemainTime = new ObscuredInt[m_jd_ManyAmount["rows"].Count];
        m_nArr_ManyAmount_CoolTime = new ObscuredInt[m_jd_ManyAmount["rows"].Count];
        m_fArrManyAmountElpasedTime = new ObscuredFloat[m_jd_ManyAmount["rows"].Count];
        m_isArrSuccessManyAmountTime = new ObscuredBool[m_jd_ManyAmount["rows"].Count];
        for (int i = 0; i < m_isArrSuccessManyAmountTime.Length; ++i)
        {
            m_isArrSuccessManyAmountTime[i] = true;
        }

        // Index of the highest unlocked wave stage. Lock panel i-1 covers stage i, the same
        // mapping the boss rows use.
        var nBiggerManyAmount = CustomUtile.ES2_Load<int>("BiggerManyAmountNum", 0);

        for (var i = 0; i < m_jd_ManyAmount["rows"].Count; i++)
        {
            if (i > 0 && i <= nBiggerManyAmount)
            {
                m_arrManyAmountLockPanel[i - 1].SetActive(false);
            }
            if (i <= nBiggerManyAmount)
            {
                m_isArrSuccessManyAmountTime[i] = false;
            }
            m_nArr_ManyAmount_CoolTime[i] = int.Parse(m_jd_ManyAmount["rows"][i]["CoolTime"]["S"].ToString());
            // Fills each stage's reward labels once at init from the Gold, RedJelly and
            // RainbowJelly columns, formatted through CalcMoneyToString.
            m_arr_ManyAmountGoldText[i].text = "+" + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_ManyAmount["rows"][i]["Gold"]["S"].ToString()));
            m_arr_ManyAmountRJText[i].text = "+" + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_ManyAmount["rows"][i]["RedJelly"]["S"].ToString()));
            m_arr_ManyAmountRBJText[i].text = "+" + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_ManyAmount["rows"][i]["RainbowJelly"]["S"].ToString()));
            Check_RemainTime_ManyAmount(i, nBiggerManyAmount, _sServerTime);
        }
    }

    public void Check_RemainTime_ManyAmount(int _nIndex, int _nBiggetManyAmount, string _sServerTime)
    {
        // Saved remaining time under a key such as "ManyAmount_02_RemainTime", defaulting to 0,
        // then clamped to the stage's cooldown.
        m_nArr_ManyAmount_RemainTime[_nIndex] = CustomUtile.ES2_Load<int>("ManyAmount_" + _nIndex.ToString("00") + "_RemainTime", 0);
        if (m_nArr_ManyAmount_RemainTime[_nIndex] > m_nArr_ManyAmount_CoolTime[_nIndex])
        {
            m_nArr_ManyAmount_RemainTime[_nIndex] = m_nArr_ManyAmount_CoolTime[_nIndex];
        }

        var sLastSaveTime = m_sLastSaveTime;

        // Counts as ready only when the stored value is exactly 0 or there is no save time. A
        // negative stored value goes through the elapsed-time branch, which then clamps it to 0.
        if (m_nArr_ManyAmount_RemainTime[_nIndex] == 0 || sLastSaveTime == string.Empty)
        {
            m_isArrSuccessManyAmountTime[_nIndex] = true;
            m_arrManyAmountBtn[_nIndex].enabled = true;
            m_arrManyAmountBtnText[_nIndex].text = "입 장";
            if (_nIndex <= _nBiggetManyAmount)
            {
                SetAlarm(1, 1);
            }
        }
        else
        {
            var preDateTime = DateTime.Parse(sLastSaveTime);
            var sDateTime = DateTime.Parse(_sServerTime);
            var nTimeSpan = sDateTime - preDateTime;
            // Subtracts the offline seconds as the boss path does. At 0 or below the stage becomes
            // ready; otherwise ticking continues from the new value.
            m_nArr_ManyAmount_RemainTime[_nIndex] = m_nArr_ManyAmount_RemainTime[_nIndex] - (int)nTimeSpan.TotalSeconds;

            if (m_nArr_ManyAmount_RemainTime[_nIndex] <= 0)
            {
                m_nArr_ManyAmount_RemainTime[_nIndex] = 0;
                ES2.Save<int>(m_nArr_ManyAmount_RemainTime[_nIndex], "ManyAmount_" + _nIndex.ToString("00") + "_RemainTime");
                m_isArrSuccessManyAmountTime[_nIndex] = true;
                m_arrManyAmountBtn[_nIndex].enabled = true;
                m_arrManyAmountBtnText[_nIndex].text = "입 장";
                if (_nIndex <= _nBiggetManyAmount)
                {
                    SetAlarm(1, 1);
                }
            }
            else
            {
                m_arrManyAmountBtn[_nIndex].enabled = false;
            }
        }
    }

    /// <summary>
    /// Hides lock panel _nIndex, which covers wave stage _nIndex + 1, and adds one to the wave
    /// badge. Indexes past the last panel are ignored.
    /// </summary>
    public void OpenManyAmount(int _nIndex)
    {
        if (_nIndex >= m_arrManyAmountLockPanel.Length)
        {
            return;
        }
        m_arrManyAmountLockPanel[_nIndex].SetActive(false);
        SetAlarm(1, 1);
    }

    /// <summary>
    /// Starts a wave stage's full cooldown: one badge count less, button disabled, full time stored
    /// in memory and in ES2, and ticking turned on.
    /// </summary>
    public void ResetManyAmount(int _nIndex)
    {
        SetAlarm(1, -1);
        m_arrManyAmountBtn[_nIndex].enabled = false;
        m_nArr_ManyAmount_RemainTime[_nIndex] = m_nArr_ManyAmount_CoolTime[_nIndex];
        // 물량전 남은 시간 저장
        ES2.Save<int>(m_nArr_ManyAmount_RemainTime[_nIndex], "ManyAmount_" + _nIndex.ToString("00") + "_RemainTime");
        m_fArrManyAmountElpasedTime[_nIndex] = 0;
        m_isArrSuccessManyAmountTime[_nIndex] = false;
    }

    /// <summary>
    /// manyamount 끝
    /// </summary>
    public void GameSet_ManyAmount(bool isWin, int _nManyAmountNum)
    {
        // Called by GameManager when a wave fight ends. It hides the remaining-enemy counter and
        // restores the stage header. Only a win pays out.
        m_battleBtnText.text = "전투";
        m_isManyAmount = false;
        m_ManyAmount_ReaminEnemyText.enabled = false;
        m_stageTextObj.SetActive(true);
        m_bossNameTextObj.SetActive(false);

        if (isWin)
        {
            // 보상 준다.
            var fGold = float.Parse(m_jd_ManyAmount["rows"][_nManyAmountNum]["Gold"]["S"].ToString(), CultureInfo.InvariantCulture);
            var nRedJelly = int.Parse(m_jd_ManyAmount["rows"][_nManyAmountNum]["RedJelly"]["S"].ToString());
            var nRainbowJelly = int.Parse(m_jd_ManyAmount["rows"][_nManyAmountNum]["RainbowJelly"]["S"].ToString());
            Trainer.Instance.AddGold(fGold);
            Trainer.Instance.AddRedJelly(nRedJelly);
            Trainer.Instance.AddRainbowJelly(nRainbowJelly);
            // Lifetime wave win count, read and rewritten straight in ES2 storage.
            ES2.Save<int>(CustomUtile.ES2_Load("ManyAmountWin", 0) + 1, "ManyAmountWin");
            GameManager.Instance.PlaySoundNewAnt();

            // 다음 단계가 도전 가능 상태이면 도전 여부를 묻는다
            if (_nManyAmountNum < m_arrManyAmountLockPanel.Length)
            {
                // Offers the next stage only if its cooldown is not running, just as the boss path
                // does.
                if (m_isArrSuccessManyAmountTime[_nManyAmountNum + 1])
                {
                    OpenCheckNextManyAmountChallenge(_nManyAmountNum + 1);
                }
            }
        }
    }

    private void OpenCheckNextManyAmountChallenge(int _nNextManyAmountNum)
    {
        // Saves the current escape handler for OnClick_NextManyAmountChallenge_No to restore, then
        // lets escape decline the offer.
        m_onPrevEscape = GameManager.Instance.OnCurrEscape;
        GameManager.Instance.OnCurrEscape = OnClick_NextManyAmountChallenge_No;
        m_nNextManyAmountCodeNum = _nNextManyAmountNum;

        // Stage numbers are shown 1-based, so index 2 appears as step 3.
        m_nextManyAmountNameText.text = string.Format("다음 물량전 <color=#00ff00>{0}</color>단계\n도전 하시겠습니까?", _nNextManyAmountNum + 1);
        m_nextManyAmountChallengePanel.SetActive(true);

        // Starts the 10-second auto-start countdown for the next wave stage.
        StartCoroutine(Co_StartContinueManyAmountRemainTime());
    }

    private void TickManyAmountTime(int _nIndex)
    {
        if (m_isArrSuccessManyAmountTime[_nIndex])
        {
            return;
        }
        m_fArrManyAmountElpasedTime[_nIndex] += Time.fixedDeltaTime;
        if (m_fArrManyAmountElpasedTime[_nIndex] >= 1)
        {
            m_fArrManyAmountElpasedTime[_nIndex] = 0;
            // Shows minutes : seconds before the decrement. When it reaches 0, the stage is saved
            // as ready, its button is enabled and the wave badge goes up by one.
            m_arrManyAmountBtnText[_nIndex].text = string.Format("{0} : {1}", ((int)m_nArr_ManyAmount_RemainTime[_nIndex] / 60).ToString("00"), ((int)m_nArr_ManyAmount_RemainTime[_nIndex] % 60).ToString("00"));
            m_nArr_ManyAmount_RemainTime[_nIndex]--;
            if (m_nArr_ManyAmount_RemainTime[_nIndex] <= 0)
            {
                m_nArr_ManyAmount_RemainTime[_nIndex] = 0;
                ES2.Save<int>(m_nArr_ManyAmount_RemainTime[_nIndex], string.Format("ManyAmount_{0}_RemainTime", _nIndex.ToString("00")));
                m_isArrSuccessManyAmountTime[_nIndex] = true;
                m_arrManyAmountBtnText[_nIndex].text = "입 장";
                m_arrManyAmountBtn[_nIndex].enabled = true;
                // 알림
                SetAlarm(1, 1);
            }
        }
    }

    public void EnableManyAmountRemainEnemyText()
    {
        // Turns the remaining-enemy label back on. GameSet_ManyAmount turns it off again.
        m_ManyAmount_ReaminEnemyText.enabled = true;
    }

    /// <summary>
    /// Wave-mode UI: per-stage buttons, labels and lock panels, plus the confirmation panel and the
    /// next-stage offer panel.
    /// </summary>
    [Header("ManyAmount")]
    public Button[] m_arrManyAmountBtn;
    public Text[] m_arrManyAmountBtnText;
    public Text[] m_arr_ManyAmountGoldText;
    public Text[] m_arr_ManyAmountRJText;
    public Text[] m_arr_ManyAmountRBJText;

    public GameObject m_checkManyAmountPanel;
    public GameObject m_nextManyAmountChallengePanel;
    public Text m_nextManyAmountNameText;
    public Text m_ManyAmountNameText;
    public Text m_ManyAmount_GoldText;
    public Text m_ManyAmount_RJText;
    public Text m_ManyAmount_RBJText;
    public Text m_ManyAmount_ChallengeRemainTimeText;
    public Text m_ManyAmount_ReaminEnemyText;
    public GameObject[] m_arrManyAmountLockPanel;
    [HideInInspector]
    public ObscuredInt[] m_nArr_ManyAmount_RemainTime;
    [HideInInspector]
    public ObscuredInt[] m_nArr_ManyAmount_CoolTime;

    /// <summary>
    /// Index of the wave stage being fought or about to be fought.
    /// </summary>
    private ObscuredInt m_nCurrManyAmountNum = 0;
    private ObscuredInt m_nNextManyAmountCodeNum;
    [HideInInspector]
    public ObscuredBool m_isManyAmount = false;
    /// <summary>
    /// Set when the next-stage offer is declined so that the auto-start coroutine ends.
    /// </summary>
    private ObscuredBool m_isCancelContinueManyAmount = false;
    #endregion

    #region 개미굴

    [Header("AntTunnel")]
    public AntQueen m_antQueen;
    public GameObject m_antTunnelTicketRemainTimeObj;
    public GameObject m_antTunnelRJRewardObj;
    public GameObject m_antTunnelRBJRewardObj;
    public GameObject m_antTunnelPrevCheckPointPanel;
    public GameObject m_antTunnelInfoPanel;
    public Transform m_antQueenSpawnPos;
    public Image m_antTunnelStageBGImage;
    public Sprite[] m_arrAntTunnelStageBG;
    public Text m_antTunnelWarningText;
    public Text m_antTunnelTicketProssText;
    public Text m_antTunnelticketRemainTimeText;
    public Text m_antTunnelcurrFloorText;
    public Text m_antTunnelcheckPointFloorText;
    public Text m_antTunnelJPNumText;
    /// <summary>
    /// Highest floor ever reached. It is only raised, in GameSet_AntTunnel.
    /// </summary>
    public ObscuredInt m_nAntTunnelBestFloor;
    public ObscuredInt m_nAntTunnelCurrFloor;
    /// <summary>
    /// Floor that a loss or a new day sends the player back to. It advances to floors 6, 11, 16 and
    /// so on.
    /// </summary>
    public ObscuredInt m_nAntTunnelCheckPointFloor;
    public ObscuredInt m_nAntTunnelCurrTicketNum;
    public ObscuredFloat m_fAntTunnelTicketRemainTime;
    /// <summary>
    /// Seconds needed to refill one ticket.
    /// </summary>
    private ObscuredFloat m_fAntTunnelTicketCoolTime = 1800f; // 30 분
    /// <summary>
    /// Top floor. Clearing it keeps the current floor at 124 instead of moving higher.
    /// </summary>
    private ObscuredInt m_nAntTunnelMaxFloor = 124;
    private ObscuredInt m_nAntTunnelMaxTicketNum = 5;
    /// <summary>
    /// True once tickets are full and the refill timer has stopped. FixedUpdate counts down only
    /// while this is false.
    /// </summary>
    private ObscuredBool m_isAntTunnelTime = false;
    /// <summary>
    /// Sub-second gatherer for the ticket timer, reset to 0 at each whole second.
    /// </summary>
    private ObscuredFloat m_nAntTunnelElpasedTime = 0;

    /// <summary>
    /// Mob codes and counts for the current floor, rebuilt on each tunnel start and passed to
    /// GameManager.SetAntTunnel.
    /// </summary>
    private List<int> m_listAntTunnelMobCode;
    private List<int> m_listAntTunnelMobCount;

    [HideInInspector]
    public ObscuredInt m_nAccumulateKillEnemyAnt;

    public Text m_nAntTunnelProssJPNumText;

    [HideInInspector]
    public ObscuredBool m_isAntTunnel = false;

    /// <summary>
    /// Set when a new day arrives during a tunnel fight, so the checkpoint reset waits until
    /// GameSet_AntTunnel.
    /// </summary>
    private bool m_isPrevDayToNowDay;
    private void Init_AntTunnel(string _sServerTime)
    {
        m_listAntTunnelMobCode = new List<int>();
        m_listAntTunnelMobCount = new List<int>();

        // Floors default to 1 on a first launch.
        m_nAntTunnelBestFloor = CustomUtile.ES2_Load<int>("AntTunnelBestFloor", 1);
        m_nAntTunnelCurrFloor = CustomUtile.ES2_Load<int>("AntTunnelCurrFloor", 1);
        m_nAntTunnelCheckPointFloor = CustomUtile.ES2_Load<int>("AntTunnelCheckPointFloor", 1);

        // A change in day of month between the last save and the server time sends the current
        // floor back to the checkpoint.
        if (!string.IsNullOrEmpty(m_sLastSaveTime))
        {
            var nPrevDay = DateTime.Parse(m_sLastSaveTime).Day;
            var nNowDay = DateTime.Parse(_sServerTime).Day;
            if (nPrevDay != nNowDay)
            {
                m_nAntTunnelCurrFloor = m_nAntTunnelCheckPointFloor;
            }
        }


        // Three tables, each of which the floor math elsewhere treats as 50 floors. Floor f uses
        // table (f-1)/50 and row (f-1)%50, so floor 124 maps to table 2, row 23.
        m_arr_jd_AntTunnel = new JsonData[3];
        for (var i = 0; i < 3; i++)
        {
            // PlayerPrefs keys "AntTunnel_01", "AntTunnel_02" and "AntTunnel_03".
            m_arr_jd_AntTunnel[i] = JsonMapper.ToObject(PlayerPrefs.GetString(string.Format("AntTunnel_{0}", (i + 1).ToString("00"))));
        }

        // Ticket restore runs before the labels and rewards below are drawn.
        Init_AntTunnelTicketRemainTime(_sServerTime);

        m_antTunnelcurrFloorText.text = string.Format("{0}층", m_nAntTunnelCurrFloor);
        m_antTunnelcheckPointFloorText.text = string.Format("{0}층", m_nAntTunnelCheckPointFloor);
        RefreshReward();
        SetProssJellyText();
    }

    private void Init_AntTunnelTicketRemainTime(string _sServerTime)
    {
        // Starts from 5 tickets on a first launch. A stored value at or above the maximum is
        // clamped and the timer is hidden.
        m_nAntTunnelCurrTicketNum = CustomUtile.ES2_Load<int>("AntTunnelTicket", 5);

        if (m_nAntTunnelCurrTicketNum >= m_nAntTunnelMaxTicketNum)
        {
            m_antTunnelTicketRemainTimeObj.SetActive(false);
            m_nAntTunnelCurrTicketNum = m_nAntTunnelMaxTicketNum;
            m_antTunnelTicketProssText.text = string.Format("{0} / {1}", m_nAntTunnelCurrTicketNum, m_nAntTunnelMaxTicketNum);
            return;
        }

        var sLastSaveTime = m_sLastSaveTime;

        // With no previous save time, tickets start full.
        if (string.IsNullOrEmpty(sLastSaveTime))
        {
            m_antTunnelTicketRemainTimeObj.SetActive(false);
            m_nAntTunnelCurrTicketNum = m_nAntTunnelMaxTicketNum;
            m_antTunnelTicketProssText.text = string.Format("{0} / {1}", m_nAntTunnelCurrTicketNum, m_nAntTunnelMaxTicketNum);
        }
        else
        {
            // Saved seconds left until the next ticket. It defaults to a full cooldown.
            m_fAntTunnelTicketRemainTime = CustomUtile.ES2_Load<float>("TicketRemainTime", m_fAntTunnelTicketCoolTime);

            var preDateTime = DateTime.Parse(sLastSaveTime);
            var sDateTime = DateTime.Parse(_sServerTime);
            var nTimeSpan = sDateTime - preDateTime;

            m_isAntTunnelTime = false;
            // Uses up the offline time one ticket at a time. Each pass that leaves the timer below
            // 0 adds 1800 s and one ticket, stopping at full. For example, 1 ticket with 300 s
            // left and 4000 s offline gives three refills: 4 tickets and 1700 s left.
            m_fAntTunnelTicketRemainTime = m_fAntTunnelTicketRemainTime - (float)nTimeSpan.TotalSeconds;
            while (true)
            {
                if (m_fAntTunnelTicketRemainTime < 0)
                {
                    m_fAntTunnelTicketRemainTime = m_fAntTunnelTicketRemainTime + m_fAntTunnelTicketCoolTime;
                    m_nAntTunnelCurrTicketNum += 1;
                    if (m_nAntTunnelCurrTicketNum >= m_nAntTunnelMaxTicketNum)
                    {
                        m_fAntTunnelTicketRemainTime = m_fAntTunnelTicketCoolTime;
                        m_nAntTunnelCurrTicketNum = m_nAntTunnelMaxTicketNum;
                        m_isAntTunnelTime = true;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            // Keeps the timer from showing more than one full cooldown.
            if (m_fAntTunnelTicketRemainTime >= m_fAntTunnelTicketCoolTime)
            {
                m_fAntTunnelTicketRemainTime = m_fAntTunnelTicketCoolTime;
            }

            // Hides the refill timer only if the loop filled every ticket.
            if (m_isAntTunnelTime)
            {
                m_antTunnelTicketRemainTimeObj.SetActive(false);
            }

            m_antTunnelTicketProssText.text = string.Format("{0} / {1}", m_nAntTunnelCurrTicketNum, m_nAntTunnelMaxTicketNum);
        }
    }

    /// <summary>
    /// Called with the previous and current day of month. Outside a tunnel fight it resets the
    /// floor and tells the player at once; during a fight it only sets the flag so the reset waits
    /// until the fight ends.
    /// </summary>
    public void CheckPrevDayToNowDay_AntTunenl(int PrevDay, int NowDay)
    {
        if (NowDay != PrevDay)
        {
            if (!m_isAntTunnel)
            {
                m_nAntTunnelCurrFloor = m_nAntTunnelCheckPointFloor;
                GameManager.Instance.SetNotice("현재 개미굴 도달 층이 체크 포인트 층으로 초기화 되었습니다.");
            }
            else
            {
                m_isPrevDayToNowDay = true;
            }
        }
    }

    public void SetAntQueen()
    {
        // Same floor-to-table mapping as the rest of the tunnel code: floor 51 gives table 1, row
        // 0.
        var nRealStageFloor = ((int)m_nAntTunnelCurrFloor - 1) / 50;
        var nRealStageImageFloor = ((int)m_nAntTunnelCurrFloor - 1) % 50;
        // Queen HP and attack are parsed with the invariant culture as doubles, so large values
        // written with a decimal point read the same on any locale.
        double fBossHp = double.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["Boss_Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fBossAtk = double.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["Boss_Atk"]["S"].ToString(), CultureInfo.InvariantCulture);

        m_antQueen.Init(m_antQueenSpawnPos.position, fBossHp, fBossAtk);
        m_bossPortraitImage.sprite = Resources.Load<Sprite>("Images/UI/AntQueenPortrait");
        // The attack value is cut to a whole ulong just for display.
        m_fBossAtkText.text = OptionManager.Instance.CalcMoneyToString((ulong)fBossAtk);
        m_bossNameTextForStage.text = "여왕 개미";
        m_bossHpObj.SetActive(true);
    }

    public void ReleaseAntQueen()
    {
        // Removes the queen and hides the HP bar. These calls are expected to come from the combat
        // side.
        m_antQueen.SetDie();
        m_bossHpObj.SetActive(false);
    }

    private void RefreshReward()
    {
        // Every tenth floor also shows the red and rainbow jelly rewards that GetAntTunnelReward
        // grants there.
        if ((int)m_nAntTunnelCurrFloor % 10 == 0)
        {
            m_antTunnelRJRewardObj.SetActive(true);
            m_antTunnelRBJRewardObj.SetActive(true);
        }
        else
        {
            m_antTunnelRJRewardObj.SetActive(false);
            m_antTunnelRBJRewardObj.SetActive(false);
        }

        // Every tenth floor gets the boss warning and the alternate background. An odd multiple of
        // five, such as 5, 15 or 25, gets the mutant warning. Other floors use the normal
        // background with no warning.
        if ((int)m_nAntTunnelCurrFloor % 10 == 0)
        {
            m_antTunnelStageBGImage.sprite = m_arrAntTunnelStageBG[1];
            m_antTunnelWarningText.text = "보스 출현";
            m_antTunnelWarningText.enabled = true;
        }
        else if ((int)m_nAntTunnelCurrFloor % 5 == 0)
        {
            if (((int)m_nAntTunnelCurrFloor / 5) % 2 == 1)
            {
                m_antTunnelStageBGImage.sprite = m_arrAntTunnelStageBG[1];
                m_antTunnelWarningText.text = "돌연변이 출현";
                m_antTunnelWarningText.enabled = true;
            }
            else
            {
                m_antTunnelStageBGImage.sprite = m_arrAntTunnelStageBG[0];
                m_antTunnelWarningText.enabled = false;
            }
        }
        else
        {
            m_antTunnelStageBGImage.sprite = m_arrAntTunnelStageBG[0];
            m_antTunnelWarningText.enabled = false;
        }

        var nRealStageFloor = ((int)m_nAntTunnelCurrFloor - 1) / 50;
        var nRealStageImageFloor = ((int)m_nAntTunnelCurrFloor - 1) % 50;
        // Shows the jelly-piece range for the current floor straight from the Min_JP and Max_JP
        // strings.
        m_antTunnelJPNumText.text = string.Format("{0} ~ {1}", m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["Min_JP"]["S"].ToString(), m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["Max_JP"]["S"].ToString());
    }

    private void GetAntTunnelReward()
    {
        var nRealStageFloor = ((int)m_nAntTunnelCurrFloor - 1) / 50;
        var nRealStageImageFloor = ((int)m_nAntTunnelCurrFloor - 1) % 50;
        var nResult = 0;
        m_rewardRJObj.SetActive(false);
        m_rewardRBJObj.SetActive(false);
        // Random.Range with ints excludes its upper bound, so (1, 11) gives 1 to 10 of each jelly
        // on every tenth floor.
        if ((int)m_nAntTunnelCurrFloor % 10 == 0)
        {
            nResult = UnityEngine.Random.Range(1, 11);
            Trainer.Instance.AddRedJelly(nResult);
            m_reward_RJText.text = string.Format("+ {0}", nResult);
            nResult = UnityEngine.Random.Range(1, 11);
            Trainer.Instance.AddRainbowJelly(nResult);
            m_reward_RBJText.text = string.Format("+ {0}", nResult);
            m_rewardRJObj.SetActive(true);
            m_rewardRBJObj.SetActive(true);
        }

        var nMinJP = int.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["Min_JP"]["S"].ToString());
        var nMaxJP = int.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["Max_JP"]["S"].ToString());
        // Adding 1 to the upper bound makes the jelly-piece roll include Max_JP.
        nResult = UnityEngine.Random.Range(nMinJP, nMaxJP + 1);
        Trainer.Instance.AddJellyPiece(nResult);
        m_reward_JPText.text = string.Format("+ {0}", nResult);

        GameManager.Instance.PlaySoundNewAnt();
        m_rewardPanel.SetActive(true);
    }

    public void GameSet_AntTunnel(bool isWin)
    {
        // Called by GameManager when a tunnel fight ends. The reward is worked out from the floor
        // just cleared, before the floor changes.
        m_battleBtnText.text = "전투";
        m_isAntTunnel = false;
        m_stageTextObj.SetActive(true);
        m_bossNameTextObj.SetActive(false);

        if (isWin)
        {
            // 보상주기
            GetAntTunnelReward();

            // 현재 층 상승
            if (m_nAntTunnelCurrFloor >= m_nAntTunnelMaxFloor)
            {
                // At the top floor a win repeats that floor instead of moving past 124.
                m_nAntTunnelCurrFloor = m_nAntTunnelMaxFloor;
            }
            else
            {
                m_nAntTunnelCurrFloor += 1;
            }
            // A new checkpoint is set when the floor reached is one past a multiple of five and
            // above the current checkpoint. For example, clearing floor 10 reaches floor 11, and
            // (11-1)%5 is 0, so the checkpoint becomes 11.
            if (((int)m_nAntTunnelCurrFloor - 1) % 5 == 0 && m_nAntTunnelCurrFloor > m_nAntTunnelCheckPointFloor)
            {
                m_nAntTunnelCheckPointFloor = m_nAntTunnelCurrFloor;
                m_antTunnelcheckPointFloorText.text = string.Format("{0}층", m_nAntTunnelCheckPointFloor);
            }

            if (m_nAntTunnelCurrFloor > m_nAntTunnelBestFloor)
            {
                m_nAntTunnelBestFloor = m_nAntTunnelCurrFloor;
            }

            // 만약 일수가 바꼇다면 바뀐 체크 포인트로 초기화
            if (m_isPrevDayToNowDay)
            {
                // A new day that arrived during the fight is applied only now, after the win has
                // already moved the floor and checkpoint forward.
                m_isPrevDayToNowDay = false;
                m_nAntTunnelCurrFloor = m_nAntTunnelCheckPointFloor;
                GameManager.Instance.SetNotice("현재 개미굴 도달 층이 체크 포인트 층으로 초기화 되었습니다.");
            }

            m_antTunnelcurrFloorText.text = string.Format("{0}층", m_nAntTunnelCurrFloor);
        }
        else
        {
            // 체크포인트 층으로 돌아가기
            m_nAntTunnelCurrFloor = m_nAntTunnelCheckPointFloor;
            m_antTunnelcurrFloorText.text = string.Format("{0}층", m_nAntTunnelCurrFloor);
        }
        // Redraws the warnings, background and reward range for the current floor.
        RefreshReward();
    }

    public void SetProssJellyText()
    {
        // Shows the trainer's current jelly-piece count, formatted through CalcMoneyToString.
        m_nAntTunnelProssJPNumText.text = OptionManager.Instance.CalcMoneyToString((int)Trainer.Instance.m_nJellyPeiece);
    }
    #endregion

    #region 요일 던전
    [Header("DayOfWeekDungeon")]
    public DayOfWeek m_eDayOfWeek;
    public Text m_DOWText;
    private JsonData m_jd_DOWDungeon;

    /// <summary>
    /// Daily attempts, refilled to 5 on a new day or through the paid refill.
    /// </summary>
    private ObscuredInt m_nDOWDungeonMaxTicketNum = 5;
    public ObscuredInt m_nDOWDungeonCurrTicketNum;
    public ObscuredInt m_nDOWDungeonTicketFillCount;
    /// <summary>
    /// Paid refills allowed per day.
    /// </summary>
    private ObscuredInt m_nDOWDungeonTicketFillMaxCount = 3;

    /// <summary>
    /// Highest dungeon level. Table rows are read as level - 1.
    /// </summary>
    private ObscuredInt m_nDOWMaxLevel = 24;
    /// <summary>
    /// Highest level unlocked. The level browse buttons stop here.
    /// </summary>
    public ObscuredInt m_nDOWArrivalLevel;
    public ObscuredInt m_nDOWCurrLevel;
    /// <summary>
    /// Stage requirement for the selected level, read from the table's Condition column. A value of
    /// 0 means no requirement.
    /// </summary>
    private ObscuredInt m_nDOWConditionStage;

    public GameObject m_DOWPrevLevelLockPanel;
    public GameObject m_DOWNextLevelLockPanel;
    public GameObject m_DOWTicketAllFillButtonObj;
    public GameObject m_DOWTicketAllFillPanel;
    public Button m_DOWPrevLevelButton;
    public Button m_DOWNextLevelButton;
    public Text m_DOWCurrLevelText;
    public Text m_DOWRewardJPNumText;
    public Text m_DOWRewardRJNumText;
    public Image m_DOWRewardAntSampleImage;
    public Text m_DOWRewardAntSampleNumText;
    public Text m_DOWTicketNumText;
    public Text m_DOWConditionText;
    public Text m_DOWFillCountRemainText;

    public GameObject m_DOWDungeonRewardPanel;
    public Text m_DOWDungeonRewardJPNumText;
    public Text m_DOWDungeonRewardRJNumText;
    public GameObject[] m_arrDOWDungeonRewardSampleContent;
    public Text[] m_arrDOWDungeonRewardSampleNumText;
    /// <summary>
    /// Fifteen sample slots in three groups: 0 to 4, 5 to 9 and 10 to 14. GetDOWDungeonReward fills
    /// one group by weekday, or all of them on Sunday.
    /// </summary>
    private int[] m_nArrSampleRewardNum;

    public GameObject m_DOWDungeonInfoPanel;

    public ObscuredBool m_isDOWDungeon = false;
    private void Init_DayOfWeekDungeon(string _sServerTime)
    {
        m_jd_DOWDungeon = JsonMapper.ToObject(PlayerPrefs.GetString("DOWDungeon"));

        // First-launch defaults: 5 attempts, level 1 and 3 paid refills.
        m_nDOWDungeonCurrTicketNum = CustomUtile.ES2_Load<int>("DOWCurrTicketNum", 5);
        m_nDOWCurrLevel = CustomUtile.ES2_Load<int>("DOWCurrLevel", 1);
        m_nDOWArrivalLevel = CustomUtile.ES2_Load<int>("DOWArrivalLevel", 1);
        m_nDOWDungeonTicketFillCount = CustomUtile.ES2_Load<int>("DOWTicketFillCount", 3);

        m_nArrSampleRewardNum = new int[15];

        if (m_nDOWDungeonCurrTicketNum >= m_nDOWDungeonMaxTicketNum)
        {
            m_nDOWDungeonCurrTicketNum = m_nDOWDungeonMaxTicketNum;
            m_DOWTicketAllFillButtonObj.SetActive(false);
        }

        // With no save time, the weekday comes from the device clock.
        if (string.IsNullOrEmpty(m_sLastSaveTime))
        {
            m_eDayOfWeek = System.DateTime.Now.DayOfWeek;
        }
        else
        {
            // A weekday that differs from the last save's weekday refills the attempts and the
            // paid-refill count and takes the weekday from the server time.
            if (DateTime.Parse(m_sLastSaveTime).DayOfWeek != DateTime.Parse(_sServerTime).DayOfWeek)
            {
                m_eDayOfWeek = System.DateTime.Parse(_sServerTime).DayOfWeek;
                m_nDOWDungeonCurrTicketNum = m_nDOWDungeonMaxTicketNum;
                m_nDOWDungeonTicketFillCount = m_nDOWDungeonTicketFillMaxCount;
            }
            else
            {
                m_eDayOfWeek = System.DateTime.Now.DayOfWeek;
            }
        }

        // The paid refill button shows only when no attempts remain.
        if (m_nDOWDungeonCurrTicketNum > 0)
        {
            m_DOWTicketAllFillButtonObj.SetActive(false);
        }

        // Redraws the weekday label, the reward ranges, the level browse buttons and the
        // requirement for the loaded level.
        SetDOWText();
        SetDOWReward();
        SetDOWPrevAndNext();
        SetDOWCondition();
        m_DOWCurrLevelText.text = string.Format("{0}단계", m_nDOWCurrLevel);
        m_DOWTicketNumText.text = string.Format("{0} / {1}", m_nDOWDungeonCurrTicketNum, m_nDOWDungeonMaxTicketNum);
    }

    private void SetDOWText()
    {
        // Writes the Korean weekday name for the stored weekday into the label.
        switch(m_eDayOfWeek)
        {
            case DayOfWeek.Monday: // 월요일
                m_DOWText.text = "월요일";
                break;
            case DayOfWeek.Tuesday: // 화요일
                m_DOWText.text = "화요일";
                break;
            case DayOfWeek.Wednesday: // 수요일
                m_DOWText.text = "수요일";
                break;
            case DayOfWeek.Thursday: // 목요일
                m_DOWText.text = "목요일";
                break;
            case DayOfWeek.Friday: // 금요일
                m_DOWText.text = "금요일";
                break;
            case DayOfWeek.Saturday: // 토요일
                m_DOWText.text = "토요일";
                break;
            case DayOfWeek.Sunday: // 일요일
                m_DOWText.text = "일요일";
                break;
        }
    }

    private void SetDOWReward()
    {
        // Reads the jelly-piece, red-jelly and sample ranges for the selected level. Level 1 reads
        // row 0.
        var sMinResult = m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Min_JP"]["S"].ToString();
        var sMaxResult = m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Max_JP"]["S"].ToString();
        m_DOWRewardJPNumText.text = string.Format("{0} ~ {1}", sMinResult, sMaxResult);
        sMinResult = m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Min_RJ"]["S"].ToString();
        sMaxResult = m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Max_RJ"]["S"].ToString();
        m_DOWRewardRJNumText.text = string.Format("{0} ~ {1}", sMinResult, sMaxResult);

        sMinResult = m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Min_Sample"]["S"].ToString();
        sMaxResult = m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Max_Sample"]["S"].ToString();
        var sSample = string.Format("{0} ~ {1}", sMinResult, sMaxResult);

        // Monday and Thursday, Tuesday and Friday, and Wednesday and Saturday each share one
        // sample kind. Sunday offers all kinds. The same split picks the slot group in
        // GetDOWDungeonReward.
        switch (m_eDayOfWeek)
        {
            case DayOfWeek.Monday: // 월요일
            case DayOfWeek.Thursday: // 목요일
                m_DOWRewardAntSampleNumText.text = string.Format("병정개미 표본\n{0}", sSample);
                m_DOWRewardAntSampleImage.sprite = Resources.Load<Sprite>("Images/UI/BattleAntSample");
                break;
            case DayOfWeek.Tuesday: // 화요일
            case DayOfWeek.Friday: // 금요일
                m_DOWRewardAntSampleNumText.text = string.Format("화석개미 표본\n{0}", sSample);
                m_DOWRewardAntSampleImage.sprite = Resources.Load<Sprite>("Images/UI/FossilAntSample");
                break;
            case DayOfWeek.Wednesday: // 수요일
            case DayOfWeek.Saturday: // 토요일
                m_DOWRewardAntSampleNumText.text = string.Format("여왕개미 표본\n{0}", sSample);
                m_DOWRewardAntSampleImage.sprite = Resources.Load<Sprite>("Images/UI/AntQueenSample");
                break;
            case DayOfWeek.Sunday: // 일요일
                m_DOWRewardAntSampleNumText.text = string.Format("모든개미 표본\n{0}", sSample);
                m_DOWRewardAntSampleImage.sprite = Resources.Load<Sprite>("Images/UI/AllSample");
                break;
        }
    }

    private void SetDOWPrevAndNext()
    {
        // Keeps the level within 1 and the arrival level, and locks the button at each end so the
        // player cannot browse past it.
        if (m_nDOWCurrLevel <= 1)
        {
            m_nDOWCurrLevel = 1;
            m_DOWPrevLevelButton.enabled = false;
            m_DOWPrevLevelLockPanel.SetActive(true);
        }
        else
        {
            m_DOWPrevLevelButton.enabled = true;
            m_DOWPrevLevelLockPanel.SetActive(false);
        }

        if (m_nDOWCurrLevel >= m_nDOWArrivalLevel)
        {
            m_nDOWCurrLevel = m_nDOWArrivalLevel;
            m_DOWNextLevelButton.enabled = false;
            m_DOWNextLevelLockPanel.SetActive(true);
        }
        else
        {
            m_DOWNextLevelButton.enabled = true;
            m_DOWNextLevelLockPanel.SetActive(false);
        }
    }

    private void SetDOWCondition()
    {
        // Parses the requirement for the selected level. Zero is shown as no requirement.
        m_nDOWConditionStage = int.Parse(m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Condition"]["S"].ToString());
        if (m_nDOWConditionStage == 0)
        {
            m_DOWConditionText.text = "없음";
        }
        else
        {
            m_DOWConditionText.text = string.Format("{0}스테이지 이상 클리어", m_nDOWConditionStage);
        }
    }

    public void SetDOWDungeonAntQueen()
    {
        // Table rows start at 0 while levels start at 1.
        var nRealLevel = m_nDOWCurrLevel - 1;
        // Queen stats come from this level's row and are parsed with the invariant culture, as in
        // the tunnel.
        double fBossHp = double.Parse(m_jd_DOWDungeon["rows"][nRealLevel]["Boss_Hp"]["S"].ToString(), CultureInfo.InvariantCulture);
        double fBossAtk = double.Parse(m_jd_DOWDungeon["rows"][nRealLevel]["Boss_Atk"]["S"].ToString(), CultureInfo.InvariantCulture);

        m_antQueen.Init(m_antQueenSpawnPos.position, fBossHp, fBossAtk);
        m_bossPortraitImage.sprite = Resources.Load<Sprite>("Images/UI/AntQueenPortrait");
        m_fBossAtkText.text = OptionManager.Instance.CalcMoneyToString((ulong)fBossAtk);
        m_bossNameTextForStage.text = "여왕 개미";
        m_bossHpObj.SetActive(true);
    }

    public void GameSet_DOWDungeon(bool isWin)
    {
        // Called by GameManager when a dungeon fight ends. The reward uses the level just cleared,
        // before it moves up.
        m_battleBtnText.text = "전투";
        m_isDOWDungeon = false;
        m_stageTextObj.SetActive(true);
        m_bossNameTextObj.SetActive(false);

        if (isWin)
        {
            GetDOWDungeonReward();

            if (m_nDOWCurrLevel >= m_nDOWMaxLevel)
            {
                m_nDOWCurrLevel = m_nDOWMaxLevel;
            }
            else
            {
                // A win moves up one level, capped at 24. Reaching a new level raises the arrival
                // level, which unlocks the next browse button.
                m_nDOWCurrLevel += 1;
            }
            if (m_nDOWCurrLevel > m_nDOWArrivalLevel)
            {
                m_nDOWArrivalLevel = m_nDOWCurrLevel;
            }

            // Redraws the level's reward, buttons and requirement after the change.
            SetDOWText();
            SetDOWReward();
            SetDOWPrevAndNext();
            SetDOWCondition();
        }
        else
        {
            // 패배
        }
        m_DOWCurrLevelText.text = string.Format("{0}단계", m_nDOWCurrLevel);
    }

    private void GetDOWDungeonReward()
    {
        var nResult = 0;
        // Rolls jelly pieces and then red jelly, each with an inclusive upper bound through the
        // +1, shows each result and grants it to the trainer.
        var nMinResult = int.Parse(m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Min_JP"]["S"].ToString());
        var nMaxResult = int.Parse(m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Max_JP"]["S"].ToString());
        nResult = UnityEngine.Random.Range(nMinResult, nMaxResult + 1);
        m_DOWDungeonRewardJPNumText.text = string.Format("+ {0}", nResult);
        Trainer.Instance.AddJellyPiece(nResult);
        nMinResult = int.Parse(m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Min_RJ"]["S"].ToString());
        nMaxResult = int.Parse(m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Max_RJ"]["S"].ToString());
        nResult = UnityEngine.Random.Range(nMinResult, nMaxResult + 1);
        m_DOWDungeonRewardRJNumText.text = string.Format("+ {0}", nResult);
        Trainer.Instance.AddRedJelly(nResult);

        // Clears the last result: all slot counts go to zero and every sample row in the popup is
        // hidden.
        var nCount = m_nArrSampleRewardNum.Length;
        for (var i = 0; i < nCount; i++)
        {
            m_nArrSampleRewardNum[i] = 0;
        }
        nCount = m_arrDOWDungeonRewardSampleContent.Length;
        for (var i = 0; i < nCount; i++)
        {
            m_arrDOWDungeonRewardSampleContent[i].SetActive(false);
        }
        nMinResult = int.Parse(m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Min_Sample"]["S"].ToString());
        nMaxResult = int.Parse(m_jd_DOWDungeon["rows"][m_nDOWCurrLevel - 1]["Max_Sample"]["S"].ToString());
        // The total sample count is rolled first, and then each sample is dropped into a random
        // slot of the weekday's group. For example, 3 samples on a Monday landing in slots 2, 2
        // and 4 show "+ 2" and "+ 1".
        nResult = UnityEngine.Random.Range(nMinResult, nMaxResult + 1);
        int nRandNum = 0;

        switch (m_eDayOfWeek)
        {
            case DayOfWeek.Monday: // 월요일
            case DayOfWeek.Thursday: // 목요일
                for (var i = 0; i < nResult; i++)
                {
                    nRandNum = UnityEngine.Random.Range(0, 5);
                    m_nArrSampleRewardNum[nRandNum] += 1;
                }
                for (var i = 0; i < 5; i++)
                {
                    if (m_nArrSampleRewardNum[i] > 0)
                    {
                        m_arrDOWDungeonRewardSampleNumText[i].text = string.Format("+ {0}", m_nArrSampleRewardNum[i]);
                        m_arrDOWDungeonRewardSampleContent[i].SetActive(true);
                        Trainer.Instance.AddSample(i, m_nArrSampleRewardNum[i]);
                    }
                }
                break;
            case DayOfWeek.Tuesday: // 화요일
            case DayOfWeek.Friday: // 금요일
                for (var i = 0; i < nResult; i++)
                {
                    nRandNum = UnityEngine.Random.Range(5, 10);
                    m_nArrSampleRewardNum[nRandNum] += 1;
                }
                for (var i = 5; i < 10; i++)
                {
                    if (m_nArrSampleRewardNum[i] > 0)
                    {
                        m_arrDOWDungeonRewardSampleNumText[i].text = string.Format("+ {0}", m_nArrSampleRewardNum[i]);
                        m_arrDOWDungeonRewardSampleContent[i].SetActive(true);
                        Trainer.Instance.AddSample(i, m_nArrSampleRewardNum[i]);
                    }
                }
                break;
            case DayOfWeek.Wednesday: // 수요일
            case DayOfWeek.Saturday: // 토요일
                for (var i = 0; i < nResult; i++)
                {
                    nRandNum = UnityEngine.Random.Range(10, 15);
                    m_nArrSampleRewardNum[nRandNum] += 1;
                }
                for (var i = 10; i < 15; i++)
                {
                    if (m_nArrSampleRewardNum[i] > 0)
                    {
                        m_arrDOWDungeonRewardSampleNumText[i].text = string.Format("+ {0}", m_nArrSampleRewardNum[i]);
                        m_arrDOWDungeonRewardSampleContent[i].SetActive(true);
                        Trainer.Instance.AddSample(i, m_nArrSampleRewardNum[i]);
                    }
                }
                break;
            case DayOfWeek.Sunday: // 일요일
                for (var i = 0; i < nResult; i++)
                {
                    // On Sunday each sample can land in any of the 15 slots.
                    nRandNum = UnityEngine.Random.Range(0, 15);
                    m_nArrSampleRewardNum[nRandNum] += 1;
                }
                for (var i = 0; i < 15; i++)
                {
                    if (m_nArrSampleRewardNum[i] > 0)
                    {
                        m_arrDOWDungeonRewardSampleNumText[i].text = string.Format("+ {0}", m_nArrSampleRewardNum[i]);
                        m_arrDOWDungeonRewardSampleContent[i].SetActive(true);
                        Trainer.Instance.AddSample(i, m_nArrSampleRewardNum[i]);
                    }
                }
                break;
        }

        // Plays the reward sound and opens the dungeon reward popup with the rows that got
        // samples.
        GameManager.Instance.PlaySoundNewAnt();
        m_DOWDungeonRewardPanel.SetActive(true);
    }

    /// <summary>
    /// Called with the previous and current day of month. When they differ, it refills the attempts
    /// and paid refills, takes the given weekday and redraws the weekday label and rewards.
    /// </summary>
    public void CheckPrevDayToNowDay_DOWDungeon(int PrevDay, int NowDay, DayOfWeek _eDayOfWeek)
    {
        if (NowDay != PrevDay)
        {
            m_nDOWDungeonCurrTicketNum = m_nDOWDungeonMaxTicketNum;
            m_DOWTicketAllFillButtonObj.SetActive(false);
            m_nDOWDungeonTicketFillCount = m_nDOWDungeonTicketFillMaxCount;
            m_DOWTicketNumText.text = string.Format("{0} / {1}", m_nDOWDungeonCurrTicketNum, m_nDOWDungeonMaxTicketNum);
            m_eDayOfWeek = _eDayOfWeek;
            SetDOWText();
            SetDOWReward();
        }
    }

    #endregion

    public void Save()
    {
        // Loops over the flag arrays, which have the same length as the remaining-time arrays.
        // Keys match the ones Check_RemainTime_Boss and Check_RemainTime_ManyAmount read.
        for (var i = 0; i < m_isArrSuccessBossTime.Length; i++)
        {
            ES2.Save<int>(m_nArr_Boss_RemainTime[i], string.Format("Boss_{0}_RemainTime", i.ToString("00"))); // 보스 남은 시간 저장
        }

        for (var i = 0; i < m_isArrSuccessManyAmountTime.Length; i++)
        {
            ES2.Save<int>(m_nArr_ManyAmount_RemainTime[i], string.Format("ManyAmount_{0}_RemainTime", i.ToString("00"))); // 물량전 남은 시간 저장
        }
        ES2.Save<int>(m_nAntTunnelBestFloor, "AntTunnelBestFloor");
        ES2.Save<int>(m_nAntTunnelCurrFloor, "AntTunnelCurrFloor");
        ES2.Save<int>(m_nAntTunnelCheckPointFloor, "AntTunnelCheckPointFloor");
        ES2.Save<int>(m_nAntTunnelCurrTicketNum, "AntTunnelTicket");
        // Seconds left on the ticket timer. Init_AntTunnelTicketRemainTime subtracts offline time
        // from this value.
        ES2.Save<float>(m_fAntTunnelTicketRemainTime, "TicketRemainTime");
        ES2.Save<int>(m_nAccumulateKillEnemyAnt, "AccumulateKillEnemyAnt"); // 개미굴에서 처치한 적 개미 숫자

        // Day-of-week dungeon progress under the keys Init_DayOfWeekDungeon reads.
        ES2.Save<int>(m_nDOWDungeonCurrTicketNum, "DOWCurrTicketNum");
        ES2.Save<int>(m_nDOWCurrLevel, "DOWCurrLevel");
        ES2.Save<int>(m_nDOWArrivalLevel, "DOWArrivalLevel");
        ES2.Save<int>(m_nDOWDungeonTicketFillCount, "DOWTicketFillCount");
    }

    /// <summary>
    /// _nIndex : Boss 0, ManyAmount 1
    /// </summary>
    public void SetAlarm(int _nIndex, int _nNum)
    {
        // Adds _nNum to one mode's badge and clamps at 0. Passing 0 only redraws the badge. The
        // outer battle badge shows the sum of both modes and hides at 0.
        m_nArr_AlarmCount[_nIndex] += _nNum;
        if (m_nArr_AlarmCount[_nIndex] <= 0)
        {
            m_nArr_AlarmCount[_nIndex] = 0;
            m_arrInsideAlarmObj[_nIndex].SetActive(false);
        }
        else
        {
            m_arrInsideAlarmObj[_nIndex].SetActive(true);
            m_arrInsideAlarmText[_nIndex].text = m_nArr_AlarmCount[_nIndex].ToString();
        }

        var nNum = 0;
        for (var i = 0; i < m_nArr_AlarmCount.Length; ++i)
        {
            nNum += m_nArr_AlarmCount[i];
        }

        if (nNum <= 0)
        {
            m_battleAlarmObj.SetActive(false);
        }
        else
        {
            m_battleArarmText.text = nNum.ToString();
            m_battleAlarmObj.SetActive(true);
        }
    }

    public void OnClicOpenBattle()
    {
        // The battle menu cannot open during the tutorial or while any mode's fight is running.
        if (TutorialManager.Instance.m_isTutorial)
        {
            return;
        }

        if (m_isBoss || m_isManyAmount || m_isAntTunnel || m_isDOWDungeon)
        {
            return;
        }

        // Closes every open panel by calling the current escape handler until it reaches the final
        // one. Each handler must replace OnCurrEscape, or this loop never ends.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }
        // Escape now closes the battle menu, and swiping stays off while it is open.
        GameManager.Instance.OnCurrEscape = OnClickCloseBattle;
        SwipeManager.Instance.m_isSwipe = false;
        m_battlePanel.SetActive(true);
    }

    public void OnClickCloseBattle()
    {
        // Hands escape back to the final handler and turns swiping back on.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        SwipeManager.Instance.m_isSwipe = true;
        m_battlePanel.SetActive(false);
    }

    public void OnClick_ChangeBatte(int _nIndex)
    {
        // Restores the old tab button's colour and hides its view, then greys the chosen button
        // and shows its view.
        if (m_prevButtonImage != null)
        {
            m_prevButtonImage.color = Color.white;
        }

        m_prevButtonImage = m_arrButtonImage[_nIndex];
        m_prevButtonImage.color = Color.gray;

        if (m_prevScrollView != null)
        {
            m_prevScrollView.SetActive(false);
        }

        m_prevScrollView = m_arrScrollView[_nIndex];
        m_prevScrollView.SetActive(true);
    }

    /// <summary>
    /// Closes the tunnel reward popup that GetAntTunnelReward opened.
    /// </summary>
    public void OnClick_RewardOk()
    {
        m_rewardPanel.SetActive(false);
    }

    #region Boss
    public void OnClick_Start_Boss(int _nBossCodeNum)
    {
        // Starts the boss straight away, without the confirmation panel.
        m_nCurrBossCodeNum = _nBossCodeNum;
        OnClick_Start_Boss_Yes();
    }

    public void OpenCheckBossPanel(int _nBossCodeNum)
    {
        // Fills the confirmation panel with the boss's name and rewards, and points escape at the
        // No handler.
        m_nCurrBossCodeNum = _nBossCodeNum;
        m_blackAlphaPanel.SetActive(true);
        m_bossNameText.text = m_jd_Boss["rows"][_nBossCodeNum]["Kor_Name"]["S"].ToString();
        m_boss_GoldText.text = "+ " + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_Boss["rows"][_nBossCodeNum]["Gold"]["S"].ToString()));
        m_boss_RJText.text = "+ " + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_Boss["rows"][_nBossCodeNum]["RedJelly"]["S"].ToString()));
        m_boss_RBJText.text = "+ " + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_Boss["rows"][_nBossCodeNum]["RainbowJelly"]["S"].ToString()));

        GameManager.Instance.OnCurrEscape = OnClick_Start_Boss_No;
        m_checkBossPanel.GetComponent<ScaleLerpUI>().Open();
    }

    public void OnClick_Start_Boss_Yes()
    {
        // Closes every open panel, the confirmation panel included, before the fight begins.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }

        // The background index comes from the boss row and goes to GameManager.SetBoss with the
        // boss row index.
        var nBackgroundNum = int.Parse(m_jd_Boss["rows"][m_nCurrBossCodeNum]["BackgroundNum"]["S"].ToString());
        GameManager.Instance.SetBoss(m_nCurrBossCodeNum, nBackgroundNum);
        m_battleBtnText.text = "포기";
        // Setting m_isBoss makes FixedUpdate draw boss HP. It also ends the next-boss auto-start
        // coroutine.
        m_isBoss = true;

        // Portrait asset names follow the row index, for example "Boss_03_Portrait".
        m_bossPortraitImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Boss_{0}_Portrait", m_nCurrBossCodeNum.ToString("00")));
        m_fBossAtkText.text = OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_Boss["rows"][m_nCurrBossCodeNum]["Atk"]["S"].ToString()));


        m_stageTextObj.SetActive(false);
        m_bossNameTextForStage.text = m_jd_Boss["rows"][m_nCurrBossCodeNum]["Kor_Name"]["S"].ToString();
        m_bossNameTextObj.SetActive(true);
    }

    public void OnClick_Continue_Boss()
    {
        // Starts the boss without closing any panels. The m_isBoss guard stops a second start
        // while a boss fight is running.
        if (m_isBoss)
        {
            return;
        }

        var nBackgroundNum = int.Parse(m_jd_Boss["rows"][m_nCurrBossCodeNum]["BackgroundNum"]["S"].ToString());
        GameManager.Instance.SetBoss(m_nCurrBossCodeNum, nBackgroundNum);
        m_battleBtnText.text = "포기";
        m_isBoss = true;

        m_bossPortraitImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Boss_{0}_Portrait", m_nCurrBossCodeNum.ToString("00")));
        m_fBossAtkText.text = OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_Boss["rows"][m_nCurrBossCodeNum]["Atk"]["S"].ToString()));


        m_stageTextObj.SetActive(false);
        m_bossNameTextForStage.text = m_jd_Boss["rows"][m_nCurrBossCodeNum]["Kor_Name"]["S"].ToString();
        m_bossNameTextObj.SetActive(true);
    }

    public void OnClick_Start_Boss_No()
    {
        // Closes the confirmation panel and hands escape back to closing the battle menu.
        m_blackAlphaPanel.SetActive(false);
        m_checkBossPanel.GetComponent<ScaleLerpUI>().Close();
        GameManager.Instance.OnCurrEscape = OnClickCloseBattle;
    }

    public void OnClick_Stop_Boss()
    {
        // Does nothing unless a boss fight is running. SetAlarm(0, 0) only redraws the badges.
        if (!m_isBoss)
        {
            return;
        }
        m_battleBtnText.text = "전투";
        GameManager.Instance.EscapeBoss();
        SetAlarm(0, 0);
    }

    public void OnClick_NextBossChallenge_Yes()
    {
        // Order matters here. The chosen row is set first. The No handler then restores escape and
        // sets the cancel flag that stops the countdown, and the continue path starts the fight.
        m_nCurrBossCodeNum = m_nNextBossCodeNum;
        OnClick_NextBossChallenge_No();
        OnClick_Continue_Boss();
    }

    public void OnClick_NextBossChallenge_No()
    {
        // Puts back the escape handler saved when the offer opened, and tells the coroutine to
        // stop.
        GameManager.Instance.OnCurrEscape = m_onPrevEscape;
        m_isCancelContiueBoss = true;
        m_nextBossChallegePanel.SetActive(false);
    }

    public void OnClick_ViewBossSkill(int _nIndex)
    {
        // Shows the boss's skill text from the Kor_Skill_Info column as a notice.
        GameManager.Instance.SetNotice(m_jd_Boss["rows"][_nIndex]["Kor_Skill_Info"]["S"].ToString());
    }
    #endregion

    #region manyAmount
    public void OnClick_Start_ManyAmount(int _nManyAmountNum)
    {
        // Starts the wave stage straight away, without the confirmation panel.
        m_nCurrManyAmountNum = _nManyAmountNum;
        OnClick_Start_ManyAmount_Yes();
    }

    public void OpenCheckManyAmountPanel(int _nManyAmountNum)
    {
        // Fills the confirmation panel with the 1-based stage number and its rewards, and points
        // escape at the No handler.
        m_nCurrManyAmountNum = _nManyAmountNum;
        m_blackAlphaPanel.SetActive(true);
        m_ManyAmountNameText.text = (_nManyAmountNum + 1) + "단계";
        m_ManyAmount_GoldText.text = "+ " + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_ManyAmount["rows"][_nManyAmountNum]["Gold"]["S"].ToString()));
        m_ManyAmount_RJText.text = "+ " + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_ManyAmount["rows"][_nManyAmountNum]["RedJelly"]["S"].ToString()));
        m_ManyAmount_RBJText.text = "+ " + OptionManager.Instance.CalcMoneyToString(int.Parse(m_jd_ManyAmount["rows"][_nManyAmountNum]["RainbowJelly"]["S"].ToString()));

        GameManager.Instance.OnCurrEscape = OnClick_Start_ManyAmount_No;
        m_checkManyAmountPanel.GetComponent<ScaleLerpUI>().Open();
    }

    public void OnClick_Start_ManyAmount_Yes()
    {
        // Closes every open panel, then starts the stage through GameManager.SetManyAmount and
        // sets m_isManyAmount so FixedUpdate shows the enemy count.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }

        var nBackgroundNum = int.Parse(m_jd_ManyAmount["rows"][m_nCurrManyAmountNum]["BackgroundNum"]["S"].ToString());
        GameManager.Instance.SetManyAmount(m_nCurrManyAmountNum, nBackgroundNum);
        m_battleBtnText.text = "포기";
        m_isManyAmount = true;
        m_stageTextObj.SetActive(false);
        m_bossNameTextForStage.text = ("물량전 " + (m_nCurrManyAmountNum + 1))+ "단계";
        m_bossNameTextObj.SetActive(true);
    }

    public void OnClick_Continue_ManyAmount()
    {
        // Starts without closing panels. The guard stops a second start while a wave fight is
        // running.
        if (m_isManyAmount)
        {
            return;
        }

        var nBackgroundNum = int.Parse(m_jd_ManyAmount["rows"][m_nCurrManyAmountNum]["BackgroundNum"]["S"].ToString());
        GameManager.Instance.SetManyAmount(m_nCurrManyAmountNum, nBackgroundNum);
        m_battleBtnText.text = "포기";
        m_isManyAmount = true;
        m_stageTextObj.SetActive(false);
        m_bossNameTextForStage.text = ("물량전 " + (m_nCurrManyAmountNum + 1))+ "단계";
        m_bossNameTextObj.SetActive(true);
    }

    public void OnClick_Start_ManyAmount_No()
    {
        // Closes the wave confirmation panel and hands escape back to closing the battle menu.
        m_blackAlphaPanel.SetActive(false);
        m_checkManyAmountPanel.GetComponent<ScaleLerpUI>().Close();
        GameManager.Instance.OnCurrEscape = OnClickCloseBattle;
    }

    public void OnClick_Stop_ManyAmount()
    {
        // Does nothing unless a wave fight is running. SetAlarm(1, 0) only redraws the badges.
        if (!m_isManyAmount)
        {
            return;
        }
        m_battleBtnText.text = "전투";
        GameManager.Instance.EscapeManyAmount();
        SetAlarm(1, 0);
    }

    public void OnClick_NexManyAmountChallenge_Yes()
    {
        // Same order as the boss version: choose the stage, close the offer and stop the
        // countdown, then start.
        m_nCurrManyAmountNum = m_nNextManyAmountCodeNum;
        OnClick_NextManyAmountChallenge_No();
        OnClick_Continue_ManyAmount();
    }

    public void OnClick_NextManyAmountChallenge_No()
    {
        // Restores the saved escape handler and stops the wave auto-start countdown.
        GameManager.Instance.OnCurrEscape = m_onPrevEscape;
        m_isCancelContinueManyAmount = true;
        m_nextManyAmountChallengePanel.SetActive(false);
    }
    #endregion

    #region 개미굴
    public void OnClick_Start_AntTunnel()
    {
        // Each tunnel run costs one ticket, and with none left the run is refused with a notice.
        if (m_nAntTunnelCurrTicketNum <= 0)
        {
            GameManager.Instance.SetNotice("개미굴 티켓이 부족합니다.");
            return;
        }
        // Spending a ticket from full restarts the refill timer at a full 1800 s, shown as "30 :
        // 00", and makes it visible.
        if (m_isAntTunnelTime)
        {
            m_fAntTunnelTicketRemainTime = m_fAntTunnelTicketCoolTime;
            m_antTunnelticketRemainTimeText.text = string.Format("{0} : {1}", ((float)m_fAntTunnelTicketRemainTime / 60).ToString("00"), ((float)m_fAntTunnelTicketRemainTime % 60).ToString("00"));
            m_antTunnelTicketRemainTimeObj.SetActive(true);
            m_isAntTunnelTime = false;
        }

        m_nAntTunnelCurrTicketNum -= 1;
        m_antTunnelTicketProssText.text = string.Format("{0} / {1}", m_nAntTunnelCurrTicketNum, m_nAntTunnelMaxTicketNum);

        // Saves the game right after the ticket is spent, before the fight starts.
        GameManager.Instance.Save();

        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }

        // 스테이지에 대한 정보 보내기
        m_listAntTunnelMobCode.Clear();
        m_listAntTunnelMobCount.Clear();

        var nRealStageFloor = ((int)m_nAntTunnelCurrFloor - 1) / 50;
        var nRealStageImageFloor = ((int)m_nAntTunnelCurrFloor - 1) % 50;
        for (var i = 0; i < 3; i++)
        {
            // Each floor row has up to three mob slots. A slot whose code is the string "null" is
            // skipped, so the lists can hold fewer than three entries.
            if (string.Equals(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor][string.Format("Mob_{0}_Code", (i + 1).ToString("00"))]["S"].ToString(), "null"))
            {
                continue;
            }
            var nMobCode = int.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor][string.Format("Mob_{0}_Code", (i + 1).ToString("00"))]["S"].ToString());
            var nMobCount = int.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor][string.Format("Mob_{0}_Count", (i + 1).ToString("00"))]["S"].ToString());
            m_listAntTunnelMobCode.Add(nMobCode);
            m_listAntTunnelMobCount.Add(nMobCount);
        }

        // StatusNum and StatusStage from the floor row go to GameManager.SetAntTunnel along with
        // the floor's whole table and the mob lists.
        var nStatusNum = int.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["StatusNum"]["S"].ToString());
        var nStatusStage = int.Parse(m_arr_jd_AntTunnel[nRealStageFloor]["rows"][nRealStageImageFloor]["StatusStage"]["S"].ToString());
        GameManager.Instance.SetAntTunnel(m_nAntTunnelCurrFloor, m_arr_jd_AntTunnel[(m_nAntTunnelCurrFloor - 1) / 50], m_listAntTunnelMobCode, m_listAntTunnelMobCount, nStatusNum, nStatusStage);
        m_battleBtnText.text = "포기";
        m_isAntTunnel = true;

        m_stageTextObj.SetActive(false);
        // Shows the floor number in the stage header while the tunnel fight runs.
        m_bossNameTextForStage.text = string.Format("개미굴 {0}층", m_nAntTunnelCurrFloor);
        m_bossNameTextObj.SetActive(true);
    }

    public void OnClick_Stop_AntTunnel()
    {
        // Does nothing unless a tunnel fight is running, and otherwise asks GameManager to leave
        // it.
        if (!m_isAntTunnel)
        {
            return;
        }
        m_battleBtnText.text = "전투";
        GameManager.Instance.EscapeAntTunnel();
    }

    public void OnClick_OpenPrevCheckPointPanel()
    {
        // At checkpoint 1 there is nothing lower to return to, so the panel stays closed.
        if (m_nAntTunnelCheckPointFloor <= 1)
        {
            GameManager.Instance.SetNotice("제일 낮은 체크 포인트입니다.");
            return;
        }

        GameManager.Instance.OnCurrEscape = OnClick_PrevCheckPoint_No;
        m_antTunnelPrevCheckPointPanel.SetActive(true);
    }

    public void OnClick_PrevCheckPoint_Yes()
    {
        // Moving back a checkpoint also costs a ticket.
        if (m_nAntTunnelCurrTicketNum <= 0)
        {
            GameManager.Instance.SetNotice("개미굴 티켓이 부족합니다.");
            OnClick_PrevCheckPoint_No();
            return;
        }
        // Moves the checkpoint down five floors and puts the current floor on it. For example,
        // checkpoint 11 becomes 6.
        m_nAntTunnelCheckPointFloor -= 5;
        m_nAntTunnelCurrFloor = m_nAntTunnelCheckPointFloor;
        m_antTunnelcurrFloorText.text = string.Format("{0}층", m_nAntTunnelCurrFloor);
        m_antTunnelcheckPointFloorText.text = string.Format("{0}층", m_nAntTunnelCheckPointFloor);
        // As in a tunnel start, spending a ticket from full restarts the refill timer at its full
        // length.
        if (m_isAntTunnelTime)
        {
            m_fAntTunnelTicketRemainTime = m_fAntTunnelTicketCoolTime;
            m_antTunnelticketRemainTimeText.text = string.Format("{0} : {1}", (Mathf.FloorToInt((float)m_fAntTunnelTicketRemainTime) / 60).ToString("00"), (Mathf.FloorToInt((float)m_fAntTunnelTicketRemainTime) % 60).ToString("00"));
            m_antTunnelTicketRemainTimeObj.SetActive(true);
            m_isAntTunnelTime = false;
        }
        m_nAntTunnelCurrTicketNum -= 1;
        m_antTunnelTicketProssText.text = string.Format("{0} / {1}", m_nAntTunnelCurrTicketNum, m_nAntTunnelMaxTicketNum);
        // Redraws the floor rewards and warnings, then closes the panel through the No handler.
        RefreshReward();
        OnClick_PrevCheckPoint_No();
    }

    public void OnClick_PrevCheckPoint_No()
    {
        // Closes the checkpoint panel and hands escape back to closing the battle menu.
        GameManager.Instance.OnCurrEscape = OnClickCloseBattle;
        m_antTunnelPrevCheckPointPanel.SetActive(false);
    }

    public void OnClick_AntInfoPanel_Open()
    {
        // The info panel takes over escape while it is open. Closing it hands escape back to
        // closing the battle menu.
        GameManager.Instance.OnCurrEscape = OnClick_AntInfoPanel_Close;
        m_antTunnelInfoPanel.SetActive(true);
    }

    public void OnClick_AntInfoPanel_Close()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseBattle;
        m_antTunnelInfoPanel.SetActive(false);
    }
    #endregion

    #region 요일 던전
    public void OnClick_StartDOWDungeon()
    {
        // Both checks run before any panel closes or any attempt is spent.
        if (m_nDOWDungeonCurrTicketNum <= 0)
        {
            GameManager.Instance.SetNotice("사냥횟수를 모두 사용하셨습니다.");
            return;
        }
        // Refuses the start when the requirement stage is at or above the player's arrival stage.
        // For example, requirement 30 with arrival 31 passes, and arrival 30 is refused.
        if (m_nDOWConditionStage >= StageManager.Instance.m_nArrivalStage)
        {
            GameManager.Instance.SetNotice(string.Format("도전 조건 : {0}스테이지 이상 클리어", m_nDOWConditionStage));
            return;
        }
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }

        // Spends one attempt. At 0 the paid refill button appears.
        m_nDOWDungeonCurrTicketNum -= 1;
        if (m_nDOWDungeonCurrTicketNum <= 0)
        {
            m_nDOWDungeonCurrTicketNum = 0;
            m_DOWTicketAllFillButtonObj.SetActive(true);
        }
        m_DOWTicketNumText.text = string.Format("{0} / {1}", m_nDOWDungeonCurrTicketNum, m_nDOWDungeonMaxTicketNum);
        // GameManager gets the selected level and the whole dungeon table.
        GameManager.Instance.SetDOWDungeon(m_nDOWCurrLevel, m_jd_DOWDungeon);
        m_battleBtnText.text = "포기";
        m_isDOWDungeon = true;
        m_stageTextObj.SetActive(false);
        // Round 0 is shown as round 1.
        SetDOWStageNameText(0);
        m_bossNameTextObj.SetActive(true);
    }

    /// <summary>
    /// Header text shows the level and the 1-based round. GameManager can call this as rounds
    /// advance.
    /// </summary>
    public void SetDOWStageNameText(int nRound)
    {
        m_bossNameTextForStage.text = string.Format("요일 사냥 {0} - {1}", m_nDOWCurrLevel, nRound + 1);
    }

    public void OnClick_Stop_DOWDungeon()
    {
        // Does nothing unless a dungeon fight is running, and otherwise asks GameManager to leave
        // it.
        if (!m_isDOWDungeon)
        {
            return;
        }
        m_battleBtnText.text = "전투";
        GameManager.Instance.EscapeDOWDungeon();
    }

    public void OnClick_Open_DOWTicketAllFillAPenel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_DOWTicketAllFill_No;
        // Shows how many paid refills remain today before the player confirms.
        m_DOWFillCountRemainText.text = string.Format("남은 사냥횟수 초기화 : {0}", m_nDOWDungeonTicketFillCount);
        m_DOWTicketAllFillPanel.SetActive(true);
    }

    public void OnClick_DOWTicketAllFill_Ok()
    {
        // The checks run in this order so that 200 rainbow jelly is only taken after the refill
        // count and the full-attempts check have passed.
        if (m_nDOWDungeonTicketFillCount <= 0)
        {
            GameManager.Instance.SetNotice("사냥횟수 초기화를 모두 사용하셨습니다.");
            return;
        }
        if (m_nDOWDungeonCurrTicketNum >= m_nDOWDungeonMaxTicketNum)
        {
            GameManager.Instance.SetNotice("더 이상 초기화를 할 수 없습니다.");
            return;
        }
        if (!Trainer.Instance.MinusRainbowJelly(200))
        {
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
            return;
        }

        m_nDOWDungeonTicketFillCount -= 1;
        // The lowered refill count is saved at once, and the attempts go back to the maximum.
        ES2.Save<int>(m_nDOWDungeonTicketFillCount, "DOWTicketFillCount");
        m_nDOWDungeonCurrTicketNum = m_nDOWDungeonMaxTicketNum;
        m_DOWTicketNumText.text = string.Format("{0} / {1}", m_nDOWDungeonCurrTicketNum, m_nDOWDungeonMaxTicketNum);
        m_DOWTicketAllFillButtonObj.SetActive(false);
        GameManager.Instance.PlaySoundNewAnt();
        OnClick_DOWTicketAllFill_No();
    }

    public void OnClick_DOWTicketAllFill_No()
    {
        // Closes the refill panel and hands escape back to closing the battle menu.
        GameManager.Instance.OnCurrEscape = OnClickCloseBattle;
        m_DOWTicketAllFillPanel.SetActive(false);
    }

    public void OnClick_DOWPrevLevel()
    {
        // Browses one level down and redraws. The browse buttons are disabled at level 1 and at
        // the arrival level, which keeps the level in that range.
        m_nDOWCurrLevel -= 1;
        SetDOWReward();
        SetDOWPrevAndNext();
        SetDOWCondition();
        m_DOWCurrLevelText.text = string.Format("{0}단계", m_nDOWCurrLevel);
    }

    public void OnClick_DOWNextLevel()
    {
        // Browses one level up and redraws, stopping at the arrival level through
        // SetDOWPrevAndNext.
        m_nDOWCurrLevel += 1;
        SetDOWReward();
        SetDOWPrevAndNext();
        SetDOWCondition();
        m_DOWCurrLevelText.text = string.Format("{0}단계", m_nDOWCurrLevel);
    }

    public void OnClick_Close_DOWDungeonRewardPanel()
    {
        // Closes the dungeon reward popup that GetDOWDungeonReward opened.
        m_DOWDungeonRewardPanel.SetActive(false);
    }

    public void OnClick_DOWDungeonInfoPanel_Open()
    {
        // The dungeon info panel takes over escape while open. Closing it hands escape back to
        // closing the battle menu.
        GameManager.Instance.OnCurrEscape = OnClick_DOWDungeonInfoPanel_Close;
        m_DOWDungeonInfoPanel.SetActive(true);
    }

    public void OnClick_DOWDungeonInfoPanel_Close()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseBattle;
        m_DOWDungeonInfoPanel.SetActive(false);
    }
    #endregion
    IEnumerator Co_StartContinueBossRemainTime()
    {
        // Counts 10 seconds and then starts the next boss on its own. It ends early once a boss
        // fight starts or the offer is declined, and it checks both before and after each
        // one-second wait.
        var nTime = 10;
        m_boss_ChallengeRemainTimeText.text = string.Format("{0}초 후 자동 시작됩니다.", nTime);
        m_isCancelContiueBoss = false;
        while (true)
        {
            if (m_isBoss || m_isCancelContiueBoss)
            {
                break;
            }
            yield return YieldInstructionCache.WaitForSeconds(1f);

            if (m_isBoss || m_isCancelContiueBoss)
            {
                break;
            }
            nTime--;
            m_boss_ChallengeRemainTimeText.text = string.Format("{0}초 후 자동 시작됩니다.", nTime);
            if (nTime <= 0)
            {
                // At 0 it takes the Yes path, which sets the cancel flag and starts the boss
                // through the continue path.
                OnClick_NextBossChallenge_Yes();
                break;
            }
        }
    }

    IEnumerator Co_StartContinueManyAmountRemainTime()
    {
        // Same 10-second countdown for the next wave stage. It ends when a wave fight starts or
        // the offer is declined.
        var nTime = 10;
        m_ManyAmount_ChallengeRemainTimeText.text = string.Format("{0}초 후 자동 시작됩니다.", nTime);
        m_isCancelContinueManyAmount = false;
        while (true)
        {
            if (m_isManyAmount || m_isCancelContinueManyAmount)
            {
                break;
            }
            yield return YieldInstructionCache.WaitForSeconds(1f);

            if (m_isManyAmount || m_isCancelContinueManyAmount)
            {
                break;
            }
            nTime--;
            m_ManyAmount_ChallengeRemainTimeText.text = string.Format("{0}초 후 자동 시작됩니다.", nTime);
            if (nTime <= 0)
            {
                // At 0 it takes the Yes path for the next wave stage, which closes the offer and
                // starts the fight.
                OnClick_NexManyAmountChallenge_Yes();
                break;
            }
        }
    }
}
