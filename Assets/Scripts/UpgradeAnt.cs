/*
 * Drives the ant upgrade screen: six red-jelly stat upgrades, a gene-modification step paid in
 * gold, and a scrolling list of per-ant panels. Init parses the red-jelly table from PlayerPrefs
 * JSON, then each Init_RJ_* method reads its saved level, works out the current and next stat
 * values and the next price from one table row, writes the labels, saves the current value and
 * pushes it to AntSpriteManager. Each OnClick_RJ_* handler spends red jelly at the price cached by
 * its matching Init_RJ_* method, raises the saved level by one and reruns that method, so Init
 * must run before any click. Gene modification follows the same pattern with gold and a second
 * JSON table. Ant panels are created once for every unlocked code number and later added one at a
 * time.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Must share its GameObject with a ReuseScroll, because both panel-creating methods fetch it with
/// GetComponent and append each new panel's ReuseContent to its list.
/// </summary>
public class UpgradeAnt : MonoBehaviour
{
    // Key -> 개미 코드 넘버
    Dictionary<int, OpenAntUpgrade> m_dicOpenAntUpgradePanel;

    // 레드 젤리 업그레이드
    JsonData m_jd_RJ_Upgrade;

    // 개미 붉은 젤리 업그레이드 패널
    [Header("Ant Red Jelly")]
    public Text m_RJ_HpLevelText;
    public Text m_RJ_HpNumText;
    public Text m_RJ_HpPriceText;

    public Text m_RJ_AtkLevelText;
    public Text m_RJ_AtkNumText;
    public Text m_RJ_AtkPriceText;

    public Text m_RJ_AtkSpeedLevelText;
    public Text m_RJ_AtkSpeedNumText;
    public Text m_RJ_AtkSpeedPriceText;

    public Text m_RJ_CriProbLevelText;
    public Text m_RJ_CriProbNumText;
    public Text m_RJ_CriProbPriceText;

    public Text m_RJ_CriDmgLevelText;
    public Text m_RJ_CriDmgNumText;
    public Text m_RJ_CriDmgPriceText;

    public Text m_RJ_LevelCopyLevelText;
    public Text m_RJ_LevelCopyNumText;
    public Text m_RJ_LevelCopyPriceText;

    public Button m_RJ_HpUpgradeBtn;
    public Button m_RJ_AtkUpgradeBtn;
    public Button m_RJ_AtkSpeedUpgradeBtn;
    public Button m_RJ_CriProbUpgradeBtn;
    public Button m_RJ_CriDmgUpgradeBtn;
    public Button m_RJ_LevelCopyUpgradeBtn;

    /// <summary>
    /// Each price is written by the matching Init_RJ_* method and read by the matching OnClick
    /// handler, so it stays zero until Init has run.
    /// </summary>
    int m_nRJ_HpPrice;
    int m_nRJ_AtkPrice;
    int m_nRJ_GoldGainPrice;
    int m_nRJ_AtkSpeedPrice;
    int m_nRJ_CriProbPrice;
    int m_nRJ_CriDmgPrice;
    int m_nRJ_LevelCopyPrice;


    // 개미 오픈 푸쉬 버튼
    [Header("Ant Gold")]
    public GameObject m_openAntUpgradePanel;

    /// <summary>
    /// Parent transform for every instantiated ant panel, which is the content that the ReuseScroll
    /// list cycles through.
    /// </summary>
    public Transform m_contentTr;

    // 유전자 변이
    public GameObject m_geneModifiLockPanel;

    public Text m_geneModifiText;

    public Text m_geneModifilockInfoText;

    public Text m_geneModifiPriceText;

    public Text m_geneModifiAbilityText;

    // 현재 유전자 변이 강화 할 단수
    public int m_nCurrUpgradeGeneModifiNum;

    // 현재 유전자 변이 가격
    public int m_nCurrUpgradeGeneModifiPrice;

    /// <summary>
    /// Public entry point that builds the whole screen. The table must be loaded first, because
    /// every Init_RJ_* call below indexes into m_jd_RJ_Upgrade.
    /// </summary>
    public void Init()
    {
        // Stat values below are parsed with InvariantCulture, so a "." decimal point reads the
        // same on every device locale. Prices go through plain int.Parse.
        m_jd_RJ_Upgrade = JsonMapper.ToObject(PlayerPrefs.GetString("Ant_RJ_Upgrade"));

        Init_RJ_HpUpgrade();
        Init_RJ_AtkUpgrade();
        Init_RJ_AtkSpeedUpgrade();
        Init_RJ_CriProbUpgrade();
        Init_RJ_CriDmgUpgrade();
        Init_RJ_LevelCopyUpgrade();

        InitGeneModification();

        // Runs last and creates a fresh dictionary and a fresh set of panel objects on every call.
        InitOpenAntUpgradePanel();
    }

    // 개미 레드 젤리 체력 강화
    void Init_RJ_HpUpgrade()
    {
        // Reads the level from storage on each call, so this method also does the refresh after a
        // purchase.
        int nCurrLevel = CustomUtile.ES2_Load<int>("Ant_RJ_Hp_Lv");
        int nMaxLevel = int.Parse(m_jd_RJ_Upgrade["rows"][0]["MaxLevel"]["S"].ToString());
        // Clamps a stored level that has gone past the cap. For example, a saved 105 with MaxLevel
        // 100 is shown and applied as level 100.
        if (nCurrLevel >= nMaxLevel) // 강화의 한계
        {
            nCurrLevel = nMaxLevel;
            // Stat is linear in level. With Ability_Base 10, Ab_Per_Increase 0.5 and level 20,
            // this gives 10 + 0.5 × 20 = 20.
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][0]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;

            m_RJ_HpLevelText.text = "[Lv.MAX]";
            m_RJ_HpNumText.text = nowValue + "%";
            m_RJ_HpPriceText.text = "강화 불가능";

            // Turning off the Button component stops further clicks on this upgrade once it is
            // capped.
            m_RJ_HpUpgradeBtn.enabled = false;

            // Updates both the saved value and the live AntSpriteManager field, so the running
            // game and the next load agree.
            ES2.Save<float>(nowValue, "Ant_RJ_Hp");
            AntSpriteManager.Instance.m_fAntRJHp = nowValue;
        }
        else
        {
            // nextValue is the same formula one level higher, and it is shown only as a preview in
            // red after the arrow.
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][0]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;
            float nextValue = float.Parse(m_jd_RJ_Upgrade["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][0]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (nCurrLevel + 1);

            // Base price is linear. With Money_Base 100, Money_Increase 10 and level 99, this
            // gives 100 + 990 = 1090 with no surcharge.
            m_nRJ_HpPrice = int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Increase"]["S"].ToString()) * nCurrLevel;

            // 강화에 따라 가격 증가율 다이나믹하게 바뀜
            if (nCurrLevel > 99 && nCurrLevel <= 200)
            {
                // Levels 100 to 200 add twice Money_Increase for each level above 99. Level 150
                // with the same numbers costs 100 + 1500 + 20 × 51 = 2620.
                m_nRJ_HpPrice = int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Increase"]["S"].ToString()) * nCurrLevel +
                            int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Increase"]["S"].ToString()) * 2 *
                            (nCurrLevel  - 99);
            }

            if (nCurrLevel > 200 && nCurrLevel <= 300)
            {
                // Levels 201 to 300 use four times Money_Increase, still counted from 99. Level
                // 250 costs 100 + 2500 + 40 × 151 = 8640. Above 300, only the linear price
                // applies.
                m_nRJ_HpPrice = int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Increase"]["S"].ToString()) * nCurrLevel +
                            int.Parse(m_jd_RJ_Upgrade["rows"][0]["Money_Increase"]["S"].ToString()) * 4 *
                            (nCurrLevel  - 99);
            }

            m_RJ_HpLevelText.text = "[Lv." + nCurrLevel + "]";
            m_RJ_HpNumText.text = nowValue + "% -> <color=#ff1010>" + nextValue + "%</color>";
            // The cached m_nRJ_HpPrice is what OnClick_RJ_HpUpgrade charges. OptionManager formats
            // it after the cast to ObscuredInt.
            m_RJ_HpPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nRJ_HpPrice);

            ES2.Save<float>(nowValue, "Ant_RJ_Hp");
            AntSpriteManager.Instance.m_fAntRJHp = nowValue;
        }
    }

    // 개미 레드 젤리 공격력 강화
    void Init_RJ_AtkUpgrade()
    {
        int nCurrLevel = CustomUtile.ES2_Load<int>("Ant_RJ_Atk_Lv");
        // Same flow as the HP upgrade, but reads row 1 and the level key Ant_RJ_Atk_Lv, and feeds
        // m_fAntRJAtk.
        int nMaxLevel = int.Parse(m_jd_RJ_Upgrade["rows"][1]["MaxLevel"]["S"].ToString());
        if (nCurrLevel >= nMaxLevel) // 강화의 한계
        {
            nCurrLevel = nMaxLevel;
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;

            m_RJ_AtkLevelText.text = "[Lv.MAX]";
            m_RJ_AtkNumText.text = nowValue + "%";
            m_RJ_AtkPriceText.text = "강화 불가능";

            m_RJ_AtkUpgradeBtn.enabled = false;

            ES2.Save<float>(nowValue, "Ant_RJ_Atk");
            AntSpriteManager.Instance.m_fAntRJAtk = nowValue;
        }
        else
        {
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;
            float nextValue = float.Parse(m_jd_RJ_Upgrade["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (nCurrLevel + 1);

            m_nRJ_AtkPrice = int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Increase"]["S"].ToString()) * nCurrLevel;

            // 강화에 따라 가격 증가율 다이나믹하게 바뀜
            if (nCurrLevel > 99 && nCurrLevel <= 200)
            {
                // Uses the same two surcharge tiers as HP. At level 100 the extra cost is 2 ×
                // Money_Increase × 1.
                m_nRJ_AtkPrice = int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Increase"]["S"].ToString()) * nCurrLevel +
                            int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Increase"]["S"].ToString()) * 2 * (nCurrLevel - 99);  
            }

            if (nCurrLevel > 200 && nCurrLevel <= 300)
            {
                // Four-times tier for levels 201 to 300, measured from level 99 as in the HP case.
                m_nRJ_AtkPrice = int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Increase"]["S"].ToString()) * nCurrLevel +
                            int.Parse(m_jd_RJ_Upgrade["rows"][1]["Money_Increase"]["S"].ToString()) * 4 * (nCurrLevel - 99);  
            }

            m_RJ_AtkLevelText.text = "[Lv." + nCurrLevel + "]";
            m_RJ_AtkNumText.text = nowValue + "% -> <color=#ff1010>" + nextValue + "%</color>";
            m_RJ_AtkPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nRJ_AtkPrice);
        
            ES2.Save<float>(nowValue, "Ant_RJ_Atk");
            AntSpriteManager.Instance.m_fAntRJAtk = nowValue;
        }
    }

    // 개미 레드 젤리 공격 속도 강화
    void Init_RJ_AtkSpeedUpgrade()
    {
        int nCurrLevel = CustomUtile.ES2_Load<int>("Ant_RJ_AtkSpeed_Lv");
        // Row 2 uses Ab_Num_Increase and subtracts it, so the value falls as the level rises.
        int nMaxLevel = int.Parse(m_jd_RJ_Upgrade["rows"][2]["MaxLevel"]["S"].ToString());
        if (nCurrLevel >= nMaxLevel) // 강화의 한계
        {
            nCurrLevel = nMaxLevel;
            // The attack interval is in seconds. Ability_Base 2 and Ab_Num_Increase 0.01 at level
            // 50 give 2 − 0.5 = 1.5.
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) -
                            float.Parse(m_jd_RJ_Upgrade["rows"][2]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;

            m_RJ_AtkSpeedLevelText.text = "[Lv.MAX]";
            m_RJ_AtkSpeedNumText.text = nowValue + "초";
            m_RJ_AtkSpeedPriceText.text = "강화 불가능";

            m_RJ_AtkSpeedUpgradeBtn.enabled = false;

            ES2.Save<float>(nowValue, "Ant_RJ_AtkSpeed");
            // No field is assigned for this stat. Instead, AntSpriteManager.UpdateAntAtkSpeed is
            // called after the new value has been saved.
            AntSpriteManager.Instance.UpdateAntAtkSpeed();
        }
        else
        {
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) -
                            float.Parse(m_jd_RJ_Upgrade["rows"][2]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;
            // The preview value is one step lower, for example 1.49 seconds at level 50 with the
            // numbers above.
            float nextValue = float.Parse(m_jd_RJ_Upgrade["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) -
                            float.Parse(m_jd_RJ_Upgrade["rows"][2]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (nCurrLevel + 1);

            // This row has no surcharge tier, so the price stays linear at every level.
            m_nRJ_AtkSpeedPrice = int.Parse(m_jd_RJ_Upgrade["rows"][2]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][2]["Money_Increase"]["S"].ToString()) * nCurrLevel;

            m_RJ_AtkSpeedLevelText.text = "[Lv." + nCurrLevel + "]";
            m_RJ_AtkSpeedNumText.text = nowValue + "초 -> <color=#ff1010>" + nextValue + "초</color>";
            m_RJ_AtkSpeedPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nRJ_AtkSpeedPrice);
        
            ES2.Save<float>(nowValue, "Ant_RJ_AtkSpeed");
            AntSpriteManager.Instance.UpdateAntAtkSpeed();
        }
    }

    // 개미 레드 젤리 치명타 확률 강화
    void Init_RJ_CriProbUpgrade()
    {
        int nCurrLevel = CustomUtile.ES2_Load<int>("Ant_RJ_CriProb_Lv");
        // Row 3 gives the crit chance, which goes into AntSpriteManager.m_fAntCriProb.
        int nMaxLevel = int.Parse(m_jd_RJ_Upgrade["rows"][3]["MaxLevel"]["S"].ToString());
        if (nCurrLevel >= nMaxLevel) // 강화의 한계
        {
            nCurrLevel = nMaxLevel;
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][3]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][3]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;

            m_RJ_CriProbLevelText.text = "[Lv.MAX]";
            m_RJ_CriProbNumText.text = nowValue + "%";
            m_RJ_CriProbPriceText.text = "강화 불가능";

            m_RJ_CriProbUpgradeBtn.enabled = false;

            ES2.Save<float>(nowValue, "Ant_RJ_CriProb");
            AntSpriteManager.Instance.m_fAntCriProb = nowValue;
        }
        else
        {
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][3]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][3]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;
            float nextValue = float.Parse(m_jd_RJ_Upgrade["rows"][3]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][3]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (nCurrLevel + 1);

            // Linear price with no tier, the same as attack speed.
            m_nRJ_CriProbPrice = int.Parse(m_jd_RJ_Upgrade["rows"][3]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][3]["Money_Increase"]["S"].ToString()) * nCurrLevel;

            m_RJ_CriProbLevelText.text = "[Lv." + nCurrLevel + "]";
            m_RJ_CriProbNumText.text = nowValue + "% -> <color=#ff1010>" + nextValue + "%</color>";
            m_RJ_CriProbPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nRJ_CriProbPrice);
        
            ES2.Save<float>(nowValue, "Ant_RJ_CriProb");
            AntSpriteManager.Instance.m_fAntCriProb = nowValue;
        }
    }

    // 개미 레드 젤리 치명타 피해 강화
    void Init_RJ_CriDmgUpgrade()
    {
        int nCurrLevel = CustomUtile.ES2_Load<int>("Ant_RJ_CriDmg_Lv");
        // Row 4 gives the crit damage, which goes into m_fAntCriDmg.
        int nMaxLevel = int.Parse(m_jd_RJ_Upgrade["rows"][4]["MaxLevel"]["S"].ToString());
        if (nCurrLevel >= nMaxLevel) // 강화의 한계
        {
            nCurrLevel = nMaxLevel;
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][4]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][4]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;

            m_RJ_CriDmgLevelText.text = "[Lv.MAX]";
            m_RJ_CriDmgNumText.text = nowValue + "%";
            m_RJ_CriDmgPriceText.text = "강화 불가능";

            m_RJ_CriDmgUpgradeBtn.enabled = false;

            ES2.Save<float>(nowValue, "Ant_RJ_CriDmg");
            AntSpriteManager.Instance.m_fAntCriDmg = nowValue;
        }
        else
        {
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][4]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][4]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;
            float nextValue = float.Parse(m_jd_RJ_Upgrade["rows"][4]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][4]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (nCurrLevel + 1);

            m_nRJ_CriDmgPrice = int.Parse(m_jd_RJ_Upgrade["rows"][4]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][4]["Money_Increase"]["S"].ToString()) * nCurrLevel;
            
            // 강화에 따라 가격 증가율 다이나믹하게 바뀜
            if (nCurrLevel > 24 && nCurrLevel <= 50)
            {
                // Crit damage has its own single tier. Levels 25 to 50 add four times
                // Money_Increase for each level above 24, so level 30 with Money_Base 100 and
                // Money_Increase 10 costs 100 + 300 + 40 × 6 = 640.
                m_nRJ_CriDmgPrice = int.Parse(m_jd_RJ_Upgrade["rows"][4]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][4]["Money_Increase"]["S"].ToString()) * nCurrLevel +
                            int.Parse(m_jd_RJ_Upgrade["rows"][4]["Money_Increase"]["S"].ToString()) * 4 * (nCurrLevel - 24);    
            }
            m_RJ_CriDmgLevelText.text = "[Lv." + nCurrLevel + "]";
            m_RJ_CriDmgNumText.text = nowValue + "% -> <color=#ff1010>" + nextValue + "%</color>";
            m_RJ_CriDmgPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nRJ_CriDmgPrice);
        
            ES2.Save<float>(nowValue, "Ant_RJ_CriDmg");
            AntSpriteManager.Instance.m_fAntCriDmg = nowValue;
        }
    }

    // 개미 레드 젤리 짝수 레벨 당 추가 레벨증가 강화
    void Init_RJ_LevelCopyUpgrade()
    {
        int nCurrLevel = CustomUtile.ES2_Load<int>("Ant_RJ_LvCopy_Lv");
        // Row 5 gives the level-copy stat, which goes into m_fAntLevelCopy.
        int nMaxLevel = int.Parse(m_jd_RJ_Upgrade["rows"][5]["MaxLevel"]["S"].ToString());
        if (nCurrLevel >= nMaxLevel) // 강화의 한계
        {
            nCurrLevel = nMaxLevel;
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][5]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][5]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;

            m_RJ_LevelCopyLevelText.text = "[Lv.MAX]";
            m_RJ_LevelCopyNumText.text = nowValue + "%";
            m_RJ_LevelCopyPriceText.text = "강화 불가능";

            m_RJ_LevelCopyUpgradeBtn.enabled = false;

            ES2.Save<float>(nowValue, "Ant_RJ_LvCopy");
            AntSpriteManager.Instance.m_fAntLevelCopy = nowValue;
        }
        else
        {
            float nowValue = float.Parse(m_jd_RJ_Upgrade["rows"][5]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][5]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * nCurrLevel;
            float nextValue = float.Parse(m_jd_RJ_Upgrade["rows"][5]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) +
                            float.Parse(m_jd_RJ_Upgrade["rows"][5]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (nCurrLevel + 1);

            // Linear price with no tier.
            m_nRJ_LevelCopyPrice = int.Parse(m_jd_RJ_Upgrade["rows"][5]["Money_Base"]["S"].ToString()) +
                            int.Parse(m_jd_RJ_Upgrade["rows"][5]["Money_Increase"]["S"].ToString()) * nCurrLevel;
            
            m_RJ_LevelCopyLevelText.text = "[Lv." + nCurrLevel + "]";
            m_RJ_LevelCopyNumText.text = nowValue + "% -> <color=#ff1010>" + nextValue + "%</color>";
            m_RJ_LevelCopyPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nRJ_LevelCopyPrice);
        
            ES2.Save<float>(nowValue, "Ant_RJ_LvCopy");
            AntSpriteManager.Instance.m_fAntLevelCopy = nowValue;
        }
    }

    /// <summary>
    /// Re-parses the gene table from PlayerPrefs on each call. It then picks a branch from the
    /// saved GeneModifi_Lv and the highest merged ant code number held by GameManager.
    /// </summary>
    void InitGeneModification()
    {
        // 유전자 변이경로
        JsonData jdGeneModification = JsonMapper.ToObject(PlayerPrefs.GetString("GeneModification"));

        // 최고 합성 단계
        int nBiggerAntCodeNum = (int)GameManager.Instance.m_nBiggerAntCodeNum;

        // 현재 유전자 변이 단계
        int nModifiLevel = CustomUtile.ES2_Load<int>("GeneModifi_Lv");

        // 0 : 동물화
        // 1 : 공룡화
        // 2 : 영접
        if (nModifiLevel > 0) // 공룡화 부터는 영접의 레벨테이블을 몇번을 돌아도 수치가 같으므로 강화 단계 없이 2번째 단계가 언락되면 가격 고정
        {
            // At stored level 2, the lock panel always shows placeholder text, and no price is
            // written to m_nCurrUpgradeGeneModifiPrice.
            if (nModifiLevel == 2) // 4차 변이(영접) 언락
            {
                m_geneModifiLockPanel.SetActive(true);
                m_geneModifilockInfoText.text = "추후 추가 예정";
                m_geneModifiText.text = "추후 추가 예정";
                m_geneModifiAbilityText.text = "추후 추가 예정";
                m_geneModifiPriceText.text = "변이 불가능";
            }
            else if (nModifiLevel == 1) // 3차 변이(공룡화) 언락
            {
                // Code numbers count from 0, so 27 is the 28th stage named in the lock text. The
                // price comes from row 1 of the gene table.
                if (nBiggerAntCodeNum >= 27) // 28단계 부터 해금
                {
                    m_geneModifiLockPanel.SetActive(false);
                    m_geneModifiText.text = "<color=#ff5050>유전자 변이 (공룡화)</color>";
                    m_geneModifiAbilityText.text = "추후 추가 예정";
                    // This branch and the matching one at code number 14 are the only places that
                    // store the price charged on click.
                    m_nCurrUpgradeGeneModifiPrice = int.Parse(jdGeneModification["rows"][1]["Price"]["S"].ToString());
                    m_geneModifiPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nCurrUpgradeGeneModifiPrice);
                }
                else // 최고 합성 단계가 28단계가 아니면 락
                {
                    // While locked, the panel shows the row-1 price but does not store it.
                    m_geneModifiLockPanel.SetActive(true);
                    m_geneModifilockInfoText.text = "28단계 개미 합성 후 열림";
                    m_geneModifiText.text = "<color=#ff5050>유전자 변이 (공룡화)</color>";
                    m_geneModifiAbilityText.text = "추후 추가 예정";
                    m_geneModifiPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(jdGeneModification["rows"][1]["Price"]["S"].ToString()));
                }
            }
        }
        else // 2차 변이(동물화)
        {
            // Code number 14 is the 15th stage. Row 0 of the gene table prices this step.
            if (nBiggerAntCodeNum >= 14) // 15단계 부터 해금
            {
                m_geneModifiLockPanel.SetActive(false);
                m_geneModifiText.text = "<color=#ff5050>유전자 변이 (동물화)</color>";
                m_geneModifiAbilityText.text = "15단계 이후 개미 사육사 체력,공격력 만큼 체력,공격력 증가";
                // Stores the row-0 price for OnClick_G_GeneModifiUpgrade.
                m_nCurrUpgradeGeneModifiPrice = int.Parse(jdGeneModification["rows"][0]["Price"]["S"].ToString());
                m_geneModifiPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)m_nCurrUpgradeGeneModifiPrice);
            }
            else // 최고 합성 단계가 15단계가 아니면 락
            {
                // Locked until code number 14 has been reached.
                m_geneModifiLockPanel.SetActive(true);
                m_geneModifilockInfoText.text = "15단계 개미 합성 후 열림";
                m_geneModifiText.text = "<color=#ff5050>유전자 변이 (동물화)</color>";
                m_geneModifiAbilityText.text = "15단계 이후 개미 사육사 체력,공격력 만큼 체력,공격력 증가";
                // Shows the same row-0 price for display only, without caching it.
                m_geneModifiPriceText.text = OptionManager.Instance.CalcMoneyToString((CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(jdGeneModification["rows"][0]["Price"]["S"].ToString()));
            }
        }
    }

    /// <summary>
    /// Reads the unlocked count from ES2 key BiggerAntCodeNum rather than from GameManager, then
    /// builds one panel per code number.
    /// </summary>
    void InitOpenAntUpgradePanel()
    {
        // 몇번까지 오픈 되어있는가 확인
        int nCount = CustomUtile.ES2_Load<int>("BiggerAntCodeNum");

        
        m_dicOpenAntUpgradePanel = new Dictionary<int, OpenAntUpgrade>();
        // Creates panels for code numbers 0 through the saved value inclusive. A saved 3 yields
        // four panels keyed 0 to 3.
        for (int i = 0; i < nCount + 1; ++i)
        {
            // Each panel is a copy of the prefab, placed under m_contentTr at the zero position
            // with identity rotation.
            GameObject _openAntUpgradePanel = Instantiate(m_openAntUpgradePanel, Vector2.zero, Quaternion.identity, m_contentTr);
            _openAntUpgradePanel.GetComponent<OpenAntUpgrade>().Init(i);
            // Keys never repeat inside this loop, so Dictionary.Add cannot throw here. Each panel
            // is also registered with ReuseScroll so the scroll list can reuse it.
            m_dicOpenAntUpgradePanel.Add(i, _openAntUpgradePanel.GetComponent<OpenAntUpgrade>());

            // 게임오브젝트 풀링 !!
            GetComponent<ReuseScroll>().m_arrReuseContent.Add(_openAntUpgradePanel.GetComponent<ReuseContent>());
        }
    }

    /// <summary>
    /// Public hook that recomputes the gene panel's lock state, text and price from the current
    /// saved level and the top code number.
    /// </summary>
    public void CheckModification()
    {
        InitGeneModification();
    }

    /// <summary>
    /// Adds a single panel for a newly reached code number, without rebuilding the list.
    /// </summary>
    public void AddOpenAntUpgradePanel(int _nAntCodeNum)
    {
        // Ignores a code number that already has a panel, so a repeated call creates no duplicate
        // and causes no Dictionary.Add exception.
        if (m_dicOpenAntUpgradePanel.ContainsKey(_nAntCodeNum) == true)
            return;

        // Builds the panel the same way as the loop in InitOpenAntUpgradePanel, including its
        // ReuseScroll registration.
        GameObject _openAntUpgradePanel = Instantiate(m_openAntUpgradePanel, Vector2.zero, Quaternion.identity, m_contentTr);
        _openAntUpgradePanel.GetComponent<OpenAntUpgrade>().Init(_nAntCodeNum);
        m_dicOpenAntUpgradePanel.Add(_nAntCodeNum, _openAntUpgradePanel.GetComponent<OpenAntUpgrade>());

        // 게임오브젝트 풀링 !!
        GetComponent<ReuseScroll>().m_arrReuseContent.Add(_openAntUpgradePanel.GetComponent<ReuseContent>());
    }

    /// <summary>
    /// Requires a panel already registered for _nAntCodeNum. If none exists, the Dictionary indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public void SetOpenAntUpgradePanelMutant(int _nAntCodeNum, int _nMutantCodeNum)
    {
        m_dicOpenAntUpgradePanel[_nAntCodeNum].SetMutant(_nMutantCodeNum);
    }





    /// <summary>
    /// Handler for the HP upgrade button.
    /// </summary>
    public void OnClick_RJ_HpUpgrade()
    {
        // Charges the price cached by the last Init_RJ_HpUpgrade call. If MinusRedJelly returns
        // false, a notice is shown and the level stays unchanged.
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_HpPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        // Reloads the level, adds one and saves it before the refresh. Init_RJ_HpUpgrade then
        // reads the new level and recomputes the price, labels and stat.
        ES2.Save<int>(CustomUtile.ES2_Load<int>("Ant_RJ_Hp_Lv") + 1, "Ant_RJ_Hp_Lv");
        Init_RJ_HpUpgrade();
    }

    /// <summary>
    /// Same flow as the HP handler, using m_nRJ_AtkPrice and key Ant_RJ_Atk_Lv.
    /// </summary>
    public void OnClick_RJ_AtkUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_AtkPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        // The saved level must be increased before Init_RJ_AtkUpgrade runs, or the refresh would
        // show the old level.
        ES2.Save<int>(CustomUtile.ES2_Load<int>("Ant_RJ_Atk_Lv") + 1, "Ant_RJ_Atk_Lv");
        Init_RJ_AtkUpgrade();
    }

    /// <summary>
    /// Same flow for attack speed, charging m_nRJ_AtkSpeedPrice.
    /// </summary>
    public void OnClick_RJ_AtkSpeedUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_AtkSpeedPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        // After the increment, Init_RJ_AtkSpeedUpgrade saves the shorter interval and calls
        // UpdateAntAtkSpeed.
        ES2.Save<int>(CustomUtile.ES2_Load<int>("Ant_RJ_AtkSpeed_Lv") + 1, "Ant_RJ_AtkSpeed_Lv");
        Init_RJ_AtkSpeedUpgrade();
    }

    /// <summary>
    /// Same flow for crit chance, charging m_nRJ_CriProbPrice.
    /// </summary>
    public void OnClick_RJ_CriProbUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_CriProbPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        ES2.Save<int>(CustomUtile.ES2_Load<int>("Ant_RJ_CriProb_Lv") + 1, "Ant_RJ_CriProb_Lv");
        Init_RJ_CriProbUpgrade();
    }

    /// <summary>
    /// Same flow for crit damage. The charged price already includes any surcharge for levels 25 to
    /// 50.
    /// </summary>
    public void OnClick_RJ_CriDmgUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_CriDmgPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        ES2.Save<int>(CustomUtile.ES2_Load<int>("Ant_RJ_CriDmg_Lv") + 1, "Ant_RJ_CriDmg_Lv");
        Init_RJ_CriDmgUpgrade();
    }

    /// <summary>
    /// Same flow for level copy, charging m_nRJ_LevelCopyPrice.
    /// </summary>
    public void OnClick_RJ_LevelCopyUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_LevelCopyPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        ES2.Save<int>(CustomUtile.ES2_Load<int>("Ant_RJ_LvCopy_Lv") + 1, "Ant_RJ_LvCopy_Lv");
        Init_RJ_LevelCopyUpgrade();
    }

    /// <summary>
    /// Gold-paid counterpart of the red-jelly handlers. It charges m_nCurrUpgradeGeneModifiPrice,
    /// which only the unlocked gene branches set.
    /// </summary>
    public void OnClick_G_GeneModifiUpgrade()
    {
        if (!Trainer.Instance.MinusGold(m_nCurrUpgradeGeneModifiPrice))
        {
            GameManager.Instance.SetNotice("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        // Increases GeneModifi_Lv before the refresh. Going from 0 to 1 moves the panel to the
        // dinosaur branch, which needs code number 27 before it unlocks.
        ES2.Save<int>(CustomUtile.ES2_Load<int>("GeneModifi_Lv") + 1, "GeneModifi_Lv");
        InitGeneModification();
    }
}
