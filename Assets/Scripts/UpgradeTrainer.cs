/*
 * Drives the trainer upgrade screen: it parses a gold-priced table and a red-jelly-priced table
 * from JSON strings kept in PlayerPrefs. From each saved level it derives the stat at that level,
 * the stat at the next level and the next price, then writes them to UI Text fields and pushes the
 * stat to AntSpriteManager. Init must run first, because every other member indexes the parsed
 * tables and reads the level fields it sets. Each purchase spends currency, bumps and saves the
 * level, then reruns the matching Init_* method. For gold Hp, Atk and GoldGain, pointer handlers
 * tell a tap from a hold, and FixedUpdate buys one level per physics step once a hold passes 1.5
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;

public class UpgradeTrainer : MonoBehaviour {
    /// <summary>
    /// Rows of this table are read by fixed index (0 Hp, 1 Atk, 2 GoldGain, 3 CriProb, 4 CriDmg),
    /// and every cell value is read as the string under key "S" before parsing, so reordering rows
    /// in the stored JSON changes which stat each method reads.
    /// </summary>
    JsonData m_jd_Trianer_G_Upgrade;
    /// <summary>
    /// Indexed 0 through 8 in the order Hp, Atk, GoldGain, AtkSpeed, CriProb, CriDmg, DmgReduce,
    /// Splash, PetAtk, with the same "S" string-cell layout as the gold table.
    /// </summary>
    JsonData m_jd_Trainer_RJ_Upgrade;

    [Header ("Trainer Gold")]
    public Text m_G_HpLevelText;
    public Text m_G_HpNumText;
    public Text m_G_HpPriceText;
    public Text m_G_AtkLevelText;
    public Text m_G_AtkNumText;
    public Text m_G_AtkPriceText;
    public Text m_G_GoldGainLevelText;
    public Text m_G_GoldGainNumText;
    public Text m_G_GoldGainPriceText;
    public Text m_G_CriProbLevelText;
    public Text m_G_CriProbNumText;
    public Text m_G_CriProbPriceText;
    public Text m_G_CriDmgLevelText;
    public Text m_G_CriDmgNumText;
    public Text m_G_CriDmgPriceText;
    /// <summary>
    /// Only these two gold stats get a Button reference, because only their rows are checked
    /// against a MaxLevel; gold Hp, Atk and GoldGain have no maximum in this code.
    /// </summary>
    public Button m_G_CriProbUpgradeBtn;
    public Button m_G_CriDmgUpgradeBtn;

    /// <summary>
    /// Price of the next level of each gold stat, set by the Init_G_* methods, by FixedUpdate and
    /// by the pointer-down handlers; the OnClick_* handlers and FixedUpdate charge whatever value
    /// is stored here at the moment of the call.
    /// </summary>
    public int m_nG_HpPrice;
    public int m_nG_AtkPrice;
    public int m_nG_GoldGainPrice;
    public int m_nG_CriProbPrice;
    public int m_nG_CriDmgPrice;

    /// <summary>
    /// Hold-to-repeat state for the gold Hp button: BtnDown is true between pointer down and up,
    /// BtnDownUpgrade turns true once the hold reaches 1.5 s, and BtnDownTime accumulates fixed
    /// steps until then. The Atk and Gold groups below follow the same pattern.
    /// </summary>
    bool    m_isHpBtnDown;
    bool    m_isHpBtnDownUpgrade;
    float   m_fHpBtnDownTime;
    /// <summary>
    /// Gold Hp level kept in memory as well as under the save key "Trainer_G_Hp_Lv", because
    /// FixedUpdate increments it on every step of a hold; the CriProb, CriDmg and red jelly levels
    /// are instead re-read from their save keys on each call.
    /// </summary>
    int     m_nHpLevel;
    bool    m_isAtkBtnDown;
    bool    m_isAtkBtnDownUpgrade;
    float   m_fAtkBtnDownTime;
    int     m_nAtkLevel;
    bool    m_isGoldBtnDown;
    bool    m_isGoldBtnDownUpgrade;
    float   m_fGoldBtnDownTime;
    int     m_nGoldLevel;

    [Header ("Trainer Red Jelly")]
    public Text m_RJ_HpLevelText;
    public Text m_RJ_HpNumText;
    public Text m_RJ_HpPriceText;
    public Text m_RJ_AtkLevelText;
    public Text m_RJ_AtkNumText;
    public Text m_RJ_AtkPriceText;
    public Text m_RJ_GoldGainLevelText;
    public Text m_RJ_GoldGainNumText;
    public Text m_RJ_GoldGainPriceText;
    public Text m_RJ_AtkSpeedLevelText;
    public Text m_RJ_AtkSpeedNumText;
    public Text m_RJ_AtkSpeedPriceText;
    public Text m_RJ_CriProbLevelText;
    public Text m_RJ_CriProbNumText;
    public Text m_RJ_CriProbPriceText;
    public Text m_RJ_CriDmgLevelText;
    public Text m_RJ_CriDmgNumText;
    public Text m_RJ_CriDmgPriceText;
    public Text m_RJ_DmgReduceLevelText;
    public Text m_RJ_DmgReduceNumText;
    public Text m_RJ_DmgReducePriceText;
    public Text m_RJ_SplashLevelText;
    public Text m_RJ_SplashNumText;
    public Text m_RJ_SplashPriceText;
    public Text m_RJ_PetAtkLevelText;
    public Text m_RJ_PetAtkNumText;
    public Text m_RJ_PetAtkPriceText;
    /// <summary>
    /// Every red jelly stat has a Button here because every red jelly row is checked against a
    /// MaxLevel and its button is disabled there.
    /// </summary>
    public Button m_RJ_HpUpgradeBtn;
    public Button m_RJ_AtkUpgradeBtn;
    public Button m_RJ_GoldGainUpgradeBtn;
    public Button m_RJ_AtkSpeedUpgradeBtn;
    public Button m_RJ_CriProbUpgradeBtn;
    public Button m_RJ_CriDmgUpgradeBtn;
    public Button m_RJ_DmgReduceUpgradeBtn;
    public Button m_RJ_SplashUpgradeBtn;
    public Button m_RJ_PetAtkUpgradeBtn;

    /// <summary>
    /// Set only by the Init_RJ_* methods and charged by the matching OnClick_RJ_* handlers.
    /// </summary>
    public int m_nRJ_HpPrice;
    public int m_nRJ_AtkPrice;
    public int m_nRJ_GoldGainPrice;
    public int m_nRJ_AtkSpeedPrice;
    public int m_nRJ_CriProbPrice;
    public int m_nRJ_CriDmgPrice;
    public int m_nRJ_DmgReducePrice;
    public int m_nRJ_SplashPrice;
    public int m_nRJ_PetAtkPrice;

    #region [-] Unity Function
    /// <summary>
    /// Runs the held-button repeat purchase for the three gold stats. Each block first waits for
    /// its timer to reach 1.5 s, then tries one purchase on every later fixed step. With a 0.02 s
    /// step, a hold buys up to about 50 levels per second until the pointer is released or the
    /// currency runs out.
    /// </summary>
    void FixedUpdate () {
        if (m_isHpBtnDown) {
            if (!m_isHpBtnDownUpgrade) {
                // The hold is timed in fixed steps: with fixedDeltaTime 0.02, around the 75th step
                // the sum reaches 1.5 and arms the repeat, and buying starts on the step after
                // that.
                m_fHpBtnDownTime += Time.fixedDeltaTime;
                if (m_fHpBtnDownTime >= 1.5f) {
                    // Pinning the timer at 1.6, above the 1.5 threshold, is what makes
                    // OnPointerUp_Hp skip its single-tap purchase after a long hold.
                    m_fHpBtnDownTime = 1.6f;
                    m_isHpBtnDownUpgrade = true;
                }
            }
            else {
                // On a failed charge the method returns at once, which also skips the Atk and Gold
                // blocks for this step; the hold stays armed, so the next step tries again and
                // raises the notice again.
                if (!Trainer.Instance.MinusGold (m_nG_HpPrice)) {
                    GameManager.Instance.SetNotice ("골드가 부족합니다.");
                    return;
                }

                // The level is bumped before the values are derived, so Prev_HpNum is the stat at
                // the new level and Now_HpNum the one after it, and the price becomes the cost of
                // the following purchase.
                m_nHpLevel++;

                // Same linear formula as Init_G_HpUpgrade, Ability_Base + Ab_Num_Increase * level:
                // with base 100, increase 10 and new level 4, the text shows 140 -> 150.
                int Prev_HpNum = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ab_Num_Increase"] [ "S"].ToString ()) * m_nHpLevel;
                int Now_HpNum  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ab_Num_Increase"] [ "S"].ToString ()) * (m_nHpLevel + 1);

                // Money_Base + Money_Increase * level; with base 50, increase 5 and level 4, the
                // next step charges 70.
                m_nG_HpPrice = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][0] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * m_nHpLevel;

                // These UI, save and stat steps mirror Init_G_HpUpgrade line for line, so any
                // change to the formulas there must be repeated here or held and tapped purchases
                // will disagree.
                m_G_HpLevelText.text    = "[Lv." + m_nHpLevel + "]";
                m_G_HpNumText.text      = Prev_HpNum + " -> <color=#ff1010>" + Now_HpNum + "</color>";
                m_G_HpPriceText.text    = OptionManager.Instance.CalcMoneyToString (m_nG_HpPrice);

                // Written on every step, so a hold that buys many levels writes the save key once
                // per level.
                ES2.Save (m_nHpLevel, "Trainer_G_Hp_Lv");

                // The value pushed is the stat at the current level, matching what
                // Init_G_HpUpgrade sends.
                AntSpriteManager.Instance.UpdateTrainerBaseHp (Prev_HpNum);

                GameManager.Instance.PlaySoundForUpgrade ();
            }
        }
        // Attack block: same hold logic as Hp, using gold row 1, its own timer and flags, and the
        // save key "Trainer_G_Atk_Lv".
        if (m_isAtkBtnDown) {
            if (!m_isAtkBtnDownUpgrade) {
                m_fAtkBtnDownTime += Time.fixedDeltaTime;
                if (m_fAtkBtnDownTime >= 1.5f) {
                    m_fAtkBtnDownTime = 1.6f;
                    m_isAtkBtnDownUpgrade = true;
                }
            }
            else {
                if (!Trainer.Instance.MinusGold (m_nG_AtkPrice)) {
                    GameManager.Instance.SetNotice ("골드가 부족합니다.");
                    return;
                }

                m_nAtkLevel++;

                int Prev_AtkNum = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ab_Num_Increase"] [ "S"].ToString ()) * m_nAtkLevel;
                int Now_AtkNum  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ab_Num_Increase"] [ "S"].ToString ()) * (m_nAtkLevel + 1);

                m_nG_AtkPrice   = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][1] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * m_nAtkLevel;

                m_G_AtkLevelText.text   = "[Lv." + m_nAtkLevel + "]";
                m_G_AtkNumText.text     = Prev_AtkNum + " -> <color=#ff1010>" + Now_AtkNum + "</color>";
                m_G_AtkPriceText.text   = OptionManager.Instance.CalcMoneyToString (m_nG_AtkPrice);

                ES2.Save (m_nAtkLevel, "Trainer_G_Atk_Lv");

                AntSpriteManager.Instance.UpdateTrainerBaseAtk (Prev_AtkNum);

                GameManager.Instance.PlaySoundForUpgrade ();
            }
        }
        // Gold gain block: same hold logic, using gold row 2 and the save key
        // "Trainer_G_GoldGain_Lv".
        if (m_isGoldBtnDown) {
            if (!m_isGoldBtnDownUpgrade) {
                m_fGoldBtnDownTime += Time.fixedDeltaTime;
                if (m_fGoldBtnDownTime >= 1.5f) {
                    m_fGoldBtnDownTime = 1.6f;
                    m_isGoldBtnDownUpgrade = true;
                }
            }
            else {
                if (!Trainer.Instance.MinusGold (m_nG_GoldGainPrice)) {
                    GameManager.Instance.SetNotice ("골드가 부족합니다.");
                    return;
                }

                m_nGoldLevel++;

                int Prev_GoldNum = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ab_Num_Increase"] [ "S"].ToString ()) * m_nGoldLevel;
                int Now_GoldNum  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ab_Num_Increase"] [ "S"].ToString ()) * (m_nGoldLevel + 1);

                m_nG_GoldGainPrice  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][2] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Money_Increase"] [ "S"].ToString ()) * m_nGoldLevel;

                m_G_GoldGainLevelText.text  = "[Lv." + m_nGoldLevel + "]";
                m_G_GoldGainNumText.text    = Prev_GoldNum + " -> <color=#ff1010>" + Now_GoldNum + "</color>";
                m_G_GoldGainPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nG_GoldGainPrice);

                ES2.Save (m_nGoldLevel, "Trainer_G_GoldGain_Lv");

                AntSpriteManager.Instance.UpdateTrainerBaseGoldGain (Prev_GoldNum);

                GameManager.Instance.PlaySoundForUpgrade ();
            }
        }
    }
    #endregion

    /// <summary>
    /// Must be called before any click, pointer or FixedUpdate purchase. It parses both tables,
    /// loads the three in-memory gold levels and runs every Init_* method once to fill the UI and
    /// push the stats. Calling it again re-reads everything from storage.
    /// </summary>
    public void Init () {
        // The JSON must already be stored under these PlayerPrefs keys, shaped as a "rows" array
        // of objects whose fields each wrap their value in an "S" string.
        m_jd_Trianer_G_Upgrade  = JsonMapper.ToObject (PlayerPrefs.GetString ("Trainer_G_Upgrade"));
        m_jd_Trainer_RJ_Upgrade = JsonMapper.ToObject (PlayerPrefs.GetString ("Trainer_RJ_Upgrade"));

        // These three levels must be loaded before the Init_G_* calls below, which read the fields
        // rather than the save keys.
        m_nHpLevel   = m_nHpLevel = CustomUtile.ES2_Load<int> ("Trainer_G_Hp_Lv", 0);
        m_nAtkLevel  = CustomUtile.ES2_Load<int> ("Trainer_G_Atk_Lv", 0);
        m_nGoldLevel = CustomUtile.ES2_Load<int> ("Trainer_G_GoldGain_Lv", 0);

        // The order of the Init_* calls does not change any value, since each one reads only its
        // own table row and save key; only the fields loaded above must come first.
        Init_G_HpUpgrade ();
        Init_G_AtkUpgrade ();
        Init_G_GoldGainUpgrade ();
        Init_G_CriProbUpgrade ();
        Init_G_CriDmgUpgrade ();

        Init_RJ_HpUpgrade ();
        Init_RJ_AtkUpgrade ();
        Init_RJ_GoldGainUpgrade ();
        Init_RJ_AtkSpeedUpgrade ();
        Init_RJ_CriProbUpgrade ();
        Init_RJ_CriDmgUpgrade ();
        Init_RJ_DmgReduceUpgrade ();
        Init_RJ_SplashUpgrade ();
        Init_RJ_PetAttackUpgrade ();
    }

    #region [-] Init
    /// <summary>
    /// Shows the gold Hp level, the stat at this level beside the stat at the next level, and the
    /// price of the next level.
    /// </summary>
    void Init_G_HpUpgrade () {
        // At level 0 with Ability_Base 100 and Ab_Num_Increase 10 the text reads 100 -> 110, and
        // the price is Money_Base alone.
        int Prev_HpNum = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ab_Num_Increase"] [ "S"].ToString ()) * m_nHpLevel;
        int Now_HpNum  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Ab_Num_Increase"] [ "S"].ToString ()) * (m_nHpLevel + 1);

        m_nG_HpPrice = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][0] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * m_nHpLevel;

        m_G_HpLevelText.text    = "[Lv." + m_nHpLevel + "]";
        // The colour tag is Unity rich text, so the Text component needs rich text enabled for the
        // tag itself not to show.
        m_G_HpNumText.text      = Prev_HpNum + " -> <color=#ff1010>" + Now_HpNum + "</color>";
        m_G_HpPriceText.text    = OptionManager.Instance.CalcMoneyToString (m_nG_HpPrice);

        // AntSpriteManager receives the current-level value, not the next one shown in red.
        AntSpriteManager.Instance.UpdateTrainerBaseHp (Prev_HpNum);
    }
    /// <summary>
    /// Same as Init_G_HpUpgrade for gold row 1, feeding the attack value to UpdateTrainerBaseAtk.
    /// </summary>
    void Init_G_AtkUpgrade () {
        int Prev_AtkNum = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ab_Num_Increase"] [ "S"].ToString ()) * m_nAtkLevel;
        int Now_AtkNum  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Ab_Num_Increase"] [ "S"].ToString ()) * (m_nAtkLevel + 1);

        m_nG_AtkPrice = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][1] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * m_nAtkLevel;

        m_G_AtkLevelText.text   = "[Lv." + m_nAtkLevel + "]";
        m_G_AtkNumText.text     = Prev_AtkNum + " -> <color=#ff1010>" + Now_AtkNum + "</color>";
        m_G_AtkPriceText.text   = OptionManager.Instance.CalcMoneyToString (m_nG_AtkPrice);

        AntSpriteManager.Instance.UpdateTrainerBaseAtk (Prev_AtkNum);
    }
    /// <summary>
    /// Same pattern for gold row 2 and the gold gain value, sent through UpdateTrainerBaseGoldGain.
    /// </summary>
    void Init_G_GoldGainUpgrade () {
        int Prev_GoldNum = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ab_Num_Increase"] [ "S"].ToString ()) * m_nGoldLevel;
        int Now_GoldNum  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Ab_Num_Increase"] [ "S"].ToString ()) * (m_nGoldLevel + 1);

        m_nG_GoldGainPrice  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][2] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Money_Increase"] [ "S"].ToString ()) * m_nGoldLevel;

        m_G_GoldGainLevelText.text  = "[Lv." + m_nGoldLevel + "]";
        m_G_GoldGainNumText.text    = Prev_GoldNum + " -> <color=#ff1010>" + Now_GoldNum + "</color>";
        m_G_GoldGainPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nG_GoldGainPrice);

        AntSpriteManager.Instance.UpdateTrainerBaseGoldGain (Prev_GoldNum);
    }
    /// <summary>
    /// Critical chance bought with gold. Unlike the first three gold stats, its level is read from
    /// the save key on each call, clamped to the row's MaxLevel, and its price grows geometrically
    /// rather than linearly.
    /// </summary>
    void Init_G_CriProbUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_G_CriProb_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["MaxLevel"] [ "S"].ToString ());

        float NowProb;
        // At or above MaxLevel the level is clamped, the text shows the max marker and the
        // no-upgrade label, and the Button component is disabled so its click no longer fires. A
        // saved level above MaxLevel is shown and applied as MaxLevel.
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            // Float cells are parsed with InvariantCulture so that a "." decimal point reads the
            // same on devices whose locale uses a comma. With base 5, per-level 0.5 and level 10,
            // the chance is 10.
            NowProb = float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_G_CriProbLevelText.text  = "[Lv.MAX]";
            m_G_CriProbNumText.text    = NowProb + "%";
            m_G_CriProbPriceText.text  = "강화 불가능";

            m_G_CriProbUpgradeBtn.enabled   = false;
        }
        else {
            NowProb = float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextProb = float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            // The loop multiplies Money_Base by Money_Increase once per level, giving Money_Base *
            // Money_Increase^Level: base 1000, increase 2 and level 3 give 8000. C# int arithmetic
            // is unchecked by default, so a product past int.MaxValue wraps around rather than
            // throwing.
            m_nG_CriProbPrice  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][3] ["Money_Base" ] [ "S"].ToString ());
            for (int i = 0; i < Level; i++) {
                m_nG_CriProbPrice *= int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [3] ["Money_Increase"] [ "S"].ToString ());
            }

            m_G_CriProbLevelText.text  = "[Lv." + Level + "]";
            m_G_CriProbNumText.text    = NowProb + "% -> <color=#ff1010>" + NextProb + "%</color>";
            m_G_CriProbPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nG_CriProbPrice);

        }

        // The computed chance, not the level, is saved under its own key, and AntSpriteManager's
        // field is assigned directly rather than through an Update method.
        ES2.Save (NowProb, "Trainer_G_CriProb");

        AntSpriteManager.Instance.m_fTrainer_G_CriProb  = NowProb;
    }
    /// <summary>
    /// Same flow as Init_G_CriProbUpgrade for gold row 4 and critical damage, including the clamp,
    /// the disabled button at max and the geometric price.
    /// </summary>
    void Init_G_CriDmgUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_G_CriDmg_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["MaxLevel"] [ "S"].ToString ());

        float NowProb;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowProb = float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_G_CriDmgLevelText.text  = "[Lv.MAX]";
            m_G_CriDmgNumText.text    = NowProb + "%";
            m_G_CriDmgPriceText.text  = "강화 불가능";

            m_G_CriDmgUpgradeBtn.enabled   = false;
        }
        else {
            NowProb = float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextProb = float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nG_CriDmgPrice  = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][4] ["Money_Base" ] [ "S"].ToString ());
            for (int i = 0; i < Level; i++) {
                m_nG_CriDmgPrice *= int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [4] ["Money_Increase"] [ "S"].ToString ());
            }

            m_G_CriDmgLevelText.text  = "[Lv." + Level + "]";
            m_G_CriDmgNumText.text    = NowProb + "% -> <color=#ff1010>" + NextProb + "%</color>";
            m_G_CriDmgPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nG_CriDmgPrice);

        }

        ES2.Save (NowProb, "Trainer_G_CriDmg");

        AntSpriteManager.Instance.m_fTrainer_G_CriDmg   = NowProb;
    }

    /// <summary>
    /// Red jelly Hp percentage. The level is clamped to MaxLevel as for the gold critical stats,
    /// but the price is linear with extra surcharge tiers above level 99.
    /// </summary>
    void Init_RJ_HpUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_Hp_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_HpLevelText.text  = "[Lv.MAX]";
            m_RJ_HpNumText.text    = NowPersent + "%";
            m_RJ_HpPriceText.text  = "강화 불가능";

            m_RJ_HpUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_HpPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][0] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * Level;

            // From level 100 to 200 the price adds 2 * Money_Increase for each level above 99.
            // With base 10 and increase 5, level 100 costs 10 + 500 + 10 = 520 and level 200 costs
            // 10 + 1000 + 1010 = 2020.
            if (Level > 99 && Level <= 200) {
                m_nRJ_HpPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][0] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * Level +
                    int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * 2 * (Level - 99);
            }
            else if (Level > 200 && Level <= 300) {
                // From 201 to 300 the factor becomes 4 but still counts from 99, so the price
                // jumps at the boundary: level 201 costs 10 + 1005 + 2040 = 3055 against 2020 at
                // level 200. Levels above 300 use only the plain linear price.
                m_nRJ_HpPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][0] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * Level +
                    int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * 4 * (Level - 99);
            }

            m_RJ_HpLevelText.text  = "[Lv." + Level + "]";
            m_RJ_HpNumText.text    = NowPersent + "% -> <color=#ff1010>" + NextPersent + "%</color>";
            m_RJ_HpPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_HpPrice);

        }

        // The percentage is saved here, separate from the level key that OnClick_RJ_HpUpgrade
        // increments.
        ES2.Save (NowPersent, "Trainer_RJ_Hp");

        AntSpriteManager.Instance.m_fTrainerPersentHp   = NowPersent;
    }
    /// <summary>
    /// Same flow and the same two surcharge tiers (100 to 200 and 201 to 300) as Init_RJ_HpUpgrade,
    /// using red jelly row 1 for attack.
    /// </summary>
    void Init_RJ_AtkUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_Atk_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_AtkLevelText.text  = "[Lv.MAX]";
            m_RJ_AtkNumText.text    = NowPersent + "%";
            m_RJ_AtkPriceText.text  = "강화 불가능";

            m_RJ_AtkUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_AtkPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][1] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * Level;

            if (Level > 99 && Level <= 200) {
                m_nRJ_AtkPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][1] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * Level +
                    int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * 2 * (Level - 99);
            }
            else if (Level > 200 && Level <= 300) {
                m_nRJ_AtkPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][1] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * Level +
                    int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * 4 * (Level - 99);
            }

            m_RJ_AtkLevelText.text  = "[Lv." + Level + "]";
            m_RJ_AtkNumText.text    = NowPersent + "% -> <color=#ff1010>" + NextPersent + "%</color>";
            m_RJ_AtkPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_AtkPrice);
        }

        ES2.Save (NowPersent, "Trainer_RJ_Atk");

        AntSpriteManager.Instance.m_fTrainerPersentAtk  = NowPersent;
    }
    /// <summary>
    /// Red jelly gold gain: clamped level and a purely linear price with no tiers.
    /// </summary>
    void Init_RJ_GoldGainUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_GoldGain_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_GoldGainLevelText.text  = "[Lv.MAX]";
            m_RJ_GoldGainNumText.text    = NowPersent + "%";
            m_RJ_GoldGainPriceText.text  = "강화 불가능";

            m_RJ_GoldGainUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_GoldGainPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][2] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [2] ["Money_Increase"] [ "S"].ToString ()) * Level;

            m_RJ_GoldGainLevelText.text  = "[Lv." + Level + "]";
            m_RJ_GoldGainNumText.text    = NowPersent + "% -> <color=#ff1010>" + NextPersent + "%</color>";
            m_RJ_GoldGainPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_GoldGainPrice);

        }

        ES2.Save (NowPersent, "Trainer_RJ_GoldGain");

        // The value sent to AntSpriteManager adds a separately saved amount from
        // "TrainerField_RBJ_04", while the value saved just above holds only this upgrade's own
        // percentage.
        AntSpriteManager.Instance.UpdateTrainerPersentGoldGain (NowPersent + CustomUtile.ES2_Load<float> ("TrainerField_RBJ_04", 0f));
    }
    /// <summary>
    /// Attack speed in seconds: each level subtracts Ab_Num_Increase from Ability_Base instead of
    /// adding, and that cell is parsed as a float here. With base 2, step 0.05 and level 4, the
    /// text shows 1.8 -&gt; 1.75. The price is linear with no tiers.
    /// </summary>
    void Init_RJ_AtkSpeedUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_AtkSpeed_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            // The row's MaxLevel is the only bound on how far the value drops; the lowest value
            // reached is Ability_Base - Ab_Num_Increase * MaxLevel.
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) - float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["Ab_Num_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_AtkSpeedLevelText.text  = "[Lv.MAX]";
            m_RJ_AtkSpeedNumText.text    = NowPersent + "초";
            m_RJ_AtkSpeedPriceText.text  = "강화 불가능";

            m_RJ_AtkSpeedUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) - float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["Ab_Num_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) - float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["Ab_Num_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_AtkSpeedPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][3] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [3] ["Money_Increase"] [ "S"].ToString ()) * Level;

            m_RJ_AtkSpeedLevelText.text  = "[Lv." + Level + "]";
            m_RJ_AtkSpeedNumText.text    = NowPersent + "초 -> <color=#ff1010>" + NextPersent + "초</color>";
            m_RJ_AtkSpeedPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_AtkSpeedPrice);
        }

        ES2.Save (NowPersent, "Trainer_RJ_AtkSpeed");

        // Handed over through UpdateTrainerAtkSpeed rather than written to a field.
        AntSpriteManager.Instance.UpdateTrainerAtkSpeed (NowPersent);// AtkSpeed
    }
    /// <summary>
    /// Red jelly critical chance: clamped level, linear price, and the value written straight into
    /// AntSpriteManager.m_fTrainer_RJ_CriProb.
    /// </summary>
    void Init_RJ_CriProbUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_CriProb_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_CriProbLevelText.text  = "[Lv.MAX]";
            m_RJ_CriProbNumText.text    = NowPersent + "%";
            m_RJ_CriProbPriceText.text  = "강화 불가능";

            m_RJ_CriProbUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_CriProbPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][4] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [4] ["Money_Increase"] [ "S"].ToString ()) * Level;

            m_RJ_CriProbLevelText.text  = "[Lv." + Level + "]";
            m_RJ_CriProbNumText.text    = NowPersent + "% -> <color=#ff1010>" + NextPersent + "%</color>";
            m_RJ_CriProbPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_CriProbPrice);

        }

        ES2.Save (NowPersent, "Trainer_RJ_CriProb");

        AntSpriteManager.Instance.m_fTrainer_RJ_CriProb = NowPersent;
    }
    /// <summary>
    /// Red jelly critical damage: clamped level and a linear price with one extra surcharge tier.
    /// </summary>
    void Init_RJ_CriDmgUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_CriDmg_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_CriDmgLevelText.text  = "[Lv.MAX]";
            m_RJ_CriDmgNumText.text    = NowPersent + "%";
            m_RJ_CriDmgPriceText.text  = "강화 불가능";

            m_RJ_CriDmgUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_CriDmgPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][5] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Money_Increase"] [ "S"].ToString ()) * Level;

            // From level 25 to 50 the price adds 4 * Money_Increase for each level above 24. With
            // base 100 and increase 10, level 30 costs 100 + 300 + 240 = 640. Above 50 it returns
            // to the linear price.
            if (Level > 24 && Level <= 50) {
                m_nRJ_CriDmgPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][5] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Money_Increase"] [ "S"].ToString ()) * Level +
                    int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [5] ["Money_Increase"] [ "S"].ToString ()) * 4 * (Level - 24);
            }

            m_RJ_CriDmgLevelText.text  = "[Lv." + Level + "]";
            m_RJ_CriDmgNumText.text    = NowPersent + "% -> <color=#ff1010>" + NextPersent + "%</color>";
            m_RJ_CriDmgPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_CriDmgPrice);

        }

        ES2.Save (NowPersent, "Trainer_RJ_CriDmg");

        AntSpriteManager.Instance.m_fTrainer_RJ_CriDmg  = NowPersent;
    }
    /// <summary>
    /// Damage reduction percentage, with a steep surcharge over levels 30 to 40.
    /// </summary>
    void Init_RJ_DmgReduceUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_DmgReduce_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_DmgReduceLevelText.text  = "[Lv.MAX]";
            m_RJ_DmgReduceNumText.text    = NowPersent + "%";
            m_RJ_DmgReducePriceText.text  = "강화 불가능";

            m_RJ_DmgReduceUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_DmgReducePrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][6] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Money_Increase"] [ "S"].ToString ()) * Level;

            // Levels 30 to 40 add 9 * Money_Increase for each level above 29. With base 100 and
            // increase 10, level 35 costs 100 + 350 + 540 = 990.
            if (Level > 29 && Level <= 40) {
                m_nRJ_DmgReducePrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][6] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Money_Increase"] [ "S"].ToString ()) * Level +
                    int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [6] ["Money_Increase"] [ "S"].ToString ()) * 9 * (Level - 29);
            }

            m_RJ_DmgReduceLevelText.text  = "[Lv." + Level + "]";
            m_RJ_DmgReduceNumText.text    = NowPersent + "% -> <color=#ff1010>" + NextPersent + "%</color>";
            m_RJ_DmgReducePriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_DmgReducePrice);

        }

        ES2.Save (NowPersent, "Trainer_RJ_DmgReduce");

        AntSpriteManager.Instance.m_fTrainerDmgReduce   = NowPersent;
    }
    /// <summary>
    /// Splash count works in ints throughout, and it reads MaxLevel from the row in both the test
    /// and the clamp rather than keeping a local.
    /// </summary>
    void Init_RJ_SplashUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_Splash_Lv", 0);

        int NowNum;
        if (Level >= int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["MaxLevel"] [ "S"].ToString ())) {
            Level  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["MaxLevel"] [ "S"].ToString ());
            NowNum = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["Ab_Num_Increase"] [ "S"].ToString ()) * Level;

            m_RJ_SplashLevelText.text  = "[Lv.MAX]";
            m_RJ_SplashNumText.text    = NowNum + "마리";
            m_RJ_SplashPriceText.text  = "강화 불가능";

            m_RJ_SplashUpgradeBtn.enabled   = false;
        }
        else {
            NowNum = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["Ab_Num_Increase"] [ "S"].ToString ()) * Level;

            int NextNum = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["Ability_Base"] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["Ab_Num_Increase"] [ "S"].ToString ()) * (Level + 1);

            m_nRJ_SplashPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][7] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [7] ["Money_Increase"] [ "S"].ToString ()) * Level;

            m_RJ_SplashLevelText.text  = "[Lv." + Level + "]";
            m_RJ_SplashNumText.text    = NowNum + "마리 -> <color=#ff1010>" + NextNum + "마리</color>";
            m_RJ_SplashPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_SplashPrice);
        }

        // Saved as an int count, then pushed with UpdateTrainerSplash.
        ES2.Save (NowNum, "Trainer_RJ_Splash");

        AntSpriteManager.Instance.UpdateTrainerSplash (NowNum);
    }
    /// <summary>
    /// Pet attack multiplier, displayed as a times factor of trainer attack rather than as a
    /// percentage; linear price, no tiers.
    /// </summary>
    void Init_RJ_PetAttackUpgrade () {
        int Level       = CustomUtile.ES2_Load<int> ("Trainer_RJ_PetAtk_Lv", 0);
        int MaxLevel    = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["MaxLevel"] [ "S"].ToString ());

        float NowPersent;
        if (Level >= MaxLevel) {
            Level   = MaxLevel;
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            m_RJ_PetAtkLevelText.text  = "[Lv.MAX]";
            m_RJ_PetAtkNumText.text    = "사육사 공격력 x" + NowPersent;
            m_RJ_PetAtkPriceText.text  = "강화 불가능";

            m_RJ_PetAtkUpgradeBtn.enabled   = false;
        }
        else {
            NowPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * Level;

            float NextPersent = float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["Ability_Base"] [ "S"].ToString (), CultureInfo.InvariantCulture) + float.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["Ab_Per_Increase"] [ "S"].ToString (), CultureInfo.InvariantCulture) * (Level + 1);

            m_nRJ_PetAtkPrice  = int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"][8] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trainer_RJ_Upgrade ["rows"] [8] ["Money_Increase"] [ "S"].ToString ()) * Level;

            m_RJ_PetAtkLevelText.text  = "[Lv." + Level + "]";
            m_RJ_PetAtkNumText.text    = "사육사 공격력 x" + NowPersent + " -> <color=#ff1010>x" + NextPersent + "</color>";
            m_RJ_PetAtkPriceText.text  = OptionManager.Instance.CalcMoneyToString (m_nRJ_PetAtkPrice);

        }

        // Only the level is persisted, by OnClick_RJ_PetAtkUpgrade. The multiplier is recomputed
        // from that level on every call and handed to UpdatePetAttackPoint.
        AntSpriteManager.Instance.UpdatePetAttackPoint (NowPersent);
    }
    #endregion

    #region [-] On Click
    /// <summary>
    /// Single-tap purchase of gold Hp, also called by OnPointerUp_Hp for short presses. It charges
    /// m_nG_HpPrice as last computed, so Init or OnPointerDown_Hp must have set it.
    /// </summary>
    public void OnClick_G_HpUpgrade () {
        if (!Trainer.Instance.MinusGold (m_nG_HpPrice)) {
            GameManager.Instance.SetNotice ("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        // Incrementing the field before Init_G_HpUpgrade matters, because that method reads
        // m_nHpLevel, not the save key, to compute the new text and price.
        m_nHpLevel++;
        ES2.Save (m_nHpLevel, "Trainer_G_Hp_Lv");
        Init_G_HpUpgrade ();

        // Passes 2 to AntMineManager.SetGoldMine after the refresh; the attack handler passes 1,
        // and the gold gain handler makes no such call.
        AntMineManager.Instance.SetGoldMine (2);
    }
    public void OnClick_G_AtkUpgrade () {
        if (!Trainer.Instance.MinusGold (m_nG_AtkPrice)) {
            GameManager.Instance.SetNotice ("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        m_nAtkLevel++;
        ES2.Save (m_nAtkLevel, "Trainer_G_Atk_Lv");
        Init_G_AtkUpgrade ();

        AntMineManager.Instance.SetGoldMine (1);
    }
    public void OnClick_G_GoldGainUpgrade () {
        if (!Trainer.Instance.MinusGold (m_nG_GoldGainPrice)) {
            GameManager.Instance.SetNotice ("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        m_nGoldLevel++;
        ES2.Save (m_nGoldLevel, "Trainer_G_GoldGain_Lv");
        Init_G_GoldGainUpgrade ();
    }
    /// <summary>
    /// Gold critical chance purchase: the level is loaded from the save key, incremented and
    /// written back, then Init_G_CriProbUpgrade reloads it, clamps it at MaxLevel and computes the
    /// next geometric price. No MaxLevel check is made in this handler itself.
    /// </summary>
    public void OnClick_G_CriProbUpgrade () {
        if (!Trainer.Instance.MinusGold (m_nG_CriProbPrice)) {
            GameManager.Instance.SetNotice ("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        // Load, add one and save happen in one expression, so the save key is the only record of
        // this level and no field mirrors it.
        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_G_CriProb_Lv", 0) + 1, "Trainer_G_CriProb_Lv");
        Init_G_CriProbUpgrade ();
    }
    public void OnClick_G_CriDmgUpgrade () {
        if (!Trainer.Instance.MinusGold (m_nG_CriDmgPrice)) {
            GameManager.Instance.SetNotice ("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_G_CriDmg_Lv", 0) + 1, "Trainer_G_CriDmg_Lv");
        Init_G_CriDmgUpgrade ();
    }

    /// <summary>
    /// Red jelly purchases follow the same shape as the gold critical handlers, but they spend
    /// through MinusRedJelly and show a red jelly shortage notice.
    /// </summary>
    public void OnClick_RJ_HpUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_HpPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        // Init_RJ_HpUpgrade then recomputes m_nRJ_HpPrice from the new level, including any tier
        // surcharge, for the next purchase.
        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_Hp_Lv", 0) + 1, "Trainer_RJ_Hp_Lv");
        Init_RJ_HpUpgrade ();
    }
    public void OnClick_RJ_AtkUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_AtkPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_Atk_Lv", 0) + 1, "Trainer_RJ_Atk_Lv");
        Init_RJ_AtkUpgrade ();
    }
    public void OnClick_RJ_GoldGainUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_GoldGainPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_GoldGain_Lv", 0) + 1, "Trainer_RJ_GoldGain_Lv");
        Init_RJ_GoldGainUpgrade ();
    }
    public void OnClick_RJ_AtkSpeedUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_AtkSpeedPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_AtkSpeed_Lv", 0) + 1, "Trainer_RJ_AtkSpeed_Lv");
        Init_RJ_AtkSpeedUpgrade ();
    }
    public void OnClick_RJ_CriProbUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_CriProbPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_CriProb_Lv", 0) + 1, "Trainer_RJ_CriProb_Lv");
        Init_RJ_CriProbUpgrade ();
    }
    public void OnClick_RJ_CriDmgUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_CriDmgPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_CriDmg_Lv", 0) + 1, "Trainer_RJ_CriDmg_Lv");
        Init_RJ_CriDmgUpgrade ();
    }
    /// <summary>
    /// Same flow for damage reduction, row 6, whose Init method applies the level 30 to 40
    /// surcharge.
    /// </summary>
    public void OnClick_RJ_DmgReduceUpgarde () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_DmgReducePrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_DmgReduce_Lv", 0) + 1, "Trainer_RJ_DmgReduce_Lv");
        Init_RJ_DmgReduceUpgrade ();
    }
    public void OnClick_RJ_SplashUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_SplashPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_Splash_Lv", 0) + 1, "Trainer_RJ_Splash_Lv");
        Init_RJ_SplashUpgrade ();
    }
    public void OnClick_RJ_PetAtkUpgrade () {
        if (!Trainer.Instance.MinusRedJelly (m_nRJ_PetAtkPrice)) {
            GameManager.Instance.SetNotice ("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade ();

        ES2.Save (CustomUtile.ES2_Load<int> ("Trainer_RJ_PetAtk_Lv", 0) + 1, "Trainer_RJ_PetAtk_Lv");
        Init_RJ_PetAttackUpgrade ();
    }
    #endregion

    #region [-] IPointer Function
    /// <summary>
    /// Starts a press on the gold Hp button: it arms the hold tracking read by FixedUpdate and
    /// resets the timer, so each press is measured from zero.
    /// </summary>
    public void OnPointerDown_Hp () {
        m_isHpBtnDown           = true;
        m_isHpBtnDownUpgrade    = false;
        m_fHpBtnDownTime        = 0;

        // Same price formula as Init_G_HpUpgrade, so the first held purchase in FixedUpdate
        // charges the price of the current level.
        m_nG_HpPrice = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][0] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [0] ["Money_Increase"] [ "S"].ToString ()) * m_nHpLevel;
    }
    public void OnPointerDown_Atk () {
        m_isAtkBtnDown          = true;
        m_isAtkBtnDownUpgrade   = false;
        m_fAtkBtnDownTime       = 0;

        m_nG_AtkPrice = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][1] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [1] ["Money_Increase"] [ "S"].ToString ()) * m_nAtkLevel;
    }
    public void OnPointerDown_Gold () {
        m_isGoldBtnDown         = true;
        m_isGoldBtnDownUpgrade  = false;
        m_fGoldBtnDownTime      = 0;

        m_nG_GoldGainPrice = int.Parse (m_jd_Trianer_G_Upgrade ["rows"][2] ["Money_Base" ] [ "S"].ToString ()) + int.Parse (m_jd_Trianer_G_Upgrade ["rows"] [2] ["Money_Increase"] [ "S"].ToString ()) * m_nGoldLevel;
    }

    /// <summary>
    /// Clearing both flags stops FixedUpdate from buying on the very next step.
    /// </summary>
    public void OnPointerUp_Hp () {
        m_isHpBtnDown           = false;
        m_isHpBtnDownUpgrade    = false;

        // A press shorter than 1.5 s counts as a tap and buys one level; after a long hold the
        // timer sits at 1.6, so releasing buys nothing extra. A press released before any fixed
        // step has run still has time 0 and also counts as a tap.
        if (m_fHpBtnDownTime < 1.5f) {
            OnClick_G_HpUpgrade ();
        }
    }
    /// <summary>
    /// Same as OnPointerUp_Hp for attack, using its own timer.
    /// </summary>
    public void OnPointerUp_Atk () {
        m_isAtkBtnDown          = false;
        m_isAtkBtnDownUpgrade   = false;

        if (m_fAtkBtnDownTime < 1.5f) {
            OnClick_G_AtkUpgrade ();
        }
    }
    /// <summary>
    /// Same as OnPointerUp_Hp for gold gain.
    /// </summary>
    public void OnPointerUp_Gold () {
        m_isGoldBtnDown         = false;
        m_isGoldBtnDownUpgrade  = false;

        if (m_fGoldBtnDownTime < 1.5f) {
            OnClick_G_GoldGainUpgrade ();
        }
    }
    #endregion
}
