using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The class is reached through the static Instance assigned in Awake, so one live store is
/// expected; if several woke, the last Awake would own Instance.
/// </summary>
public class StoreManager : MonoBehaviour
{
    //Json
    public JsonData m_jd_TrainerCustom;
    public JsonData m_jd_Mileage;

    //private
    private ObscuredBool[] m_isArrSuccessAdsTime;
    /// <summary>
    /// Sub-second time for each cooldown slot, in the same order as m_isArrSuccessAdsTime: 0 Ads_G,
    /// 1 Ads_RJ, 2 Ads_RBJ, 3 Free_RJ, 4 Free_RBJ. A slot collects time only while its ready flag
    /// is false. Each time it reaches one second it is zeroed and one second is taken off the
    /// matching remain counter.
    /// </summary>
    private ObscuredFloat[] m_fArrAdsElpasedTime;
    //Public
    public static StoreManager Instance;
    public enum ePurchaseType {E_NORMAL, E_CUSTOM };
    /// <summary>
    /// OnClick_Purchase_Package_Ok sets this to E_NORMAL and OnClick_CustomPackagePurchase_Ok sets
    /// it to E_CUSTOM, in both cases just before the return-policy panel opens; this class only
    /// writes it.
    /// </summary>
    public ePurchaseType m_ePurchaseType;

    public UnityAds m_unityAds;
    public Admob m_admob;
    public IAPManager m_iapManager;


    public GameObject m_storePanel;
    public Image[] m_tabImage;
    public GameObject[] m_tabScrollView;
    public Image[] m_packageTabImage;
    public GameObject[] m_packageTabScrollView;

    //Package Data
    [Header("Public")]
    public JsonData m_package_jd;
    //Charge Data
    public JsonData m_charge_jd;

    //구매확인 패널
    public GameObject m_blackAlphaPanel;
    public GameObject m_purchaseCheckPanel;
        //구매학인 보상팬널
    public GameObject m_purchaseRewardPanel;
    /// <summary>
    /// GetPurchaseReward fills these reward slots in order. Mileage rewards take no slot, so both
    /// arrays need at least as many entries as the non-mileage rewards of any single purchase.
    /// </summary>
    public Image[] m_arrPurchaseRewardImage;
    public Text[] m_arrPurchaseRewardText;
    //------------------
    //패키지 구매확인
    public Text m_purchase_NameText;
    public Text m_purchase_PirceText;
    /// <summary>
    /// The three product rows of the package/charge check panel, matched to the Prod_01..Prod_03
    /// columns. A row whose name column holds the text "null" stays hidden.
    /// </summary>
    public GameObject[] m_prodcut_Panel;
    public Image[] m_product_Image;
    public Text[] m_product_NumText;
    public Text m_additionalExplanationText;
    //------------------

    //무료 아이템
    [Header("Free")]
    public ObscuredInt m_nAdsCoolTime = 1200;
    /// <summary>
    /// Cooldowns in seconds: 1200 restarts a timer at 20 minutes, shown as "20 : 00". Ad slots
    /// restart from m_nAdsCoolTime and the two free slots from m_nFreeProdCoolTime.
    /// </summary>
    public ObscuredInt m_nFreeProdCoolTime = 1200;
    [HideInInspector]
    public ObscuredInt m_nAdsCount = 0;
    /// <summary>
    /// Daily view counters for the two ad paths. OnClick_ShowAds compares them against 25, Save
    /// persists them, and Init or CheckPrevDayToNowDay zero them when the day changes.
    /// </summary>
    [HideInInspector]
    public ObscuredInt m_nAdmobCount = 0;

    //free dateTime
    public ObscuredInt m_nAds_G_RemainTime;
    /// <summary>
    /// Seconds left on each cooldown slot. A value at or below zero means the slot is claimable.
    /// Each is persisted under a key of the same shape, for example Ads_RJ_RemainTime.
    /// </summary>
    public ObscuredInt m_nAds_RJ_RemainTime;
    public ObscuredInt m_nAds_RBJ_RemainTime;
    public ObscuredInt m_nFree_RJ_RemainTime;
    public ObscuredInt m_nFree_RBJ_RemainTime;
    //free Transform
    public Transform[] m_free_Ads_Tr;
    /// <summary>
    /// Spawn origins for rewards. m_free_Ads_Tr is indexed by the ad item code (0 gold, 1 RJ, 2
    /// RBJ) and m_free_NoneAds_Tr by the free item code (0 RJ, 1 RBJ).
    /// </summary>
    public Transform[] m_free_NoneAds_Tr;
    //free Button
    public Button m_ads_G_RemainTimeButton;
    public Button m_ads_RJ_RemainTimeButton;
    public Button m_ads_RBJ_RemainTimeButton;
    public Button m_free_RJ_RemainTimeButton;
    public Button m_free_RBJ_RemainTimeButton;
    //free RemainTime
    public Text m_ads_G_RemainTimeText;
    public Text m_ads_RJ_RemainTimeText;
    public Text m_ads_RBJ_RemainTimeText;
    public Text m_free_RJ_RemainTimeText;
    public Text m_free_RBJ_RemainTimeText;

    //----------------------------------------
    //패키지
    [Header("Package")]
    public GameObject[] m_arrAttendancePackageObj;
    public GameObject[] m_arrRemovalAdsPackageObj;
    public GameObject[] m_arrStartPackageObj;
    public GameObject m_redJellyPackage_Obj;
    public GameObject m_jellyPiecePackage_Obj;
    public GameObject m_LimitedRainbowJellyBombPackage_Obj;
    public GameObject m_LimitedRainbowJellySmallPackage_Obj;
    public GameObject m_LimitedJellyPieceBombPackage_Obj;
    public GameObject m_LimitedJellyPieceSmallPackage_Obj;
    public GameObject[] m_rainbowPackage_Obj;
    public GameObject[] m_synthesizePackage_Obj;
    /// <summary>
    /// Row of the package or charge table opened last. m_sConsumbleCode is the product id that
    /// OnClick_ReturnPolicy_Ok hands to IAPManager; the package/charge panels set it, and so does
    /// the custom package panel.
    /// </summary>
    public ObscuredInt m_nPurchase_Package_Code = 0;
    public ObscuredString m_sConsumbleCode = string.Empty;
    //----------------------------------------

    //------------------------알림창-------------------
    [Header("Alarm")]
    public GameObject m_outsideAlarmBGObj;
    public GameObject m_insideAlarmBGObj;
    public Text m_outsideAlarmText;
    public Text m_insideAlarmText;
    /// <summary>
    /// Count of rewards waiting to be claimed, shown on both alarm badges; setAlarm keeps the count
    /// and the badges in step.
    /// </summary>
    public ObscuredInt m_nAlarmCount = 0;
    //------------------------------------------


    //---------------검증 확인 패널-------
    [Header("Purchase")]
    public GameObject m_purchaseItemCheckPanel;
    public ObscuredString m_sItemCode;
    /// <summary>
    /// Item code and transaction id of the purchase under validation, kept so the reward methods
    /// can report them to BackEndManager after granting.
    /// </summary>
    public ObscuredString m_sTransactionID;
    public enum ePurchaseItem
    {
        E_ADS, E_GOLD, E_RED_JELLY, E_RAINBOW_JELLY, E_BONUS_RAINBOW_JELLY, E_JELLY_PIECE, E_ATTENDANCE, E_MILEAGE
    };
    /// <summary>
    /// Rewards of the pending normal purchase. The five-argument CheckPurchaseReceipt fills it and
    /// SuccessPurchase consumes it.
    /// </summary>
    public Dictionary<ePurchaseItem, int> m_dicPurchaseItem;

    //---------------------------------------
    public ScaleLerpUI m_validateFailPanel;
    public Text m_validateFailText;
    //-----------------------------

    //충전, 마일리지 패널
    public Image[] m_arrChargeAndMileageBtnImage;
    public GameObject[] m_arrChargeAndMileageScrollView;
    public Text m_purchaseMileageNumText;
    //--------------------------------------

    [Header("Return Policy")]
    public ScaleLerpUI m_returnPolicyPanel;

    [Header("Save")]
    public GameObject m_SaveWorkPanel;

    //---------Custom----------
    [Header("Custom")]
    //구매 확인 패널
    public ScaleLerpUI m_partsPurchaseCheckPanel;
    public ScaleLerpUI m_customPackagePurchaseCheckPanel;
    public Image m_partsPurchaseImage;
    public Text m_partsPurchaseNameText;
    public GameObject m_purchaseCustomRewardPanel;

    public GameObject m_DressRoomPanel;
    public GameObject m_mainButtonGroup;
    public GameObject m_mainScrollViewGroup;

    public GameObject m_customButtonCroup;
    public GameObject m_customScrollViewGroup;
    public Image[] m_customBtnImage;
    public GameObject[] m_customScrollView;
    public DressRoomAnim m_dressRoomAnim;  

    //커스텀 패키지
    public Transform[] m_arrCustomContentTr;
    public GameObject m_customPackagePrefab;
    public GameObject[] m_arrCustomPartsPrefab;
    public Dictionary<int, GameObject> m_dicCustomPackage;
    /// <summary>
    /// Package tiles keyed by custom-table row. Part tiles are keyed first by slot (0 hat, 1 top, 2
    /// bottom, 3 weapon, 4 case, as GetPurchaseCustomReward reads them) and then by row. Awake
    /// rebuilds both, and they hold only rows that got a tile.
    /// </summary>
    public Dictionary<int, Dictionary<int, CustomParts>> m_dicCustomParts;

    //Choise Parts
    CustomParts m_purchaseCustomParts;
    CustomParts.eParts m_ePurchaseParts;
    /// <summary>
    /// The part chosen in OpenCustomPartsPurchaseCheckPanel and bought in OnClick_PurchaseParts_Ok.
    /// Its tile, slot and row are set together before Ok can act on them.
    /// </summary>
    ObscuredInt m_nPurchasePartsNum = 0;

    //패키지 구매 확인 패널
    public Text m_customPackagePurchaseNameText;
    public Text m_customPackagePurchasePriceText;
    public Image[] m_arrCustomPackagePurchaseImg;
    public Text[] m_arrCustomPackagePurchaseNameText;
    public Text m_retrunRBJNumText;
    ObscuredInt m_nPurchasePackageCodeNum = 0;
    /// <summary>
    /// Row of the custom package being bought, and how many of its five parts the player already
    /// owns. GetPurchaseCustomReward refunds each owned part as 200 rainbow jelly.
    /// </summary>
    ObscuredInt m_nReturnRBJNum = 0;

    //패키지 구매 보상
    public GameObject[] m_arrPurchaseCustomRewardContent;
    public Image[] m_arrPurchaseCustomRewardImage;
    public Text[] m_arrPurchaseCustomRewardNameText;
    public GameObject m_purchaseCustomRewardReturnRBJContent;
    public Text m_purchaseCustomRewardReturnRBJNumText;

    //--------------------Pet------------------------
    [Header("Pet")]
    public GameObject m_petContentPrefab;
    public Transform m_petContentTr;

    public GameObject m_petDetailPanel;
    public PetContentAnim m_petContentAnim;
    public Text m_petNameText;
    public Text m_petPriceText;

    int m_nChoisePetPrice = 0;
    int m_nChoisePetCodeNum = 0;
    /// <summary>
    /// The pet chosen in OpenPetDetail: its price, code and tile, read by OnClick_PurchasePet_Ok.
    /// </summary>
    PetContent m_choisePetContent;
    //마일리지
    [Header("Mileage")]
    public Text m_mileageNumText;

    public ScaleLerpUI m_purchaseMileageCheckPanel;
    public Image m_mileageProductImage;
    public Text m_mileageProductNameText;
    public Text m_mileageProdcutNumtext;
    public Text m_needMileageNumText;
    ObscuredInt m_nMileageChoiseProductIndex = 0;
    ObscuredInt m_nMileageProductPrice = 0;
    ObscuredString m_sMileageProductName = null;
    /// <summary>
    /// Mileage product picked in OnClick_PurchaseMileage: table row, mileage cost, item key and
    /// amount. The Ok handler grants only the keys RJ, RBJ, JP and AllSample.
    /// </summary>
    ObscuredInt m_nMileageProductNum = 0;

    public GameObject m_mileageJellyContent;
    public Image m_mileageJellyImage;
    public Text m_mileageJellyNumText;
    public GameObject[] m_arrMileageAntSampleContent;
    public Text[] m_arrMileageAntSampleNumText;

    public GameObject m_purchaseMileageRewardPanel;

    public GameObject m_mileageExplanationPanel;
    #region
    /// <summary>
    /// Sets the singleton and parses the four product tables from PlayerPrefs, so those strings
    /// must hold valid JSON before this object wakes. The ready flags start all false, so every
    /// slot ticks in FixedUpdate until Init decides per slot. Each tab group is reset to its first
    /// page, and the package and part tiles are built from the custom table.
    /// </summary>
    void Awake()
    {
        Instance = this;
        m_package_jd = JsonMapper.ToObject(PlayerPrefs.GetString("Purchase_Package"));
        m_charge_jd = JsonMapper.ToObject(PlayerPrefs.GetString("Purchase_Charge"));
        m_jd_TrainerCustom = JsonMapper.ToObject(PlayerPrefs.GetString("Trainer_Custom"));
        m_jd_Mileage = JsonMapper.ToObject(PlayerPrefs.GetString("MileageProduct"));
        m_isArrSuccessAdsTime = new ObscuredBool[5];
        m_fArrAdsElpasedTime = new ObscuredFloat[5];

        Init_PurchasePackage();

        OnClick_Tab(0);
        OnClick_Tab_Package(0);
        OnClick_Tab_ChargeAndMileage(0);
        OnClick_Tab_Custom(0);
        SetMileageNumText();

        Init_CustomPackage();
        Init_CustomParts();

        // The ad counters come from local storage here; Init later zeroes them if the saved day
        // differs from the server day.
        m_nAdsCount = CustomUtile.ES2_Load<int>("AdsCount", 0);
        m_nAdmobCount = CustomUtile.ES2_Load<int>("AdmobCount", 0);
    }

    /// <summary>
    /// Pet tiles are built in Start rather than Awake, so PetManager.Instance.m_jd_Pet is read only
    /// after every active object's Awake has run.
    /// </summary>
    void Start()
    {
        Init_Pet();
    }
    /// <summary>
    /// Ticks the five cooldown slots with one shared pattern. While a slot is not ready, its
    /// accumulator collects time; at one second it resets, shows the current remaining time and
    /// then subtracts one. With 1200 left the label shows "20 : 00" and the counter becomes 1199.
    /// With 1 left it shows "00 : 01" and drops to 0, and one second later the slot turns ready,
    /// enables its button, saves the value and sets its label.
    /// </summary>
    private void FixedUpdate()
    {
        if(!m_isArrSuccessAdsTime[0])
        {
            m_fArrAdsElpasedTime[0] += Time.fixedDeltaTime;
            if (m_fArrAdsElpasedTime[0] >= 1f)
            {
                m_fArrAdsElpasedTime[0] = 0f;
                // Ready branch for the ad slots. Without a stored Removal_Ads_Package flag the
                // label asks the player to watch an ad. With the flag it shows the claim label and
                // raises the alarm count, since OnClick_ShowAds then grants the reward without an
                // ad.
                if ((int)m_nAds_G_RemainTime <= 0) {
                    
                    m_ads_G_RemainTimeButton.enabled = true;
                    m_isArrSuccessAdsTime[0] = true;
                    // Saving the zero or negative value makes a restart treat the slot as ready,
                    // because Init subtracts elapsed time and the result stays at or below zero.
                    ES2.Save<int>((int)m_nAds_G_RemainTime, "Ads_G_RemainTime");
                    if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
                    {
                        m_ads_G_RemainTimeText.text = "광고 보기";
                    }
                    else
                    {
                        m_ads_G_RemainTimeText.text = "받 기";
                        setAlarm(1);
                    }
                }
                else {
                    // Minutes and seconds are shown before the decrement, each padded to two
                    // digits: 75 seconds becomes "01 : 15".
                    m_ads_G_RemainTimeText.text = string.Format("{0} : {1}", 
                        ((int)m_nAds_G_RemainTime / 60).ToString("00"),
                        ((int)m_nAds_G_RemainTime % 60).ToString("00"));
                    m_nAds_G_RemainTime--;
                }
            }
        }

        if (!m_isArrSuccessAdsTime[1])
        {
            m_fArrAdsElpasedTime[1] += Time.fixedDeltaTime;
            if (m_fArrAdsElpasedTime[1] >= 1f)
            {
                m_fArrAdsElpasedTime[1] = 0f;
                if ((int)m_nAds_RJ_RemainTime <= 0)
                {
                    m_isArrSuccessAdsTime[1] = true;
                    m_ads_RJ_RemainTimeButton.enabled = true;

                    ES2.Save<int>((int)m_nAds_RJ_RemainTime, "Ads_RJ_RemainTime");
                    if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
                    {
                        m_ads_RJ_RemainTimeText.text = "광고 보기";
                    }
                    else
                    {
                        m_ads_RJ_RemainTimeText.text = "받 기";
                        setAlarm(1);
                    }
                }
                else
                {
                    m_ads_RJ_RemainTimeText.text = string.Format("{0} : {1}",
                        ((int)m_nAds_RJ_RemainTime / 60).ToString("00"),
                        ((int)m_nAds_RJ_RemainTime % 60).ToString("00"));
                    m_nAds_RJ_RemainTime--;
                }
            }
        }

        if (!m_isArrSuccessAdsTime[2])
        {
            m_fArrAdsElpasedTime[2] += Time.fixedDeltaTime;
            if (m_fArrAdsElpasedTime[2] >= 1f)
            {
                m_fArrAdsElpasedTime[2] = 0f;
                if ((int)m_nAds_RBJ_RemainTime <= 0)
                {
                    m_isArrSuccessAdsTime[2] = true;
                    m_ads_RBJ_RemainTimeButton.enabled = true;

                    ES2.Save<int>((int)m_nAds_RBJ_RemainTime, "Ads_RBJ_RemainTime");
                    if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
                    {
                        m_ads_RBJ_RemainTimeText.text = "광고 보기";
                    }
                    else
                    {
                        m_ads_RBJ_RemainTimeText.text = "받 기";
                        setAlarm(1);
                    }
                }
                else
                {
                    m_ads_RBJ_RemainTimeText.text = string.Format("{0} : {1}",
                        ((int)m_nAds_RBJ_RemainTime / 60).ToString("00"),
                        ((int)m_nAds_RBJ_RemainTime % 60).ToString("00"));
                    m_nAds_RBJ_RemainTime--;
                }
            }
        }

        if (!m_isArrSuccessAdsTime[3])
        {
            m_fArrAdsElpasedTime[3] += Time.fixedDeltaTime;
            if (m_fArrAdsElpasedTime[3] >= 1f)
            {
                m_fArrAdsElpasedTime[3] = 0f;
                // The free slots have no ad path. Reaching zero always shows the claim label and
                // adds one alarm, which Reset_Free_RedJelly and Reset_Free_RainbowJelly take back.
                if ((int)m_nFree_RJ_RemainTime <= 0)
                {
                    ES2.Save<int>((int)m_nFree_RJ_RemainTime, "Free_RJ_RemainTime");
                    m_isArrSuccessAdsTime[3] = true;
                    m_free_RJ_RemainTimeButton.enabled = true;
                    m_free_RJ_RemainTimeText.text = "받 기";
                    setAlarm(1);
                }
                else
                {
                    m_free_RJ_RemainTimeText.text = string.Format("{0} : {1}",
                        ((int)m_nFree_RJ_RemainTime / 60).ToString("00"),
                        ((int)m_nFree_RJ_RemainTime % 60).ToString("00"));
                    m_nFree_RJ_RemainTime--;
                }
            }
        }

        if (!m_isArrSuccessAdsTime[4])
        {
            m_fArrAdsElpasedTime[4] += Time.deltaTime;
            if (m_fArrAdsElpasedTime[4] >= 1f)
            {
                m_fArrAdsElpasedTime[4] = 0f;
                if ((int)m_nFree_RBJ_RemainTime <= 0)
                {
                    ES2.Save<int>((int)m_nFree_RBJ_RemainTime, "Free_RBJ_RemainTime");
                    m_isArrSuccessAdsTime[4] = true;
                    m_free_RBJ_RemainTimeButton.enabled = true;
                    m_free_RBJ_RemainTimeText.text = "받 기";
                    setAlarm(1);
                    
                }
                else
                {
                    m_free_RBJ_RemainTimeText.text = string.Format("{0} : {1}",
                        ((int)m_nFree_RBJ_RemainTime / 60).ToString("00"),
                        ((int)m_nFree_RBJ_RemainTime % 60).ToString("00"));
                    m_nFree_RBJ_RemainTime--;
                }
            }
        }
    }

    #endregion
    /// <summary>
    /// Restores every cooldown from its stored remaining time and the server time in
    /// BackEndManager.m_sServerTime, so it has to run after that string holds a parseable date. It
    /// then zeroes the daily ad counters when no LastSaveTime exists or when the saved day differs
    /// from the server day.
    /// </summary>
    public void Init()
    {
        string sServerTime = BackEndManager.Instance.m_sServerTime;
        Init_Ads_G_RemainTime(sServerTime);
        Init_Ads_RJ_RemainTime(sServerTime);
        Init_Ads_RBJ_RemainTime(sServerTime);
        Init_Free_RJ_RemainTime(sServerTime);
        Init_Free_RBJ_RemainTime(sServerTime);

    
        string sLastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        // With no save time the counters are only zeroed in memory; the changed-day branch below
        // also writes them to storage.
        if (sLastSaveTime.Equals(string.Empty))
        {
            m_nAdsCount = 0;
            m_nAdmobCount = 0;

        }
        else
        {
            // Only the day of the month is compared: a saved day 3 against server day 4 resets the
            // counters, while equal day numbers leave them alone.
            int prevDay = System.DateTime.Parse(sLastSaveTime).Day;
            int nowDay = System.DateTime.Parse(sServerTime).Day;
            if (prevDay != nowDay)
            {
                m_nAdsCount = 0;
                m_nAdmobCount = 0;

                ES2.Save<int>((int)m_nAdsCount, "AdsCount");
                ES2.Save<int>((int)m_nAdmobCount, "AdmobCount");

            }
        }
    }

    #region 메소드 1
    /// <summary>
    /// Writes the five remaining times and both ad counters. The Init methods subtract LastSaveTime
    /// from server time, but this class only reads that key and never writes it.
    /// </summary>
    public void Save()
    {
        ES2.Save<int>((int)m_nAds_G_RemainTime, "Ads_G_RemainTime");
        ES2.Save<int>((int)m_nAds_RJ_RemainTime, "Ads_RJ_RemainTime");
        ES2.Save<int>((int)m_nAds_RBJ_RemainTime, "Ads_RBJ_RemainTime");
        ES2.Save<int>((int)m_nFree_RJ_RemainTime, "Free_RJ_RemainTime");
        ES2.Save<int>((int)m_nFree_RBJ_RemainTime, "Free_RBJ_RemainTime");

        ES2.Save<int>((int)m_nAdsCount, "AdsCount");
        ES2.Save<int>((int)m_nAdmobCount, "AdmobCount");
    }

    //----------------------검증 메소드 --------------------
    public void CheckPurchaseReceipt(string _sItemCode, string _sReceipt, string transcationID, Dictionary<ePurchaseItem, int> dicPurchaseItem, string _logType)
    {
        // Stores the item code, transaction id and reward set for the reward step, then shows the
        // checking panel. Co_Start_PurchaseCheckItem starts validation one second later.
        m_sItemCode = _sItemCode;
        m_sTransactionID = transcationID;
        m_dicPurchaseItem = dicPurchaseItem;
        m_purchaseItemCheckPanel.SetActive(true);
        StartCoroutine(Co_Start_PurchaseCheckItem(_sReceipt, _logType));
    }
    /// <summary>
    /// Overload without a reward set. It leaves m_dicPurchaseItem as an earlier call left it, which
    /// suits a path that never reads it, such as SuccessPurchaseCustom.
    /// </summary>
    public void CheckPurchaseReceipt(string _sItemCode, string _sReceipt, string transcationID , string _logType)
    {
        m_purchaseItemCheckPanel.SetActive(true);
        
        m_sItemCode = _sItemCode;
        m_sTransactionID = transcationID;
        StartCoroutine(Co_Start_PurchaseCheckItem(_sReceipt, _logType));
    }

    /// <summary>
    /// Settles a validated normal purchase. A package item code first stores its one-time flag and
    /// reruns Init_PurchasePackage, which hides the bought offer; codes with no case skip straight
    /// to the shared steps. Every code then gets its reward set granted and shown, a local save,
    /// and a server save.
    /// </summary>
    public void SuccessPurchase()
    {
        m_purchaseItemCheckPanel.SetActive(false);
        switch ((string)m_sItemCode)
        {
            #region 패키지 종류
            case "attendance_double_consumable":
            case "attendance_double_02_consumable":
                ES2.Save<int>(1, "Attendance_Package");
                Init_PurchasePackage();
                break;

            case "removal_ads_package_01_consumable":
            case "removal_ads_package_02_consumable":
            case "removal_ads_package_03_consumable":
            case "removal_ads_package_04_consumable":
            case "removal_ads_package_05_consumable":
                // Besides the flag, the top bar is told to switch to its ads-disabled position
                // right away.
                TopUI.Instance.SetAdsDisablePos();
                
                ES2.Save<int>(1, "Removal_Ads_Package");
                Init_PurchasePackage();
                break;

            case "start_package_01_consumable":
            case "start_package_02_consumable":
            case "start_package_03_consumable":
            case "start_package_04_consumable":
            case "start_package_05_consumable":
                ES2.Save<int>(1, "Start_Package");
                Init_PurchasePackage();
                break;
            
            case "redjelly_package_consumable":
                ES2.Save<int>(1, "RedJelly_Package_01");
                Init_PurchasePackage();
                break;
            
            case "rainbow_package_01_consumable":
                // Each rainbow and synthesize product sets its own flag key, and the key's
                // two-digit part is the index Init_PurchasePackage checks: Rainbow_Package_02_01
                // hides m_rainbowPackage_Obj[2].
                ES2.Save<int>(1, "Rainbow_Package_00_01");
                Init_PurchasePackage();
                break;
            case "rainbow_package_02_consumable":
                ES2.Save<int>(1, "Rainbow_Package_01_01");
                Init_PurchasePackage();
                break;
            case "rainbow_package_03_consumable":
                ES2.Save<int>(1, "Rainbow_Package_02_01");
                Init_PurchasePackage();
                break;
            case "rainbow_package_04_consumable":
                ES2.Save<int>(1, "Rainbow_Package_03_01");
                Init_PurchasePackage();
                break;
            
            case "rainbow_synthesize_01_consumable":
                ES2.Save<int>(1, "synthesize_Package_00_01");
                Init_PurchasePackage();
                break;
            case "rainbow_synthesize_02_consumable":
                ES2.Save<int>(1, "synthesize_Package_01_01");
                Init_PurchasePackage();
                break;
            case "rainbow_synthesize_04_consumable":
                ES2.Save<int>(1, "synthesize_Package_02_01");
                Init_PurchasePackage();
                break;
            case "rainbow_synthesize_03_consumable":
                ES2.Save<int>(1, "synthesize_Package_03_01");
                Init_PurchasePackage();
                break;
            
            case "jellypiece_package_consumable":
                ES2.Save<int>(1, "JellyPiece_Package_01");
                Init_PurchasePackage();
                break;
            case "limited_rainbowjelly_bomb_package_consumable":
                ES2.Save<int>(1, "Limited_RainbowJellyBomb_Package");
                Init_PurchasePackage();
                break;
            case "limited_rainbowjelly_small_package_consumable":
                ES2.Save<int>(1, "Limited_RainbowJelly_Small_Package");
                Init_PurchasePackage();
                break;
            case "limited_jellypiece_bomb_package_consumable":
                ES2.Save<int>(1, "Limited_JellyPieceBomb_Package");
                Init_PurchasePackage();
                break;
            case "limited_jellypiece_small_package_consumable":
                ES2.Save<int>(1, "Limited_JellyPiece_Small_Package");
                Init_PurchasePackage();
                break;
                #endregion

        }
        EffectManager.Instance.PlayCoinParticle();
        // Reads m_dicPurchaseItem as the five-argument CheckPurchaseReceipt stored it.
        // GetPurchaseReward reads its Count, so it must not be null here.
        GetPurchaseReward(m_dicPurchaseItem);
        GameManager.Instance.PlaySoundNewAnt();
        GameManager.Instance.Save();
        StartCoroutine(Co_StartSaveForServer());
        

    }

    /// <summary>
    /// Settles a validated custom-package purchase. GetPurchaseCustomReward grants the parts using
    /// the package row and panel contents set in OpenCustomPackagePurchaseCheckPanel, and then the
    /// game saves locally and on the server.
    /// </summary>
    public void SuccessPurchaseCustom()
    {
        m_purchaseItemCheckPanel.SetActive(false);
        GetPurchaseCustomReward();
        EffectManager.Instance.PlayCoinParticle();
        GameManager.Instance.Save();
        GameManager.Instance.PlaySoundNewAnt();
        StartCoroutine(Co_StartSaveForServer());
        
    }
    /// <summary>
    /// Shows the validation failure panel with the status code as its text, and points escape at
    /// closing it.
    /// </summary>
    public void FailPurchase(string _sStatusCode)
    {
        GameManager.Instance.OnCurrEscape = OnClick_ValidateFail_Ok;

        m_blackAlphaPanel.SetActive(true);
        m_purchaseItemCheckPanel.SetActive(false);
        m_validateFailText.text = _sStatusCode;
        m_validateFailPanel.Open();
    }

    //알림 추가
    void setAlarm(int _nNum)
    {
        // Adds a signed step to the pending count and mirrors it to both badges. The badges show
        // only while the count is above zero. Example: two ready slots give 2; claiming one calls
        // setAlarm(-1), which leaves 1 and keeps the badges shown.
        m_nAlarmCount += _nNum;

        m_outsideAlarmText.text = m_nAlarmCount.ToString();
        m_insideAlarmText.text = m_nAlarmCount.ToString();
        if (m_nAlarmCount > 0)
        {
            m_outsideAlarmBGObj.SetActive(true);
            m_insideAlarmBGObj.SetActive(true);
        }
        else
        {
            m_outsideAlarmBGObj.SetActive(false);
            m_insideAlarmBGObj.SetActive(false);
        }
    }


    /// <summary>
    /// Rebuilds slot 0 after a restart. A stored value of 0 or a missing LastSaveTime makes the
    /// slot ready at once; otherwise the seconds between LastSaveTime and server time are taken
    /// off. Example: 600 stored and a save 240 seconds before the server time leave 600 - 240 =
    /// 360, so the button stays disabled and FixedUpdate continues from "06 : 00".
    /// </summary>
    void Init_Ads_G_RemainTime(string sServerTime)
    {
        m_nAds_G_RemainTime = CustomUtile.ES2_Load<int>("Ads_G_RemainTime", 0);
        string sLastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime",string.Empty);
        if (m_nAds_G_RemainTime == 0 || sLastSaveTime == string.Empty)
        {
            m_isArrSuccessAdsTime[0] = true;
            m_ads_G_RemainTimeButton.enabled = true;
            if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
            {
                m_ads_G_RemainTimeText.text = "광고 보기";
            }
            else
            {
                m_ads_G_RemainTimeText.text = "받 기";
                setAlarm(1);
            }
            return;
        }

        // DateTime.Parse throws on text it cannot read, so both the saved time and the server time
        // must be in a parseable format.
        System.DateTime prevSaveTime = System.DateTime.Parse(sLastSaveTime);

        System.TimeSpan elapsedTime = System.DateTime.Parse(sServerTime) - prevSaveTime;
        //남은 시간 - 경과 시간
        m_nAds_G_RemainTime -= (int)elapsedTime.TotalSeconds;
        if ((int)m_nAds_G_RemainTime <= 0)
        {
            m_isArrSuccessAdsTime[0] = true;
            m_ads_G_RemainTimeButton.enabled = true;
            if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
            {
                m_ads_G_RemainTimeText.text = "광고 보기";
            }
            else
            {
                m_ads_G_RemainTimeText.text = "받 기";
                setAlarm(1);
            }
            return;
        }
        //아직 감소가 덜된상태
        m_ads_G_RemainTimeButton.enabled = false;
        m_isArrSuccessAdsTime[0] = false;
    }

    /// <summary>
    /// Same restore as slot 0, applied to slot 1 and its Ads_RJ_RemainTime key, including the
    /// watch-ad or claim label choice.
    /// </summary>
    void Init_Ads_RJ_RemainTime(string sServerTime)
    {
        m_nAds_RJ_RemainTime = CustomUtile.ES2_Load<int>("Ads_RJ_RemainTime", 0);
        string sLastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        if (m_nAds_RJ_RemainTime == 0 || sLastSaveTime == string.Empty)
        {
            m_isArrSuccessAdsTime[1] = true;
            m_ads_RJ_RemainTimeButton.enabled = true;
            if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
            {
                m_ads_RJ_RemainTimeText.text = "광고 보기";
            }
            else
            {
                m_ads_RJ_RemainTimeText.text = "받 기";
                setAlarm(1);
            }
            return;
        }

        System.DateTime prevSaveTime = System.DateTime.Parse(sLastSaveTime);

        System.TimeSpan elapsedTime = System.DateTime.Parse(sServerTime) - prevSaveTime;
        //남은 시간 - 경과 시간
        m_nAds_RJ_RemainTime -= (int)elapsedTime.TotalSeconds;
        if ((int)m_nAds_RJ_RemainTime <= 0)
        {
            m_isArrSuccessAdsTime[1] = true;
            m_ads_RJ_RemainTimeButton.enabled = true;
            if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
            {
                m_ads_RJ_RemainTimeText.text = "광고 보기";
            }
            else
            {
                m_ads_RJ_RemainTimeText.text = "받 기";
                setAlarm(1);
            }
            return;
        }
        //아직 감소가 덜된상태
        m_ads_RJ_RemainTimeButton.enabled = false;
        m_isArrSuccessAdsTime[1] = false;
    }
    /// <summary>
    /// Same restore as slot 0, applied to slot 2 and its Ads_RBJ_RemainTime key.
    /// </summary>
    void Init_Ads_RBJ_RemainTime(string sServerTime)
    {
        m_nAds_RBJ_RemainTime = CustomUtile.ES2_Load<int>("Ads_RBJ_RemainTime", 0);
        string sLastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        if (m_nAds_RBJ_RemainTime == 0 || sLastSaveTime == string.Empty)
        {
            m_isArrSuccessAdsTime[2] = true;
            m_ads_RBJ_RemainTimeButton.enabled = true;
            if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
            {
                m_ads_RBJ_RemainTimeText.text = "광고 보기";
            }
            else
            {
                m_ads_RBJ_RemainTimeText.text = "받 기";
                setAlarm(1);
            }
            return;
        }

        System.DateTime prevSaveTime = System.DateTime.Parse(sLastSaveTime);

        System.TimeSpan elapsedTime = System.DateTime.Parse(sServerTime) - prevSaveTime;
        //남은 시간 - 경과 시간
        m_nAds_RBJ_RemainTime -= (int)elapsedTime.TotalSeconds;
        if ((int)m_nAds_RBJ_RemainTime <= 0)
        {
            m_isArrSuccessAdsTime[2] = true;
            m_ads_RBJ_RemainTimeButton.enabled = true;
            if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
            {
                m_ads_RBJ_RemainTimeText.text = "광고 보기";
            }
            else
            {
                m_ads_RBJ_RemainTimeText.text = "받 기";
                setAlarm(1);
            }
            return;
        }
        //아직 감소가 덜된상태
        m_ads_RBJ_RemainTimeButton.enabled = false;
        m_isArrSuccessAdsTime[2] = false;
    }

    /// <summary>
    /// Restore for free slot 3. There is no ad label: a ready slot always shows the claim label and
    /// raises one alarm.
    /// </summary>
    void Init_Free_RJ_RemainTime(string sServerTime)
    {
        m_nFree_RJ_RemainTime = CustomUtile.ES2_Load<int>("Free_RJ_RemainTime", 0);
        string sLastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        if (m_nFree_RJ_RemainTime == 0 || sLastSaveTime == string.Empty)
        {
            m_isArrSuccessAdsTime[3] = true;
            m_free_RJ_RemainTimeButton.enabled = true;
            m_free_RJ_RemainTimeText.text = "받 기";
            setAlarm(1);
            return;
        }

        System.DateTime prevSaveTime = System.DateTime.Parse(sLastSaveTime);

        System.TimeSpan elapsedTime = System.DateTime.Parse(sServerTime) - prevSaveTime;
        //남은 시간 - 경과 시간
        m_nFree_RJ_RemainTime -= (int)elapsedTime.TotalSeconds;
        if ((int)m_nFree_RJ_RemainTime <= 0)
        {
            m_isArrSuccessAdsTime[3] = true;
            m_free_RJ_RemainTimeButton.enabled = true;
            m_free_RJ_RemainTimeText.text = "받 기";
            setAlarm(1);
            return;
        }
        //아직 감소가 덜된상태
        m_free_RJ_RemainTimeButton.enabled = false;
        m_isArrSuccessAdsTime[3] = false;
    }

    /// <summary>
    /// Restore for free slot 4, identical to slot 3 apart from its key, button and text.
    /// </summary>
    void Init_Free_RBJ_RemainTime(string sServerTime)
    {
        m_nFree_RBJ_RemainTime = CustomUtile.ES2_Load<int>("Free_RBJ_RemainTime", 0);
        string sLastSaveTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        if (m_nFree_RBJ_RemainTime == 0 || sLastSaveTime == string.Empty)
        {
            m_isArrSuccessAdsTime[4] = true;
            m_free_RBJ_RemainTimeButton.enabled = true;
            m_free_RBJ_RemainTimeText.text = "받 기";
            setAlarm(1);
            return;
        }

        System.DateTime prevSaveTime = System.DateTime.Parse(sLastSaveTime);

        System.TimeSpan elapsedTime = System.DateTime.Parse(sServerTime) - prevSaveTime;
        //남은 시간 - 경과 시간
        m_nFree_RBJ_RemainTime -= (int)elapsedTime.TotalSeconds;
        if ((int)m_nFree_RBJ_RemainTime <= 0)
        {
            m_isArrSuccessAdsTime[4] = true;
            m_free_RBJ_RemainTimeButton.enabled = true;
            m_free_RBJ_RemainTimeText.text = "받 기";
            setAlarm(1);
            return;
        }
        //아직 감소가 덜된상태
        m_free_RBJ_RemainTimeButton.enabled = false;
        m_isArrSuccessAdsTime[4] = false;
    }

    //패키지 구매 초기화
    public void Init_PurchasePackage()
    {

        // Hides every package offer whose one-time flag equals 1. Nothing here shows an offer
        // again, so rerunning it after each purchase only hides more offers. The attendance flag
        // also turns on double attendance in the attendance controller.
        if (CustomUtile.ES2_Load<int>("Attendance_Package", 0) == 1)
        {
            for (int i = 0; i < m_arrAttendancePackageObj.Length; i++)
            {
                m_arrAttendancePackageObj[i].SetActive(false);
            }
            GameManager.Instance.m_attendanceController.m_isAttendanceDouble = true;
            
        }
        if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 1)
        {
            for (int i = 0; i < m_arrRemovalAdsPackageObj.Length; i++)
            {
                m_arrRemovalAdsPackageObj[i].SetActive(false);
            }
            
        }
        if (CustomUtile.ES2_Load<int>("Start_Package", 0) == 1)
        {
            for (int i = 0; i < m_arrStartPackageObj.Length; i++)
            {
                m_arrStartPackageObj[i].SetActive(false);
            }
        }
        if (CustomUtile.ES2_Load<int>("RedJelly_Package_01", 0) == 1)
        {
            m_redJellyPackage_Obj.SetActive(false);
        }
        // Synthesize and rainbow flags are looked up per array index with a two-digit suffix:
        // index 3 reads synthesize_Package_03_01. A flag whose index is past the array length is
        // never checked.
        for (int i = 0; i < m_synthesizePackage_Obj.Length; i++)
        {
            if (CustomUtile.ES2_Load<int>(string.Format("synthesize_Package_{0}_01", i.ToString("00")), 0) == 1)
            {
                m_synthesizePackage_Obj[i].SetActive(false);
            }
            
        }
        if (CustomUtile.ES2_Load<int>("JellyPiece_Package_01", 0) == 1)
        {
            m_jellyPiecePackage_Obj.SetActive(false);
        }
        if (CustomUtile.ES2_Load<int>("Limited_RainbowJellyBomb_Package", 0) == 1)
        {
            m_LimitedRainbowJellyBombPackage_Obj.SetActive(false);
        }
        if (CustomUtile.ES2_Load<int>("Limited_RainbowJelly_Small_Package", 0) == 1)
        {
            m_LimitedRainbowJellySmallPackage_Obj.SetActive(false);
        }
        if (CustomUtile.ES2_Load<int>("Limited_JellyPieceBomb_Package", 0) == 1)
        {
            m_LimitedJellyPieceBombPackage_Obj.SetActive(false);
        }
        if (CustomUtile.ES2_Load<int>("Limited_JellyPiece_Small_Package", 0) == 1)
        {
            m_LimitedJellyPieceSmallPackage_Obj.SetActive(false);
        }

        for (int i = 0; i < m_rainbowPackage_Obj.Length; i++)
        {
            if (CustomUtile.ES2_Load<int>(string.Format("Rainbow_Package_{0}_01", i.ToString("00")), 0) == 1)
            {
                m_rainbowPackage_Obj[i].SetActive(false);
            }
        }
    }
    #endregion

    #region 5개 무료 광고 Reset메소드
    /// <summary>
    /// Restarts slot 0 at the ad cooldown once its reward is given. The button is disabled, the
    /// accumulator and ready flag are cleared, and the label is set at once so the full time shows
    /// before the first tick ("20 : 00" for 1200).
    /// </summary>
    public void Reset_Ads_Gold()
    {
        m_nAds_G_RemainTime = m_nAdsCoolTime;
        m_ads_G_RemainTimeButton.enabled = false;
        m_fArrAdsElpasedTime[0] = 0f;
        m_isArrSuccessAdsTime[0] = false;
        m_ads_G_RemainTimeText.text = string.Format("{0} : {1}",
        ((int)m_nAds_G_RemainTime / 60).ToString("00"),
        ((int)m_nAds_G_RemainTime % 60).ToString("00"));
    }

    public void Reset_Ads_RedJelly()
    {
        m_nAds_RJ_RemainTime = m_nAdsCoolTime;
        m_ads_RJ_RemainTimeButton.enabled = false;
        m_fArrAdsElpasedTime[1] = 0f;
        m_isArrSuccessAdsTime[1] = false;
        m_ads_RJ_RemainTimeText.text = string.Format("{0} : {1}",
        ((int)m_nAds_RJ_RemainTime / 60).ToString("00"),
        ((int)m_nAds_RJ_RemainTime % 60).ToString("00"));
    }

    public void Reset_Ads_RainbowJelly()
    {
        m_nAds_RBJ_RemainTime = m_nAdsCoolTime;
        m_ads_RBJ_RemainTimeButton.enabled = false;
        m_fArrAdsElpasedTime[2] = 0f;
        m_isArrSuccessAdsTime[2] = false;
        m_ads_RBJ_RemainTimeText.text = string.Format("{0} : {1}",
        ((int)m_nAds_RBJ_RemainTime / 60).ToString("00"),
        ((int)m_nAds_RBJ_RemainTime % 60).ToString("00"));
    }

    /// <summary>
    /// Works like the ad resets but restarts from the free cooldown, and it also takes back the
    /// alarm the slot raised when it became ready.
    /// </summary>
    public void Reset_Free_RedJelly()
    {
        m_nFree_RJ_RemainTime = m_nFreeProdCoolTime;
        setAlarm(-1);
        m_free_RJ_RemainTimeButton.enabled = false;
        m_fArrAdsElpasedTime[3] = 0f;
        m_isArrSuccessAdsTime[3] = false;
        m_free_RJ_RemainTimeText.text = string.Format("{0} : {1}",
        ((int)m_nFree_RJ_RemainTime / 60).ToString("00"),
        ((int)m_nFree_RJ_RemainTime % 60).ToString("00"));
    }

    public void Reset_Free_RainbowJelly()
    {
        m_nFree_RBJ_RemainTime = m_nFreeProdCoolTime;
        setAlarm(-1);
        m_free_RBJ_RemainTimeButton.enabled = false;
        m_fArrAdsElpasedTime[4] = 0f;
        m_isArrSuccessAdsTime[4] = false;
        m_free_RBJ_RemainTimeText.text = string.Format("{0} : {1}",
        ((int)m_nFree_RBJ_RemainTime / 60).ToString("00"),
        ((int)m_nFree_RBJ_RemainTime % 60).ToString("00"));
    }
    #endregion


    //구매 보상
    public void GetAdsReward(int _nItemCode)
    {
        // Grants an ad slot's reward by spawning jellies at that slot's transform and restarting
        // its cooldown. Every item code, including one with no case, counts one progress for
        // repeat quest 9.
        int num = 0;
        switch (_nItemCode)
        {
            case 0:
                // Gold = floor(base + base / 100 * percent) times a random 100..200, since
                // Random.Range with int bounds excludes 201. Example: base 50 and percent 20 give
                // 50 + 10 = 60, and a roll of 150 spawns 9000 gold.
                float nBaseGold = AntSpriteManager.Instance.GetTrainerBaseGoldGain();
                float multi = nBaseGold / 100f * AntSpriteManager.Instance.GetTrainerPersentGoldGain();
                int nAdGoldMulti = Random.Range(100, 201);

                int nSpawnNum = Mathf.FloorToInt(nBaseGold + multi) * nAdGoldMulti;

                
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_GOLD, nSpawnNum, (Vector2)m_free_Ads_Tr[_nItemCode].position,false);
                Reset_Ads_Gold();
                break;
            case 1:
                // Five to ten jellies, because the upper bound 11 is exclusive.
                num = Random.Range(5, 11);
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RED_JELLY, num, (Vector2)m_free_Ads_Tr[_nItemCode].position, false);
                Reset_Ads_RedJelly();
                break;
            case 2:
                num = Random.Range(5, 11);
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, num, (Vector2)m_free_Ads_Tr[_nItemCode].position, false);
                Reset_Ads_RainbowJelly();
                break;
            
        }
        QuestManager.Instance.Check_Repeat_Quest(9, 1);
    }

    /// <summary>
    /// Hides all reward slots, then walks the reward set, filling one slot per non-mileage entry
    /// and adding currencies to Trainer as it goes. E_ADS and E_ATTENDANCE only fill a slot; their
    /// effect comes from the flags SuccessPurchase saves. Mileage is added and written to its own
    /// text without using a slot. Example: gold, mileage and red jelly fill slots 0 and 1.
    /// Afterwards it reports the purchase to BackEndManager and opens the reward panel.
    /// </summary>
    public void GetPurchaseReward(Dictionary<ePurchaseItem, int> _dicPurchaseItem)
    {
        Debug.Log("Get Purchase Reward");
        Debug.Log("Dictionary Count : " + _dicPurchaseItem.Count);
        int count = m_arrPurchaseRewardImage.Length;
        for (int i = 0; i < count; i++)
        {
            m_arrPurchaseRewardImage[i].gameObject.SetActive(false);
        }
        int j = 0;
        foreach (KeyValuePair<ePurchaseItem, int> keyValue in _dicPurchaseItem)
        {
            switch (keyValue.Key)
            {
                case ePurchaseItem.E_ADS:
                    m_arrPurchaseRewardImage[j].sprite = Resources.Load<Sprite>("Images/UI/Ads");
                    m_arrPurchaseRewardText[j].text = "모든 광고 제거";
                    break;

                case ePurchaseItem.E_GOLD:
                    m_arrPurchaseRewardImage[j].sprite = Resources.Load<Sprite>("Images/UI/Gold");
                    m_arrPurchaseRewardText[j].text = "+ " + OptionManager.Instance.CalcMoneyToString(keyValue.Value);
                    Trainer.Instance.AddGold(keyValue.Value);
                    break;

                case ePurchaseItem.E_RED_JELLY:
                    m_arrPurchaseRewardImage[j].sprite = Resources.Load<Sprite>("Images/UI/RJ");
                    m_arrPurchaseRewardText[j].text = "+ " + OptionManager.Instance.CalcMoneyToString(keyValue.Value);
                    Trainer.Instance.AddRedJelly(keyValue.Value);
                    break;
                case ePurchaseItem.E_RAINBOW_JELLY:
                    m_arrPurchaseRewardImage[j].sprite = Resources.Load<Sprite>("Images/UI/RBJ");
                    m_arrPurchaseRewardText[j].text = "+ " + OptionManager.Instance.CalcMoneyToString(keyValue.Value);
                    Trainer.Instance.AddRainbowJelly(keyValue.Value);
                    break;
                // Bonus rainbow jelly is added exactly like E_RAINBOW_JELLY; only its label
                // differs.
                case ePurchaseItem.E_BONUS_RAINBOW_JELLY:
                    m_arrPurchaseRewardImage[j].sprite = Resources.Load<Sprite>("Images/UI/RBJ");
                    m_arrPurchaseRewardText[j].text = "보너스 + " + OptionManager.Instance.CalcMoneyToString(keyValue.Value);
                    Trainer.Instance.AddRainbowJelly(keyValue.Value);
                    break;
                case ePurchaseItem.E_JELLY_PIECE:
                    m_arrPurchaseRewardImage[j].sprite = Resources.Load<Sprite>("Images/UI/JP");
                    m_arrPurchaseRewardText[j].text = "+ " + OptionManager.Instance.CalcMoneyToString(keyValue.Value);
                    Trainer.Instance.AddJellyPiece(keyValue.Value);
                    break;
                case ePurchaseItem.E_ATTENDANCE:

                    m_arrPurchaseRewardImage[j].sprite = Resources.Load<Sprite>("Images/UI/ATD");
                    m_arrPurchaseRewardText[j].text = "출석체크 2배";
                    break;
                case ePurchaseItem.E_MILEAGE:
                    m_purchaseMileageNumText.text = string.Format("+ {0}", OptionManager.Instance.CalcMoneyToString(keyValue.Value));
                    Trainer.Instance.AddMileage(keyValue.Value);
                    break;
            }
            // Only a filled slot is shown and advances j, so a mileage entry leaves j unchanged.
            if (keyValue.Key != ePurchaseItem.E_MILEAGE)
            {
                m_arrPurchaseRewardImage[j].gameObject.SetActive(true);
                j++;
            }
        }
        // The item code and transaction id come from the last CheckPurchaseReceipt call.
        BackEndManager.Instance.AsyncGetServerTimeForPurchaseProivde((string)m_sItemCode, (string)m_sTransactionID);
        Debug.Log("Get Purchase Reward Success");
        m_purchaseRewardPanel.SetActive(true);
    }
    /// <summary>
    /// Grants a custom package across slots 0 (hat) to 4 (case). A part the player already owns is
    /// hidden from the reward list and not granted again. A missing part copies its image and name
    /// from the check panel, gains its ability, is appended to its Pross list and has its tile
    /// refreshed. Afterwards AllUpdateCurrCustom and the trainer AI take the package index, the
    /// refund and fixed bonuses are added, and the package tile is refreshed before the server
    /// report.
    /// </summary>
    public void GetPurchaseCustomReward()
    {
        m_purchaseCustomRewardReturnRBJContent.SetActive(true);
        int count = m_arrPurchaseCustomRewardContent.Length;
        string sProssNum = string.Empty;
        for (int i = 0; i < count; i++)
        {
            switch (i)
            {
                case 0:
                    if (AntSpriteManager.Instance.IsProssHat(m_nPurchasePackageCodeNum))
                    {
                        m_arrPurchaseCustomRewardContent[i].SetActive(false);
                    }
                    else
                    {
                        m_arrPurchaseCustomRewardImage[i].sprite = m_arrCustomPackagePurchaseImg[i].sprite;
                        m_arrPurchaseCustomRewardNameText[i].text = m_arrCustomPackagePurchaseNameText[i].text;

                        AntSpriteManager.Instance.AddHatAbility((int)m_nPurchasePackageCodeNum);
                        // Owned lists are comma-joined strings that start from "0". With no saved
                        // list, buying package 7 stores "0,7", and a later package 9 makes it
                        // "0,7,9".
                        sProssNum = CustomUtile.ES2_Load<string>("ProssHat", "0");
                        sProssNum = string.Concat(sProssNum, ",", m_nPurchasePackageCodeNum);
                        ES2.Save<string>(sProssNum, "ProssHat");
                        m_dicCustomParts[0][m_nPurchasePackageCodeNum].Refresh();
                        m_arrPurchaseCustomRewardContent[i].SetActive(true);
                    }
                    break;
                case 1:
                    if (AntSpriteManager.Instance.IsProssTop(m_nPurchasePackageCodeNum))
                    {
                        m_arrPurchaseCustomRewardContent[i].SetActive(false);
                    }
                    else
                    {
                        m_arrPurchaseCustomRewardImage[i].sprite = m_arrCustomPackagePurchaseImg[i].sprite;
                        m_arrPurchaseCustomRewardNameText[i].text = m_arrCustomPackagePurchaseNameText[i].text;

                        AntSpriteManager.Instance.AddTopAbility((int)m_nPurchasePackageCodeNum);
                        sProssNum = CustomUtile.ES2_Load<string>("ProssTop", "0");
                        sProssNum = string.Concat(sProssNum, ",", m_nPurchasePackageCodeNum);
                        ES2.Save<string>(sProssNum, "ProssTop");
                        m_dicCustomParts[1][m_nPurchasePackageCodeNum].Refresh();
                        m_arrPurchaseCustomRewardContent[i].SetActive(true);
                    }
                    break;
                case 2:
                    if (AntSpriteManager.Instance.IsProssBottom(m_nPurchasePackageCodeNum))
                    {
                        m_arrPurchaseCustomRewardContent[i].SetActive(false);
                    }
                    else
                    {
                        m_arrPurchaseCustomRewardImage[i].sprite = m_arrCustomPackagePurchaseImg[i].sprite;
                        m_arrPurchaseCustomRewardNameText[i].text = m_arrCustomPackagePurchaseNameText[i].text;

                        AntSpriteManager.Instance.AddBottomAbility((int)m_nPurchasePackageCodeNum);
                        sProssNum = CustomUtile.ES2_Load<string>("ProssBottom", "0");
                        sProssNum = string.Concat(sProssNum, ",", m_nPurchasePackageCodeNum);
                        ES2.Save<string>(sProssNum, "ProssBottom");
                        m_dicCustomParts[2][m_nPurchasePackageCodeNum].Refresh();
                        m_arrPurchaseCustomRewardContent[i].SetActive(true);
                    }
                    break;

                case 3:
                    if (AntSpriteManager.Instance.IsProssWeapon(m_nPurchasePackageCodeNum))
                    {
                        m_arrPurchaseCustomRewardContent[i].SetActive(false);
                    }
                    else
                    {
                        m_arrPurchaseCustomRewardImage[i].sprite = m_arrCustomPackagePurchaseImg[i].sprite;
                        m_arrPurchaseCustomRewardNameText[i].text = m_arrCustomPackagePurchaseNameText[i].text;

                        AntSpriteManager.Instance.AddWeaponAbility((int)m_nPurchasePackageCodeNum);
                        sProssNum = CustomUtile.ES2_Load<string>("ProssWeapon", "0");
                        sProssNum = string.Concat(sProssNum, ",", m_nPurchasePackageCodeNum);
                        ES2.Save<string>(sProssNum, "ProssWeapon");
                        m_dicCustomParts[3][m_nPurchasePackageCodeNum].Refresh();
                        m_arrPurchaseCustomRewardContent[i].SetActive(true);
                    }
                    break;
                case 4:
                    if (AntSpriteManager.Instance.IsProssCase(m_nPurchasePackageCodeNum))
                    {
                        m_arrPurchaseCustomRewardContent[i].SetActive(false);
                    }
                    else
                    {
                        m_arrPurchaseCustomRewardImage[i].sprite = m_arrCustomPackagePurchaseImg[i].sprite;
                        m_arrPurchaseCustomRewardNameText[i].text = m_arrCustomPackagePurchaseNameText[i].text;

                        AntSpriteManager.Instance.AddCaseAbility((int)m_nPurchasePackageCodeNum);
                        sProssNum = CustomUtile.ES2_Load<string>("ProssCase", "0");
                        sProssNum = string.Concat(sProssNum, ",", m_nPurchasePackageCodeNum);
                        ES2.Save<string>(sProssNum, "ProssCase");
                        m_dicCustomParts[4][m_nPurchasePackageCodeNum].Refresh();
                        m_arrPurchaseCustomRewardContent[i].SetActive(true);
                    }
                    break;
            }
        }
        //적용된 개미 갱신
        AntSpriteManager.Instance.AllUpdateCurrCustom(m_nPurchasePackageCodeNum);
        //큰개미 적용
        GameManager.Instance.m_trainerAI.SetSprite_Hat(m_nPurchasePackageCodeNum);
        // All five trainer sprites take the package index, including slots whose part was already
        // owned.
        GameManager.Instance.m_trainerAI.SetSprite_Top(m_nPurchasePackageCodeNum);
        GameManager.Instance.m_trainerAI.SetSprite_Bottom(m_nPurchasePackageCodeNum);
        GameManager.Instance.m_trainerAI.SetSprite_Weapon(m_nPurchasePackageCodeNum);
        GameManager.Instance.m_trainerAI.SetSprite_Case(m_nPurchasePackageCodeNum);
        //드레스룸 판넬 갱신
        m_dressRoomAnim.Init();

        //무지개 젤리 보상 반품
        if (m_nReturnRBJNum <= 0)
        {
            // The refund line is hidden when nothing was owned. Otherwise each owned part returns
            // 200, so three owned parts give 600 rainbow jelly. The 100 red jelly and 3630 mileage
            // below are added in every case.
            m_purchaseCustomRewardReturnRBJContent.SetActive(false);
        }
        else {
            m_purchaseCustomRewardReturnRBJNumText.text = "+ " + OptionManager.Instance.CalcMoneyToString(m_nReturnRBJNum * 200);
            Trainer.Instance.AddRainbowJelly(m_nReturnRBJNum * 200);
        }
        //조각 보상
        Trainer.Instance.AddRedJelly(100);
        //마일리지 보상
        Trainer.Instance.AddMileage(3630);


        // The package tile must exist in m_dicCustomPackage; Init_CustomPackage builds tiles only
        // for rows that are not yet owned and not hidden.
        m_dicCustomPackage[m_nPurchasePackageCodeNum].GetComponent<CustomPackage>().Refresh();
        BackEndManager.Instance.AsyncGetServerTimeForPurchaseProivde((string)m_sItemCode, (string)m_sTransactionID);
        Debug.Log("Get Purchase Reward Success");
        m_purchaseCustomRewardPanel.SetActive(true);
    }
    //이 함수를 호출하여 날짜 체크
    public void CheckPrevDayToNowDay(int PrevDay, int NowDay)
    {
        // Zeroes and saves both daily ad counters when the two day numbers differ; equal days
        // leave them alone.
        if (NowDay != PrevDay)
        {
            m_nAdsCount = 0;
            m_nAdmobCount = 0;

            ES2.Save<int>((int)m_nAdsCount, "AdsCount");
            ES2.Save<int>((int)m_nAdmobCount, "AdmobCount");
        }
    }


    //초기화
    #region Init 메소드
    public void Init_CustomPackage()
    {
        // Builds one package tile per custom-table row from row 1 up, so row 0 is never a package;
        // count includes row 0, so the last row visited is count - 1. A row already owned as a
        // package, or marked "1" in Hide or Hide_Package, gets no tile and no dictionary entry.
        // Tiles go under the content transform at E_PACKAGE.
        m_dicCustomPackage = new Dictionary<int, GameObject>();
        int count = m_jd_TrainerCustom["rows"].Count;
        for(int i = 1; i < count; i++)
        {
            //제작 개미는 출력안함
            if(AntSpriteManager.Instance.IsProssCustomPackage(i)
                || m_jd_TrainerCustom["rows"][i]["Hide"]["S"].ToString().Equals("1")
                || m_jd_TrainerCustom["rows"][i]["Hide_Package"]["S"].ToString().Equals("1"))
            {
                continue;
            }

            GameObject temp = Instantiate(m_customPackagePrefab, m_arrCustomContentTr[(int)CustomParts.eParts.E_PACKAGE]);
            temp.GetComponent<CustomPackage>().Init(i);
            m_dicCustomPackage.Add(i, temp);
        }
    }

    public void Init_CustomParts()
    {
        // Builds part tiles for every content transform after index 0, with one dictionary per
        // slot. Every row from 0 is included except a row marked Hide that the player does not own
        // in that slot, so owned hidden parts stay listed. The switch compares i with the
        // E_HAT..E_CASE values, so content indices and enum values must line up.
        m_dicCustomParts = new Dictionary<int, Dictionary<int, CustomParts>>();
        int count = m_jd_TrainerCustom["rows"].Count;

        for(int i = 1; i < m_arrCustomContentTr.Length; i++)
        {
            Dictionary<int, CustomParts> temp = new Dictionary<int, CustomParts>();
            for(int j = 0; j < count; j++)
            {
                //숨김 패스
                if (m_jd_TrainerCustom["rows"][j]["Hide"]["S"].ToString().Equals("1"))
                {
                    switch (i)
                    {
                        case (int)CustomParts.eParts.E_HAT:
                            if (!AntSpriteManager.Instance.IsProssHat(j))
                            {
                                // This continue moves to the next row of the inner loop, while
                                // break only leaves the switch, so an owned hidden part falls
                                // through and is built.
                                continue;
                            }
                            break;
                        case (int)CustomParts.eParts.E_TOP:
                            if (!AntSpriteManager.Instance.IsProssTop(j))
                            {
                                continue;
                            }
                            break;
                        case (int)CustomParts.eParts.E_BOTTOM:
                            if (!AntSpriteManager.Instance.IsProssBottom(j))
                            {
                                continue;
                            }
                            break;
                        case (int)CustomParts.eParts.E_WEAPON:
                            if (!AntSpriteManager.Instance.IsProssWeapon(j))
                            {
                                continue;
                            }
                            break;
                        case (int)CustomParts.eParts.E_CASE:
                            if (!AntSpriteManager.Instance.IsProssCase(j))
                            {
                                continue;
                            }
                            break;
                    }
                }


                // Prefab and dictionary key both use i - 1: content index 1 uses the first part
                // prefab and fills slot 0 of m_dicCustomParts.
                GameObject obj = Instantiate(m_arrCustomPartsPrefab[i - 1], m_arrCustomContentTr[i]);
                obj.GetComponent<CustomParts>().Init(j);
                temp.Add(j, obj.GetComponent<CustomParts>());
            }
            m_dicCustomParts.Add(i - 1, temp);
        }
    }
    #endregion
    
    //파츠 구매 확인 패널 열기 (코드 번호, 파츠의 이미지, 파츠 종류)
    public void OpenCustomPartsPurchaseCheckPanel(int _nNum,Sprite _partsSprite, CustomParts.eParts _eParts, CustomParts _customParts)
    {
        // Remembers the chosen part, its tile and its slot for OnClick_PurchaseParts_Ok. It shows
        // the part's image and the name column for that slot (Hat_Name, Top_Name and so on) from
        // row _nNum, then opens the check panel over the dark backdrop.
        GameManager.Instance.OnCurrEscape = OnClick_PurchaseParts_No;

        m_partsPurchaseImage.sprite = _partsSprite;
        m_nPurchasePartsNum = _nNum;
        m_purchaseCustomParts = _customParts;
        m_ePurchaseParts = _eParts;
        switch (_eParts)
        {
            case CustomParts.eParts.E_HAT:
                m_partsPurchaseNameText.text = m_jd_TrainerCustom["rows"][_nNum]["Hat_Name"]["S"].ToString();
                break;
            case CustomParts.eParts.E_TOP:
                m_partsPurchaseNameText.text = m_jd_TrainerCustom["rows"][_nNum]["Top_Name"]["S"].ToString();
                break;
            case CustomParts.eParts.E_BOTTOM:
                m_partsPurchaseNameText.text = m_jd_TrainerCustom["rows"][_nNum]["Bottom_Name"]["S"].ToString();
                break;
            case CustomParts.eParts.E_WEAPON:
                m_partsPurchaseNameText.text = m_jd_TrainerCustom["rows"][_nNum]["Weapon_Name"]["S"].ToString();
                break;
            case CustomParts.eParts.E_CASE:
                m_partsPurchaseNameText.text = m_jd_TrainerCustom["rows"][_nNum]["Case_Name"]["S"].ToString();
                break;
        }
        m_blackAlphaPanel.SetActive(true);
        m_partsPurchaseCheckPanel.Open();
    }

    //패키지 구매 확인 패널 열기
    public void OpenCustomPackagePurchaseCheckPanel(int _nNum, int _nPrice, string _sProductCode, Image[] _arrPartsImage, Text[] _arrPartsNameText)
    {
        // Fills the package check panel from the tile's images and names and tags each part the
        // player already owns with a red owned marker. Example: owning the hat and weapon of a row
        // tags slots 0 and 3 and shows a refund of 400. GetPurchaseCustomReward reuses the copied
        // images and names, so this must run before that reward step.
        GameManager.Instance.OnCurrEscape = OnClick_CustomPackagePurchase_Cancel;
        m_nPurchasePackageCodeNum = _nNum;
        m_sConsumbleCode = _sProductCode;
        m_customPackagePurchaseNameText.text = m_jd_TrainerCustom["rows"][_nNum]["PackageName"]["S"].ToString();
        m_customPackagePurchasePriceText.text = "₩" + OptionManager.Instance.CalcMoneyToString(_nPrice);
        // The loop follows the tile's array length, so the panel arrays need at least that many
        // entries; only indices 0 to 4 get an owned check.
        int count = _arrPartsImage.Length;
        for (int i = 0; i < count; i++)
        {
            m_arrCustomPackagePurchaseImg[i].sprite = _arrPartsImage[i].sprite;
            m_arrCustomPackagePurchaseNameText[i].text = _arrPartsNameText[i].text; 
            
            switch (i)
            {
                case 0:
                    if (AntSpriteManager.Instance.IsProssHat(_nNum))
                    {
                        m_arrCustomPackagePurchaseNameText[i].text += " <color=#ff1010>(보유중)</color>";
                    }
                    break;
                case 1:
                    if (AntSpriteManager.Instance.IsProssTop(_nNum))
                    {
                        m_arrCustomPackagePurchaseNameText[i].text +=" <color=#ff1010>(보유중)</color>";
                    }
                    break;
                case 2:
                    if (AntSpriteManager.Instance.IsProssBottom(_nNum))
                    {
                        m_arrCustomPackagePurchaseNameText[i].text += " <color=#ff1010>(보유중)</color>";
                    }
                    break;
                case 3:
                    if (AntSpriteManager.Instance.IsProssWeapon(_nNum))
                    {
                        m_arrCustomPackagePurchaseNameText[i].text += " <color=#ff1010>(보유중)</color>";
                    }
                    break;
                case 4:
                    if (AntSpriteManager.Instance.IsProssCase(_nNum))
                    {
                        m_arrCustomPackagePurchaseNameText[i].text += " <color=#ff1010>(보유중)</color>";
                    }
                    break;
            }
        }
        // The refund count checks ownership on its own, apart from the display loop, so it ranges
        // from 0 to 5 whatever the tile's array length.
        int returnRBJNum = 0;
        if (AntSpriteManager.Instance.IsProssHat(_nNum))
        {
            returnRBJNum++;
        }
        if (AntSpriteManager.Instance.IsProssTop(_nNum))
        {
            returnRBJNum++;
        }
        if (AntSpriteManager.Instance.IsProssBottom(_nNum))
        {
            returnRBJNum++;
        }
        if (AntSpriteManager.Instance.IsProssWeapon(_nNum))
        {
            returnRBJNum++;
        }
        if (AntSpriteManager.Instance.IsProssCase(_nNum))
        {
            returnRBJNum++;
        }
        m_nReturnRBJNum = returnRBJNum;
        m_retrunRBJNumText.text = " + " + OptionManager.Instance.CalcMoneyToString(returnRBJNum * 200);

        m_blackAlphaPanel.SetActive(true);
        m_customPackagePurchaseCheckPanel.Open();
    }

    //드레스룸 패키지 세팅
    public void SetDressRoom_Package(int _nIndex)
    {
        // Previews a whole package on the dress-room model by using one index for all five slots.
        m_dressRoomAnim.SetSprite_Hat(_nIndex);
        m_dressRoomAnim.SetSprite_Top(_nIndex);
        m_dressRoomAnim.SetSprite_Bottom(_nIndex);
        m_dressRoomAnim.SetSprite_Weapon(_nIndex);
        m_dressRoomAnim.SetSprite_Case(_nIndex);
    }

    //드레스룸 파츠 선택시 설정
    public void SetDressRoom_Parts(int _nIndex, CustomParts.eParts _eParts)
    {
        // Previews a single part; the other slots keep whatever the dress room last showed.
        switch (_eParts)
        {
            case CustomParts.eParts.E_HAT:
                m_dressRoomAnim.SetSprite_Hat(_nIndex);
                break;
            case CustomParts.eParts.E_TOP:
                m_dressRoomAnim.SetSprite_Top(_nIndex);
                break;
            case CustomParts.eParts.E_BOTTOM:
                m_dressRoomAnim.SetSprite_Bottom(_nIndex);
                break;
            case CustomParts.eParts.E_WEAPON:
                m_dressRoomAnim.SetSprite_Weapon(_nIndex);
                break;
            case CustomParts.eParts.E_CASE:
                m_dressRoomAnim.SetSprite_Case(_nIndex);
                break;
        }
    }
    #region Pet 메소드
    //펫 판매 초기화
    void Init_Pet()
    {
        // One pet tile per row of PetManager's pet table, with row indices starting at 0.
        int count = PetManager.Instance.m_jd_Pet["rows"].Count;
        for (int i = 0; i < count; i++)
        {
            GameObject temp = Instantiate(m_petContentPrefab, m_petContentTr);
            temp.GetComponent<PetContent>().Init(i);
        }
    }
    
    //펫 구매 확인 패널 열기
    public void OpenPetDetail(int _nPetCodeNum, int _nPrice, string _sName, PetContent _petContent)
    {
        // A price of zero or less falls back to 1500, the amount OnClick_PurchasePet_Ok later
        // deducts as rainbow jelly.
        if (_nPrice <= 0)
        {
            _nPrice = 1500;
        }

        // The preview is initialised with the pet code plus one, so code 0 shows preview 1.
        m_petContentAnim.Init(_nPetCodeNum + 1);
        m_petNameText.text = _sName;
        m_nChoisePetPrice = _nPrice;
        m_nChoisePetCodeNum = _nPetCodeNum;
        m_choisePetContent = _petContent;
        m_petPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nChoisePetPrice);


        m_petDetailPanel.SetActive(true);
    }
    #endregion

    #region Mileage 메소드
    //마일리지 텍스트 초기화
    public void SetMileageNumText()
    {
        // Within this class only Awake calls it; the mileage changes made here do not refresh this
        // text.
        m_mileageNumText.text = OptionManager.Instance.CalcMoneyToString((int)Trainer.Instance.m_nMileage);
    }
    #endregion
    #region 버튼메소드
    //스토어 패널 켜기
    public void OnClick_OpenStorePanel()
    {
        // Opening the store turns swipe input off and makes escape close the store;
        // OnClick_CloseStorePanel restores both.
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        SwipeManager.Instance.m_isSwipe = false;
        m_storePanel.SetActive(true);
    }

    //스토어 패널 닫기
    public void OnClick_CloseStorePanel()
    {
        // Hands escape back to the game's final handler and re-enables swiping.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        SwipeManager.Instance.m_isSwipe = true;
        m_storePanel.SetActive(false);
    }

    //상단 탭 버튼 (1: 패키지, 2: 무료, 3: 충전, 4: 커스텀, 5: 마일리지)
    public void OnClick_Tab(int _tabNum)
    {
        // Resets every tab to white and hidden, then greys and shows the chosen one. _tabNum must
        // be a valid index, and the scroll array needs at least as many entries as the image
        // array.
        for (int i = 0; i < m_tabImage.Length; i++)
        {
            m_tabImage[i].color = Color.white;
            m_tabScrollView[i].SetActive(false);
        }
        m_tabImage[_tabNum].color = Color.gray;
        m_tabScrollView[_tabNum].SetActive(true);
    }

    //패키지 하단 탭 감춤 상품 구매, 영구상품 구매, 했을 때 (1 : 감춤/영구, 2: 스폐셜)
    public void OnClick_Tab_Package(int _tabNum)
    {
        for (int i = 0; i < m_packageTabImage.Length; i++)
        {
            m_packageTabImage[i].color = Color.white;
            m_packageTabScrollView[i].SetActive(false);
        }
        m_packageTabImage[_tabNum].color = Color.gray;
        m_packageTabScrollView[_tabNum].SetActive(true);
    }

    //커스텀 개미 드레스룸 열기
    public void OnClick_OpenCustum()
    {
        // Swaps the main store tabs for the dress room and custom tabs after reinitialising the
        // dress-room model; OnClick_CloseCustom swaps them back.
        GameManager.Instance.OnCurrEscape = OnClick_CloseCustom;
        //메인 탭 스크롤 비활성
        m_mainButtonGroup.SetActive(false);
        m_mainScrollViewGroup.SetActive(false);

        //드레스룸 패널 갱신
        m_dressRoomAnim.Init();

        //드레스룸 패널 활성화
        m_DressRoomPanel.SetActive(true);
        //커스텀 패널 활성화
        m_customButtonCroup.SetActive(true);
        m_customScrollViewGroup.SetActive(true);
        
    }

    //커스텀 탭 감추기
    public void OnClick_CloseCustom()
    {
        // Leaving the custom view points escape back at closing the whole store.
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel ;
        //드레스룸 패널 감추기
        m_DressRoomPanel.SetActive(false);
        //커스텀 패널 감추기
        m_customButtonCroup.SetActive(false);
        m_customScrollViewGroup.SetActive(false);

        //메인 탭 스크롤 활성
        m_mainButtonGroup.SetActive(true);
        m_mainScrollViewGroup.SetActive(true);
    }

    //커스텀 탭 버튼
    public void OnClick_Tab_Custom(int _nIndex)
    {
        for (int i = 0; i < m_customBtnImage.Length; i++)
        {
            m_customBtnImage[i].color = Color.white;
            m_customScrollView[i].SetActive(false);
        }
        m_customBtnImage[_nIndex].color = Color.gray;
        m_customScrollView[_nIndex].SetActive(true);
    }

    //광고 보기 버튼
    public void OnClick_ShowAds(int _nItemCode)
    {
        // Without the removal package an ad is shown. While m_nAdmobCount is 25 or less the Admob
        // path runs; above 25 the UnityAds path runs, and when both counters are above 25 a
        // daily-limit notice appears instead. The counters are not changed here. With the removal
        // package no ad runs: the alarm the slot raised on becoming ready is taken back and the
        // reward is granted at once.
        if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
        {
            //시청횟수가 25 이상일경우 애드몹
            if (m_nAdmobCount > 25)
            {
                if (m_nAdsCount > 25)
                {
                    GameManager.Instance.SetNotice("오늘 광고 횟수를 모두 사용하셨습니다.");
                    return;
                }
                m_unityAds.ShowRewardedAd(_nItemCode, UnityAds.eAdsType.E_STORE);
            }
            else
            {
                m_admob.OnClickAdsBtn(_nItemCode, UnityAds.eAdsType.E_STORE);
            }
        }
        else
        {
            setAlarm(-1);
            GetAdsReward(_nItemCode);
        }
    }

    //무료 상품 받기 버튼
    public void OnClick_Receive_Free(int _nItemCode)
    {
        // Free items 0 and 1 each spawn one jelly at their transform and restart their cooldown;
        // any other code does nothing.
        switch (_nItemCode)
        {
            case 0:
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RED_JELLY, 1, (Vector2)m_free_NoneAds_Tr[_nItemCode].position, true);
                Reset_Free_RedJelly();
                break;
            case 1:
                QuestManager.Instance.SpawnJelly(Jelly.eJelly.E_RAINBOW_JELLY, 1, (Vector2)m_free_NoneAds_Tr[_nItemCode].position, true);
                Reset_Free_RainbowJelly();
                break;
        }
    }

    #region 결제 관련
    //구매 버튼 (패키지)
    public void OnClick_Purchase_Package(int _nItemCode)
    {
        // Reads row _nItemCode of the package table: product id, name and price. The price is a
        // numeric string parsed with int.Parse, which throws on anything else. Each of the three
        // product rows is hidden first and shown only when its Prod_0N_Name is not the text
        // "null", with its image loaded from Images/UI by that name. The extra explanation uses
        // the same "null" marker to clear its text.
        m_nPurchase_Package_Code = _nItemCode;
        m_sConsumbleCode = m_package_jd["rows"][_nItemCode]["Consumble_Code"]["S"].ToString();

        GameManager.Instance.OnCurrEscape = OnClick_Purchase_Package_Cancel;

        m_blackAlphaPanel.SetActive(true);
        m_purchase_NameText.text = m_package_jd["rows"][_nItemCode]["Purchase_Name"]["S"].ToString();
        m_purchase_PirceText.text = "₩" + OptionManager.Instance.CalcMoneyToString(int.Parse(m_package_jd["rows"][_nItemCode]["Price"]["S"].ToString()));
        for (int i = 0; i < 3; i++)
        {
            m_prodcut_Panel[i].gameObject.SetActive(false);
            if (m_package_jd["rows"][_nItemCode]["Prod_" + (i + 1).ToString("00") + "_Name"]["S"].ToString() == "null")
                continue;
            m_product_Image[i].sprite = Resources.Load<Sprite>("Images/UI/" + m_package_jd["rows"][_nItemCode]["Prod_" + (i + 1).ToString("00") + "_Name"]["S"].ToString());
            m_product_NumText[i].text = m_package_jd["rows"][_nItemCode]["Prod_" + (i + 1).ToString("00") + "_Text"]["S"].ToString();
            m_prodcut_Panel[i].gameObject.SetActive(true);
        }

        if (m_package_jd["rows"][_nItemCode]["Additional_Explanation"]["S"].ToString() != "null")
        {
            m_additionalExplanationText.text = m_package_jd["rows"][_nItemCode]["Additional_Explanation"]["S"].ToString();
        }
        else
        {
            m_additionalExplanationText.text = string.Empty;
        }

        m_purchaseCheckPanel.GetComponent<ScaleLerpUI>().Open();
    }

    //구매 버튼 (젤리)
    public void OnClick_Purchase_Charge(int _nItemCode)
    {
        // Fills the same panel as the package purchase but from the charge table. Both share
        // m_nPurchase_Package_Code and m_sConsumbleCode, so whichever row was opened last wins.
        m_nPurchase_Package_Code = _nItemCode;
        m_sConsumbleCode = m_charge_jd["rows"][_nItemCode]["Consumble_Code"]["S"].ToString();

        GameManager.Instance.OnCurrEscape = OnClick_Purchase_Package_Cancel;

        m_blackAlphaPanel.SetActive(true);
        m_purchase_NameText.text = m_charge_jd["rows"][_nItemCode]["Purchase_Name"]["S"].ToString();
        m_purchase_PirceText.text = "₩" + OptionManager.Instance.CalcMoneyToString(int.Parse(m_charge_jd["rows"][_nItemCode]["Price"]["S"].ToString()));
        for (int i = 0; i < 3; i++)
        {
            m_prodcut_Panel[i].gameObject.SetActive(false);
            if (m_charge_jd["rows"][_nItemCode]["Prod_" + (i + 1).ToString("00") + "_Name"]["S"].ToString() == "null")
                continue;
            m_product_Image[i].sprite = Resources.Load<Sprite>("Images/UI/" + m_charge_jd["rows"][_nItemCode]["Prod_" + (i + 1).ToString("00") + "_Name"]["S"].ToString());
            m_product_NumText[i].text = m_charge_jd["rows"][_nItemCode]["Prod_" + (i + 1).ToString("00") + "_Text"]["S"].ToString();
            m_prodcut_Panel[i].gameObject.SetActive(true);
        }

        if (m_charge_jd["rows"][_nItemCode]["Additional_Explanation"]["S"].ToString() != "null")
        {
            m_additionalExplanationText.text = m_charge_jd["rows"][_nItemCode]["Additional_Explanation"]["S"].ToString();
        }
        else
        {
            m_additionalExplanationText.text = string.Empty;
        }

        m_purchaseCheckPanel.GetComponent<ScaleLerpUI>().Open();
    }

    //구매버튼 (패키지, 젤리공통 환불버튼)
    public void OnClick_Purchase_Package_Ok()
    {
        // Paid purchases go from the check panel to the return-policy panel, and
        // OnClick_ReturnPolicy_Ok then starts the store purchase. The backdrop stays on between
        // the two panels.
        m_ePurchaseType = ePurchaseType.E_NORMAL;
        m_purchaseCheckPanel.GetComponent<ScaleLerpUI>().Close();

        ReturnPolicyPanel_Open();
    }

    //구매취소 (패키지, 젤리공통)
    public void OnClick_Purchase_Package_Cancel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_blackAlphaPanel.SetActive(false);
        m_purchaseCheckPanel.GetComponent<ScaleLerpUI>().Close();
    }

    //구매 버튼 (커스텀 패키지)
    public void OnClick_CustomPackagePurchase_Ok()
    {
        m_ePurchaseType = ePurchaseType.E_CUSTOM;
        m_customPackagePurchaseCheckPanel.GetComponent<ScaleLerpUI>().Close();

        ReturnPolicyPanel_Open();
    }

    //구매 취소 버튼 (커스텀 패키지)
    public void OnClick_CustomPackagePurchase_Cancel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_blackAlphaPanel.SetActive(false);
        m_customPackagePurchaseCheckPanel.GetComponent<ScaleLerpUI>().Close();
    }

    #region 환불 정책
    //환불정책 판넬 열기
    public void ReturnPolicyPanel_Open()
    {
        GameManager.Instance.OnCurrEscape = OnClick_ReturnPolicy_Cancel;
        m_returnPolicyPanel.Open();
    }
    //구매버튼 (환불 패널에서 구매하기 버튼)
    public void OnClick_ReturnPolicy_Ok()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_blackAlphaPanel.SetActive(false);
        m_returnPolicyPanel.Close();
        // Buys whichever id OnClick_Purchase_Package, OnClick_Purchase_Charge or
        // OpenCustomPackagePurchaseCheckPanel stored last.
        IAPManager.Instance.BuyConsumable((string)m_sConsumbleCode);
    }

    //구매 취소 (환불 패널에서 취소하기 버튼)
    public void OnClick_ReturnPolicy_Cancel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_blackAlphaPanel.SetActive(false);
        m_returnPolicyPanel.Close();
    }
    #endregion

    //구매 보상 (패키지, 젤리)
    public void OnClick_PurchaseReward_Ok()
    {
        m_purchaseRewardPanel.SetActive(false);
    }

    //구매 보상 (커스텀 패키지)
    public void OnClick_PurchaseCustomReward_Ok()
    {
        m_purchaseCustomRewardPanel.SetActive(false);
    }

    //검증 실패 확인 버튼
    public void OnClick_ValidateFail_Ok()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_blackAlphaPanel.SetActive(false);
        m_validateFailPanel.Close();
    }
    #endregion


    public void AutoSaveForServer_10_Min()
    {
        
        // Saves locally, then starts the same server-save coroutine that runs after purchases.
        GameManager.Instance.Save();
        StartCoroutine(Co_StartSaveForServer());
    }
    

    //파츠 구매 (예, 아니요)
    public void OnClick_PurchaseParts_Ok()
    {
        // Reads the part price from the PartsPrice column of the chosen row. If MinusRainbowJelly
        // reports failure, a notice appears and the panel closes without granting anything. On
        // success the part becomes the current one for its slot, gains its ability, is appended to
        // the slot's Pross list, and the dress room, trainer and part tile are updated.
        int nPartsPrice = int.Parse(m_jd_TrainerCustom["rows"][(int)m_nPurchasePartsNum]["PartsPrice"]["S"].ToString());
        if (!Trainer.Instance.MinusRainbowJelly(nPartsPrice))
        {
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
            OnClick_PurchaseParts_No();
            return;
        }

        GameManager.Instance.OnCurrEscape = OnClick_CloseCustom;
        string sProssNum = string.Empty;
        switch (m_ePurchaseParts)
        {
            case CustomParts.eParts.E_HAT:
                AntSpriteManager.Instance.m_nTariner_Curr_Hat = m_nPurchasePartsNum;

                AntSpriteManager.Instance.AddHatAbility(m_nPurchasePartsNum);
                sProssNum = CustomUtile.ES2_Load<string>("ProssHat", "0");
                sProssNum = string.Concat(sProssNum, ",", m_nPurchasePartsNum);
                ES2.Save<string>(sProssNum, "ProssHat");

                //드레스룸 세팅
                m_dressRoomAnim.SetSprite_Hat(m_nPurchasePartsNum);
                //개미 세팅
                GameManager.Instance.m_trainerAI.SetSprite_Hat(m_nPurchasePartsNum);
                m_purchaseCustomParts.Refresh();
                break;
            case CustomParts.eParts.E_TOP:
                AntSpriteManager.Instance.m_nTariner_Curr_Top = m_nPurchasePartsNum;

                AntSpriteManager.Instance.AddTopAbility(m_nPurchasePartsNum);
                sProssNum = CustomUtile.ES2_Load<string>("ProssTop", "0");
                sProssNum = string.Concat(sProssNum, ",", m_nPurchasePartsNum);
                ES2.Save<string>(sProssNum, "ProssTop");

                //드레스룸 세팅
                m_dressRoomAnim.SetSprite_Top(m_nPurchasePartsNum);
                //개미 세팅
                GameManager.Instance.m_trainerAI.SetSprite_Top(m_nPurchasePartsNum);
                m_purchaseCustomParts.Refresh();
                break;
            case CustomParts.eParts.E_BOTTOM:
                AntSpriteManager.Instance.m_nTariner_Curr_Bottom = m_nPurchasePartsNum;

                AntSpriteManager.Instance.AddBottomAbility(m_nPurchasePartsNum);
                sProssNum = CustomUtile.ES2_Load<string>("ProssBottom", "0");
                sProssNum = string.Concat(sProssNum, ",", m_nPurchasePartsNum);
                ES2.Save<string>(sProssNum, "ProssBottom");
                //드레스룸 세팅
                m_dressRoomAnim.SetSprite_Bottom(m_nPurchasePartsNum);
                //개미 세팅
                GameManager.Instance.m_trainerAI.SetSprite_Bottom(m_nPurchasePartsNum);
                m_purchaseCustomParts.Refresh();
                break; 
            case CustomParts.eParts.E_WEAPON:
                AntSpriteManager.Instance.m_nTariner_Curr_Weapon = m_nPurchasePartsNum;

                AntSpriteManager.Instance.AddWeaponAbility(m_nPurchasePartsNum);
                sProssNum = CustomUtile.ES2_Load<string>("ProssWeapon", "0");
                sProssNum = string.Concat(sProssNum, ",", m_nPurchasePartsNum);
                ES2.Save<string>(sProssNum, "ProssWeapon");

                //드레스룸 세팅
                m_dressRoomAnim.SetSprite_Weapon(m_nPurchasePartsNum);
                //개미 세팅
                GameManager.Instance.m_trainerAI.SetSprite_Weapon(m_nPurchasePartsNum);
                m_purchaseCustomParts.Refresh();
                break;
            case CustomParts.eParts.E_CASE:
                AntSpriteManager.Instance.m_nTariner_Curr_Case = m_nPurchasePartsNum;

                AntSpriteManager.Instance.AddCaseAbility(m_nPurchasePartsNum);
                sProssNum = CustomUtile.ES2_Load<string>("ProssCase", "0");
                sProssNum = string.Concat(sProssNum, ",", m_nPurchasePartsNum);
                ES2.Save<string>(sProssNum, "ProssCase");
                //드레스룸 세팅
                m_dressRoomAnim.SetSprite_Case(m_nPurchasePartsNum);
                //개미 세팅
                GameManager.Instance.m_trainerAI.SetSprite_Case(m_nPurchasePartsNum);
                m_purchaseCustomParts.Refresh();
                break;
        }
        // The package tile is refreshed only for a row not marked Hide_Package, since only such
        // rows can have an entry in m_dicCustomPackage.
        if (!m_jd_TrainerCustom["rows"][(int)m_nPurchasePartsNum]["Hide_Package"]["S"].ToString().Equals("1"))
        {
            m_dicCustomPackage[m_nPurchasePartsNum].GetComponent<CustomPackage>().Refresh();
        }
        
        m_blackAlphaPanel.SetActive(false);
        m_partsPurchaseCheckPanel.Close();
        GameManager.Instance.PlaySoundNewAnt();
    }
    
    public void OnClick_PurchaseParts_No()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseCustom;
        m_blackAlphaPanel.SetActive(false);
        m_partsPurchaseCheckPanel.Close();
    }

    //펫 구매 (예, 아니오)
    public void OnClick_PurchasePet_Ok()
    {

        // Charges the chosen price in rainbow jelly. On success the pet is added and made current,
        // its tile is refreshed, and the panel closes through OnClick_PurchasePet_No, which also
        // resets escape.
        if (!Trainer.Instance.MinusRainbowJelly(m_nChoisePetPrice))
        {
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
            OnClick_PurchasePet_No();
            return;
        }
        PetManager.Instance.AddPet(m_nChoisePetCodeNum);
        PetManager.Instance.SetCurrPet(m_nChoisePetCodeNum);
        m_choisePetContent.Refresh();
        GameManager.Instance.SetNotice("펫 구매완료! 다음 스테이지부터 적용됩니다.");
        GameManager.Instance.PlaySoundNewAnt();
        OnClick_PurchasePet_No();
    }

    public void OnClick_PurchasePet_No()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_petDetailPanel.SetActive(false);
    }

    //충전, 마일리지 탭 (0: 충전, 1: 마일리지)
    public void OnClick_Tab_ChargeAndMileage(int _nIndex)
    {
        // Same tab pattern for the charge page (0) and the mileage page (1).
        int aCount = m_arrChargeAndMileageBtnImage.Length;
        for(int i = 0; i < aCount; i++)
        {
            m_arrChargeAndMileageBtnImage[i].color = Color.white;
            m_arrChargeAndMileageScrollView[i].SetActive(false);
        }
        m_arrChargeAndMileageBtnImage[_nIndex].color = Color.grey;
        m_arrChargeAndMileageScrollView[_nIndex].SetActive(true);
    }

    //마일리지 구매
    public void OnClick_PurchaseMileage(int _nIndex)
    {
        // Loads row _nIndex of the mileage table into the mileage fields for the Ok handler: item
        // key, display name, an image from Images/UI named by the key, and the amount and mileage
        // price, both parsed with int.Parse.
        m_nMileageChoiseProductIndex = _nIndex;
        m_sMileageProductName = m_jd_Mileage["rows"][_nIndex]["Item"]["S"].ToString();

        m_mileageProductNameText.text = m_jd_Mileage["rows"][_nIndex]["Name"]["S"].ToString();
        m_mileageProductImage.sprite = Resources.Load<Sprite>(string.Format("Images/UI/{0}", m_sMileageProductName));
        m_nMileageProductNum = int.Parse(m_jd_Mileage["rows"][_nIndex]["Item_Num"]["S"].ToString());
        m_mileageProdcutNumtext.text = string.Format("+ {0}", OptionManager.Instance.CalcMoneyToString(m_nMileageProductNum));
        m_nMileageProductPrice = int.Parse(m_jd_Mileage["rows"][_nIndex]["Price"]["S"].ToString());
        m_needMileageNumText.text = OptionManager.Instance.CalcMoneyToString(m_nMileageProductPrice);

        GameManager.Instance.OnCurrEscape = OnClick_PurchaseMileage_No;
        m_blackAlphaPanel.SetActive(true);
        m_purchaseMileageCheckPanel.Open();

    }

    public void OnClick_PurchaseMileage_Ok()
    {
        // The check panel closes before payment, so a failed deduction leaves only the notice. On
        // success every reward line is hidden and only the one matching the item key is filled.
        OnClick_PurchaseMileage_No();
        if (!Trainer.Instance.MinusMileage(m_nMileageProductPrice))
        {
            GameManager.Instance.SetNotice("마일리지가 부족합니다.");
            return;
        }

        m_mileageJellyContent.SetActive(false);
        int count = m_arrMileageAntSampleContent.Length;
        for (int i = 0; i < count; i++)
        {
            m_arrMileageAntSampleContent[i].SetActive(false);
        }

        switch ((string)m_sMileageProductName)
        {
            
            case "RJ":
                m_mileageJellyImage.sprite = Resources.Load<Sprite>(string.Format("Images/UI/{0}",m_sMileageProductName));
                m_mileageJellyNumText.text = string.Format("+ {0}", OptionManager.Instance.CalcMoneyToString(m_nMileageProductNum));
                m_mileageJellyContent.SetActive(true);
                Trainer.Instance.AddRedJelly(m_nMileageProductNum);
                break;
            case "RBJ":
                m_mileageJellyImage.sprite = Resources.Load<Sprite>(string.Format("Images/UI/{0}", m_sMileageProductName));
                m_mileageJellyNumText.text = string.Format("+ {0}", OptionManager.Instance.CalcMoneyToString(m_nMileageProductNum));
                m_mileageJellyContent.SetActive(true);
                Trainer.Instance.AddRainbowJelly(m_nMileageProductNum);
                break;
            case "JP":
                m_mileageJellyImage.sprite = Resources.Load<Sprite>(string.Format("Images/UI/{0}", m_sMileageProductName));
                m_mileageJellyNumText.text = string.Format("+ {0}", OptionManager.Instance.CalcMoneyToString(m_nMileageProductNum));
                m_mileageJellyContent.SetActive(true);
                Trainer.Instance.AddJellyPiece(m_nMileageProductNum);
                break;
            case "AllSample":
                // AllSample spreads the amount over 15 sample kinds one unit at a time;
                // Random.Range(0, 15) yields 0 to 14. Example: an amount of 4 could give kind 2
                // three samples and kind 9 one. Only kinds with a count above zero get a line and
                // are added to Trainer, and the sample arrays need at least 15 entries.
                int[] antSampleNum = new int[15];
                int rand = 0;
                for(int j = 0; j < m_nMileageProductNum; j++)
                {
                    rand = Random.Range(0, 15);
                    antSampleNum[rand]++;
                }
                // count is reused here for the 15 kinds rather than the length of the content
                // array.
                count = antSampleNum.Length;
                for(int i = 0; i < count; i++)
                {
                    if (antSampleNum[i] > 0)
                    {
                        m_arrMileageAntSampleNumText[i].text = string.Format("+ {0}", antSampleNum[i]);
                        m_arrMileageAntSampleContent[i].SetActive(true);
                        Trainer.Instance.AddSample(i, antSampleNum[i]);
                    }
                }
                break;
        }

        // Escape now closes the reward panel instead of the store.
        GameManager.Instance.OnCurrEscape = OnClick_PurchaseMileageReward_Ok;
        m_purchaseMileageRewardPanel.SetActive(true);
        GameManager.Instance.PlaySoundNewAnt();
        EffectManager.Instance.PlayConfettiParticle();
    }

    public void OnClick_PurchaseMileage_No()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_blackAlphaPanel.SetActive(false);
        m_purchaseMileageCheckPanel.Close();
    }

    public void OnClick_PurchaseMileageReward_Ok()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_purchaseMileageRewardPanel.SetActive(false);
    }

    //마일리지 설명 열기
    public void OnClick_MileageExplanation_Open()
    {
        GameManager.Instance.OnCurrEscape = OnClick_MileageExplanation_Close;
        m_mileageExplanationPanel.SetActive(true);
    }

    //마일리지 설명 닫기
    public void OnClick_MileageExplanation_Close()
    {
        GameManager.Instance.OnCurrEscape = OnClick_CloseStorePanel;
        m_mileageExplanationPanel.SetActive(false);
    }
    #endregion

    #region Coroutine
    IEnumerator Co_Start_PurchaseCheckItem(string sReceipt, string _sLogType)
    {
        // Validation starts one second after the checking panel appears.
        yield return YieldInstructionCache.WaitForSeconds(1.0f);
        BackEndManager.Instance.IsValidateGooglePurchase(sReceipt, _sLogType);
    }
    IEnumerator Co_StartSaveForServer()
    {
        // Marks a save in progress, hides the failure reason, starts the backend save and polls
        // m_isSaveComplete once per frame. Once it turns true, the flags are cleared so the next
        // save waits again, the save panel is hidden, and a notice reports the outcome from
        // m_isSaveFail. If m_isSaveComplete never turns true, the coroutine keeps waiting.
        GameOption.Instance.m_isSave = true;
        GameOption.Instance.m_saveFailReasonText.enabled = false;

        BackEndManager.Instance.StartSave();
        while (BackEndManager.Instance.m_isSaveComplete == false)
        {
            yield return null;
        }
        GameOption.Instance.m_isSave = false;
        BackEndManager.Instance.m_isSaveComplete = false;
        m_SaveWorkPanel.SetActive(false);
        if (BackEndManager.Instance.m_isSaveFail)
        {
            GameManager.Instance.SetNotice("자동저장에 실패했습니다.");
        }
        else
        {
            GameManager.Instance.SetNotice("자동저장 성공");
        }
    }
    #endregion
}
