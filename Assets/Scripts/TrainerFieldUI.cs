/*
 * Runs the trainer-field upgrade screen. A JSON table kept in PlayerPrefs gives each field index a
 * max level, an effect that grows with level, and a price that grows the same way. Init parses the
 * table, binds OnUpgrade and calls Init_TrinerField for every row; that method saves each effect
 * under TrainerField_RBJ_NN and copies some of them into AntSpriteManager. Each Set method fills
 * the shared detail panel for one fixed index and leaves that index in m_nTrainerFieldNum and its
 * price in m_nArrPrice. OnClickUpgrade passes that index to OnClick_SetUpgrade, which charges
 * rainbow jelly, saves the new level, then reruns the Set method and Init_TrinerField.
 */
using System.Text;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Its public arrays are indexed by field number. m_arrTrainerNameText, m_outsideImage,
/// m_closeSprite and m_openSprite each need an entry for every row that Init loops over, or
/// Init_TrinerField throws IndexOutOfRangeException. The level of each field is kept in ES2 under
/// keys such as TrainerField_03_Lv, not in this object, so every method reloads it instead of
/// caching it.
/// </summary>
public class TrainerFieldUI : MonoBehaviour
{
    // 트레이너 필드에 대한 기본 정보
    public JsonData m_jd;

    /// <summary>
    /// Signature of the upgrade handler: it takes one field index and returns nothing.
    /// </summary>
    public delegate void voidvoid(int n);
    /// <summary>
    /// Init binds this to OnClick_SetUpgrade and OnClickUpgrade invokes it. Until Init has run it
    /// is null, so pressing upgrade before Init throws NullReferenceException.
    /// </summary>
    public voidvoid OnUpgrade;

    // 디테일 판넬
    public GameObject m_detailPanel;

    // 미개방 시설의 이름넣는 텍스트
    public Text[] m_arrTrainerNameText;

    // 각 트레이너 필드의 업그레이드에 필요한 무지개 젤리 값
    public int[] m_nArrPrice;

    // 트레이너 필드에서 사용되는 각 컴포넌트들
    public Text m_detailLevelText;
    /// <summary>
    /// The detail-panel widgets are shared by all fields. Whichever Set method ran last owns their
    /// text and the button state, and also the value of m_nTrainerFieldNum that the upgrade button
    /// acts on.
    /// </summary>
    public Text m_detailNameText;
    public Text m_detailInfoText;
    public Text m_detailAbilityText;
    public Text m_detailPriceText;

    /// <summary>
    /// The Set methods disable this component at max level. A disabled Button component does not
    /// fire its click, so a field at MaxLevel cannot be upgraded again through this panel.
    /// </summary>
    public Button m_detailUpgradeBtn;

    /// <summary>
    /// This is the large sprite in the detail panel. OnClickOpenDetailPanel and OnClick_SetUpgrade
    /// switch it between the closed and the open sprite of the same index.
    /// </summary>
    public Image m_detailImage;

    // 바깥 이미지
    public Image[] m_outsideImage;
    /// <summary>
    /// Both sprite arrays are indexed by field number. The closed sprite is used while the saved
    /// level is 0 and the open one from level 1 upward. Both arrays are read for every table row,
    /// so each must be at least as long as the row count.
    /// </summary>
    public Sprite[] m_closeSprite;
    public Sprite[] m_openSprite;

    // 지금 강화하는 트래이너 필드의 번호
    public int m_nTrainerFieldNum;

    // 강화되면 나오는 효과
    public SingleUIAnimation[] m_arrDust;

    /// <summary>
    /// Tab buttons and scroll views are paired by position. OnClick_Tab indexes both with the same
    /// counter, so m_arrFieldScrollView needs at least as many entries as m_arrTabButttonImage.
    /// </summary>
    public Image[] m_arrTabButttonImage;
    public GameObject[] m_arrFieldScrollView;


    /// <summary>
    /// Must run before any Set method or upgrade click, because those read m_jd, write m_nArrPrice
    /// and invoke OnUpgrade.
    /// </summary>
    public void Init()
    {
        // The table is read as an object with a rows array. Each column of a row is an object
        // whose S member holds text, as in rows[3].MaxLevel.S, and every number used below is
        // parsed from that text.
        m_jd = JsonMapper.ToObject(PlayerPrefs.GetString("TrainerField_ForRBJ_Upgrade"));
        // Prices are kept per field index, and the array is sized by the name-text array rather
        // than by the row count. An entry stays 0 until the Set method for that field computes it,
        // and it is not recomputed while the field is at max level.
        m_nArrPrice = new int[m_arrTrainerNameText.Length];
        // Routes clicks that arrive through OnClickUpgrade into OnClick_SetUpgrade.
        OnUpgrade = OnClick_SetUpgrade;

        // Field indexes run from 0 to rows.Count − 1. The Set methods read fixed rows 0 to 25, so
        // the table needs at least 26 rows for all of them to work.
        for (int iNum = 0; iNum < m_jd["rows"].Count; ++iNum)
        {
            // At startup this restores door visuals and stored effects from the saved levels,
            // without touching the detail panel.
            Init_TrinerField(iNum);
        }

        // Selects the first tab and hides the scroll views of all the other tabs.
        OnClick_Tab(0);
        
    }

    /// <summary>
    /// 일정레벨이되면 열리는 문과 피어리어드가 감소하는 것이 사용되는 필드는
    /// 초기에 초기화를 해주어야 한다.
    /// </summary>
    private void Init_TrinerField(int _nNum)
    {
        // The level defaults to 0 when nothing is saved, and 0 is drawn as a closed door. For
        // example, field 7 reads the key TrainerField_07_Lv.
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + _nNum.ToString("00") + "_Lv", 0);
        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][_nNum]["MaxLevel"]["S"]).ToString()));
        // Only the local copy used for the visuals and the effect is clamped; the saved level is
        // not rewritten here. A saved 12 with a MaxLevel of 10 computes the effect for level 10.
        if(nLevel > nMaxLevel)
        {
            nLevel = nMaxLevel;
        }
        // A field counts as open from its first upgrade: level 1 or more shows the open sprite,
        // and level 0 shows the closed one.
        if (nLevel > 0) // 문 열리게
        {
            // The name label is visible only while the door is closed, so it is the inverse of the
            // door state.
            m_arrTrainerNameText[_nNum].enabled = false;
            m_outsideImage[_nNum].sprite = m_openSprite[_nNum];
        }
        else
        {
            m_arrTrainerNameText[_nNum].enabled = true;
            m_outsideImage[_nNum].sprite = m_closeSprite[_nNum];
        }

        // Effect = Ability_Base + Ability_Increase × level. For example, base 10, increase 2.5 and
        // level 4 give 10 + 2.5 × 4 = 20. float.Parse here uses the invariant culture, as the tables
        // write decimals with a period.
        float fVal = (float.Parse(((JsonData)m_jd["rows"][_nNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][_nNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);
        // Stores the effect under a key such as TrainerField_RBJ_05 for field 5. This runs for
        // every row, including fields whose Set method never saves.
        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", _nNum.ToString("00")));

        // Only these indexes copy the effect into AntSpriteManager here. Several of the other
        // indexes pass their value on through calls at the end of their Set methods instead, such
        // as SetSunLightRoomTime or UpdateAnalysisRoom, and Init does not call those methods.
        switch (_nNum)
        {
            case 3:
                AntSpriteManager.Instance.m_fCombatTraning = fVal;
                break;
            case 5:
                AntSpriteManager.Instance.m_fDefenseTraning = fVal;
                break;
            case 6:
                AntSpriteManager.Instance.m_fShelter = fVal;
                break;
            case 9:
                AntSpriteManager.Instance.m_fBarrack = fVal;
                break;
            case 14:
                AntSpriteManager.Instance.m_fCemetery = fVal;
                break;
            case 15:
                // The dispensary value is an int, so the effect is floored here: 3.9 becomes 3.
                AntSpriteManager.Instance.m_nDispensary = Mathf.FloorToInt(fVal);
                break;
            case 16:
                AntSpriteManager.Instance.m_fPheromoneUpgradeRoom = fVal;
                break;
            case 17:
                AntSpriteManager.Instance.m_fClothProdcutRoom = fVal;
                break;
            case 18:
                AntSpriteManager.Instance.m_fWeaponProductRoom = fVal;
                break;
            case 19:
                AntSpriteManager.Instance.m_fEmploymentAgency= fVal;
                break;
            case 20:
                AntSpriteManager.Instance.m_fAntWorkPlace = fVal;
                break;
            case 21:
                AntSpriteManager.Instance.m_fAntSchool = fVal;
                break;
            case 22:
                AntSpriteManager.Instance.m_fAntSleepRoom = fVal;
                break;
            case 23:
                AntSpriteManager.Instance.m_fHuntPracticeGround= fVal;
                break;
            case 24:
                AntSpriteManager.Instance.m_fHuntGround = fVal;
                break;
            case 25:
                AntSpriteManager.Instance.m_fAntGeneFusionRoom = fVal;
                break;
        }
    }

    // 숙성 시설
    public void SetSunLightRoom()
    {
        // Field 0. The index is stored first so that the next OnClickUpgrade targets this field,
        // even when the field is already at max level.
        m_nTrainerFieldNum = 0;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        // The name and explanation shown in the panel come straight from the row's Kor_Name and
        // Kor_Explanation text.
        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        // A level at or above MaxLevel takes this branch. The level is pinned to MaxLevel, no
        // next-level value or price is computed, and the upgrade button is disabled.
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            // The effect is shown as a reduction in seconds, so an effect of 30 reads -30초.
            m_detailAbilityText.text = "-" + fVal + "초";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            // fVal is the effect at the current level and _fVal the effect at the next level, so
            // the panel shows what one upgrade adds. With base 60, increase 1.5 and level 2, fVal
            // is 63 and _fVal is 64.5.
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture)) * (nLevel + 1);

            // The price of the next upgrade grows linearly with the current level: a Price_Base of
            // 100 and a Price_Increase of 40 at level 3 give 100 + 40 × 3 = 220 rainbow jelly.
            // Both values go through int.Parse, so the table must hold whole numbers in these
            // columns.
            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            // Shows the raw saved level, for example [Lv.3]. The color tag around the next value
            // only renders as color when the Text component has rich text enabled.
            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = "-" + fVal + "초 -> <color=#ff1010>-" + _fVal + "초</color>";
            // The price is formatted by OptionManager.CalcMoneyToString instead of being printed
            // as a raw number.
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        // The effect is saved in both branches, so simply opening this panel also refreshes
        // TrainerField_RBJ_00 from the current level.
        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));
        // GameManager receives the effect every time this panel is filled, not only after an
        // upgrade.
        GameManager.Instance.SetSunLightRoomTime(fVal);
    }

    // 산란실
    public void SetSpawnRoom()
    {
        // Field 1. This method only shows and saves the effect; it calls no other manager, and
        // Init_TrinerField has no case for index 1 either.
        m_nTrainerFieldNum = 1;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            // Uses the percent format, so an effect of 12.5 reads 12.5%.
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
           + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            // The arrow text pairs the current and next effect, as in 10% -> 12%, with the second
            // part colored #ff1010.
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        // Saved as TrainerField_RBJ_01. Whatever reads that key sees the value from the last time
        // this panel was filled or the last time Init_TrinerField ran for this row.
        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        
    }

    // 부화실
    public void SetIncubationRoom()
    {
        // Field 2, whose effect is shown as a percentage.
        m_nTrainerFieldNum = 2;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
           + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        // The save happens before the call below, so the stored effect is already current when
        // UpdateComposeNextAntProb runs.
        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        // No value is passed from here; the call only follows the save above.
        AntSpriteManager.Instance.UpdateComposeNextAntProb();
    }

    // 전투 훈련실
    public void SetCombatTrainingRoom()
    {
        // Field 3, a percent-type field. Its effect is copied into
        // AntSpriteManager.m_fCombatTraning both here and in Init_TrinerField.
        m_nTrainerFieldNum = 3;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        // Because the level is pinned, a saved level above MaxLevel still displays the effect at
        // MaxLevel.
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        // Setting the manager field directly applies the value as soon as the panel is filled.
        // During an upgrade, Init_TrinerField writes the same value again afterwards.
        AntSpriteManager.Instance.m_fCombatTraning = fVal;
    }

    // 무지개 버섯 재배실
    public void SetMushroomGorwRoom()
    {
        // Field 4, shown as a percentage.
        m_nTrainerFieldNum = 4;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        // A separately stored bonus is added before the total goes to AntSpriteManager. With an
        // fVal of 15 and a Trainer_RJ_GoldGain of 5 the call receives 20; when that key is absent
        // the bonus defaults to 0f.
        AntSpriteManager.Instance.UpdateTrainerPersentGoldGain(fVal + CustomUtile.ES2_Load("Trainer_RJ_GoldGain", 0f));
    }

    // 방어 훈련실
    public void SetDefenseTrainingRoom()
    {
        // Field 5, whose effect goes to AntSpriteManager.m_fDefenseTraning.
        m_nTrainerFieldNum = 5;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            // A field at level 0 costs exactly Price_Base, because the increase is multiplied by
            // 0.
            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        AntSpriteManager.Instance.m_fDefenseTraning = fVal;
    }

    // 앤트 쉘터
    public void SetAntShelter()
    {
        // Field 6, whose effect is mirrored to AntSpriteManager.m_fShelter.
        m_nTrainerFieldNum = 6;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        // If the table has a MaxLevel of 0, even an unbuilt field enters this branch at level 0,
        // so the panel never enables its upgrade button.
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        AntSpriteManager.Instance.m_fShelter = fVal;
    }

    // 분석실
    public void SetAnalysisRoom()
    {
        // Field 7, shown in seconds like field 0, with a leading minus on both values.
        m_nTrainerFieldNum = 7;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = "-" + fVal + "초";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            // Both values carry a minus sign, as in -5초 -> -5.5초.
            m_detailAbilityText.text = "-" + fVal + "초 -> <color=#ff1010>-" + _fVal + "초</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        // No value is passed; the call runs after the effect has been saved above.
        AntSpriteManager.Instance.UpdateAnalysisRoom();
    }

    // 실험실
    public void SetLaboratory()
    {
        // Field 8. It only shows and saves its effect, with no further call from this method or
        // from Init_TrinerField.
        m_nTrainerFieldNum = 8;
        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));
    }

    // 병영
    public void SetBarrack()
    {
        // Field 9, mirrored to AntSpriteManager.m_fBarrack both here and in Init_TrinerField.
        m_nTrainerFieldNum = 9;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));

        AntSpriteManager.Instance.m_fBarrack = fVal;
    }

    // 알실
    public void SetEggRoom()
    {
        // Field 10, shown as a plain additive amount with a plus sign.
        m_nTrainerFieldNum = 10;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            // An effect of 4 reads +4, with no unit.
            m_detailAbilityText.text = "+" + fVal;
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            // The text has the form +4 -> +5, with the second part colored.
            m_detailAbilityText.text = "+" + fVal + " -> <color=#ff1010>+" + _fVal + "</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));
    }

    // 여왕실
    public void SetQueenAntRoom()
    {
        // Field 11, using the same plus-sign format as field 10.
        m_nTrainerFieldNum = 11;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = "+" + fVal;
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = "+" + fVal + " -> <color=#ff1010>+" + _fVal + "</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        // Stored under TrainerField_RBJ_11. When this method runs through an upgrade,
        // OnClick_SetUpgrade also calls GameManager.SetMaxAntPross(1).
        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));
    }

    // 자동 개미 생성기
    public void SetSpawnAutoFactory()
    {
        // Field 12, shown in seconds with a leading minus.
        m_nTrainerFieldNum = 12;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = "-" + fVal + "초";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = "-" + fVal + "초 -> <color=#ff1010>-" + _fVal + "초</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));
        // This runs every time the panel is filled, after the effect has been saved.
        GameManager.Instance.SetAutoSpawnTime();
    }

    // 자동 조합기
    public void SetComposeAutoFactory()
    {
        // Field 13. It has the same layout as field 12 and ends with
        // GameManager.SetAutoComposeTime.
        m_nTrainerFieldNum = 13;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = "-" + fVal + "초";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = "-" + fVal + "초 -> <color=#ff1010>-" + _fVal + "초</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        ES2.Save(fVal, string.Format("TrainerField_RBJ_{0}", m_nTrainerFieldNum.ToString("00")));
        GameManager.Instance.SetAutoComposeTime();
    }

    // 묘지
    public void SetCemetery()
    {
        // Field 14. Fields 14 to 25 do not save the effect in their own Set methods.
        // Init_TrinerField writes TrainerField_RBJ_NN for them, both when OnClick_SetUpgrade runs
        // it after the Set method and when Init runs it for every row.
        m_nTrainerFieldNum = 14;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        // Only the manager field is set here. During an upgrade, Init_TrinerField assigns
        // m_fCemetery the same value again.
        AntSpriteManager.Instance.m_fCemetery = fVal;
    }

    // 종자 분배실
    public void SetAntDispensary()
    {
        // Field 15, whose manager value is an integer.
        m_nTrainerFieldNum = 15;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        // The effect is floored before it is stored, so 2.5 becomes 2 while the panel still shows
        // 2.5%.
        AntSpriteManager.Instance.m_nDispensary = Mathf.FloorToInt(fVal);
    }

    // 페로몬 개선실
    public void SetPheromoneUpgradeRoom()
    {
        // Field 16, mirrored to m_fPheromoneUpgradeRoom.
        m_nTrainerFieldNum = 16;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fPheromoneUpgradeRoom = fVal;
    }

    // 갑각 가공실
    public void SetClothProductRoom()
    {
        // Field 17, mirrored to m_fClothProdcutRoom.
        m_nTrainerFieldNum = 17;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fClothProdcutRoom = fVal;
    }

    // 병기 제조실
    public void SetWeaponProductRoom()
    {
        // Field 18, mirrored to m_fWeaponProductRoom.
        m_nTrainerFieldNum = 18;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fWeaponProductRoom = fVal;
    }

    // 출진 현황판
    public void SetEmploymentAgency()
    {
        // Field 19, mirrored to m_fEmploymentAgency.
        m_nTrainerFieldNum = 19;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        // Using >= instead of == also catches a saved level above the table limit, such as a saved
        // 11 against a MaxLevel of 10.
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fEmploymentAgency = fVal;
    }

    // 일꾼 작업터
    public void SetAntWorkplace()
    {
        // Field 20, mirrored to m_fAntWorkPlace.
        m_nTrainerFieldNum = 20;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            // At max level no next value is needed, so only the current effect is computed.
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fAntWorkPlace = fVal;
    }

    // 일꾼 학교
    public void SetAntSchool()
    {
        // Field 21, mirrored to m_fAntSchool.
        m_nTrainerFieldNum = 21;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            // A Price_Base of 500 and a Price_Increase of 250 at level 2 give 500 + 250 × 2 =
            // 1000.
            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fAntSchool = fVal;
    }

    // 막사
    public void SetAntSleepRoom()
    {
        // Field 22, mirrored to m_fAntSleepRoom.
        m_nTrainerFieldNum = 22;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            // The level text starts at [Lv.0] for a field that has never been upgraded.
            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fAntSleepRoom = fVal;
    }

    // 사냥 연습장
    public void SetHuntPracticeGround()
    {
        // Field 23, mirrored to m_fHuntPracticeGround.
        m_nTrainerFieldNum = 23;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fHuntPracticeGround = fVal;
    }

    // 사냥터
    public void SetHuntGround()
    {
        // Field 24, mirrored to m_fHuntGround.
        m_nTrainerFieldNum = 24;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fHuntGround = fVal;
    }

    // 유전자 합성실
    public void SetGeneFusionRoom()
    {
        // Field 25, mirrored to m_fAntGeneFusionRoom.
        m_nTrainerFieldNum = 25;

        // 강화 레벨 불러옴
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + m_nTrainerFieldNum.ToString("00") + "_Lv", 0);

        // 수치
        int nMaxLevel = int.Parse((((JsonData)m_jd["rows"][m_nTrainerFieldNum]["MaxLevel"]["S"]).ToString()));

        m_detailNameText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Name"]["S"]).ToString();
        m_detailInfoText.text = ((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Kor_Explanation"]["S"]).ToString();

        float fVal;
        if (nLevel >= nMaxLevel) // 최대 레벨일때
        {
            nLevel = nMaxLevel;
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            m_detailLevelText.text = "[Lv.MAX]";
            m_detailAbilityText.text = fVal + "%";
            m_detailPriceText.text = "강화 불가능";
            m_detailUpgradeBtn.enabled = false;
        }
        else
        {
            fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * nLevel);

            float _fVal = (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Base"]["S"]).ToString(), CultureInfo.InvariantCulture))
            + (float.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Ability_Increase"]["S"]).ToString(), CultureInfo.InvariantCulture) * (nLevel + 1));

            m_nArrPrice[m_nTrainerFieldNum] = (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Base"]["S"]).ToString()))
            + (int.Parse(((JsonData)m_jd["rows"][m_nTrainerFieldNum]["Price_Increase"]["S"]).ToString()) * nLevel);

            m_detailLevelText.text = "[Lv." + nLevel + "]";
            m_detailAbilityText.text = fVal + "% -> <color=#ff1010>" + _fVal + "%</color>";
            m_detailPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[m_nTrainerFieldNum]);
            // The button is re-enabled here because the widgets are shared; this undoes a disable
            // left behind when a max-level field was shown earlier.
            m_detailUpgradeBtn.enabled = true;
        }

        AntSpriteManager.Instance.m_fAntGeneFusionRoom = fVal;
    }

    public void OnClickUpgrade()
    {
        // Upgrades whichever field the last Set method selected. If no Set method has run yet,
        // m_nTrainerFieldNum keeps its serialized or default value.
        OnUpgrade(m_nTrainerFieldNum);
    }

    // 새 레벨 적용 기능
    public void OnClick_SetUpgrade(int _nNum)
    {
        // 무지개 젤리가 채집재료의 갯수보다 많으면 진입
        if (Trainer.Instance.MinusRainbowJelly(m_nArrPrice[m_nTrainerFieldNum]))
        {
            // The jelly charge above uses m_nArrPrice at m_nTrainerFieldNum. Through
            // OnClickUpgrade that index equals _nNum, so the amount charged is the price the Set
            // method last showed. When MinusRainbowJelly returns false, nothing is saved.
            int nLevel = CustomUtile.ES2_Load("TrainerField_" + _nNum.ToString("00") + "_Lv", 0);

            // 초기화일때 작동
            if (nLevel == 0)
            {
                // The dust effects play only on the first upgrade, when the level goes from 0 to 1
                // and the door opens. Each effect receives 0.05f through Init.
                for (int i = 0, length = m_arrDust.Length; i < length; ++i)
                {
                    m_arrDust[i].Init(0.05f);
                }
            }

            nLevel++; 

            // The level must be saved before the Set method below runs, because every Set method
            // reloads the level from ES2. Saving afterwards would leave the panel showing the old
            // level and price.
            ES2.Save(nLevel, "TrainerField_" + _nNum.ToString("00") + "_Lv");

            // After the increment the level is at least 1 for any saved level of 0 or more. This
            // branch therefore opens the door on both the detail image and the outside image and
            // hides the name label.
            if (nLevel > 0) // 문 열리게
            {
                m_detailImage.sprite = m_openSprite[_nNum];
                m_outsideImage[_nNum].sprite = m_openSprite[_nNum];
                m_arrTrainerNameText[_nNum].enabled = false;
            }
            else
            {
                m_detailImage.sprite = m_closeSprite[_nNum];
            }

            // 강화 사운드
            GameManager.Instance.PlaySoundForUpgrade();

            // Reruns the matching Set method so that the text, price and button reflect the new
            // level. A few cases also call GameManager afterwards.
            switch (_nNum)
            {
                case 0:
                    SetSunLightRoom();
                    break;
                case 1:
                    SetSpawnRoom();
                    break;
                case 2:
                    SetIncubationRoom();
                    break;
                case 3:
                    SetCombatTrainingRoom();
                    // 전투 훈련실
                    break;
                case 4:
                    SetMushroomGorwRoom();
                    // 무지개 버섯 재배실
                    break;
                case 5:
                    SetDefenseTrainingRoom();
                    // 방어 훈련실
                    break;
                case 6:
                    SetAntShelter();
                    // 앤트 쉘터
                    break;
                case 7:
                    SetAnalysisRoom();
                    // 분석실
                    break;
                case 8:
                    SetLaboratory();
                    // 실험실
                    break;
                case 9:
                    SetBarrack();
                    // 병영
                    break;
                case 10:
                    SetEggRoom();
                    // Each egg-room upgrade also calls GameManager.SetMaxSpawnEgg with 1. This
                    // happens only on upgrade, not when the panel is merely filled.
                    GameManager.Instance.SetMaxSpawnEgg(1);
                    // 알실
                    break;
                case 11:
                    SetQueenAntRoom();
                    // The queen room follows the same pattern with SetMaxAntPross(1), called only
                    // on upgrade.
                    GameManager.Instance.SetMaxAntPross(1);
                    // 여왕실
                    break;
                case 12:
                    SetSpawnAutoFactory();
                    // 자동 개미 생성기
                    GameManager.Instance.SetAutoSpawnTime();
                    break;
                case 13:
                    SetComposeAutoFactory();
                    // 자동 조합기
                    GameManager.Instance.SetAutoComposeTime();
                    break;
                case 14:
                    SetCemetery();
                    // 묘지
                    break;
                case 15:
                    SetAntDispensary();
                    // 종자 분배실
                    break;
                case 16:
                    SetPheromoneUpgradeRoom();
                    // 페로몬 개선실
                    break;
                case 17:
                    SetClothProductRoom();
                    // 갑각 가공실
                    break;
                case 18:
                    SetWeaponProductRoom();
                    // 병기 제조실
                    break;
                case 19:
                    SetEmploymentAgency();
                    // 출진 현황판
                    break;
                case 20:
                    SetAntWorkplace();
                    // 일꾼 작업터
                    break;
                case 21:
                    SetAntSchool();
                    // 일꾼 학교
                    break;
                case 22:
                    SetAntSleepRoom();
                    // 막사
                    break;
                case 23:
                    SetHuntPracticeGround();
                    // 사냥 연습장
                    break;
                case 24:
                    SetHuntGround();
                    // 사냥터
                    break;
                case 25:
                    SetGeneFusionRoom();
                    break;
            }

            // Runs last so that the outside door sprite, the TrainerField_RBJ_NN key and any
            // mirrored AntSpriteManager field all match the new level. For fields 14 to 25 this is
            // the only save of the effect during an upgrade.
            Init_TrinerField(_nNum);
        }
        else
        {
            // Shown when MinusRainbowJelly returns false; the level, panel and sprites stay
            // unchanged.
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
        }
    }

    // 트레이너 필드 열기/닫기 펑션
    public void OnClickOpenTrainerField()
    {
        // Escape now closes this screen. OnClickOpenDetailPanel and OnClickCloseDetailPanel move
        // the escape handler one level deeper and then back.
        GameManager.Instance.OnCurrEscape = OnClickCloseTrainerField;
        gameObject.SetActive(true);
        // Swiping stays off while the screen is open; OnClickCloseTrainerField turns it back on.
        SwipeManager.Instance.m_isSwipe = false;
    }

    public void OnClickCloseTrainerField()
    {
        // Hands escape back to GameManager's final handler and re-enables swiping below.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        gameObject.SetActive(false);
        SwipeManager.Instance.m_isSwipe = true;
    }

    public void OnClickOpenDetailPanel(int _nNum)
    {
        // Only the detail image is chosen here, from the saved level. This method does not fill
        // the texts, price or button.
        int nLevel = CustomUtile.ES2_Load("TrainerField_" + _nNum.ToString("00") + "_Lv", 0);

        if (nLevel > 0) // 문 열리게
        {
            m_detailImage.sprite = m_openSprite[_nNum];
        }
        else
        {
            m_detailImage.sprite = m_closeSprite[_nNum];
        }

        // Escape closes the detail panel first; OnClickCloseDetailPanel then points escape back at
        // closing the whole screen.
        GameManager.Instance.OnCurrEscape = OnClickCloseDetailPanel;
        m_detailPanel.SetActive(true);
    }

    public void OnClickCloseDetailPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClickCloseTrainerField;
        m_detailPanel.SetActive(false);
    }

    public void OnClick_Tab(int _nIndex)
    {
        // Resets every tab to white and hides its scroll view before the chosen tab is shown. An
        // _nIndex outside either array throws.
        for(int i = 0, lenth = m_arrTabButttonImage.Length; i < lenth; ++i)
        {
            m_arrTabButttonImage[i].color = Color.white;
            m_arrFieldScrollView[i].SetActive(false);
        }

        // Grey marks the selected tab, and only that tab's scroll view is left active.
        m_arrTabButttonImage[_nIndex].color = Color.grey;
        m_arrFieldScrollView[_nIndex].SetActive(true);
    }
}
