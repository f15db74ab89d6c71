/*
 * Runs one ant's upgrade panel. Init loads the saved level and the ant stat table, caps the level
 * at its maximum and refunds gold for any excess, picks the plain or mutant sprite, and fills the
 * stat, price and level texts. A tap calls OnClickUpgarde, which charges gold, raises and saves
 * the level, and lets Upgrade redraw the texts and pass the new level to AntSpriteManager. After
 * the button is held for 1.5 seconds, FixedUpdate buys one level per fixed step until the pointer
 * is released, gold runs short or the cap is reached. Init must run first, because every other
 * member reads m_jd, m_nMaxLevel and the level it loads.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class OpenAntUpgrade : MonoBehaviour
{
    /// <summary>
    /// Ant table parsed from the "AntInfo" PlayerPrefs string in Init. Rows are indexed by ant
    /// code, and each value is read as a string under an "S" key and then parsed.
    /// </summary>
    private JsonData m_jd;

    /// <summary>
    /// Mutant variant number. In Init, 0 selects the plain ant sprite.
    /// </summary>
    private int m_nMutantCodeNum;

    /// <summary>
    /// Taken from the row's MaxLv. At or above this level, upgrading is disabled and the price text
    /// shows the no-upgrade message.
    /// </summary>
    private int m_nMaxLevel;

    /// <summary>
    /// Cost of the next level, BasePrice + UpgradePrice * level. It is recomputed on every redraw
    /// and in OnPointerDown, and both the tap and hold paths charge it.
    /// </summary>
    [HideInInspector]
    public int m_nAntCodeNum;
    [HideInInspector]
    public int m_nUpgradePrice;

    public Image m_antImage;

    public Text m_atkText;
    public Text m_hpText;
    public Text m_priceText;
    public Text m_LevelText;

    public Button m_upgradeButton;
    /// <summary>
    /// Given to TutorialManager in Init when the tutorial is running for ant 1.
    /// </summary>
    public Transform m_buttonTr;

    /// <summary>
    /// Hold state: OnPointerDown sets m_isBtnDown, m_isBtnDownUpgrade turns on once 1.5 seconds
    /// have passed, and m_fBtnDownTime measures the hold.
    /// </summary>
    private bool m_isBtnDown;
    private bool m_isBtnDownUpgrade;
    private float m_fBtnDownTime;

    private int m_nLevel;

    /// <summary>
    /// Repeat-buy loop for a held button. Before repeat mode starts, each fixed step adds to the
    /// hold time. After that, each fixed step buys one level with the same charge, redraw and save
    /// as a tap. At the cap or when gold is short it returns without touching the flags, so keeping
    /// the button held only retries.
    /// </summary>
    private void FixedUpdate()
    {
        if (m_isBtnDown)
        {
            if(!m_isBtnDownUpgrade)
            {
                m_fBtnDownTime += Time.fixedDeltaTime;

                if (m_fBtnDownTime >= 1.5f)
                {
                    // Setting the timer to 1.6 keeps it above the 1.5 threshold that
                    // OnClickUpgarde checks. The click raised on release then adds no extra level.
                    // Only OnPointerDown resets the timer to 0.
                    m_fBtnDownTime = 1.6f;

                    m_isBtnDownUpgrade = true;
                }
            }
            else
            {
                // The cap is checked before charging, so holding the button at max level costs
                // nothing.
                if (m_nLevel >= m_nMaxLevel)
                    return;

                if (!Trainer.Instance.MinusGold(m_nUpgradePrice))
                {
                    GameManager.Instance.SetNotice("골드가 부족합니다.");
                    return;
                }

                m_nLevel++;

                float fHpMinus;
                float fHp;
                float fAtk;

                // Same redraw as in Upgrade, but without its tutorial save.
                if (m_nLevel >= m_nMaxLevel)
                {
                    m_upgradeButton.enabled = false;

                    // A stat at a given level is its base plus the per-level increase times the
                    // level. For example, Hp 10 and IncreaseHp 2 at level 4 give 18. Invariant
                    // culture makes decimal points parse the same on any device locale.
                    fHp = float.Parse(m_jd["rows"][m_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
                    fAtk = float.Parse(m_jd["rows"][m_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;

                    m_hpText.text = string.Format("체력 : {0}", OptionManager.Instance.CalcMoneyToString((ulong)fHp));
                    m_atkText.text = string.Format("공격력 : {0}", OptionManager.Instance.CalcMoneyToString((ulong)fAtk));

                    m_priceText.text = string.Format("강화 불가능");

                    m_LevelText.text = string.Format("[Lv.{0}]", m_nLevel);
                }
                else
                {
                    m_upgradeButton.enabled = true;

                    fHp = float.Parse(m_jd["rows"][m_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
                    // Next-level value, shown in red as a preview. With the numbers above, the
                    // text reads 18 -> 20.
                    fHpMinus = float.Parse(m_jd["rows"][m_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * (m_nLevel + 1);


                    fAtk = float.Parse(m_jd["rows"][m_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
                    float fAtkMinus = float.Parse(m_jd["rows"][m_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * (m_nLevel + 1);

                    // For example, BasePrice 100 and UpgradePrice 50 at level 3 give 250 for the
                    // step to level 4.
                    m_nUpgradePrice = int.Parse(m_jd["rows"][m_nAntCodeNum]["BasePrice"]["S"].ToString()) + int.Parse(m_jd["rows"][m_nAntCodeNum]["UpgradePrice"]["S"].ToString()) * m_nLevel;

                    // The cast to ulong drops any fractional part before the value is formatted.
                    m_hpText.text = string.Format("체력 : {0} -> <color=#ff1010>{1}</color>", OptionManager.Instance.CalcMoneyToString((ulong)fHp), OptionManager.Instance.CalcMoneyToString((ulong)fHpMinus));
                    m_atkText.text = string.Format("공격력 : {0} -> <color=#ff1010>{1}</color>", OptionManager.Instance.CalcMoneyToString((ulong)fAtk), OptionManager.Instance.CalcMoneyToString((ulong)fAtkMinus));

                    m_priceText.text = OptionManager.Instance.CalcMoneyToString(m_nUpgradePrice);

                    m_LevelText.text = string.Format("[Lv.{0}]", m_nLevel);
                }

                AntSpriteManager.Instance.UpdateAntBaseHp(m_nAntCodeNum, m_nLevel);
                AntSpriteManager.Instance.UpdateAntBaseAtk(m_nAntCodeNum, m_nLevel);

                GameManager.Instance.PlaySoundForUpgrade();
                // The key pads the ant code to three digits, so ant 1 uses "Ant_001UpgradeLevel".
                // Init reads the same key.
                ES2.Save(m_nLevel, string.Format("Ant_{0}UpgradeLevel", m_nAntCodeNum.ToString("000")));
            }
        }
    }

    /// <summary>
    /// Sets up the panel for one ant. The pointer handlers and FixedUpdate rely on the table, cap
    /// and level loaded here.
    /// </summary>
    public void Init(int _nAntCodeNum)
    {
        m_nAntCodeNum = _nAntCodeNum;

        // Level 0 is used when nothing has been saved.
        m_nLevel = CustomUtile.ES2_Load(string.Format("Ant_{0}UpgradeLevel", _nAntCodeNum.ToString("000")), 0);

        string strJsonData = PlayerPrefs.GetString("AntInfo");
        m_jd = JsonMapper.ToObject(strJsonData);

        m_nMaxLevel = int.Parse(m_jd["rows"][m_nAntCodeNum]["MaxLv"]["S"].ToString());

        // A saved level above the cap is lowered to the cap, and the gold spent on the extra
        // levels is returned.
        if(m_nLevel > m_nMaxLevel)
        {
            double fPriceMinus = 0;

            // The refund adds up the price of each step from MaxLv to the saved level. With MaxLv
            // 5, saved level 7, BasePrice 100 and UpgradePrice 50, it adds 350 for i=5 and 400 for
            // i=6, for 750 in total.
            for (int i = m_nMaxLevel; i < m_nLevel; i++)
            {
                fPriceMinus += int.Parse(m_jd["rows"][_nAntCodeNum]["BasePrice"]["S"].ToString()) + int.Parse(m_jd["rows"][_nAntCodeNum]["UpgradePrice"]["S"].ToString()) * i;
            }

            m_nLevel = m_nMaxLevel;
            Trainer.Instance.AddGold(fPriceMinus);

            // Saving the capped level means the next Init finds no excess and does not refund
            // again.
            ES2.Save(m_nLevel, string.Format("Ant_{0}UpgradeLevel", m_nAntCodeNum.ToString("000")));
        }

        m_nMutantCodeNum = CustomUtile.ES2_Load(string.Format("Ant_{0}_MutantNum", _nAntCodeNum.ToString("000")), 0);

        // Plain sprites are named like "Ant_001_S_0". Mutants add a two-digit mutant number, so
        // mutant 3 of ant 1 is "Mutant_03_001_S_0".
        if (m_nMutantCodeNum == 0)
            m_antImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Ant_" + _nAntCodeNum.ToString("000") + "_S_0");
        else
            m_antImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + m_nMutantCodeNum.ToString("00") + "_" + _nAntCodeNum.ToString("000") + "_S_0");

        float fHp;
        float fHpMinus;
        float fAtk;

        if (m_nLevel >= m_nMaxLevel)
        {
            m_upgradeButton.enabled = false;

            fHp = float.Parse(m_jd["rows"][_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
            fAtk = float.Parse(m_jd["rows"][_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;

            m_hpText.text = string.Format("체력 : {0}", OptionManager.Instance.CalcMoneyToString((ulong)fHp));
            m_atkText.text = string.Format("공격력 : {0}", OptionManager.Instance.CalcMoneyToString((ulong)fAtk));

            m_priceText.text = string.Format("강화 불가능");

            m_LevelText.text = string.Format("[Lv.{0}]", m_nLevel);
        }
        else
        {
            m_upgradeButton.enabled = true;

            fHp = float.Parse(m_jd["rows"][_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
            fHpMinus = float.Parse(m_jd["rows"][_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * (m_nLevel + 1);


            fAtk = float.Parse(m_jd["rows"][_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
            float fAtkMinus = float.Parse(m_jd["rows"][_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * (m_nLevel + 1);

            m_nUpgradePrice = int.Parse(m_jd["rows"][_nAntCodeNum]["BasePrice"]["S"].ToString()) + int.Parse(m_jd["rows"][_nAntCodeNum]["UpgradePrice"]["S"].ToString()) * m_nLevel;

            m_hpText.text = string.Format("체력 : {0} -> <color=#ff1010>{1}</color>", OptionManager.Instance.CalcMoneyToString((ulong)fHp), OptionManager.Instance.CalcMoneyToString((ulong)fHpMinus));
            m_atkText.text = string.Format("공격력 : {0} -> <color=#ff1010>{1}</color>", OptionManager.Instance.CalcMoneyToString((ulong)fAtk), OptionManager.Instance.CalcMoneyToString((ulong)fAtkMinus));

            m_priceText.text = OptionManager.Instance.CalcMoneyToString(m_nUpgradePrice);

            m_LevelText.text = string.Format("[Lv.{0}]", m_nLevel);
        }

        // During the tutorial, ant 1's button transform is registered so the tutorial can point at
        // it.
        if (TutorialManager.Instance != null && TutorialManager.Instance.m_isTutorial && m_nAntCodeNum == 1)
        {
            TutorialManager.Instance.m_ant_01_UpgradeButton = m_buttonTr;
        }
    }

    /// <summary>
    /// Redraws the texts for the current m_nLevel and passes that level to AntSpriteManager. It
    /// charges nothing and saves nothing in normal play, so callers must raise and save the level
    /// first.
    /// </summary>
    private void Upgrade()
    {
        float fHpMinus;
        float fHp;
        float fAtk;

        if (m_nLevel >= m_nMaxLevel)
        {
            m_upgradeButton.enabled = false;

            fHp = float.Parse(m_jd["rows"][m_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
            fAtk = float.Parse(m_jd["rows"][m_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;

            m_hpText.text = string.Format("체력 : {0}", OptionManager.Instance.CalcMoneyToString((ulong)fHp));
            m_atkText.text = string.Format("공격력 : {0}", OptionManager.Instance.CalcMoneyToString((ulong)fAtk));

            m_priceText.text = string.Format("강화 불가능");

            m_LevelText.text = string.Format("[Lv.{0}]", m_nLevel);
        }
        else
        {
            m_upgradeButton.enabled = true;

            fHp = float.Parse(m_jd["rows"][m_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
            fHpMinus = float.Parse(m_jd["rows"][m_nAntCodeNum]["Hp"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseHp"]["S"].ToString(), CultureInfo.InvariantCulture) * (m_nLevel + 1);


            fAtk = float.Parse(m_jd["rows"][m_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * m_nLevel;
            float fAtkMinus = float.Parse(m_jd["rows"][m_nAntCodeNum]["Atk"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(m_jd["rows"][m_nAntCodeNum]["IncreaseAtk"]["S"].ToString(), CultureInfo.InvariantCulture) * (m_nLevel + 1);

            m_nUpgradePrice = int.Parse(m_jd["rows"][m_nAntCodeNum]["BasePrice"]["S"].ToString()) + int.Parse(m_jd["rows"][m_nAntCodeNum]["UpgradePrice"]["S"].ToString()) * m_nLevel;

            m_hpText.text = string.Format("체력 : {0} -> <color=#ff1010>{1}</color>", OptionManager.Instance.CalcMoneyToString((ulong)fHp), OptionManager.Instance.CalcMoneyToString((ulong)fHpMinus));
            m_atkText.text = string.Format("공격력 : {0} -> <color=#ff1010>{1}</color>", OptionManager.Instance.CalcMoneyToString((ulong)fAtk), OptionManager.Instance.CalcMoneyToString((ulong)fAtkMinus));

            m_priceText.text = OptionManager.Instance.CalcMoneyToString(m_nUpgradePrice);

            m_LevelText.text = string.Format("[Lv.{0}]", m_nLevel);
        }

        // In the tutorial for ant 1 this saves 0. OnClickUpgarde calls Upgrade before EndTutorial,
        // so this replaces the 1 it has just saved, while m_nLevel in memory stays raised.
        if (TutorialManager.Instance.m_isTutorial && m_nAntCodeNum == 1)
        {
            ES2.Save(0, string.Format("Ant_{0}UpgradeLevel", m_nAntCodeNum.ToString("000")));
        }

        AntSpriteManager.Instance.UpdateAntBaseHp(m_nAntCodeNum, m_nLevel);
        AntSpriteManager.Instance.UpdateAntBaseAtk(m_nAntCodeNum, m_nLevel);
    }

    /// <summary>
    /// Swaps in a mutant sprite and does nothing if the number has not changed. It builds a
    /// "Mutant_" name for any number passed, including 0.
    /// </summary>
    public void SetMutant(int nMutantCodeNum)
    {
        if (m_nMutantCodeNum == nMutantCodeNum)
            return;

        m_nMutantCodeNum = nMutantCodeNum;

        m_antImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset("Mutant_" + nMutantCodeNum.ToString("00") + "_" + m_nAntCodeNum.ToString("000") + "_S_0");
    }

    /// <summary>
    /// Single-tap upgrade. It is ignored once a hold has passed 1.5 seconds, so releasing after
    /// repeat-buying adds no level.
    /// </summary>
    public void OnClickUpgarde()
    {
        if (m_fBtnDownTime >= 1.5f)
        {
            return;
        }

        // The tutorial step for ant 1 skips the gold and cap checks, saves level 1 and ends the
        // tutorial.
        if(TutorialManager.Instance.m_isTutorial && m_nAntCodeNum == 1)
        {
            GameManager.Instance.PlaySoundForUpgrade();

            m_nLevel++;
            ES2.Save(1, string.Format("Ant_{0}UpgradeLevel", m_nAntCodeNum.ToString("000")));
            Upgrade();

            TutorialManager.Instance.EndTutorial();
            return;
        }

        // When gold is short, a notice is shown and the level stays unchanged.
        if(!Trainer.Instance.MinusGold(m_nUpgradePrice))
        {
            GameManager.Instance.SetNotice("골드가 부족합니다.");
            return;
        }

        if (m_nLevel >= m_nMaxLevel)
            return;

        GameManager.Instance.PlaySoundForUpgrade();

        m_nLevel++;
        ES2.Save(m_nLevel, string.Format("Ant_{0}UpgradeLevel", m_nAntCodeNum.ToString("000")));
        Upgrade();

        // Clearing the hold flags stops FixedUpdate from buying more levels.
        m_isBtnDown = false;
        m_isBtnDownUpgrade = false;
    }

    /// <summary>
    /// Starts timing a hold. It is ignored during the tutorial and at the cap, so repeat-buying
    /// cannot start then. The price is recomputed so FixedUpdate charges the current level's cost.
    /// </summary>
    public void OnPointerDown()
    {
        if (TutorialManager.Instance.m_isTutorial)
        {
            return;
        }

        if (m_nLevel >= m_nMaxLevel)
            return;

        m_isBtnDown = true;
        m_isBtnDownUpgrade = false;
        m_fBtnDownTime = 0;
        m_nUpgradePrice = int.Parse(m_jd["rows"][m_nAntCodeNum]["BasePrice"]["S"].ToString()) + int.Parse(m_jd["rows"][m_nAntCodeNum]["UpgradePrice"]["S"].ToString()) * m_nLevel;
    }

    /// <summary>
    /// Ends the hold but leaves m_fBtnDownTime as it is, so the click that follows can still tell
    /// whether the hold reached repeat mode.
    /// </summary>
    public void OnPointerUp()
    {
        m_isBtnDown = false;
        m_isBtnDownUpgrade = false;
    }
}
