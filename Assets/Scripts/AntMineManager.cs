/*
 * Runs three idle mines, gold at index 0, red jelly at 1 and rainbow jelly at 2, that fill a stock
 * over time for the player to collect and upgrade. Awake loads each mine's upgrade table from
 * PlayerPrefs and allocates the shared per-mine arrays. Init then goes mine by mine: it rebuilds
 * every ability row through the Set*Mine methods, replays the time since the last save through the
 * Set*MineRemainTime methods, and starts a 0.1 second fill coroutine for each open mine. Cooldown,
 * stock, cap, output and full flag live in arrays indexed by mine, which the coroutines, the
 * collect buttons and the upgrade buttons all read and write. Open flags, levels, derived
 * abilities, stock counts and partial timers persist in ES2 keys, and SetAlarm keeps the per-mine
 * and total badges in step with fills and collects.
 */
using BackEnd;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class AntMineManager : MonoBehaviour
{
    /// <summary>
    /// Tab button currently tinted gray as selected. It is null until the first OnClick_Mine, which
    /// Awake makes, so the white reset is skipped that one time.
    /// </summary>
    private Image m_currBtnImage;
    /// <summary>
    /// Body of the selected tab. OnClick_Mine hides it before showing the next one, so switching
    /// tabs never leaves the previous body visible.
    /// </summary>
    private GameObject m_currMineObj;

    /// <summary>
    /// Set in Awake with no check for an existing instance, so a second AntMineManager in the scene
    /// would replace the first.
    /// </summary>
    public static AntMineManager Instance;

    /// <summary>
    /// Dust animations restarted with Init(0.05f) each time a mine is bought in OnClick_OpenMine.
    /// </summary>
    public SingleUIAnimation[] m_arrMineOpenDust;
    public AudioClip m_MineOpenSoundClip;
    /// <summary>
    /// Parsed upgrade table. Each entry of its "rows" array holds MaxLevel, BaseAbility,
    /// AbilityIncrease, BasePrice and PriceIncrease, and each of these is an object whose "S"
    /// member is a string. The row index is the ability index used in the "_Lv" and "_Ability" save
    /// keys.
    /// </summary>
    public JsonData m_jd_Gold;
    public JsonData m_jd_RedJelly;
    public JsonData m_jd_RainbowJelly;


    public GameObject m_MinePanel;
    /// <summary>
    /// Tab bodies indexed by mine, 0 to 2, shown one at a time by OnClick_Mine.
    /// </summary>
    public GameObject[] m_mineObj;
    /// <summary>
    /// One animation object shared by all tabs. It reflects the open flag of whichever tab was last
    /// selected or bought.
    /// </summary>
    public GameObject m_mineAnimtionObj;

    /// <summary>
    /// Tab buttons indexed by mine. OnClick_Mine tints the selected one gray and the previous one
    /// white.
    /// </summary>
    public Image[] m_mineButtonImage;
    /// <summary>
    /// Gold cost to open each mine, indexed by mine and charged through Trainer.Instance.MinusGold
    /// in OnClick_OpenMine.
    /// </summary>
    public ObscuredInt[] m_nMineOpenPrice;

    /// <summary>
    /// Total badge, visible whenever the sum of all per-mine badge counts is above 0.
    /// </summary>
    public GameObject m_totalAntMineAlarmBG;
    /// <summary>
    /// Per-mine badges, indexed by mine. SetAlarm shows one while its count is above 0.
    /// </summary>
    public GameObject[] m_arrAntMineAlramBG;
    public Text m_totalAntMineAlarmText;
    public Text[] m_arrAntMineAlarmText;

    /// <summary>
    /// Per-mine badge counts, held in memory and never saved. After a restart they start at 0, and
    /// a mine that is still full raises its badge again when its coroutine first marks it full.
    /// </summary>
    private ObscuredInt[] m_nArrAntMineAlarmCount;

    [Header("Gold Mine")]
    public GameObject m_deadGoldMinePanel;
    /// <summary>
    /// Shown while the gold mine is open. Init_GoldMine shows m_deadGoldMinePanel in its place
    /// while the mine is closed.
    /// </summary>
    public GameObject m_GoldMinePanel;
    /// <summary>
    /// World position where OnClick_GetGold spawns collected gold.
    /// </summary>
    public Transform m_getGoldPos;
    /// <summary>
    /// This per-row UI array and the ones below it are indexed by table row. Each must have at
    /// least as many entries as the gold table has rows.
    /// </summary>
    public GameObject[] m_arrGoldMineLockPanel;
    public Button[] m_arrGoldMineUpgradeButton;
    public Text[] m_arrGoldMineAbilityText;
    public Text[] m_arrGoldMineLevelText;
    public Text[] m_arrGoldMinePriceText;
    /// <summary>
    /// Shows "stock / cap". It is refreshed on each drop, collect, fill and cap change.
    /// </summary>
    public Text m_goldBoxNumText;
    /// <summary>
    /// Fill bar. The coroutine sets its fillAmount to the progress toward the next drop and pins it
    /// at 1 while the mine is full.
    /// </summary>
    public Image m_goldMineProgressImage;

    /// <summary>
    /// Current upgrade price per row. SetGoldMine writes it only for rows below max level, and
    /// OnClick_GoldMine charges whatever value it holds.
    /// </summary>
    private ObscuredInt[] m_nArrGoldMinePrice;
    /// <summary>
    /// Seconds counted toward the next gold drop. The coroutine adds 0.1 per step and clears it on
    /// each drop or fill, and Save writes it for the next offline replay.
    /// </summary>
    public ObscuredFloat m_fGoldMiningTime;



    [Header("RedJelly Mine")]
    public GameObject m_deadRJMinePanel;
    /// <summary>
    /// The red jelly fields below have the same roles as the gold fields above, indexed by the red
    /// jelly table's rows.
    /// </summary>
    public GameObject m_RJMinePanel;
    public Transform m_getRJPos;
    public GameObject[] m_arrRJMineLockPanel;
    public Button[] m_arrRJMineUpgradeButton;
    public Text[] m_arrRJMineAbilityText;
    public Text[] m_arrRJMineLevelText;
    public Text[] m_arrRJMinePriceText;
    public Text m_redJellyBoxNumText;
    public Image m_redJellyMineProgressImage;

    /// <summary>
    /// Current upgrade price per red jelly row, charged by OnClick_RedJellyMine.
    /// </summary>
    private ObscuredInt[] m_nArrRJMinePrice;
    /// <summary>
    /// Seconds counted toward the next red jelly drop, advanced by its coroutine and saved by Save.
    /// </summary>
    public ObscuredFloat m_fRJMiningTime;

    [Header("Rainbow Jelly Mine")]
    public GameObject m_deadRBJMinePanel;
    /// <summary>
    /// The rainbow jelly fields below mirror the gold and red jelly fields, indexed by the rainbow
    /// jelly table's rows.
    /// </summary>
    public GameObject m_RBJMinePanel;
    public Transform m_getRBJPos;
    public GameObject[] m_arrRBJMineLockPanel;
    public Button[] m_arrRBJMineUpgradeButton;
    public Text[] m_arrRBJMineAbilityText;
    public Text[] m_arrRBJMineLevelText;
    public Text[] m_arrRBJMinePriceText;
    public Text m_rainbowJellyBoxNumText;
    public Image m_rainbowJellyMineProgressImage;

    /// <summary>
    /// Current upgrade price per rainbow jelly row, charged by OnClick_RainbowJellyMine.
    /// </summary>
    private ObscuredInt[] m_nArrRBJMinePrice;
    /// <summary>
    /// Seconds counted toward the next rainbow jelly drop, advanced by its coroutine and saved by
    /// Save.
    /// </summary>
    public ObscuredFloat m_fRBJMiningTime;

    #region 수치
    private ObscuredFloat[] m_fArrFillAmount;
    /// <summary>
    /// Cooldown in seconds per mine. Row 0 of each Set*Mine writes it, and so does each
    /// Set*MineRemainTime. The gold and rainbow coroutines divide by it to get progress.
    /// </summary>
    private ObscuredFloat[] m_fArrMiningCoolTime;
    /// <summary>
    /// Stock waiting to be collected, per mine. The offline replay can leave it above the cap until
    /// the coroutine clamps it on its first step.
    /// </summary>
    public ObscuredInt[] m_nArrCurrMiningNum;
    /// <summary>
    /// Stock cap per mine. Gold's cap comes from row 2 of SetGoldMine. A jelly mine's cap comes
    /// from its row 1, or from the stored ability during the replay.
    /// </summary>
    private ObscuredInt[] m_nArrMaxMningNum;
    /// <summary>
    /// Amount added per gold drop. Only index 0 is written or read in this class; the jelly mines
    /// add a fixed 1 or 2.
    /// </summary>
    private ObscuredInt[] m_nArrOutPut;
    /// <summary>
    /// Full flag per mine. The coroutine sets it when the stock reaches the cap, and collecting or
    /// a cap upgrade clears it so filling resumes.
    /// </summary>
    private ObscuredBool[] m_isMiningFull;

    #endregion

    private void Awake()
    {
        Instance = this;

        // Each mine's upgrade table is a JSON string stored in PlayerPrefs. Every row field is
        // read as ["S"] and parsed, so a missing key or a non-numeric string throws while the
        // panel is being set up.
        m_jd_Gold = JsonMapper.ToObject(PlayerPrefs.GetString("AntMine_Gold"));
        m_jd_RedJelly = JsonMapper.ToObject(PlayerPrefs.GetString("AntMine_RJ"));
        m_jd_RainbowJelly = JsonMapper.ToObject(PlayerPrefs.GetString("AntMine_RBJ"));

        // One badge slot per mine, all starting at 0, which matches the index range SetAlarm
        // accepts.
        m_nArrAntMineAlarmCount = new ObscuredInt[3];

        // Price arrays are sized to the table row counts. The UI arrays for buttons and texts need
        // at least that many entries.
        m_nArrGoldMinePrice = new ObscuredInt[m_jd_Gold["rows"].Count];
        m_nArrRJMinePrice = new ObscuredInt[m_jd_RedJelly["rows"].Count];
        m_nArrRBJMinePrice = new ObscuredInt[m_jd_RainbowJelly["rows"].Count];

        // These per-mine arrays are fixed at three entries. Every method indexes them directly
        // with 0, 1 or 2.
        m_nArrCurrMiningNum = new ObscuredInt[3];
        m_nArrOutPut = new ObscuredInt[3];
        m_nArrMaxMningNum = new ObscuredInt[3];
        m_fArrMiningCoolTime = new ObscuredFloat[3];
        m_isMiningFull = new ObscuredBool[3];

        // Selects the gold tab so one tab is highlighted before any click. It also reads the
        // "OpenMine_0" flag to decide whether the animation object is shown.
        OnClick_Mine(0);
    }

    #region 기본 세팅
    /// <summary>
    /// Must run after Awake, which allocates the arrays it fills. The server time string from
    /// BackEndManager ends the offline gap for all three mines, so each mine is caught up to the
    /// same moment.
    /// </summary>
    public void Init()
    {
        Init_GoldMine();
        // Each Init_* runs before its RemainTime call on purpose. The Set*Mine rows fill in the
        // cooldown, cap and output that the offline replay and the coroutine read.
        SetGoldMineRemainTime(BackEndManager.Instance.m_sServerTime);
        Init_RedJellyMine();
        SetRJMineRemainTime(BackEndManager.Instance.m_sServerTime);
        Init_RainbowJellyMine();
        SetRBJMineRemainTime(BackEndManager.Instance.m_sServerTime);
    }

    /// <summary>
    /// Writes the three partial timers as plain floats under the keys the Set*MineRemainTime
    /// methods read back on the next Init.
    /// </summary>
    public void Save()
    {
        // Saves only the partial cooldown progress. Stock counts are saved each time they change.
        ES2.Save((float)m_fGoldMiningTime, "GoldMineRemainTime");
        ES2.Save((float)m_fRJMiningTime, "RJMineRemainTime");
        ES2.Save((float)m_fRBJMiningTime, "RBJMineRemainTime");
    }

    /// <summary>
    /// Adds _nNum to one mine's badge count, clamps it at 0, then shows or hides that badge and the
    /// total badge. The coroutines add 1 when a mine fills; collecting subtracts 1.
    /// </summary>
    public void SetAlarm(int _nIndex, int _nNum)
    {
        // _nIndex must be 0 to 2, the size of the count array set in Awake.
        m_nArrAntMineAlarmCount[_nIndex] += _nNum;
        // A negative total is clamped to 0 rather than kept, so extra collects cannot bank
        // negative badges against future fills.
        if (m_nArrAntMineAlarmCount[_nIndex] <= 0)
        {
            m_nArrAntMineAlarmCount[_nIndex] = 0;
            m_arrAntMineAlramBG[_nIndex].SetActive(false);
        }
        else
        {
            m_arrAntMineAlramBG[_nIndex].SetActive(true);
            m_arrAntMineAlarmText[_nIndex].text = m_nArrAntMineAlarmCount[_nIndex].ToString();
        }


        // Rebuilds the total from all three counts on each call instead of keeping a running sum.
        // Example: counts 1, 0 and 1 give a total badge of 2, and collecting the first mine drops
        // it to 1.
        int nCount = 0;

        for (int i = 0; i < m_nArrAntMineAlarmCount.Length; ++i)
        {
            nCount += m_nArrAntMineAlarmCount[i];
        }

        if (nCount <= 0)
        {
            m_totalAntMineAlarmBG.SetActive(false);
        }
        else
        {
            m_totalAntMineAlarmText.text = nCount.ToString();
            m_totalAntMineAlarmBG.SetActive(true);
        }
    }
    #endregion


    #region 금광
    /// <summary>
    /// Shows the open or closed panel from the "OpenMine_0" flag, where 0 means closed. It then
    /// rebuilds every gold row in order, so the stock text refreshed at row 2 already sees the new
    /// cap.
    /// </summary>
    private void Init_GoldMine()
    {
        int nIndex = CustomUtile.ES2_Load("OpenMine_0", 0);

        if (nIndex == 0)
        {
            m_deadGoldMinePanel.SetActive(true);
            m_GoldMinePanel.SetActive(false);
        }
        else
        {
            m_deadGoldMinePanel.SetActive(false);
            m_GoldMinePanel.SetActive(true);
        }

        // The row count comes from the stored table, so every gold UI array needs an entry per
        // row. A row beyond index 3 gets empty ability text.
        for (int i = 0; i < m_jd_Gold["rows"].Count; ++i)
        {
            SetGoldMine(i);
        }
    }

    /// <summary>
    /// Catches the gold mine up for the time the game was closed, then starts its fill coroutine.
    /// It adds the seconds between "LastSaveTime" and the given server time to the saved partial
    /// timer, and turns each whole cooldown in that sum into a drop. The leftover stays in
    /// m_fGoldMiningTime for the coroutine.
    /// </summary>
    private void SetGoldMineRemainTime(string sServerTime)
    {
        // Loaded before the open check, so a closed mine still shows the stored remainder in
        // m_fGoldMiningTime even though no offline time is added.
        m_fGoldMiningTime = CustomUtile.ES2_Load("GoldMineRemainTime", 0.0f);

        //광산 채굴 쿨타임
        float fMiningCoolTime = CustomUtile.ES2_Load("AntGoldMine_00_Ability", 600.0f);

        //광산이 닫혀있으면 계산 안해줌.
        int nIsOpen = CustomUtile.ES2_Load("OpenMine_0", 0);

        if (nIsOpen == 0)
        {
            return;
        }

        // The end of the gap comes from the caller, while its start is read from storage. A server
        // time earlier than the saved time gives a negative span, which lowers the remainder and
        // yields no drops.
        string sLastLogoutTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);

        // When no save time has been recorded, the offline replay and the coroutine start are both
        // skipped. The coroutine then starts only through OnClick_OpenMine.
        if (sLastLogoutTime == string.Empty)
        {
            return;
        }

        // DateTime.Parse throws on a malformed string, which stops Init partway through. Both
        // strings must use a format that parses under the current culture.
        System.DateTime dTimeStart = System.DateTime.Parse(sLastLogoutTime);
        System.DateTime dTimeEnd = System.DateTime.Parse(sServerTime);
        System.TimeSpan tResultTime = dTimeEnd - dTimeStart;
        // The stored remainder plus the seconds between the last save and the server time.
        // Example: 120 stored plus 1000 elapsed gives 1120; with a 600 s cooldown that is one drop
        // with 520 left over.
        float fRemainTime = m_fGoldMiningTime + (float)tResultTime.TotalSeconds;

        // nIsDouble holds each roll. The double rate is the stored row 3 ability floored to a
        // whole percent, so 12.7 acts as 12.
        int nIsDouble = 0;
        int nDoubleRate = Mathf.FloorToInt(CustomUtile.ES2_Load("AntGoldMine_03_Ability", 0.0f));
        // Set before the loop so that, when the sum is already below one cooldown, the coroutine
        // continues from this total.
        m_fGoldMiningTime = fRemainTime;

        // Gold's cap is never loaded here, unlike the jelly mines. It comes from SetGoldMine row
        // 2, which Init runs first. If the cap is still 0, the first pass treats the mine as full.
        m_nArrCurrMiningNum[0] = CustomUtile.ES2_Load("CurrGoldMineNum", 0);




        // Replays the offline gap one cooldown at a time, so a long absence with a short cooldown
        // means many iterations, each doing a save. Stops as soon as the stock reaches the cap.
        while (fRemainTime >= fMiningCoolTime)
        {
            // The "< 0" test catches int overflow from adding a large output. A wrapped negative
            // count is treated as full and clamped to the cap.
            if (m_nArrCurrMiningNum[0] >= m_nArrMaxMningNum[0] || m_nArrCurrMiningNum[0] < 0)
            {
                ES2.Save((int)m_nArrMaxMningNum[0], "CurrGoldMineNum");
                // When full, the leftover time is set to one full cooldown rather than the real
                // remainder. The fill coroutine then sees a progress of 1 as soon as the stock is
                // collected.
                m_fGoldMiningTime = fMiningCoolTime;
                m_nArrCurrMiningNum[0] = m_nArrMaxMningNum[0];
                break;
            }

            // Trace with output 50 and cap 120: the drops take the stock from 0 to 50, 100 and
            // then 150. The next pass finds 150 above the cap and clamps it to 120. If time runs
            // out right after the 150 drop, 150 is saved, and the coroutine clamps it on its first
            // step.
            fRemainTime -= fMiningCoolTime;


            if (nDoubleRate > 0)
            {
                // Random.Range(0, 101) returns 0 to 100 inclusive, and 0 never counts as a hit. So
                // a rate of N doubles on N of 101 rolls, and a rate of 100 or more misses only on
                // 0.
                nIsDouble = Random.Range(0, 101);

                if (nIsDouble > 0 && nIsDouble <= nDoubleRate)
                {
                    // Gold adds m_nArrOutPut[0] per drop, not 1. That output is set by SetGoldMine
                    // row 1, so Init_GoldMine must run before this method or the output is still
                    // 0.
                    m_nArrCurrMiningNum[0] += m_nArrOutPut[0] * 2;
                    ES2.Save((int)m_nArrCurrMiningNum[0], "CurrGoldMineNum");

                }
                else
                {
                    m_nArrCurrMiningNum[0] += m_nArrOutPut[0];
                    ES2.Save((int)m_nArrCurrMiningNum[0], "CurrGoldMineNum");

                }
            }
            else
            {
                m_nArrCurrMiningNum[0] += m_nArrOutPut[0];
                ES2.Save((int)m_nArrCurrMiningNum[0], "CurrGoldMineNum");
            }



            // Records the leftover after each drop. When the loop ends because time ran short,
            // this partial cooldown is where the coroutine continues from.
            m_fGoldMiningTime = fRemainTime;
        }

        // Cached here as well as in SetGoldMine, so the coroutine's first progress, timer divided
        // by cooldown, uses the cooldown this replay used.
        m_fArrMiningCoolTime[0] = fMiningCoolTime;
        // Started once per Init. Calling Init again, or opening a mine that was already started,
        // runs a second coroutine on the same counters, and each one adds drops.
        StartCoroutine(Co_StartFillGoldMine());
    }

    /// <summary>
    /// Rebuilds one ability row from its stored level and the table rows. It saves the resulting
    /// value as "_Ability" and applies it: row 0 sets the cooldown, row 1 the output and row 2 the
    /// cap.
    /// </summary>
    public void SetGoldMine(int _nIndex)
    {
        // The level key formats the row with two digits, so row 3 reads "AntGoldMine_03_Lv". A
        // level that was never saved counts as 0.
        int nAbilityLevel = CustomUtile.ES2_Load("AntGoldMine_" + _nIndex.ToString("00") + "_Lv", 0);

        // A stored level at or above MaxLevel takes the maxed branch, which shows no next value
        // and sets no price.
        int nAbilityMaxLevel = int.Parse(m_jd_Gold["rows"][_nIndex]["MaxLevel"]["S"].ToString());

        // fNextAbility is assigned and used only in the branch below max level.
        float fCurrAbility;
        float fNextAbility;
        string sText = string.Empty;

        if (nAbilityLevel >= nAbilityMaxLevel)
        {
            // A maxed row never shows its lock panel, even while the mine is closed, because this
            // branch does not read the open flag.
            m_arrGoldMineUpgradeButton[_nIndex].enabled = false;
            m_arrGoldMineLockPanel[_nIndex].SetActive(false);

            // Row 0 is mining time, which goes down per level: base minus increase times level.
            // All other rows go up with level.
            if (_nIndex == 0)
            {
                // Ability values are parsed with CultureInfo.InvariantCulture, so the table must
                // use a dot as decimal separator whatever the device locale. Price and level
                // fields go through int.Parse and must be whole numbers.
                fCurrAbility = float.Parse(m_jd_Gold["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
                - float.Parse(m_jd_Gold["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
            }
            else
            {
                fCurrAbility = float.Parse(m_jd_Gold["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    + float.Parse(m_jd_Gold["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
            }

   

            // Row 0 shows seconds with one decimal, rows 1 and 2 show floored multipliers, and row
            // 3 shows a percent. Any other row leaves the text empty.
            switch (_nIndex)
            {
                case 0:
                    sText = fCurrAbility.ToString("0.0") + "초";
                    break;

                case 1:
                    sText = string.Format("사육사 공격력 x{0}", Mathf.FloorToInt(fCurrAbility));
                    break;

                case 2:
                    sText = string.Format("사육사 체력 x{0}", Mathf.FloorToInt(fCurrAbility));
                    break;

                case 3:
                    sText = fCurrAbility + "%";
                    break;
            }
           
            m_arrGoldMineAbilityText[_nIndex].text = sText;
            // Maxed rows show a fixed level label and a fixed text in place of the price.
            m_arrGoldMineLevelText[_nIndex].text = "[Lv.MAX]";
            m_arrGoldMinePriceText[_nIndex].text = "강화 불가능";
        }

        else
        {
            // Below max level, the lock panel covers the row and the button is disabled while the
            // mine is closed, so no row can be raised before the mine is bought.
            int nIsOpen = CustomUtile.ES2_Load("OpenMine_0", 0);

            if (nIsOpen == 0)
            {
                m_arrGoldMineUpgradeButton[_nIndex].enabled = false;
                m_arrGoldMineLockPanel[_nIndex].SetActive(true);
            }
            else
            {
                m_arrGoldMineUpgradeButton[_nIndex].enabled = true;
                m_arrGoldMineLockPanel[_nIndex].SetActive(false);
            }

            // Example for row 0 with base 600 and increase 2 at level 10: the current value is 600
            // − 20 = 580 seconds and the next is 578.
            if (_nIndex == 0)
            {
                fCurrAbility = float.Parse(m_jd_Gold["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    - float.Parse(m_jd_Gold["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
                fNextAbility = float.Parse(m_jd_Gold["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
         - float.Parse(m_jd_Gold["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * (nAbilityLevel + 1);

            }
            else
            {
                // Example for the other rows with base 1 and increase 0.5 at level 4: current 3,
                // next 3.5. Rows 1 and 2 display floored values, so this reads x3 -> x3.
                fCurrAbility = float.Parse(m_jd_Gold["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    + float.Parse(m_jd_Gold["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
                fNextAbility = float.Parse(m_jd_Gold["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
         + float.Parse(m_jd_Gold["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * (nAbilityLevel + 1);
            }



            switch (_nIndex)
            {
                case 0:
                    sText = fCurrAbility.ToString("0.0") + "초 -> <color=#ff1010>" + fNextAbility.ToString("0.0") + "초</color>";
                    break;

                case 1:
                    sText = string.Format("사육사 공격력 x{0} -> <color=#ff1010>x{1}</color>"
                        , Mathf.FloorToInt(fCurrAbility), Mathf.FloorToInt(fNextAbility));
                    break;

                case 2:
                    sText = string.Format("사육사 체력 x{0} -> <color=#ff1010>x{1}</color>"
                        , Mathf.FloorToInt(fCurrAbility), Mathf.FloorToInt(fNextAbility));
                    break;

                case 3:
                    sText = fCurrAbility + "% -> <color=#ff1010>" + fNextAbility + "%</color>";
                    break;
            }

            m_arrGoldMineAbilityText[_nIndex].text = sText;
            // The label shows the raw stored level, so a fresh row reads Lv.0.
            m_arrGoldMineLevelText[_nIndex].text = "[Lv." + nAbilityLevel + "]";
            // Linear price: base plus increase times level. Example: base 100, increase 10, level
            // 5 gives 150.
            m_nArrGoldMinePrice[_nIndex] = int.Parse(m_jd_Gold["rows"][_nIndex]["BasePrice"]["S"].ToString())
                + int.Parse(m_jd_Gold["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;

            //채광시간 강화시 가격변동.
            if (_nIndex == 0)
            {
                // Past level 99, row 0 adds a surcharge of increase times k times (level minus
                // 99), with k = 50 up to level 149, 75 up to 174 and 100 up to 200. Example:
                // increase 10 at level 120 adds 10 × 50 × 21 = 10500. Levels above 200 get no
                // surcharge.
                if (nAbilityLevel > 99 && nAbilityLevel <= 149)
                {
                      m_nArrGoldMinePrice[_nIndex] = int.Parse(m_jd_Gold["rows"][_nIndex]["BasePrice"]["S"].ToString())
                        + int.Parse(m_jd_Gold["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                      m_nArrGoldMinePrice[_nIndex] += int.Parse(m_jd_Gold["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 50 * (nAbilityLevel - 99);

                }
                else if (nAbilityLevel > 149 && nAbilityLevel <= 174)
                {
                      m_nArrGoldMinePrice[_nIndex] = int.Parse(m_jd_Gold["rows"][_nIndex]["BasePrice"]["S"].ToString())
                        + int.Parse(m_jd_Gold["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                      m_nArrGoldMinePrice[_nIndex] += int.Parse(m_jd_Gold["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 75 * (nAbilityLevel - 99);
                }
                else if (nAbilityLevel > 174 && nAbilityLevel <= 200)
                {
                    m_nArrGoldMinePrice[_nIndex] = int.Parse(m_jd_Gold["rows"][_nIndex]["BasePrice"]["S"].ToString())
                      + int.Parse(m_jd_Gold["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                    m_nArrGoldMinePrice[_nIndex] += int.Parse(m_jd_Gold["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 100 * (nAbilityLevel - 99);
                }

            }

            // CalcMoneyToString only formats the price for display; the amount charged is the int
            // stored in m_nArrGoldMinePrice.
            m_arrGoldMinePriceText[_nIndex].text = OptionManager.Instance.CalcMoneyToString(m_nArrGoldMinePrice[_nIndex]);
        }

        // Saved whether or not the row is maxed. The offline replay and the coroutines read this
        // stored value, not the table.
        ES2.Save(fCurrAbility, "AntGoldMine_" + _nIndex.ToString("00") + "_Ability");

        // Row 3, the double rate, has no case here. It is saved above and read back from storage
        // on each drop.
        switch (_nIndex)
        {
            case 0:
                m_fArrMiningCoolTime[0] = fCurrAbility;
                break;

            case 1:
                // Output is the trainer's base attack, floored, times the floored row 1 ability.
                // Example: attack 120.7 and ability 3.9 give 120 × 3 = 360 gold per drop. The
                // value changes only when this row is rebuilt.
                float fPower = AntSpriteManager.Instance.GetTrainerBaseAtk();
                // The product is computed in int, so it can wrap. A result above 2,000,000,000 or
                // a wrapped negative is capped at 2,000,000,000.
                if (Mathf.FloorToInt(fPower) * Mathf.FloorToInt(fCurrAbility) > 2000000000 || Mathf.FloorToInt(fPower) * Mathf.FloorToInt(fCurrAbility) < 0)
                {
                    m_nArrOutPut[0] = 2000000000;
                }
                else
                {
                    m_nArrOutPut[0] = Mathf.FloorToInt(fPower) * Mathf.FloorToInt(fCurrAbility);
                }
                break;

            case 2:
                // The cap is computed the same way from base HP and row 2. It is recomputed only
                // when this row is rebuilt, not when base HP changes.
                float fHp = AntSpriteManager.Instance.GetTrainerBaseHp();
                if (Mathf.FloorToInt(fHp) * Mathf.FloorToInt(fCurrAbility) > 2000000000 || Mathf.FloorToInt(fHp) * Mathf.FloorToInt(fCurrAbility) < 0)
                {
                    m_nArrMaxMningNum[0] = 2000000000;
                }
                else
                {
                    m_nArrMaxMningNum[0] = Mathf.FloorToInt(fHp) * Mathf.FloorToInt(fCurrAbility);
                }
                // A raised cap clears the full flag so the coroutine can start filling again. The
                // same applies to the jelly cap rows.
                m_isMiningFull[0] = false;

                break;
        }

        // The stock text is refreshed only after the cap row, row 2, has been applied.
        if (_nIndex == 2)
        {
            m_goldBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[0])
                , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[0]));
        }
    }
    #endregion


    #region 레드 젤리 광산
    /// <summary>
    /// Same as Init_GoldMine for the red jelly mine, keyed on "OpenMine_1". Here row 1 sets the cap
    /// and refreshes the stock text.
    /// </summary>
    private void Init_RedJellyMine()
    {
        int nIndex = CustomUtile.ES2_Load("OpenMine_1", 0);

        if (nIndex == 0)
        {
            m_deadRJMinePanel.SetActive(true);
            m_RJMinePanel.SetActive(false);
        }
        else
        {
            m_deadRJMinePanel.SetActive(false);
            m_RJMinePanel.SetActive(true);
        }

        for (int i = 0; i < m_jd_RedJelly["rows"].Count; ++i)
        {
            SetRJMine(i);
        }
    }

    /// <summary>
    /// Same catch-up as the gold mine, with a default cooldown of 900 seconds. Each drop adds 1
    /// jelly, or 2 on a double, rather than a computed output.
    /// </summary>
    private void SetRJMineRemainTime(string sServerTime)
    {
        m_fRJMiningTime = CustomUtile.ES2_Load("RJMineRemainTime", 0.0f);

        float fMiningCoolTime = CustomUtile.ES2_Load("AntRJMine_00_Ability", 900.0f);

        int nIsOpen = CustomUtile.ES2_Load("OpenMine_1", 0);

        if (nIsOpen == 0)
        {
            return;
        }

        string sLastLogoutTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);

        if (sLastLogoutTime == string.Empty)
        {
            return;
        }

        System.DateTime dTimeStart = System.DateTime.Parse(sLastLogoutTime);
        System.DateTime dTimeEnd = System.DateTime.Parse(sServerTime);
        System.TimeSpan tResultTime = dTimeEnd - dTimeStart;
        // Example: a saved remainder of 0 plus 2000 seconds, with a 900 second cooldown and stock
        // 3 of 5, drops twice, to 4 and then 5, and leaves 200 seconds for the coroutine.
        float fRemainTime = m_fRJMiningTime + (float)tResultTime.TotalSeconds;


        int nIsDouble = 0;
        // The jelly mines keep their double rate in row 2, where gold uses row 3.
        int nDoubleRate = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRJMine_02_Ability", 0.0f));
        m_fRJMiningTime = fRemainTime;
        m_nArrCurrMiningNum[1] = CustomUtile.ES2_Load("CurrRJMineNum", 0);
        // Unlike gold, the jelly cap is read from the saved ability with a default of 5, so the
        // replay does not depend on SetRJMine having run.
        m_nArrMaxMningNum[1] = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRJMine_01_Ability", 5.0f));

        while (fRemainTime >= fMiningCoolTime)
        {
            // The cap test runs before each drop, so a double can pass the cap. Example: stock 4
            // of 5 plus a double saves 6, which the next pass or the coroutine clamps to 5.
            if (m_nArrCurrMiningNum[1] >= m_nArrMaxMningNum[1])
            {
                m_nArrCurrMiningNum[1] = m_nArrMaxMningNum[1];
                ES2.Save((int)m_nArrMaxMningNum[1], "CurrRJMineNum");
                m_fRJMiningTime = fMiningCoolTime;
                break;
            }

            fRemainTime -= fMiningCoolTime;


            if (nDoubleRate > 0)
            {
                nIsDouble = Random.Range(0, 101);

                if (nIsDouble > 0 && nIsDouble <= nDoubleRate)
                {
                    m_nArrCurrMiningNum[1] += 2;
                    ES2.Save((int)m_nArrCurrMiningNum[1], "CurrRJMineNum");

                }
                else
                {
                    m_nArrCurrMiningNum[1] += 1;
                    ES2.Save((int)m_nArrCurrMiningNum[1], "CurrRJMineNum");

                }
            }
            else
            {
                m_nArrCurrMiningNum[1] += 1;
                ES2.Save((int)m_nArrCurrMiningNum[1], "CurrRJMineNum");
            }

            m_fRJMiningTime = fRemainTime;
        }

        // The coroutine's first progress divides the leftover by this cooldown.
        m_fArrMiningCoolTime[1] = fMiningCoolTime;
        StartCoroutine(Co_StartFillRedJellyMine());
    }

    /// <summary>
    /// Same layout as the gold rows, except row 1 is the cap and row 2 the double-drop rate. Each
    /// drop adds 1 jelly, or 2 on a double.
    /// </summary>
    private void SetRJMine(int _nIndex)
    {
        // Keys for this mine start with "AntRJMine_" and use the same two-digit row format as
        // gold.
        int nAbilityLevel = CustomUtile.ES2_Load("AntRJMine_" + _nIndex.ToString("00") + "_Lv", 0);

        int nAbilityMaxLevel = int.Parse(m_jd_RedJelly["rows"][_nIndex]["MaxLevel"]["S"].ToString());

        float fCurrAbility;
        float fNextAbility;
        string sText = string.Empty;

        // Same maxed rule as the gold rows: no lock panel, no next value and no price.
        if (nAbilityLevel >= nAbilityMaxLevel)
        {
            m_arrRJMineUpgradeButton[_nIndex].enabled = false;
            m_arrRJMineLockPanel[_nIndex].SetActive(false);

            if (_nIndex == 0)
            {
                fCurrAbility = float.Parse(m_jd_RedJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
                    - float.Parse(m_jd_RedJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
            }
            else
            {
                fCurrAbility = float.Parse(m_jd_RedJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    + float.Parse(m_jd_RedJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
            }

            switch (_nIndex)
            {
                case 0:
                    sText = fCurrAbility.ToString("0.0") + "초";
                    break;

                case 1:
                    // Row 1 is the cap and shows as a whole number; row 2 is the double rate in
                    // percent.
                    sText = Mathf.FloorToInt(fCurrAbility).ToString();
                    break;

                case 2:
                    sText = fCurrAbility + "%";
                    break;
            }

            m_arrRJMineAbilityText[_nIndex].text = sText;
            m_arrRJMineLevelText[_nIndex].text = "[Lv.MAX]";
            m_arrRJMinePriceText[_nIndex].text = "강화 불가능";
        }

        else
        {

            int nIsOpen = CustomUtile.ES2_Load("OpenMine_1", 0);

            if (nIsOpen == 0)
            {
                m_arrRJMineUpgradeButton[_nIndex].enabled = false;
                m_arrRJMineLockPanel[_nIndex].SetActive(true);
            }
            else
            {
                m_arrRJMineUpgradeButton[_nIndex].enabled = true;
                m_arrRJMineLockPanel[_nIndex].SetActive(false);
            }


            if (_nIndex == 0)
            {
                fCurrAbility = float.Parse(m_jd_RedJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    - float.Parse(m_jd_RedJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
                fNextAbility = float.Parse(m_jd_RedJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
         - float.Parse(m_jd_RedJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * (nAbilityLevel + 1);
            }
            else
            {
                fCurrAbility = float.Parse(m_jd_RedJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    + float.Parse(m_jd_RedJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
                fNextAbility = float.Parse(m_jd_RedJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
         + float.Parse(m_jd_RedJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * (nAbilityLevel + 1);
            }



            switch (_nIndex)
            {
                case 0:
                    sText = fCurrAbility.ToString("0.0") + "초 -> <color=#ff1010>" + fNextAbility.ToString("0.0") + "초</color>";
                    break;

                case 1:
                    // The next value is shown without flooring, unlike the current value beside
                    // it.
                    sText = Mathf.FloorToInt(fCurrAbility).ToString() + " -> <color=#ff1010>" + fNextAbility + "</color>";
                    break;

                case 2:
                    sText = fCurrAbility + "% -> <color=#ff1010>" + fNextAbility + "%</color>";
                    break;
            }

            m_arrRJMineAbilityText[_nIndex].text = sText;
            m_arrRJMineLevelText[_nIndex].text = "[Lv." + nAbilityLevel + "]";
            // Same linear price and the same row 0 surcharge bands past level 99 as the gold mine.
            m_nArrRJMinePrice[_nIndex] = int.Parse(m_jd_RedJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                + int.Parse(m_jd_RedJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;

            //채광시간 강화시 가격변동.
            if (_nIndex == 0)
            {
                if (nAbilityLevel > 99 && nAbilityLevel <= 149)
                {
                      m_nArrRJMinePrice[_nIndex] = int.Parse(m_jd_RedJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                        + int.Parse(m_jd_RedJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                      m_nArrRJMinePrice[_nIndex] += int.Parse(m_jd_RedJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 50 * (nAbilityLevel - 99);

                }
                else if (nAbilityLevel > 149 && nAbilityLevel <= 174)
                {
                      m_nArrRJMinePrice[_nIndex] = int.Parse(m_jd_RedJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                        + int.Parse(m_jd_RedJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                      m_nArrRJMinePrice[_nIndex] += int.Parse(m_jd_RedJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 75 * (nAbilityLevel - 99);

                }
                else if (nAbilityLevel > 174 && nAbilityLevel <= 200)
                {
                    m_nArrRJMinePrice[_nIndex] = int.Parse(m_jd_RedJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                      + int.Parse(m_jd_RedJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                    m_nArrRJMinePrice[_nIndex] += int.Parse(m_jd_RedJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 100 * (nAbilityLevel - 99);
                }
            }

            m_arrRJMinePriceText[_nIndex].text = OptionManager.Instance.CalcMoneyToString(m_nArrRJMinePrice[_nIndex]);
        }

        ES2.Save(fCurrAbility, "AntRJMine_" + _nIndex.ToString("00") + "_Ability");

        // Row 2, the double rate, is not cached. The replay and the coroutine read
        // "AntRJMine_02_Ability" from storage on each drop.
        switch (_nIndex)
        {
            case 0:
                m_fArrMiningCoolTime[1] = fCurrAbility;
                break;

            case 1:
                // The cap is the floored ability, so an ability of 7.8 holds 7 jelly.
                m_nArrMaxMningNum[1] = Mathf.FloorToInt(fCurrAbility);
                m_isMiningFull[1] = false;
                break;
        }

        if (_nIndex == 1)
        {
            m_redJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[1])
                , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[1]));
        }
    }
    #endregion


    #region 무지개 젤리 광산
    /// <summary>
    /// Same as Init_RedJellyMine for the rainbow jelly mine, keyed on "OpenMine_2".
    /// </summary>
    private void Init_RainbowJellyMine()
    {
        int nIndex = CustomUtile.ES2_Load("OpenMine_2", 0);

        if (nIndex == 0)
        {
            m_deadRBJMinePanel.SetActive(true);
            m_RBJMinePanel.SetActive(false);
        }
        else
        {
            m_deadRBJMinePanel.SetActive(false);
            m_RBJMinePanel.SetActive(true);
        }

        for (int i = 0; i < m_jd_RainbowJelly["rows"].Count; ++i)
        {
            SetRBJMine(i);
        }
    }

    /// <summary>
    /// Same catch-up as the red jelly mine, with a default cooldown of 1200 seconds and "RBJ" keys.
    /// </summary>
    private void SetRBJMineRemainTime(string sServerTime)
    {
        m_fRBJMiningTime = CustomUtile.ES2_Load("RBJMineRemainTime", 0.0f);

        float fMiningCoolTime = CustomUtile.ES2_Load("AntRBJMine_00_Ability", 1200.0f);

        int nIsOpen = CustomUtile.ES2_Load("OpenMine_2", 0);

        if (nIsOpen == 0)
        {
            return;
        }

        string sLastLogoutTime = CustomUtile.ES2_Load("LastSaveTime", string.Empty);

        if (sLastLogoutTime == string.Empty)
        {
            return;
        }

        System.DateTime dTimeStart = System.DateTime.Parse(sLastLogoutTime);
        System.DateTime dTimeEnd = System.DateTime.Parse(sServerTime);
        System.TimeSpan tResultTime = dTimeEnd - dTimeStart;
        float fRemainTime = m_fRBJMiningTime + (float)tResultTime.TotalSeconds;

        int nIsDouble = 0;
        int nDoubleRate = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRBJMine_02_Ability", 0.0f));

        // The stock and cap are loaded before the timer is stored here, the reverse of the red
        // jelly order. Neither depends on the other, so the result is the same.
        m_nArrCurrMiningNum[2] = CustomUtile.ES2_Load("CurrRBJMineNum", 0);
        m_nArrMaxMningNum[2] = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRBJMine_01_Ability", 5.0f));
        m_fRBJMiningTime = fRemainTime;

        while (fRemainTime >= fMiningCoolTime)
        {
            if (m_nArrCurrMiningNum[2] >= m_nArrMaxMningNum[2])
            {
                m_nArrCurrMiningNum[2] = m_nArrMaxMningNum[2];
                ES2.Save((int)m_nArrMaxMningNum[2], "CurrRBJMineNum");
                m_fRBJMiningTime = fMiningCoolTime;
                break;
            }

            fRemainTime -= fMiningCoolTime;


            if (nDoubleRate > 0)
            {
                nIsDouble = Random.Range(0, 101);

                if (nIsDouble > 0 && nIsDouble <= nDoubleRate)
                {
                    m_nArrCurrMiningNum[2] += 2;
                    ES2.Save((int)m_nArrCurrMiningNum[2], "CurrRBJMineNum");

                }
                else
                {
                    m_nArrCurrMiningNum[2] += 1;
                    ES2.Save((int)m_nArrCurrMiningNum[2], "CurrRBJMineNum");

                }
            }
            else
            {
                m_nArrCurrMiningNum[2] += 1;
                ES2.Save((int)m_nArrCurrMiningNum[2], "CurrRBJMineNum");
            }

            m_fRBJMiningTime = fRemainTime;
        }

        m_fArrMiningCoolTime[2] = fMiningCoolTime;
        StartCoroutine(Co_StartFillRainbowJellyMine());
    }

    /// <summary>
    /// Same layout as SetRJMine for the rainbow jelly mine under "AntRBJMine_" keys: row 0 is the
    /// cooldown, row 1 the cap and row 2 the double rate.
    /// </summary>
    private void SetRBJMine(int _nIndex)
    {
        int nAbilityLevel = CustomUtile.ES2_Load("AntRBJMine_" + _nIndex.ToString("00") + "_Lv", 0);

        int nAbilityMaxLevel = int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["MaxLevel"]["S"].ToString());

        float fCurrAbility;
        float fNextAbility;
        string sText = string.Empty;

        if (nAbilityLevel >= nAbilityMaxLevel)
        {
            m_arrRBJMineUpgradeButton[_nIndex].enabled = false;
            m_arrRBJMineLockPanel[_nIndex].SetActive(false);

            if (_nIndex == 0)
            {
                fCurrAbility = float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
                    - float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
            }
            else
            {
                fCurrAbility = float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    + float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
            }

            switch (_nIndex)
            {
                case 0:
                    sText = fCurrAbility.ToString("0.0") + "초";
                    break;

                case 1:
                    sText = Mathf.FloorToInt(fCurrAbility).ToString();
                    break;

                case 2:
                    sText = fCurrAbility + "%";
                    break;
            }

            m_arrRBJMineAbilityText[_nIndex].text = sText;
            m_arrRBJMineLevelText[_nIndex].text = "[Lv.MAX]";
            m_arrRBJMinePriceText[_nIndex].text = "강화 불가능";
        }

        else
        {
            int nIsOpen = CustomUtile.ES2_Load("OpenMine_2", 0);

            if (nIsOpen == 0)
            {
                m_arrRBJMineUpgradeButton[_nIndex].enabled = false;
                m_arrRBJMineLockPanel[_nIndex].SetActive(true);
            }
            else
            {
                m_arrRBJMineUpgradeButton[_nIndex].enabled = true;
                m_arrRBJMineLockPanel[_nIndex].SetActive(false);
            }

            if (_nIndex == 0)
            {
                fCurrAbility = float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    - float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
                fNextAbility = float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
         - float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * (nAbilityLevel + 1);

            }
            else
            {
                fCurrAbility = float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
    + float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * nAbilityLevel;
                fNextAbility = float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture)
         + float.Parse(m_jd_RainbowJelly["rows"][_nIndex]["AbilityIncrease"]["S"].ToString(), CultureInfo.InvariantCulture) * (nAbilityLevel + 1);
            }

            switch (_nIndex)
            {
                case 0:
                    sText = fCurrAbility.ToString("0.0") + "초 -> <color=#ff1010>" + fNextAbility.ToString("0.0") + "초</color>";
                    break;

                case 1:
                    sText = Mathf.FloorToInt(fCurrAbility).ToString() + " -> <color=#ff1010>" + fNextAbility + "</color>";
                    break;

                case 2:
                    sText = fCurrAbility + "% -> <color=#ff1010>" + fNextAbility + "%</color>";
                    break;
            }

            m_arrRBJMineAbilityText[_nIndex].text = sText;
            m_arrRBJMineLevelText[_nIndex].text = "[Lv." + nAbilityLevel + "]";
            // Same linear price and the same row 0 surcharge bands as the other two mines.
            m_nArrRBJMinePrice[_nIndex] = int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                + int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;

            //채광시간 강화시 가격변동.
            if (_nIndex == 0)
            {
                if (nAbilityLevel > 99 && nAbilityLevel <= 149)
                {
                      m_nArrRBJMinePrice[_nIndex] = int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                        + int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                      m_nArrRBJMinePrice[_nIndex] += int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 50 * (nAbilityLevel - 99);

                }
                else if (nAbilityLevel > 149 && nAbilityLevel <= 174)
                {
                      m_nArrRBJMinePrice[_nIndex] = int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                        + int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                      m_nArrRBJMinePrice[_nIndex] += int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 75 * (nAbilityLevel - 99);

                }
                else if (nAbilityLevel > 174 && nAbilityLevel <= 200)
                {
                    m_nArrRBJMinePrice[_nIndex] = int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["BasePrice"]["S"].ToString())
                      + int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * nAbilityLevel;
                    m_nArrRBJMinePrice[_nIndex] += int.Parse(m_jd_RainbowJelly["rows"][_nIndex]["PriceIncrease"]["S"].ToString()) * 100 * (nAbilityLevel - 99);
                }
            }

            m_arrRBJMinePriceText[_nIndex].text = OptionManager.Instance.CalcMoneyToString(m_nArrRBJMinePrice[_nIndex]);
        }

        // Saved even for a maxed row, so the replay and the coroutine always read the value
        // matching the current level.
        ES2.Save(fCurrAbility, "AntRBJMine_" + _nIndex.ToString("00") + "_Ability");

        switch (_nIndex)
        {
            case 0:
                m_fArrMiningCoolTime[2] = fCurrAbility;
                break;

            case 1:
                m_nArrMaxMningNum[2] = Mathf.FloorToInt(fCurrAbility);
                m_isMiningFull[2] = false;
                break;
        }

        // The stock text is refreshed right after the cap changes, so the displayed cap matches
        // the one the coroutine tests.
        if (_nIndex == 1)
        {
            m_rainbowJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[2])
                , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[2]));
        }
    }
    #endregion




    #region 버튼 기능 


    /// <summary>
    /// Closes every open layer by calling the current escape handler until it returns to the final
    /// one. Each handler must move OnCurrEscape forward, or this loop never ends.
    /// </summary>
    public void OnClick_OpenMinePanel()
    {
        // During the tutorial the panel does not open, and no escape handlers run.
        if (TutorialManager.Instance.m_isTutorial == true)
        {
            return;
        }

        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }

        // Swiping is turned off while the panel is open; OnClick_CloseMinePanel turns it back on.
        SwipeManager.Instance.m_isSwipe = false;
        // Registers the close handler so the back key closes this panel. Closing restores the
        // final escape handler and turns swiping back on.
        GameManager.Instance.OnCurrEscape = OnClick_CloseMinePanel;
        m_MinePanel.SetActive(true);
    }

    /// <summary>
    /// Resets the escape handler to the final one rather than to whatever was set before opening.
    /// Layers closed by OnClick_OpenMinePanel therefore stay closed.
    /// </summary>
    public void OnClick_CloseMinePanel()
    {
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        SwipeManager.Instance.m_isSwipe = true;
        m_MinePanel.SetActive(false);
    }


    /// <summary>
    /// Shows the tab for one mine and highlights its button. The animation object is shown only
    /// when the mine is open. Awake selects tab 0.
    /// </summary>
    public void OnClick_Mine(int _nIndex)
    {
        // The previous tab button returns to white before the new one turns gray, so exactly one
        // tab looks selected.
        if (m_currBtnImage != null)
        {
            m_currBtnImage.color = Color.white;
        }
        // _nIndex must be a valid index into both m_mineButtonImage and m_mineObj.
        m_currBtnImage = m_mineButtonImage[_nIndex];
        m_currBtnImage.color = Color.gray;

        if (m_currMineObj != null)
        {
            m_currMineObj.SetActive(false);
        }
        m_currMineObj = m_mineObj[_nIndex];
        m_currMineObj.SetActive(true);

        // The key is built by plain int concatenation, giving "OpenMine_0" to "OpenMine_2", the
        // same keys the Init methods use.
        if (CustomUtile.ES2_Load("OpenMine_" + _nIndex, 0) == 0)
        {
            m_mineAnimtionObj.SetActive(false);
        }
        else
        {
            m_mineAnimtionObj.SetActive(true);
        }
    }

    public void OnClick_OpenMine(int _nIndex)
    {
        // The price is charged before the mine is marked open, and a failed charge leaves nothing
        // changed. Nothing here stops an already-open mine from being bought again.
        if (!Trainer.Instance.MinusGold(m_nMineOpenPrice[_nIndex]))
        {
            // A failed charge returns before any animation, sound or save.
            GameManager.Instance.SetNotice("골드가 부족합니다.");
            return;
        }

        // The dust animations and sounds play only after the gold has been taken.
        foreach (SingleUIAnimation ui in m_arrMineOpenDust)
        {
            ui.Init(0.05f);
        }

        OptionManager.Instance.PlayEffectSound(m_MineOpenSoundClip);
        GameManager.Instance.PlaySoundForUpgrade();
        // A stored value of 1 marks the mine open. Every "OpenMine_" check treats 0 as closed and
        // any other value as open.
        ES2.Save(1, "OpenMine_" + _nIndex);

        // Turns the shared animation on without switching tabs, so it shows even if another tab is
        // selected.
        m_mineAnimtionObj.SetActive(true);

        // Each case refreshes panels and rows, which now read the mine as open, so lock panels
        // hide and upgrade buttons enable.
        switch (_nIndex)
        {
            case 0:
                Init_GoldMine();
                // This starts a fill coroutine in addition to any already running for this mine.
                // Init_GoldMine above only refreshes the panels and rows; it does not start one.
                StartCoroutine(Co_StartFillGoldMine());
                break;
            case 1:
                Init_RedJellyMine();
                StartCoroutine(Co_StartFillRedJellyMine());
                break;

            case 2:
                Init_RainbowJellyMine();
                StartCoroutine(Co_StartFillRainbowJellyMine());
                break;
        }
    }

    /// <summary>
    /// Charges the row's current price in the currency its case names, then raises that row's
    /// stored level by one and rebuilds it.
    /// </summary>
    public void OnClick_GoldMine(int _nIndex)
    {
        switch(_nIndex)
        {
            //골드로 업그레이드
            case 0:
            case 1:
                // Rows 0 and 1 cost gold, row 2 costs rainbow jelly and row 3 costs red jelly. An
                // index outside 0 to 3 still levels up for free.
                if (!Trainer.Instance.MinusGold(m_nArrGoldMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("골드가 부족합니다.");
                    return;
                }
                break;

            //무지개 젤리로 업그레이드
            case 2:
                if(!Trainer.Instance.MinusRainbowJelly(m_nArrGoldMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
                    return;
                }
                break;

            //레드 젤리로 업그레이드
            case 3:
                if (!Trainer.Instance.MinusRedJelly(m_nArrGoldMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
                    return;
                }
                break;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        // Reads the stored level, adds one and saves it, then rebuilds the row from that saved
        // level. Max level is not checked here; the only guard is the disabled button.
        ES2.Save(CustomUtile.ES2_Load("AntGoldMine_" + _nIndex.ToString("00") + "_Lv", 0) + 1, "AntGoldMine_" + _nIndex.ToString("00") + "_Lv");
        // Rebuilding the row recomputes the price, the ability text and the cached cooldown,
        // output or cap, so the upgrade takes effect on the coroutine's next step.
        SetGoldMine(_nIndex);
    }

    /// <summary>
    /// Spawns the whole stock at m_getGoldPos through QuestManager, then empties the mine. The
    /// spawn runs before the count is zeroed, so it receives the full amount.
    /// </summary>
    public void OnClick_GetGold()
    {
        // A mine with nothing stored shows a notice and changes nothing, including the badge.
        if (m_nArrCurrMiningNum[0] == 0)
        {
            GameManager.Instance.SetNotice("획득할 수 있는 골드가 없습니다");
            return;
        }
        QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_GOLD, m_nArrCurrMiningNum[0], m_getGoldPos.position, true);

        // Clearing the full flag lets the coroutine's fill branch run again from the next tick.
        m_isMiningFull[0] = false;
        m_nArrCurrMiningNum[0] = 0;
        // Lowers the badge by one without checking whether the mine had been full. SetAlarm clamps
        // the count at 0, so this is harmless when no badge was set.
        SetAlarm(0, -1);

        // Zero is saved at once, so a restart does not restore the collected stock.
        ES2.Save(0, "CurrGoldMineNum");
        m_goldBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[0])
                    , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[0]));
    }





    /// <summary>
    /// Row 0 costs gold, row 1 rainbow jelly and row 2 red jelly, each at the price SetRJMine
    /// computed. A failed charge shows a notice and leaves the level unchanged.
    /// </summary>
    public void OnClick_RedJellyMine(int _nIndex)
    {
        switch (_nIndex)
        {
            //골드로 업그레이드
            case 0:
                if (!Trainer.Instance.MinusGold(m_nArrRJMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("골드가 부족합니다.");
                    return;
                }
                break;

            //무지개 젤리로 업그레이드
            case 1:
                if (!Trainer.Instance.MinusRainbowJelly(m_nArrRJMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
                    return;
                }
                break;

            //레드 젤리로 업그레이드
            case 2:
                if (!Trainer.Instance.MinusRedJelly(m_nArrRJMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
                    return;
                }
                break;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        // Same read, add one, save and rebuild as the gold upgrade.
        ES2.Save(CustomUtile.ES2_Load("AntRJMine_" + _nIndex.ToString("00") + "_Lv", 0) + 1, "AntRJMine_" + _nIndex.ToString("00") + "_Lv");
        SetRJMine(_nIndex);
    }

    /// <summary>
    /// Same as OnClick_GetGold for red jelly, except the badge is lowered before the full flag is
    /// cleared. Coroutines run between calls, so this order has no visible effect.
    /// </summary>
    public void OnClick_GetRedJelly()
    {
        if (m_nArrCurrMiningNum[1] == 0)
        {
            GameManager.Instance.SetNotice("획득할 수 있는 레드 젤리가 없습니다");
            return;
        }
        QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RED_JELLY, m_nArrCurrMiningNum[1], m_getRJPos.position, true);

        SetAlarm(1, -1);
        m_isMiningFull[1] = false;
        m_nArrCurrMiningNum[1] = 0;

        // Saved right away so the cleared stock survives a restart.
        ES2.Save(0, "CurrRJMineNum");
        m_redJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[1])
                    , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[1]));
    }

    /// <summary>
    /// Same charges and level step as the red jelly upgrade, using the rainbow jelly prices and
    /// keys.
    /// </summary>
    public void OnClick_RainbowJellyMine(int _nIndex)
    {
        switch (_nIndex)
        {
            //골드로 업그레이드
            case 0:
                if (!Trainer.Instance.MinusGold(m_nArrRBJMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("골드가 부족합니다.");
                    return;
                }
                break;

            //무지개 젤리로 업그레이드
            case 1:
                if (!Trainer.Instance.MinusRainbowJelly(m_nArrRBJMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
                    return;
                }
                break;

            //레드 젤리로 업그레이드
            case 2:
                if (!Trainer.Instance.MinusRedJelly(m_nArrRBJMinePrice[_nIndex]))
                {
                    GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
                    return;
                }
                break;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load("AntRBJMine_" + _nIndex.ToString("00") + "_Lv", 0) + 1, "AntRBJMine_" + _nIndex.ToString("00") + "_Lv");
        SetRBJMine(_nIndex);
    }

    /// <summary>
    /// Same collect flow as the other two mines, spawning rainbow jelly at m_getRBJPos.
    /// </summary>
    public void OnClick_GetRainbowJelly()
    {
        if (m_nArrCurrMiningNum[2] == 0)
        {
            GameManager.Instance.SetNotice("획득할 수 있는 무지개 젤리가 없습니다");
            return;
        }

        QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, m_nArrCurrMiningNum[2], m_getRBJPos.position, true);

        SetAlarm(2, -1);
        m_isMiningFull[2] = false;
        m_nArrCurrMiningNum[2] = 0;

        // Saved right away so the cleared stock survives a restart.
        ES2.Save(0, "CurrRBJMineNum");
        m_rainbowJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[2])
                    , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[2]));

    }
    #endregion



    #region 코루틴
    /// <summary>
    /// Drives the gold mine in 0.1 second steps. The loop has no exit, and nothing in this class
    /// stops it. Each step is in one of three states: just reached the cap, waiting while full, or
    /// filling. The timer advances 0.1 per step however long the wait actually took, so a slow
    /// frame rate stretches a cooldown in real time.
    /// </summary>
    private IEnumerator Co_StartFillGoldMine()
    {
        // Shows the stock left by the offline replay before the first step.
        m_goldBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[0])
                            , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[0]));

        //Fill Amount는 0 ~ 1
        float fProgress = m_fGoldMiningTime / m_fArrMiningCoolTime[0];
        //여러가지 변수 사용하지만 현재는 0.1로 기본 계산중
        float fCoolTimeCount = 0.1f;
        int nProgress;

        int nGoldPercent = 0;
        // Local to this run. It lets the full branch raise the badge once per fill and is reset as
        // soon as filling resumes.
        bool isNoticePlay = false;

        while (true)
        {
            // Entered once per fill: it sets the flag, clamps the count, resets the timer and
            // raises the badge. Afterwards the else-if branch only waits until a collect or cap
            // change clears the flag.
            if (m_nArrCurrMiningNum[0] >= m_nArrMaxMningNum[0] && !m_isMiningFull[0])
            {
                m_isMiningFull[0] = true;
                m_nArrCurrMiningNum[0] = m_nArrMaxMningNum[0];
                ES2.Save((int)m_nArrMaxMningNum[0], "CurrGoldMineNum");
                m_goldBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[0])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[0]));

                // Progress and timer are zeroed on fill, and the zero is saved, so after a collect
                // the next drop takes a whole cooldown.
                fProgress = 0.0f;
                m_goldMineProgressImage.fillAmount = 1.0f;
                m_fGoldMiningTime = 0.0f;
                ES2.Save((float)m_fGoldMiningTime, "GoldMineRemainTime");
                if (isNoticePlay == false)
                {
                    SetAlarm(0, 1);
                    isNoticePlay = true;
                }

                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
            else if (m_isMiningFull[0])
            {
                // While full, nothing is counted and the timer stays at 0 until a collect or cap
                // upgrade clears the flag.
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
            else
            {
                isNoticePlay = false;
                // The remainder from the offline replay can be at or above one cooldown, for
                // example the full-cooldown value set when the mine was full. That case skips the
                // increment and drops at once through the else-if below.
                if (fProgress < 1.0f)
                {
                    // Example: a 600 second cooldown reaches progress 1 after about 6000 steps of
                    // 0.1 seconds each.
                    m_fGoldMiningTime += fCoolTimeCount;
                    fProgress = m_fGoldMiningTime / m_fArrMiningCoolTime[0];
                    m_goldMineProgressImage.fillAmount = fProgress;

                    if (fProgress >= 1.0f)
                    {
                        // Progress and timer restart from zero at each drop; any part of the last
                        // step above the cooldown is not carried over.
                        fProgress = 0.0f;
                        m_fGoldMiningTime = 0.0f;
                        // The double-drop rate is reloaded on every drop, so an upgrade to row 3
                        // takes effect from the next drop without restarting the coroutine.
                        nGoldPercent = Mathf.FloorToInt(CustomUtile.ES2_Load("AntGoldMine_03_Ability", 0.0f));

                        if (nGoldPercent > 0)
                        {
                            // Same double roll as the offline replay, with the rate floored to a
                            // whole percent.
                            nProgress = Random.Range(0, 101);

                            if (nProgress > 0 && nProgress <= nGoldPercent)
                            {
                                m_nArrCurrMiningNum[0] += m_nArrOutPut[0] * 2;
                            }
                            else
                            {
                                m_nArrCurrMiningNum[0] += m_nArrOutPut[0];
                            }
                        }
                        else
                        {
                            m_nArrCurrMiningNum[0] += m_nArrOutPut[0];
                        }

                        // Clamps to the cap and also resets a count that has overflowed to a
                        // negative value. On the next tick the first branch marks the mine full.
                        if (m_nArrCurrMiningNum[0] >= m_nArrMaxMningNum[0] || m_nArrCurrMiningNum[0] < 0)
                        {
                            m_nArrCurrMiningNum[0] = m_nArrMaxMningNum[0];
                            ES2.Save((int)m_nArrCurrMiningNum[0], "CurrGoldMineNum");
                        }
                        else
                        {
                            ES2.Save((int)m_nArrCurrMiningNum[0], "CurrGoldMineNum");
                        }
                        m_goldBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[0])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[0]));
                    }
                }
                else if (fProgress >= 1.0f)
                {
                    // Reached when the starting progress was 1 or more. It makes one drop at once
                    // and restarts from zero, and any time above one cooldown is not carried over.
                    fProgress = 0.0f;
                    m_fGoldMiningTime = 0.0f;

                    nGoldPercent = Mathf.FloorToInt(CustomUtile.ES2_Load("AntGoldMine_03_Ability", 0.0f));

                    if (nGoldPercent > 0)
                    {
                        nProgress = Random.Range(0, 101);

                        if (nProgress > 0 && nProgress <= nGoldPercent)
                        {
                            m_nArrCurrMiningNum[0] += m_nArrOutPut[0] * 2;
                        }
                        else
                        {
                            m_nArrCurrMiningNum[0] += m_nArrOutPut[0];
                        }
                    }
                    else
                    {
                        m_nArrCurrMiningNum[0] += m_nArrOutPut[0];
                    }

                    if (m_nArrCurrMiningNum[0] >= m_nArrMaxMningNum[0] || m_nArrCurrMiningNum[0] < 0)
                    {
                        m_nArrCurrMiningNum[0] = m_nArrMaxMningNum[0];
                        ES2.Save((int)m_nArrCurrMiningNum[0], "CurrGoldMineNum");
                    }
                    else
                    {
                        ES2.Save((int)m_nArrCurrMiningNum[0], "CurrGoldMineNum");
                    }
                    m_goldBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[0])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[0]));
                }


                // Every filling step waits here, whether or not a drop happened.
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Same states and timing as the gold coroutine. Each drop adds 1 jelly, or 2 on a double, with
    /// the double rate read from row 2.
    /// </summary>
    private IEnumerator Co_StartFillRedJellyMine()
    {
        m_redJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[1])
                            , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[1]));

        //Fill Amount는 0 ~ 1
        float fProgress = m_fRJMiningTime / m_fArrMiningCoolTime[1];
        //여러가지 변수 사용하지만 현재는 0.1로 기본 계산중
        float fCoolTimeCount = 0.1f;
        int nProgress;

        int nRedJellyPercent = 0;
        bool isNoticePlay = false;

        while (true)
        {
            if (m_nArrCurrMiningNum[1] >= m_nArrMaxMningNum[1] && !m_isMiningFull[1])
            {
                m_isMiningFull[1] = true;
                m_nArrCurrMiningNum[1] = m_nArrMaxMningNum[1];
                ES2.Save((int)m_nArrMaxMningNum[1], "CurrRJMineNum");
                m_redJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[1])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[1]));

                fProgress = 0.0f;
                // The bar stays full until the stock is collected or the cap is raised.
                m_redJellyMineProgressImage.fillAmount = 1.0f;
                m_fRJMiningTime = 0.0f;
                ES2.Save((float)m_fRJMiningTime, "RJMineRemainTime");
                if (isNoticePlay == false)
                {
                    SetAlarm(1, 1);
                    isNoticePlay = true;
                }
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
            else if (m_isMiningFull[1])
            {
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
            else
            {
                isNoticePlay = false;
                if (fProgress < 1.0f)
                {
                    m_fRJMiningTime += fCoolTimeCount;
                    // Unlike the other two mines, the cooldown is reloaded from storage on every
                    // tick instead of read from m_fArrMiningCoolTime. The default of 900 must
                    // match the one in SetRJMineRemainTime.
                    fProgress = m_fRJMiningTime / CustomUtile.ES2_Load("AntRJMine_00_Ability", 900.0f);
                    m_redJellyMineProgressImage.fillAmount = fProgress;

                    if (fProgress >= 1.0f)
                    {
                        fProgress = 0.0f;
                        m_fRJMiningTime = 0.0f;
                        // The double rate is reloaded on each drop, so a row 2 upgrade applies
                        // from the next drop.
                        nRedJellyPercent = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRJMine_02_Ability", 0.0f));

                        if (nRedJellyPercent > 0)
                        {
                            nProgress = Random.Range(0, 101);

                            if (nProgress > 0 && nProgress <= nRedJellyPercent)
                            {
                                m_nArrCurrMiningNum[1] += 2;
                            }
                            else
                            {
                                m_nArrCurrMiningNum[1] += 1;
                            }
                        }
                        else
                        {
                            m_nArrCurrMiningNum[1] += 1;
                        }

                        // The jelly mines add only 1 or 2 per drop and have no negative check.
                        // Clamping to the cap is the only bound.
                        if (m_nArrCurrMiningNum[1] >= m_nArrMaxMningNum[1])
                        {
                            m_nArrCurrMiningNum[1] = m_nArrMaxMningNum[1];
                            ES2.Save((int)m_nArrCurrMiningNum[1], "CurrRJMineNum");
                        }
                        else
                        {
                            ES2.Save((int)m_nArrCurrMiningNum[1], "CurrRJMineNum");
                        }
                        m_redJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[1])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[1]));

                    }
                }
                else if (fProgress >= 1.0f)
                {
                    // Same single immediate drop as in the gold coroutine when the run starts at
                    // or past one cooldown.
                    fProgress = 0.0f;
                    m_fRJMiningTime = 0.0f;

                    nRedJellyPercent = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRJMine_02_Ability", 0.0f));

                    if (nRedJellyPercent > 0)
                    {
                        nProgress = Random.Range(0, 101);

                        if (nProgress > 0 && nProgress <= nRedJellyPercent)
                        {
                            m_nArrCurrMiningNum[1] += 2;
                        }
                        else
                        {
                            m_nArrCurrMiningNum[1] += 1;
                        }
                    }
                    else
                    {
                        m_nArrCurrMiningNum[1] += 1;
                    }

                    if (m_nArrCurrMiningNum[1] >= m_nArrMaxMningNum[1])
                    {
                        m_nArrCurrMiningNum[1] = m_nArrMaxMningNum[1];
                        ES2.Save((int)m_nArrCurrMiningNum[1], "CurrRJMineNum");
                    }
                    else
                    {
                        ES2.Save((int)m_nArrCurrMiningNum[1], "CurrRJMineNum");
                    }
                    m_redJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[1])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[1]));


                }


                // Every filling step waits here, whether or not a drop happened.
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Same states and timing as the red jelly coroutine, driving the rainbow jelly stock, bar and
    /// badge at index 2.
    /// </summary>
    private IEnumerator Co_StartFillRainbowJellyMine()
    {
        m_rainbowJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[2])
                            , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[2]));
        //Fill Amount는 0 ~ 1
        float fProgress = m_fRBJMiningTime / m_fArrMiningCoolTime[2];
        //여러가지 변수 사용하지만 현재는 0.1로 기본 계산중
        float fCoolTimeCount = 0.1f;
        int nProgress;

        int nRainbowJellyPercent = 0;
        bool isNoticePlay = false;

        while (true)
        {
            if (m_nArrCurrMiningNum[2] >= m_nArrMaxMningNum[2] && !m_isMiningFull[2])
            {
                m_isMiningFull[2] = true;
                m_nArrCurrMiningNum[2] = m_nArrMaxMningNum[2];
                ES2.Save((int)m_nArrMaxMningNum[2], "CurrRBJMineNum");
                m_rainbowJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[2])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[2]));

                fProgress = 0.0f;
                // The bar stays full until the stock is collected or the cap is raised.
                m_rainbowJellyMineProgressImage.fillAmount = 1.0f;
                m_fRBJMiningTime = 0.0f;
                ES2.Save((float)m_fRBJMiningTime, "RBJMineRemainTime");
                if (isNoticePlay == false)
                {
                    SetAlarm(2, 1);
                    isNoticePlay = true;
                }
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
            else if (m_isMiningFull[2])
            {
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
            else
            {
                isNoticePlay = false;
                if (fProgress < 1.0f)
                {
                    m_fRBJMiningTime += fCoolTimeCount;
                    // Reads the cooldown cached by SetRBJMine row 0. A zero cooldown makes the
                    // progress infinite or NaN.
                    fProgress = m_fRBJMiningTime / m_fArrMiningCoolTime[2];
                    m_rainbowJellyMineProgressImage.fillAmount = fProgress;

                    if (fProgress >= 1.0f)
                    {
                        fProgress = 0.0f;
                        m_fRBJMiningTime = 0.0f;
                        // The double rate is reloaded on each drop, so a row 2 upgrade applies
                        // from the next drop.
                        nRainbowJellyPercent = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRBJMine_02_Ability", 0.0f));

                        if (nRainbowJellyPercent > 0)
                        {
                            nProgress = Random.Range(0, 101);

                            if (nProgress > 0 && nProgress <= nRainbowJellyPercent)
                            {
                                m_nArrCurrMiningNum[2] += 2;
                            }
                            else
                            {
                                m_nArrCurrMiningNum[2] += 1;
                            }
                        }
                        else
                        {
                            m_nArrCurrMiningNum[2] += 1;
                        }

                        if (m_nArrCurrMiningNum[2] >= m_nArrMaxMningNum[2])
                        {
                            m_nArrCurrMiningNum[2] = m_nArrMaxMningNum[2];
                            ES2.Save((int)m_nArrCurrMiningNum[2], "CurrRBJMineNum");
                        }
                        else
                        {
                            ES2.Save((int)m_nArrCurrMiningNum[2], "CurrRBJMineNum");
                        }
                        m_rainbowJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[2])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[2]));

                    }
                }
                else if (fProgress >= 1.0f)
                {
                    // Same single immediate drop as the other coroutines when the run starts at or
                    // past one cooldown.
                    fProgress = 0.0f;
                    m_fRBJMiningTime = 0.0f;

                    nRainbowJellyPercent = Mathf.FloorToInt(CustomUtile.ES2_Load("AntRBJMine_02_Ability", 0.0f));

                    if (nRainbowJellyPercent > 0)
                    {
                        nProgress = Random.Range(0, 101);

                        if (nProgress > 0 && nProgress <= nRainbowJellyPercent)
                        {
                            m_nArrCurrMiningNum[2] += 2;
                        }
                        else
                        {
                            m_nArrCurrMiningNum[2] += 1;
                        }
                    }
                    else
                    {
                        m_nArrCurrMiningNum[2] += 1;
                    }

                    if (m_nArrCurrMiningNum[2] >= m_nArrMaxMningNum[2])
                    {
                        m_nArrCurrMiningNum[2] = m_nArrMaxMningNum[2];
                        ES2.Save((int)m_nArrCurrMiningNum[2], "CurrRBJMineNum");
                    }
                    else
                    {
                        ES2.Save((int)m_nArrCurrMiningNum[2], "CurrRBJMineNum");
                    }
                    m_rainbowJellyBoxNumText.text = string.Format("{0} / {1}", OptionManager.Instance.CalcMoneyToString(m_nArrCurrMiningNum[2])
                        , OptionManager.Instance.CalcMoneyToString(m_nArrMaxMningNum[2]));

                }

                // Every filling step waits here, whether or not a drop happened.
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }
        }
    }
    #endregion
}
