/*
 * Runs the in-game options menu and its sub-panels. These cover sound, HP bar, screen-sleep,
 * vibration and low-spec toggles kept in PlayerPrefs, server save and load, seven ranking boards,
 * coupon redemption and several link-out buttons. Awake publishes the static Instance, sets the
 * drag threshold and calls BackEndManager.GetUUID, and Start then syncs every toggle from
 * PlayerPrefs. Back-button handling is a chain: each panel that opens stores its own close method
 * in GameManager.Instance.OnCurrEscape, and each close method stores its parent's close method,
 * ending at GameManager's OnFinalEscape. Save and load run as coroutines that poll completion
 * flags held on BackEndManager.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameOption : MonoBehaviour
{
    [SerializeField]
    private EventSystem m_eventSystem;
    /// <summary>
    /// Centimetres per inch, used to turn the centimetre drag threshold into pixels through
    /// Screen.dpi.
    /// </summary>
    private const float m_fInchToCm = 2.54f;

    /// <summary>
    /// Assigned in Awake with no duplicate check, so the last instance to awake is the one
    /// reachable here.
    /// </summary>
    public static GameOption Instance;
    [HideInInspector]
    public JsonData m_jd_Rank;

    [SerializeField]
    private float m_fDragThresholdCM = 0.5f;

    public ScaleLerpUI m_gameOptionScaleLerpUI;
    public GameObject m_blackAlphaPanel;

    public Toggle m_bgmToggle;
    public Toggle m_effectToggle;
    public Toggle m_hpBarToggle;
    public Toggle m_neverSleepScreenToggle;
    public Toggle m_vibeToggle;
    public Toggle m_lowSpecToggle;

    /// <summary>
    /// True from OnClickOpenGameOption until OnClickCloseGameOption.
    /// </summary>
    public bool m_isGameOptionOpen;
    /// <summary>
    /// Mirrors the Enable_HpBar preference; Init_HpBarToggle and OnChanged_HpBarToggle keep it in
    /// step with the toggle.
    /// </summary>
    public bool m_isEnableHpBar;

    public GameObject m_saveAndLoadPanel;
    public GameObject m_saveChackPanel;
    public GameObject m_loadCheckPanel;
    public GameObject m_saveSuccessPanel;
    public GameObject m_saveFailPanel;
    public GameObject m_nodataForLoadPanel;
    public GameObject m_saveAndLoadWorkPanel;
    public Text m_saveAndLoadText;
    public Text m_lastSaveTimeText;
    public Text m_versionText;

    /// <summary>
    /// Raised in OnClick_Load_Ok before the load coroutine starts and cleared in
    /// Open_NoDataForLoadPanel.
    /// </summary>
    public bool m_isLoad;
    /// <summary>
    /// True only while Co_StartSave is waiting for BackEndManager to finish.
    /// </summary>
    public bool m_isSave;

    [Header("Rank")]
    public GameObject m_rankPanelPrafab;
    public GameObject m_allRankPanel;
    public GameObject m_allRankScrollView;
    /// <summary>
    /// The single ranking board now shown; null while the overview scroll view is showing instead.
    /// </summary>
    private GameObject m_currRankPanel;
    /// <summary>
    /// These three arrays are indexed by board in SetRank's order: 0 ClearStage, 1 KillEnemy, 2
    /// PlayTime, 3 BossWin, 4 ManyAmountWin, 5 ATBestFloor, 6 ATKillEnemy.
    /// </summary>
    public GameObject[] m_arrRankPanel;
    public Transform[] m_arrRankContentTr;
    public Text[] m_arrMyRankText;

    private int m_nMyRankForClearStage;
    private int m_nMyRankForKillEnemy;
    private int m_nMyRankForPlayTime;

    [Header("MyInfo")]
    public ScaleLerpUI m_myInfoPanel;

    [Header("Coupon")]
    public ScaleLerpUI m_couponPanel;
    public ScaleLerpUI m_couponRewardPanel;
    public Text m_couponNoticeText;
    public Text m_couponCodeText;
    /// <summary>
    /// Three reward slots parallel to the image and number arrays below; SuccessCoupon fills slot i
    /// from the coupon row's columns Item_01 to Item_03.
    /// </summary>
    public GameObject[] m_arrCouponRewardItem;
    public Image[] m_arrCouponRewardItemImage;
    public Text[] m_arrCouponRewardItemNumText;
    public Text m_saveFailReasonText;

    [Header("HyperMachinery")]
    public ScaleLerpUI m_hyperMerchineryPanel;
    public Text m_hyperMachinerycCouponButtonText;

    void Awake()
    {
        // Set first, so other scripts that reach this menu from their Start find it assigned.
        Instance = this;
        Init_DragThreshold();
        // Rank setup here consists only of the GetUUID call; SetRank later consumes
        // BackEndManager's rank dictionaries.
        Init_Rank();
    }

    void Start()
    {
        // Runs in Start, after the Awake of every loaded scene object, so OptionManager.Instance
        // is read only once those have run.
        m_versionText.text = OptionManager.Instance.m_sVersion;

        Init_BGMToggle();
        Init_EffectToggle();
        Init_HpBarToggle();
        Init_NeverSleepScreenToggle();
        Init_VibeToggle();
        Init_LowSpecToggle();
    }

    /// <summary>
    /// Shows the given reason on the save-fail panel; Co_StartSave hides this text again at the
    /// start of every save.
    /// </summary>
    public void SaveFailReson(string _sReason)
    {
        m_saveFailReasonText.enabled = true;
        m_saveFailReasonText.text = _sReason;
    }

    void Init_DragThreshold()
    {
        // Pixels = cm × dpi / 2.54, truncated by the int cast. For example, 0.5 cm at 320 dpi
        // gives 0.5 × 320 / 2.54 ≈ 62.99, so 62 pixels. Unity reports a dpi of 0 when it cannot
        // tell, which yields a threshold of 0.
        m_eventSystem.pixelDragThreshold = (int)(m_fDragThresholdCM * Screen.dpi / m_fInchToCm);
    }

    void Init_Rank()
    {
        BackEndManager.Instance.GetUUID();
    }

    public void Init_BGMToggle()
    {
        // This toggle is inverted relative to the others: on means muted. Any stored volume above
        // 0, or the 0.5 default when the key is absent, leaves it off. A stored 0 turns it on,
        // matching what OnChanged_BGMToggle writes.
        if (PlayerPrefs.GetFloat("BGM_Volume", 0.5f) > 0)
        {
            m_bgmToggle.isOn = false;
        }
        else
        {
            m_bgmToggle.isOn = true;
        }
    }

    public void Init_EffectToggle()
    {
        // On whenever the stored effect volume is above 0, and on by default through the 1.0
        // default.
        if (PlayerPrefs.GetFloat("Effect_Volume", 1f) > 0)
        {
            m_effectToggle.isOn = true;
        }
        else
        {
            m_effectToggle.isOn = false;
        }
    }

    public void Init_HpBarToggle()
    {
        // Only the exact string "On" counts as enabled, and an absent key reads as off; the toggle
        // and m_isEnableHpBar are set together.
        if (PlayerPrefs.GetString("Enable_HpBar", "Off") == "On")
        {
            m_hpBarToggle.isOn = true;
            m_isEnableHpBar = true;
        }
        else
        {
            m_hpBarToggle.isOn = false;
            m_isEnableHpBar = false;
        }
    }

    public void Init_NeverSleepScreenToggle()
    {
        // Defaults to on when the key has never been written.
        if (PlayerPrefs.GetString("Screen_Never_Sleep", "On")=="On")
        {
            m_neverSleepScreenToggle.isOn = true;
        }
        else
        {
            m_neverSleepScreenToggle.isOn = false;
        }
    }

    public void Init_VibeToggle()
    {
        if (PlayerPrefs.GetString("Vibe", "On") == "On")
        {
            m_vibeToggle.isOn = true;
        }
        else
        {
            m_vibeToggle.isOn = false;
        }
    }

    public void Init_LowSpecToggle()
    {
        // The default "off" is lower-case, but only "On" is tested, so an absent key and a stored
        // "Off" both read as off.
        if (PlayerPrefs.GetString("LowSpec", "off") == "On")
        {
            m_lowSpecToggle.isOn = true;
        }
        else
        {
            m_lowSpecToggle.isOn = false;
        }
    }

    /// <summary>
    /// Ends a load attempt that found no data: clears m_isLoad and makes the back button dismiss
    /// this panel.
    /// </summary>
    public void Open_NoDataForLoadPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_NoDataForLoadOk;
        m_isLoad = false;
        m_nodataForLoadPanel.SetActive(true);
    }

    /// <summary>
    /// Builds all seven ranking boards from BackEndManager.m_dicRankJsonData, one RankPanel per row
    /// under the matching m_arrRankContentTr entry, then writes the player's own rank for each
    /// board. Each row reads rank, nickname and score through the typed sub-keys N and S. It must
    /// run once per fetch: both BackEndManager dictionaries are cleared and nulled at the end, so a
    /// second call without a refill throws.
    /// </summary>
    public void SetRank()
    {
        // Rows are appended under the content transform; existing children are not removed here.
        for (int i = 0; i < BackEndManager.Instance.m_dicRankJsonData["ClearStage"]["rows"].Count; ++i)
        {
            // 스테이지
            GameObject _clearStageRankPanel = Instantiate(m_rankPanelPrafab, m_arrRankContentTr[0]);
            // The rank goes through int.Parse and back to a string, so it must be an integer and
            // is shown normalised, for example "007" becomes "7". Nickname and score are shown as
            // stored.
            _clearStageRankPanel.GetComponent<RankPanel>().Init
                (
                int.Parse(BackEndManager.Instance.m_dicRankJsonData["ClearStage"]["rows"][i]["rank"]["N"].ToString()).ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ClearStage"]["rows"][i]["nickname"]["S"].ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ClearStage"]["rows"][i]["score"]["N"].ToString()
                );
        }

        for (int i = 0; i < BackEndManager.Instance.m_dicRankJsonData["KillEnemy"]["rows"].Count; ++i)
        {
            // 킬수
            GameObject _killEnemyRankPanel = Instantiate(m_rankPanelPrafab, m_arrRankContentTr[1]);
            _killEnemyRankPanel.GetComponent<RankPanel>().Init
                (
                int.Parse(BackEndManager.Instance.m_dicRankJsonData["KillEnemy"]["rows"][i]["rank"]["N"].ToString()).ToString(),
                BackEndManager.Instance.m_dicRankJsonData["KillEnemy"]["rows"][i]["nickname"]["S"].ToString(),
                BackEndManager.Instance.m_dicRankJsonData["KillEnemy"]["rows"][i]["score"]["N"].ToString()
                );
        }

        for (int i = 0; i < BackEndManager.Instance.m_dicRankJsonData["PlayTime"]["rows"].Count; ++i)
        {
            // 플레이시간
            GameObject _playTimeRankPanel = Instantiate(m_rankPanelPrafab, m_arrRankContentTr[2]);
            _playTimeRankPanel.GetComponent<RankPanel>().Init
                (
                int.Parse(BackEndManager.Instance.m_dicRankJsonData["PlayTime"]["rows"][i]["rank"]["N"].ToString()).ToString(),
                BackEndManager.Instance.m_dicRankJsonData["PlayTime"]["rows"][i]["nickname"]["S"].ToString(),
                BackEndManager.Instance.m_dicRankJsonData["PlayTime"]["rows"][i]["score"]["N"].ToString()
                );
        }

        for (int i = 0; i < BackEndManager.Instance.m_dicRankJsonData["BossWin"]["rows"].Count; ++i)
        {
            // 보스클리어
            GameObject _bossWinRankPanel = Instantiate(m_rankPanelPrafab, m_arrRankContentTr[3]);
            _bossWinRankPanel.GetComponent<RankPanel>().Init
                (
                int.Parse(BackEndManager.Instance.m_dicRankJsonData["BossWin"]["rows"][i]["rank"]["N"].ToString()).ToString(),
                BackEndManager.Instance.m_dicRankJsonData["BossWin"]["rows"][i]["nickname"]["S"].ToString(),
                BackEndManager.Instance.m_dicRankJsonData["BossWin"]["rows"][i]["score"]["N"].ToString()
                );
        }

        for (int i = 0; i < BackEndManager.Instance.m_dicRankJsonData["ManyAmountWin"]["rows"].Count; ++i)
        {
            // 다량 클리어
            GameObject _manyAmountWinRankPanel = Instantiate(m_rankPanelPrafab, m_arrRankContentTr[4]);
            _manyAmountWinRankPanel.GetComponent<RankPanel>().Init
                (
                int.Parse(BackEndManager.Instance.m_dicRankJsonData["ManyAmountWin"]["rows"][i]["rank"]["N"].ToString()).ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ManyAmountWin"]["rows"][i]["nickname"]["S"].ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ManyAmountWin"]["rows"][i]["score"]["N"].ToString()
                );
        }

        for (int i = 0; i < BackEndManager.Instance.m_dicRankJsonData["ATBestFloor"]["rows"].Count; ++i)
        {
            // 앤트타워 층수
            GameObject _ATBestFloor = Instantiate(m_rankPanelPrafab, m_arrRankContentTr[5]);
            _ATBestFloor.GetComponent<RankPanel>().Init
                (
                int.Parse(BackEndManager.Instance.m_dicRankJsonData["ATBestFloor"]["rows"][i]["rank"]["N"].ToString()).ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ATBestFloor"]["rows"][i]["nickname"]["S"].ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ATBestFloor"]["rows"][i]["score"]["N"].ToString()
                );
        }

        for (int i = 0; i < BackEndManager.Instance.m_dicRankJsonData["ATKillEnemy"]["rows"].Count; ++i)
        {
            // 앤트타워 킬수
            GameObject _ATKillEnemy = Instantiate(m_rankPanelPrafab, m_arrRankContentTr[6]);
            _ATKillEnemy.GetComponent<RankPanel>().Init
                (
                int.Parse(BackEndManager.Instance.m_dicRankJsonData["ATKillEnemy"]["rows"][i]["rank"]["N"].ToString()).ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ATKillEnemy"]["rows"][i]["nickname"]["S"].ToString(),
                BackEndManager.Instance.m_dicRankJsonData["ATKillEnemy"]["rows"][i]["score"]["N"].ToString()
                );
        }

        // A stored rank of 0 or below means the player has no entry on that board, so the "none"
        // text is shown instead of a number.
        if (BackEndManager.Instance.m_dicMyRank["ClearStage"] <= 0)
        {
            m_arrMyRankText[0].text = string.Format("내 순위 : 없음");
        }
        else
        {
            m_arrMyRankText[0].text = string.Format("내 순위 : {0}", BackEndManager.Instance.m_dicMyRank["ClearStage"]);
        }

        if (BackEndManager.Instance.m_dicMyRank["KillEnemy"] <= 0)
        {
            m_arrMyRankText[1].text = string.Format("내 순위 : 없음");
        }
        else
        {
            m_arrMyRankText[1].text = string.Format("내 순위 : {0}", BackEndManager.Instance.m_dicMyRank["KillEnemy"]);
        }

        if (BackEndManager.Instance.m_dicMyRank["PlayTime"] <= 0)
        {
            m_arrMyRankText[2].text = string.Format("내 순위 : 없음");
        }
        else
        {
            m_arrMyRankText[2].text = string.Format("내 순위 : {0}", BackEndManager.Instance.m_dicMyRank["PlayTime"]);
        }

        if (BackEndManager.Instance.m_dicMyRank["BossWin"] <= 0)
        {
            m_arrMyRankText[3].text = string.Format("내 순위 : 없음");
        }
        else
        {
            m_arrMyRankText[3].text = string.Format("내 순위 : {0}", BackEndManager.Instance.m_dicMyRank["BossWin"]);
        }

        if (BackEndManager.Instance.m_dicMyRank["ManyAmountWin"] <= 0)
        {
            m_arrMyRankText[4].text = string.Format("내 순위 : 없음");
        }
        else
        {
            m_arrMyRankText[4].text = string.Format("내 순위 : {0}", BackEndManager.Instance.m_dicMyRank["ManyAmountWin"]);
        }


        if (BackEndManager.Instance.m_dicMyRank["ATBestFloor"] <= 0)
        {
            m_arrMyRankText[5].text = string.Format("내 순위 : 없음");
        }
        else
        {
            m_arrMyRankText[5].text = string.Format("내 순위 : {0}", BackEndManager.Instance.m_dicMyRank["ATBestFloor"]);
        }

        if (BackEndManager.Instance.m_dicMyRank["ATKillEnemy"] <= 0)
        {
            m_arrMyRankText[6].text = string.Format("내 순위 : 없음");
        }
        else
        {
            m_arrMyRankText[6].text = string.Format("내 순위 : {0}", BackEndManager.Instance.m_dicMyRank["ATKillEnemy"]);
        }

        // The backend rank data is cleared and set to null once consumed. The next game scene's
        // GetUUID makes it anew.
        BackEndManager.Instance.m_dicRankJsonData.Clear();
        BackEndManager.Instance.m_dicRankJsonData = null;
        BackEndManager.Instance.m_dicMyRank.Clear();
        BackEndManager.Instance.m_dicMyRank = null;

        // Forces a full garbage collection right after dropping the rank data, which can stall the
        // current frame.
        System.GC.Collect();
    }

    /// <summary>
    /// Handles a redeemed code. It looks the code up in the coupon table cached in PlayerPrefs
    /// under SingleCoupon, grants up to three rewards, shows the reward panel and points the back
    /// button at closing that panel.
    /// </summary>
    public void SuccessCoupon(string _sCouponCode)
    {
        GameManager.Instance.OnCurrEscape = OnClick_CouponReward_Ok;
        m_couponPanel.Close();

        // off all item
        int _count = m_arrCouponRewardItem.Length;
        // Hide every slot first so that slots from an earlier coupon do not stay visible.
        for (int i = 0; i < _count; ++i)
        {
            m_arrCouponRewardItem[i].SetActive(false);
        }

        // set reward
        JsonData _jd = JsonMapper.ToObject(PlayerPrefs.GetString("SingleCoupon"));
        int _indexNum = -1;
        _count = _jd["rows"].Count;
        // Linear, ordinal, case-sensitive search for the row whose CouponNumber.S equals the code;
        // the first match wins.
        for (int i = 0; i < _count; ++i)
        {
            if (_jd["rows"][i]["CouponNumber"]["S"].ToString().Equals(_sCouponCode))
            {
                _indexNum = i;
                break;
            }
        }

        string _sItemName = string.Empty;
        // Exactly three item columns are read, and a column whose value is the text "null" leaves
        // its slot hidden.
        for (int i = 0; i < 3; ++i)
        {
            // (i + 1).ToString("00") pads to two digits, so i = 0 reads Item_01 and i = 2 reads
            // Item_03.
            _sItemName = _jd["rows"][_indexNum]["Item_" + (i + 1).ToString("00")]["S"].ToString();
            if (_sItemName.Equals("null"))
            {
                continue;
            }

            // set img
            m_arrCouponRewardItemImage[i].sprite = Resources.Load<Sprite>("Images/UI/" + _sItemName);
            // In the custom format "00_Num", the text _Num is copied literally after the padded
            // number, so i = 0 reads the column Item_01_Num. Its S value must parse as an int.
            int _num = int.Parse(_jd["rows"][_indexNum]["Item_" + (i + 1).ToString("00_Num")]["S"].ToString());

            // set num
            m_arrCouponRewardItemNumText[i].text = "+" + OptionManager.Instance.CalcMoneyToString(_num);

            // get item and on
            switch (_sItemName)
            {
                case "Gold":
                    Trainer.Instance.AddGold(_num);
                    break;
                case "RJ":
                    Trainer.Instance.AddRedJelly(_num);
                    break;
                case "RBJ":
                    Trainer.Instance.AddRainbowJelly(_num);
                    break;
            }
            m_arrCouponRewardItem[i].SetActive(true);
        }
        
        GameManager.Instance.PlaySoundNewAnt();
        m_couponRewardPanel.Open();
    }

    /// <summary>
    /// Puts the error text in the coupon panel, which stays open so the player can retry.
    /// </summary>
    public void FailCoupon(string _sError)
    {
        m_couponNoticeText.text = _sError;
        return;
    }

    public void OnClickOepn_SaveAndLoad()
    {
        GameManager.Instance.OnCurrEscape = OnClickClose_SaveAndLoad;
        // Shows the last server-save time stored locally under LastServerSaveTime, or nothing
        // after the label when no time is stored.
        m_lastSaveTimeText.text = "마지막으로 저장된 시간:\n" + CustomUtile.ES2_Load<string>("LastServerSaveTime", string.Empty);
        m_saveAndLoadPanel.GetComponent<ScaleLerpUI>().Open();
    }

    public void OnClickClose_SaveAndLoad()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseGameOption;
        m_saveAndLoadPanel.GetComponent<ScaleLerpUI>().Close();
    }

    public void OnClick_OpenSaveCheckPanel()
    {
        // Back from either check panel returns to closing the save/load panel, not the whole
        // options menu.
        GameManager.Instance.OnCurrEscape = OnClick_CloseSaveCheckPanel;
        m_saveChackPanel.SetActive(true);
    }

    public void OnClick_CloseSaveCheckPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClickClose_SaveAndLoad;
        m_saveChackPanel.SetActive(false);
    }

    /// <summary>
    /// The local GameManager.Save runs before the coroutine starts the server save. Closing the
    /// check panel first puts the back button on closing the save/load panel until a result panel
    /// takes over.
    /// </summary>
    public void OnClick_Save_Ok()
    {
        GameManager.Instance.Save();
        OnClick_CloseSaveCheckPanel();
        m_saveAndLoadText.text = "저장하는 중입니다.";
        StartCoroutine(Co_StartSave());
    }

    public void OnClick_OpenLoadCheckPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseLoadCheckPanel;
        m_loadCheckPanel.SetActive(true);
    }

    public void OnClick_CloseLoadCheckPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClickClose_SaveAndLoad;
        m_loadCheckPanel.SetActive(false);
    }

    public void OnClick_Load_Ok()
    {
        OnClick_CloseLoadCheckPanel();
        m_saveAndLoadText.text = "불러오는 중입니다.";
        // Raised before the coroutine so it is already set when BackEndManager.CheckLoadData is
        // called.
        m_isLoad = true;
        StartCoroutine(Co_StartLoad());
    }

    public void OnClick_NoDataForLoadOk()
    {
        // Each result panel's OK returns back-button handling to closing the save/load panel.
        GameManager.Instance.OnCurrEscape = OnClickClose_SaveAndLoad;
        m_nodataForLoadPanel.SetActive(false);
    }

    public void OnClick_SaveSuccessOk()
    {
        GameManager.Instance.OnCurrEscape = OnClickClose_SaveAndLoad;
        m_saveSuccessPanel.SetActive(false);
    }

    public void OnClick_SaveFailOk()
    {
        GameManager.Instance.OnCurrEscape = OnClickClose_SaveAndLoad;
        m_saveFailPanel.SetActive(false);
    }

    public void OnClickGoToCafe()
    {
        Application.OpenURL("http://community.example/antgame");
    }


    /// <summary>
    /// Hides the options panel while the ranking overview shows; OnClick_CloseAllRanking reopens
    /// it.
    /// </summary>
    public void OnClick_OpenAllRanking()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseAllRanking;
        m_gameOptionScaleLerpUI.Close();
        m_allRankPanel.SetActive(true);
    }

    public void OnClick_OpenRankingContent(int _nIndex)
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseRankingContent;
        // _nIndex uses SetRank's board order; an index outside m_arrRankPanel throws before any
        // panel changes.
        m_currRankPanel = m_arrRankPanel[_nIndex];
        m_allRankScrollView.SetActive(false);
        m_currRankPanel.SetActive(true);
    }

    public void OnClick_CloseRankingContent()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseAllRanking;
        m_currRankPanel.SetActive(false);
        m_currRankPanel = null;
        m_allRankScrollView.SetActive(true);
    }

    public void OnClick_OpenAttendance()
    {
        GameManager.Instance.m_attendanceController.OpenForGameOption();
    }

    public void OnClick_CloseAllRanking()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseGameOption;
        m_gameOptionScaleLerpUI.Open();
        m_allRankPanel.SetActive(false);
    }

    public void OnClick_OpenQuitGamePanel()
    {
        // Points the current handler at the exit dialog's No handler, then calls the final escape
        // handler directly.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnClickGameExit_No;
        GameManager.Instance.OnFinalEscape();
    }

    #region GameOption
    public void OnClickOpenGameOption()
    {
        // Unwinds whatever panel chain is open: each call runs the current close handler, which
        // sets OnCurrEscape to its parent's close, until the chain reaches OnFinalEscape. For
        // example, from the save-check panel it runs OnClick_CloseSaveCheckPanel, then
        // OnClickClose_SaveAndLoad, then OnClickCloseGameOption.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }
        GameManager.Instance.OnCurrEscape = OnClickCloseGameOption;

        // Swiping is blocked while the menu is open and restored in OnClickCloseGameOption.
        SwipeManager.Instance.m_isSwipe = false;
        m_isGameOptionOpen = true;
        m_blackAlphaPanel.SetActive(true);
        m_gameOptionScaleLerpUI.Open();
    }

    public void OnClickCloseGameOption()
    {
        // Restoring the root handler is also what ends the unwinding loop in
        // OnClickOpenGameOption.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        SwipeManager.Instance.m_isSwipe = true;
        m_isGameOptionOpen = false;
        m_blackAlphaPanel.SetActive(false);
        m_gameOptionScaleLerpUI.Close();
    }

    public void OnClick_OpenMyInfo()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseMyInfo;
        // Refreshes the TopUI info texts, ant and costume before the panel opens, so it shows
        // current data.
        TopUI.Instance.SetMyInfoLeftText();
        TopUI.Instance.SetMyInfoRightText();
        TopUI.Instance.SetMyInfoAnt();
        TopUI.Instance.SetTrainerCostum();
        m_gameOptionScaleLerpUI.Close();
        m_myInfoPanel.Open();
    }

    public void OnClick_CloseMyInfo()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseGameOption;
        m_gameOptionScaleLerpUI.Open();
        m_myInfoPanel.Close();
    }

    public void OnClick_OpenCoupon()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseCoupon;
        // Both texts are cleared so a previous code or error does not linger on reopening.
        m_couponCodeText.text = string.Empty;
        m_couponNoticeText.text = string.Empty;
        m_gameOptionScaleLerpUI.Close();
        m_couponPanel.Open();
    }

    public void OnClick_CloseCoupon()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseGameOption;
        m_couponPanel.Close();
        m_gameOptionScaleLerpUI.Open();
    }

    public void OnClick_CouponOk()
    {
        // Only forwards the entered text; this method does no check for an empty code.
        BackEndManager.Instance.Coupon(m_couponCodeText.text);
    }

    public void OnClick_CouponReward_Ok()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseGameOption;
        m_couponRewardPanel.Close();
        m_gameOptionScaleLerpUI.Open();
    }

    public void OnClick_Open_NoticePanel()
    {
        // Unlike the other openers, this one leaves OnCurrEscape unchanged.
        m_gameOptionScaleLerpUI.Close();
        NoticeAntEventManager.Instance.OpenNoticeAndEventPanel();
    }

    public void OnClick_Open_HyperMachinery()
    {
        GameManager.Instance.OnCurrEscape = OnClick_Close_HyperMerchinery;
        m_gameOptionScaleLerpUI.Close();
        m_hyperMerchineryPanel.Open();
    }

    public void OnClick_Close_HyperMerchinery()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseGameOption;
        m_hyperMerchineryPanel.Close();
        m_gameOptionScaleLerpUI.Open();
    }

    public void OnClick_Check_MachineryCoupon()
    {
        // Below arrival stage 101 the button does nothing; from 101 on it replaces the button
        // text.
        if (StageManager.Instance.m_nArrivalStage < 101)
        {
            return;
        }
        m_hyperMachinerycCouponButtonText.text = "ANTKING";
    }

    public void OnClick_GoMachinery()
    {
        Application.OpenURL("market://details?id=com.example.hypermachinery");
    }

    public void OnClick_Review()
    {
        Application.OpenURL("market://details?id=com.example.antgame");
    }

    public void OnChanged_BGMToggle(Toggle _toggle)
    {
        // Toggle on stores 0 (muted) and off stores 0.5, the same default Init_BGMToggle reads;
        // OptionManager.SetBGMVolume is called afterwards.
        if (_toggle.isOn)
        {
            PlayerPrefs.SetFloat("BGM_Volume", 0f);
        }
        else
        {
            PlayerPrefs.SetFloat("BGM_Volume", 0.5f);
        }

        OptionManager.Instance.SetBGMVolume();
    }

    public void OnChanged_EffctToggle(Toggle _toggle)
    {
        // Only the preference is written here; unlike the BGM handler, no OptionManager call
        // follows.
        if (_toggle.isOn)
        {
            PlayerPrefs.SetFloat("Effect_Volume", 1f);
        }
        else
        {
            PlayerPrefs.SetFloat("Effect_Volume", 0f);
        }
    }

    /// <summary>
    /// hp바 토글 event
    /// </summary>
    public void OnChanged_HpBarToggle(Toggle _toggle)
    {
        if (_toggle.isOn)
        {
            PlayerPrefs.SetString("Enable_HpBar", "On");
            GameManager.Instance.EnableHpBar();
            m_isEnableHpBar = true;
        }
        else
        {
            PlayerPrefs.SetString("Enable_HpBar", "Off");
            // A failure to disable the bars is logged, not rethrown, so m_isEnableHpBar still
            // switches off after the preference is written.
            try
            {
                GameManager.Instance.DisableHpBar();
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            
            m_isEnableHpBar = false;
        }
    }

    public void OnChanged_NeverSleepScreenToggle(Toggle _toggle)
    {
        if (_toggle.isOn)
        {
            PlayerPrefs.SetString("Screen_Never_Sleep", "On");
        }
        else
        {
            PlayerPrefs.SetString("Screen_Never_Sleep", "Off");
        }

        // Called after the preference is written, so it sees the new value.
        OptionManager.Instance.SetScreenNeverSleep();
    }

    public void OnChanged_VibeToggle(Toggle _toggle)
    {
        if (_toggle.isOn)
        {
            PlayerPrefs.SetString("Vibe", "On");
        }
        else
        {
            PlayerPrefs.SetString("Vibe", "Off");
        }
    }

    public void OnChanged_LowSpec(Toggle _toggle)
    {
        if (_toggle.isOn)
        {
            PlayerPrefs.SetString("LowSpec", "On");
        }
        else
        {
            PlayerPrefs.SetString("LowSpec", "Off");
        }
    }
    #endregion

    #region ServerSaveAndLoad
    /// <summary>
    /// Shows the work panel and polls BackEndManager.m_isSaveComplete once per frame. The complete
    /// and fail flags live on BackEndManager and are reset here after being read, so the next save
    /// starts from false. The back button then closes whichever result panel appears.
    /// </summary>
    System.Collections.IEnumerator Co_StartSave()
    {
        m_saveAndLoadWorkPanel.SetActive(true);
        m_saveFailReasonText.enabled = false;

        BackEndManager.Instance.StartSave();
        m_isSave = true;

        while (!BackEndManager.Instance.m_isSaveComplete)
        {
            yield return null;
        }

        m_isSave = false;
        BackEndManager.Instance.m_isSaveComplete = false;
        m_saveAndLoadWorkPanel.SetActive(false);

        if (!BackEndManager.Instance.m_isSaveFail)
        {
            GameManager.Instance.OnCurrEscape = OnClick_SaveSuccessOk;
            m_saveSuccessPanel.SetActive(true);
            // The time shown comes from BackEndManager.m_sLastSaveTime, not from the
            // LastServerSaveTime key read when the panel opens.
            m_lastSaveTimeText.text = "마지막으로 저장된 시간:\n" + BackEndManager.Instance.m_sLastSaveTime;
        }
        else
        {
            GameManager.Instance.OnCurrEscape = OnClick_SaveFailOk;
            m_saveFailPanel.SetActive(true);
            BackEndManager.Instance.m_isSaveFail = false;
        }
    }

    /// <summary>
    /// Only waits for BackEndManager.m_isLoadComplete and hides the work panel; this coroutine
    /// opens no result panel itself.
    /// </summary>
    System.Collections.IEnumerator Co_StartLoad()
    {
        m_saveAndLoadWorkPanel.SetActive(true);

        BackEndManager.Instance.CheckLoadData();

        while (!BackEndManager.Instance.m_isLoadComplete)
        {
            yield return null;
        }

        BackEndManager.Instance.m_isLoadComplete = false;
        m_saveAndLoadWorkPanel.SetActive(false);
    }
    #endregion
}
