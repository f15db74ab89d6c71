/*
 * Drives the top HUD and the player info panel. Awake publishes Instance. Start positions the
 * ad-dependent UI, fills the currency texts and parses the ant table JSON from PlayerPrefs.
 * FixedUpdate refreshes the trainer HP bar and attack text each fixed step, and the single-field
 * setters let other scripts refresh one currency at a time. OnClick_OpenMyInfo unwinds the escape
 * handlers, rebuilds every text and image, and opens the panel. The right-hand text reads the JSON
 * parsed in Start, so it needs Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class TopUI : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Parsed once in Start. SetMyInfoRightText expects a "rows" array indexed by ant code, where
    /// each row has KorName.S as a string.
    /// </summary>
    private JsonData m_jd_AntInfo;

    /// <summary>
    /// Assigned in Awake so that other scripts' Start methods can reach it. If two instances exist,
    /// the last one to wake wins.
    /// </summary>
    public static TopUI Instance;

    /// <summary>
    /// These transforms move between paired anchors depending on whether the ad removal package is
    /// owned.
    /// </summary>
    public Transform m_movementForAdsUITr;
    public Transform m_enableAdsPos;
    public Transform m_disableAdsPos;
    public Transform m_DictionaryTr;
    public Transform m_dicEnableAdsPos;
    public Transform m_dicDisableAdsPos;

    public Text m_trainerNameText;
    public Text m_trainerHpText;
    public Text m_trainerAtkText;
    public Text m_goldText;
    public Text m_redJellyText;
    public Text m_rainbowJellyText;
    public Image m_trainerHpProgress;
    public TrainerAI m_trainerAI;

    [Header("MyInfo")]
    public GameObject m_blackAlphaPanel;
    public GameObject m_myInfoPanel;
    public Text m_myInfoLeftText;
    public Text m_myInfoRightText;

    public Image m_myInfoAntImage;
    public Image m_myInfoPetImage;

    public SpriteRenderer m_bodyRenderer;
    public SpriteRenderer m_HatRenderer;
    public SpriteRenderer m_TopRenderer;
    public SpriteRenderer m_BottomRenderer;
    public SpriteRenderer m_WeaponRenderer;
    public SpriteRenderer m_CaseRenderer;
    #endregion

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The default 0 means the package is not owned, so the ads layout is used. Any nonzero
        // value selects the layout without ads.
        if (CustomUtile.ES2_Load<int>("Removal_Ads_Package", 0) == 0)
        {
            SetAdsEnablePos();
        }
        else
        {
            SetAdsDisablePos();
        }

        SetTrainerInfo();

        // The right-hand info text later indexes into this parsed data.
        m_jd_AntInfo = JsonMapper.ToObject(PlayerPrefs.GetString("AntInfo"));
    }

    private void FixedUpdate()
    {
        // The ratio is computed in double and then narrowed. For example, HP 250 of 1000 fills the
        // bar to 0.25.
        m_trainerHpProgress.fillAmount = (float)((double)m_trainerAI.m_fHp / (double)m_trainerAI.m_fMaxHp);
        // The cast to ulong drops the fraction, so 99.7 HP is shown as 99.
        m_trainerHpText.text = string.Format("{0}", OptionManager.Instance.CalcMoneyToString((ulong)m_trainerAI.m_fHp));

        m_trainerAtkText.text = OptionManager.Instance.CalcMoneyToString((ulong)m_trainerAI.m_fAtk);
    }

    /// <summary>
    /// The anchors' world positions are copied, so the moved transforms land on the anchors
    /// regardless of their parents.
    /// </summary>
    public void SetAdsEnablePos()
    {
        m_movementForAdsUITr.position = m_enableAdsPos.position;
        m_DictionaryTr.position = m_dicEnableAdsPos.position;
    }

    public void SetAdsDisablePos()
    {
        m_movementForAdsUITr.position = m_disableAdsPos.position;
        m_DictionaryTr.position = m_dicDisableAdsPos.position;
    }

    /// <summary>
    /// Refreshes all four header values. Gold is truncated before the ulong cast (1234.9 becomes
    /// 1234), while jelly counts are cast to int and so use the int overload of CalcMoneyToString.
    /// </summary>
    public void SetTrainerInfo()
    {
        m_trainerNameText.text = Trainer.Instance.m_sName;
        m_goldText.text = OptionManager.Instance.CalcMoneyToString((ulong)Math.Truncate(Trainer.Instance.m_dGold));
        m_redJellyText.text = OptionManager.Instance.CalcMoneyToString((int)Trainer.Instance.m_nRedJelly);
        m_rainbowJellyText.text = OptionManager.Instance.CalcMoneyToString((int)Trainer.Instance.m_nRainbowJelly);
    }

    /// <summary>
    /// Uses the same formatting as SetTrainerInfo, so the two must change together.
    /// </summary>
    public void SetTrainerGoldText()
    {
        m_goldText.text = OptionManager.Instance.CalcMoneyToString((ulong)Math.Truncate(Trainer.Instance.m_dGold));
    }

    public void SetTrainerRedJellyText()
    {
        m_redJellyText.text = OptionManager.Instance.CalcMoneyToString((int)Trainer.Instance.m_nRedJelly);
    }

    public void SetTrainerRainbowJellyText()
    {
        m_rainbowJellyText.text = OptionManager.Instance.CalcMoneyToString((int)Trainer.Instance.m_nRainbowJelly);
    }

    /// <summary>
    /// Builds the left column. Most lines show a base value followed by the sum of percentage
    /// bonuses from several sources. Saved floats are cut to int before they are added: a stored
    /// step spawn of 3.7 plus a tray upgrade of 2.9 displays 3 + 2 = 5%.
    /// </summary>
    public void SetMyInfoLeftText()
    {
        // The tray upgrade is loaded once and added to every step spawn probability line below.
        int upgradeAbilityInTray = (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_01", 0);
        string text;
        // Time lines subtract the saved upgrade reduction from the base time, so a spawn time of
        // 10 with a 1.5 upgrade shows 8.50. The pet ability is added into the HP, attack and
        // critical damage bonuses.
        text = "●닉네임 : " + Trainer.Instance.m_sName +
            "\n●사육사 체력 : " + AntSpriteManager.Instance.GetTrainerBaseHp().ToString()
            + " (" + (AntSpriteManager.Instance.GetTrainerPersentHp() + AntSpriteManager.Instance.GetTopAbility()
            + AntSpriteManager.Instance.GetMercenaryAbility() + AntSpriteManager.Instance.GetAntSampleAbility(12)
            + AntSpriteManager.Instance.GetAntSampleAbility(13) + AntSpriteManager.Instance.GetAntSampleAbility(14) + PetManager.Instance.GetAbility()).ToString() + "%)"
                    + "\n●사육사 공격력 : " + AntSpriteManager.Instance.GetTrainerBaseAtk().ToString()
                    + " (" + (AntSpriteManager.Instance.GetTrainerPersentAtk() + AntSpriteManager.Instance.GetBottomAbility()
                    + AntSpriteManager.Instance.GetMercenaryAbility() + AntSpriteManager.Instance.GetAntSampleAbility(10)
                    + AntSpriteManager.Instance.GetAntSampleAbility(11) + AntSpriteManager.Instance.GetAntSampleAbility(14) + PetManager.Instance.GetAbility()).ToString() + "%)"
                    + "\n●골드 획득량 : " + AntSpriteManager.Instance.GetTrainerBaseGoldGain().ToString()
                    + " (" + (AntSpriteManager.Instance.GetTrainerPersentGoldGain() + AntSpriteManager.Instance.GetAntSampleAbility(4)).ToString() + "%)"
                    + "\n●사육사 공격속도 : " + AntSpriteManager.Instance.GetTrainerAtkSpeed().ToString("0.00") + "초"
                    + "\n●사육사 치명타 피해량 : " + (AntSpriteManager.Instance.GetTrainerCriDmg()+ PetManager.Instance.GetAbility()).ToString() + "%"
                    + "\n●사육사 치명타 확률 : " + AntSpriteManager.Instance.GetTrainerCriProb().ToString() + "%"
                    + "\n●사육사 피해량 감소 : " + AntSpriteManager.Instance.GetTrainerDmgReduce().ToString() + "%"
                    + "\n●사육사 공격 대상 수 : " + AntSpriteManager.Instance.GetTrainerSplash().ToString() + "마리"
                    + "\n●펫 공격력 : 사육사 공격력 x" + AntSpriteManager.Instance.GetPetAttackPoint().ToString()
                    + "\n●산란 시간 : " + ((CustomUtile.ES2_Load<float>("Prod_G_SpawnTime", 0) - CustomUtile.ES2_Load<float>("TrainerField_RBJ_00", 0))).ToString("0.00") + "초"
                    + "\n●산란 횟수 최대치 : " + (CustomUtile.ES2_Load<int>("Prod_G_SpawnNum", 0) + (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_10", 0)) + "마리"
                    + "\n●개미 보관 최대치 : " + (CustomUtile.ES2_Load<int>("Prod_G_AntProssNum", 0) + (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_11", 0)) + "마리"
                    + "\n●자동 합성 시간 : " + ((CustomUtile.ES2_Load<float>("Prod_RBJ_AutoComposeTime", 0) - CustomUtile.ES2_Load<float>("TrainerField_RBJ_13", 0))).ToString("0.00") + "초"
                    + "\n●자동 산란 시간 : " + ((CustomUtile.ES2_Load<float>("Prod_RBJ_AutoSpawnTime", 0) - CustomUtile.ES2_Load<float>("TrainerField_RBJ_12", 0))).ToString("0.00") + "초"
                    + "\n●먹구름 레벨 : " + CustomUtile.ES2_Load<int>("Skill_RJ_DarkCloud_Lv", 0) + "Lv";

        // The default of -1 separates a skill that was never unlocked, which shows the disabled
        // label, from level 0, which shows "0Lv".
        int skillLevel = CustomUtile.ES2_Load<int>("Skill_RJ_Rage_Lv", -1);
        if (skillLevel < 0)
            text += "\n●광란 레벨 : " + "비활성화";
        else
            text += "\n●광란 레벨 :" + skillLevel + "Lv";

        skillLevel = CustomUtile.ES2_Load<int>("Skill_RJ_Bull_Lv", -1);
        if (skillLevel < 0)
            text += "\n●내달리는 황소 : " + "비활성화";
        else
            text += "\n●내달리는 황소 :" + skillLevel + "Lv";

        // Appended after the skill lines so that the displayed order is kept.
        text +=
        "\n●개미 부활 확률 : " + AntSpriteManager.Instance.GetAntResurrection() + "%"
                    + "\n●개미 합성시 상위 개미 획득 확률 : " + ((int)CustomUtile.ES2_Load<float>("Prod_RJ_CompNextAnt", 0) + (int)CustomUtile.ES2_Load<float>("TrainerField_RBJ_02", 0)) + "%"
                    + "\n●개미 산란시 2개 산란 확률 : " + AntSpriteManager.Instance.GetDoubleSpawnProb() + "%"
                    + "\n●산란시 2단계 개미 산란 확률 : " + ((int)CustomUtile.ES2_Load<float>("Prod_RJ_02_StepSpawn", 0) + upgradeAbilityInTray) + "%"
                    + "\n●산란시 3단계 개미 산란 확률 : " + ((int)CustomUtile.ES2_Load<float>("Prod_RJ_03_StepSpawn", 0) + upgradeAbilityInTray) + "%"
                    + "\n●산란시 4단계 개미 산란 확률 : " + ((int)CustomUtile.ES2_Load<float>("Prod_RJ_04_StepSpawn", 0) + upgradeAbilityInTray) + "%"
                    + "\n●산란시 5단계 개미 산란 확률 : " + ((int)CustomUtile.ES2_Load<float>("Prod_RJ_05_StepSpawn", 0) + upgradeAbilityInTray) + "%"
                    + "\n●산란시 6단계 개미 산란 확률 : " + ((int)CustomUtile.ES2_Load<float>("Prod_RJ_06_StepSpawn", 0) + upgradeAbilityInTray) + "%"
                    + "\n●산란시 7단계 개미 산란 확률 : " + ((int)CustomUtile.ES2_Load<float>("Prod_RJ_07_StepSpawn", 0) + upgradeAbilityInTray) + "%";

        m_myInfoLeftText.text = text;
    }

    /// <summary>
    /// Builds the right column from the parsed ant table and the game counters. The highest ant's
    /// step is its code plus one, so code 0 shows as step 1. The best cleared stage is the arrival
    /// stage minus one, so arriving at 12 shows 11.
    /// </summary>
    public void SetMyInfoRightText()
    {
        m_myInfoRightText.text = "●최고 개미 (단계): " +
            (string)m_jd_AntInfo["rows"][(int)GameManager.Instance.m_nBiggerAntCodeNum]["KorName"]["S"] +
            " (" + ((int)GameManager.Instance.m_nBiggerAntCodeNum + 1) + ")" +
            "\n●최고 클리어 스테이지 : " + (StageManager.Instance.m_nArrivalStage - 1) +
            "\n●개미굴 최고 도달 층 : " + BattleManager.Instance.m_nAntTunnelBestFloor +
            "\n●모든 개미 체력 : " + AntSpriteManager.Instance.m_fAntRJHp + "%" + " (" + (((float)AntSpriteManager.Instance.m_fShelter
                        + AntSpriteManager.Instance.GetCaseAbility() + AntSpriteManager.Instance.GetMercenaryAbility()
                        + AntSpriteManager.Instance.GetAntSampleAbility(2) + AntSpriteManager.Instance.GetAntSampleAbility(3)
            + AntSpriteManager.Instance.GetAntSampleAbility(14))) + "%)"
                    + "\n●모든 개미 공격력 : " + AntSpriteManager.Instance.m_fAntRJAtk + "%"
                    + " (" + (((float)AntSpriteManager.Instance.m_fBarrack + AntSpriteManager.Instance.GetWeaponAbility() + AntSpriteManager.Instance.GetMercenaryAbility()
                        + AntSpriteManager.Instance.GetAntSampleAbility(0) + AntSpriteManager.Instance.GetAntSampleAbility(1)
            + AntSpriteManager.Instance.GetAntSampleAbility(14))) + "%)"
                    + "\n●모든 개미 공격속도 : " + AntSpriteManager.Instance.GetAntAtkSpeed().ToString("0.00") + "초"
                    + "\n●모든 개미 치명타 피해량 : " + (AntSpriteManager.Instance.GetAntCriDmg() + AntSpriteManager.Instance.GetHatAbility()
                        + AntSpriteManager.Instance.GetAntSampleAbility(9)) + "%"
                    + "\n●모든 개미 치명타 확률 : " + AntSpriteManager.Instance.GetAntCriProb() + "%"
                    + "\n●숙련도 경험치 복사량 : " + AntSpriteManager.Instance.GetAntLevelCopy() + "%"
                    + "\n●보상개미 획득 횟수 : " + GameManager.Instance.m_nAccumulateRewardAnt + "개"
                    + "\n●접속시간 : " + GameManager.Instance.m_nPalyTime + "초"
                    + "\n●개미 합성 횟수 : " + GameManager.Instance.m_nAccumulateAntCompose + "회"
                    + "\n●개미 산란 횟수 : " + GameManager.Instance.m_nAccumulateEggSpawn + "회"
                    + "\n●적 처치 횟수 : " + GameManager.Instance.m_nAccumulateKillEnemy + "회"

                    + "\n●개미굴 적 처치 횟수 : " + BattleManager.Instance.m_nAccumulateKillEnemyAnt + "회"
                    + "\n●보스전 승리 횟수 : " + CustomUtile.ES2_Load<int>("BossWin", 0) + "회"
                    + "\n●물량전 승리 횟수 : " + CustomUtile.ES2_Load<int>("ManyAmountWin", 0) + "회"
        ;
    }

    /// <summary>
    /// Picks the mutant sprite when a mutant code exists, and the plain ant sprite otherwise.
    /// Mutant 3 on ant 25 loads "Mutant_03_025_S_0", while ant 25 without a mutant loads
    /// "Ant_025_S_0".
    /// </summary>
    public void SetMyInfoAnt()
    {
        int mutantCondeNum = AntSpriteManager.Instance.GetAntMutantCodeNum((int)GameManager.Instance.m_nBiggerAntCodeNum);
        if (mutantCondeNum != 0)
            m_myInfoAntImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(
                    "Mutant_" + (mutantCondeNum).ToString("00") +
                    "_" + (GameManager.Instance.m_nBiggerAntCodeNum).ToString("000") + "_S_0");
        else
            m_myInfoAntImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(
                    "Ant_" + (GameManager.Instance.m_nBiggerAntCodeNum).ToString("000") + "_S_0");
    }

    /// <summary>
    /// Pet number 0 means no pet: the image is hidden and its old sprite is left in place.
    /// Otherwise the sprite index is one less, so pet 1 loads "Pet_000_S_0".
    /// </summary>
    public void SetMyInfoPet()
    {
        if (PetManager.Instance.m_nCurrPet == 0)
        {
            m_myInfoPetImage.enabled = false;
            return;
        }

        m_myInfoPetImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Pet_{0}_S_0", (PetManager.Instance.m_nCurrPet - 1).ToString("000")));
        m_myInfoPetImage.enabled = true;
    }

    /// <summary>
    /// Shows frame 0 of each stand animation as a still preview of the current outfit. The case
    /// uses a single sprite instead.
    /// </summary>
    public void SetTrainerCostum()
    {
        m_bodyRenderer.sprite = AntSpriteManager.Instance.GetTrainerBodyStandAnim()[0];
        m_HatRenderer.sprite = AntSpriteManager.Instance.GetTrainerHatStandAnim((int)AntSpriteManager.Instance.m_nTariner_Curr_Hat)[0];
        m_TopRenderer.sprite = AntSpriteManager.Instance.GetTrainerTopStandAnim((int)AntSpriteManager.Instance.m_nTariner_Curr_Top)[0];
        m_BottomRenderer.sprite = AntSpriteManager.Instance.GetTrainerBottomStandAnim((int)AntSpriteManager.Instance.m_nTariner_Curr_Bottom)[0];
        m_WeaponRenderer.sprite = AntSpriteManager.Instance.GetTrainerWeaponStandAnim((int)AntSpriteManager.Instance.m_nTariner_Curr_Weapon)[0];
        m_CaseRenderer.sprite = AntSpriteManager.Instance.GetTrainerCaseSprite((int)AntSpriteManager.Instance.m_nTariner_Curr_Case);
    }

    #region ButtonFunc
    /// <summary>
    /// Calls the current escape handler repeatedly until it equals the final one, closing whatever
    /// is open. The loop ends only once a handler leaves OnCurrEscape equal to OnFinalEscape. After
    /// that, this panel's close handler is installed so escape closes it.
    /// </summary>
    public void OnClick_OpenMyInfo()
    {
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }
        GameManager.Instance.OnCurrEscape = this.OnClick_CloseMyInfo;
        // Every value is rebuilt on each open, so the panel reflects the current state.
        SetMyInfoLeftText();
        SetMyInfoRightText();
        SetMyInfoAnt();
        SetTrainerCostum();
        SetMyInfoPet();


        // The dark backdrop is shown behind the panel, and ScaleLerpUI grows the panel from zero
        // scale.
        m_blackAlphaPanel.SetActive(true);
        m_myInfoPanel.GetComponent<ScaleLerpUI>().Open();
    }

    /// <summary>
    /// When the game option screen is open, closing is handed to GameOption. Otherwise the final
    /// escape handler is restored, the backdrop is hidden and the panel snaps shut.
    /// </summary>
    public void OnClick_CloseMyInfo()
    {
        if (GameOption.Instance.m_isGameOptionOpen == false)
        {
            GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;

            m_blackAlphaPanel.SetActive(false);
            m_myInfoPanel.GetComponent<ScaleLerpUI>().Close();
        }
        else
        {
            GameOption.Instance.OnClick_CloseMyInfo();
        }
    }

    #endregion
}
