/*
 * Drives the production-upgrade panel, which covers fourteen upgrades. For each one it reads a
 * JSON balance table from PlayerPrefs and the upgrade's stored level, then computes the current
 * effect, the next-level effect and the price. It writes them into the UI and saves the effect
 * value with ES2. Init refreshes every upgrade. Each OnClick handler charges the matching currency
 * through Trainer, raises the stored level by one, reruns its own Init method and then notifies
 * GameManager or AntSpriteManager where the effect is applied. The price fields are shared state:
 * the Init methods write them and the OnClick handlers charge whatever they hold, so Init has to
 * run before any purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Globalization;

public class UpgradeProduct : MonoBehaviour
{
    /// <summary>
    /// Each upgrade below has the same five members: a level label, an effect label, a price label,
    /// the buy button, and the price last computed by its Init method. The matching OnClick handler
    /// charges that price. A price stays 0 until its Init method has run. Once the upgrade reaches
    /// max level, the Init method no longer touches the price, so the field keeps its earlier
    /// value.
    /// </summary>
    [Header("Prodcut Gold")]
    public Text m_G_SpawnTimeLevelText;
    public Text m_G_SpawnTimeNumText;
    public Text m_G_SpawnTimePriceText;
    public Button m_G_SpawnTimeUpgradeBtn;
    /// <summary>
    /// Follows a Fibonacci-like series seeded by row 0's Money_Increase, as built in
    /// Init_G_SpawnTimeUpgrade.
    /// </summary>
    public int m_nG_SpawnTimePrice = 0;

    public Text m_G_SpawnNumLevelText;
    public Text m_G_SpawnNumNumText;
    public Text m_G_SpawnNumPriceText;
    public Button m_G_SpawnNumUpgradeBtn;
    public int m_nG_SpawnNumPrice = 0;

    public Text m_G_AntProssLevelText;
    public Text m_G_AntProssNumText;
    public Text m_G_AntProssPriceText;
    public Button m_G_AntProssUpgradeBtn;
    public int m_nG_AntProssPrice = 0;

    /// <summary>
    /// The step upgrades 02 to 07 map to rows 0, 1, 2, 6, 7 and 8 of the Prod_ForRJ_Upgrade table.
    /// Double spawn, compose-next and resurrection take rows 3, 4 and 5, so the row numbers do not
    /// follow the step numbers.
    /// </summary>
    [Header("Prodcut Red Jelly")]
    public Text m_RJ_02_StepSpawnLevelText;
    public Text m_RJ_02_StepSpawnNumText;
    public Text m_RJ_02_StepSpawnPriceText;
    public Button m_RJ_02_StepSpawnUpgradeBtn;
    public int m_nRJ_02_StepSpawnPrice = 0;

    /// <summary>
    /// Shown while the step-2 level is below row 1's Condition, and hidden otherwise. It is always
    /// hidden once step 3 itself is at max level.
    /// </summary>
    public GameObject m_RJ_03_StepSpawnLockPanel;
    public Text m_RJ_03_StepSpawnLevelText;
    public Text m_RJ_03_StepSpawnNumText;
    public Text m_RJ_03_StepSpawnPriceText;
    public Button m_RJ_03_StepSpawnUpgradeBtn;
    public int m_nRJ_03_StepSpawnPrice = 0;

    /// <summary>
    /// Shown while the step-3 level is below row 2's Condition, and hidden at step 4's max level.
    /// </summary>
    public GameObject m_RJ_04_StepSpawnLockPanel;
    public Text m_RJ_04_StepSpawnLevelText;
    public Text m_RJ_04_StepSpawnNumText;
    public Text m_RJ_04_StepSpawnPriceText;
    public Button m_RJ_04_StepSpawnUpgradeBtn;
    public int m_nRJ_04_StepSpawnPrice = 0;

    /// <summary>
    /// Shown while the step-4 level is below row 6's Condition, and hidden at step 5's max level.
    /// </summary>
    public GameObject m_RJ_05_StepSpawnLockPanel;
    public Text m_RJ_05_StepSpawnLevelText;
    public Text m_RJ_05_StepSpawnNumText;
    public Text m_RJ_05_StepSpawnPriceText;
    public Button m_RJ_05_StepSpawnUpgradeBtn;
    public int m_nRJ_05_StepSpawnPrice = 0;

    /// <summary>
    /// Shown while the step-5 level is below row 7's Condition, and hidden at step 6's max level.
    /// </summary>
    public GameObject m_RJ_06_StepSpawnLockPanel;
    public Text m_RJ_06_StepSpawnLevelText;
    public Text m_RJ_06_StepSpawnNumText;
    public Text m_RJ_06_StepSpawnPriceText;
    public Button m_RJ_06_StepSpawnUpgradeBtn;
    public int m_nRJ_06_StepSpawnPrice = 0;

    /// <summary>
    /// Shown while the step-6 level is below row 8's Condition, and hidden at step 7's max level.
    /// </summary>
    public GameObject m_RJ_07_StepSpawnLockPanel;
    public Text m_RJ_07_StepSpawnLevelText;
    public Text m_RJ_07_StepSpawnNumText;
    public Text m_RJ_07_StepSpawnPriceText;
    public Button m_RJ_07_StepSpawnUpgradeBtn;
    public int m_nRJ_07_StepSpawnPrice = 0;

    /// <summary>
    /// Double spawn uses row 3 of the red-jelly table. Its effect is floored to an int before it is
    /// handed to AntSpriteManager.
    /// </summary>
    public Text m_RJ_DoubleSpawnLevelText;
    public Text m_RJ_DoubleSpawnNumText;
    public Text m_RJ_DoubleSpawnPriceText;
    public Button m_RJ_DoubleSpawnUpgradeBtn;
    public int m_nRJ_DoubleSpawnPrice = 0;

    /// <summary>
    /// Compose-next uses row 4 of the red-jelly table.
    /// </summary>
    public Text m_RJ_CompNextAntLevelText;
    public Text m_RJ_CompNextAntNumText;
    public Text m_RJ_CompNextAntPriceText;
    public Button m_RJ_CompNextAntUpgradeBtn;
    public int m_nRJ_CompNextAntPrice = 0;

    /// <summary>
    /// Resurrection uses row 5 of the red-jelly table. Its effect reaches AntSpriteManager as an
    /// unrounded float.
    /// </summary>
    public Text m_RJ_ResurrectionLevelText;
    public Text m_RJ_ResurrectionNumText;
    public Text m_RJ_ResurrectionPriceText;
    public Button m_RJ_ResurrectionUpgradeBtn;
    public int m_nRJ_ResurrectionPrice = 0;

    /// <summary>
    /// Rainbow-jelly upgrades read rows 0 and 1 of Prod_ForRBJ_Upgrade. They use the same
    /// shrinking-seconds formula as the gold spawn-time upgrade, but with linear prices.
    /// </summary>
    [Header("Product Rainbow Jelly")]
    public Text m_RBJ_AutoComposeLevelText;
    public Text m_RBJ_AutoComposeNumText;
    public Text m_RBJ_AutoComposePriceText;
    public Button m_RBJ_AutoComposeUpgradeBtn;
    public int m_nRBJ_AutoComposePrice = 0;

    public Text m_RBJ_AutoSpawnLevelText;
    public Text m_RBJ_AutoSpawnNumText;
    public Text m_RBJ_AutoSpawnPriceText;
    public Button m_RBJ_AutoSpawnUpgradeBtn;
    public int m_nRBJ_AutoSpawnPrice = 0;

    /// <summary>
    /// Refreshes every upgrade from its stored level. Each call saves its effect value again, and
    /// the red-jelly calls also push their values into AntSpriteManager. The lock checks read the
    /// previous step's level straight from storage, so they do not depend on the earlier Init in
    /// this list having run.
    /// </summary>
    public void Init()
    {
        Init_G_SpawnTimeUpgrade();
        Init_G_SpawnNumUpgrade();
        Init_G_AntProssessionUpgrade();

        Init_RJ_02_StepSpawnUpgrade();
        Init_RJ_03_StepSpawnUpgrade();
        Init_RJ_04_StepSpawnUpgrade();
        Init_RJ_05_StepSpawnUpgrade();
        Init_RJ_06_StepSpawnUpgrade();
        Init_RJ_07_StepSpawnUpgrade();
        Init_RJ_DoubleSpawnUpgrade();
        Init_RJ_ComposeNextAntUpgrade();
        Init_RJ_ResurrectionUpgrade();

        Init_RBJ_AutoComposeUpgrade();
        Init_RBJ_AutoSpawnUpgrade();
    }

    private void Init_G_SpawnTimeUpgrade()
    {
        // The table is read from PlayerPrefs and parsed again on every call. Row 0 of its rows
        // array is this upgrade, and each field is an object whose S member holds the value as
        // text.
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForGold_Upgrade"));
        // Stored level, with 0 passed as the fallback argument.
        int level = CustomUtile.ES2_Load<int>("Prod_G_SpawnTime_Lv", 0);
        int max_level = int.Parse(id_table["rows"][0]["MaxLevel"]["S"].ToString());

        float num;
        // A stored level at or above MaxLevel is clamped for display and for the effect, but the
        // stored level itself is not rewritten. A MaxLevel of 0 puts the upgrade at max from the
        // start.
        if (level >= max_level)
        {
            level = max_level;
            // The effect shrinks linearly with level: base minus step times level. For example,
            // base 5.0 and step 0.2 at level 10 give 3.0. InvariantCulture makes a period the
            // decimal separator regardless of the device locale.
            num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_G_SpawnTimeLevelText.text = "[Lv.MAX]";
            m_G_SpawnTimeNumText.text = num + "초";
            m_G_SpawnTimePriceText.text = "강화 불가능";
            // Disabling the Button component stops clicks from reaching
            // OnClick_G_SpawnTimeUpgrade. The price field is not recomputed in this branch.
            m_G_SpawnTimeUpgradeBtn.enabled = false;
        }
        else
        {
            num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            // The effect one level up, used only for the arrow preview in the label.
            float next_num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            int inc_price_tmp = int.Parse(id_table["rows"][0]["Money_Increase"]["S"].ToString());
            // Both the price and its increment start at Money_Increase. Money_Base is not read for
            // gold upgrades.
            m_nG_SpawnTimePrice = int.Parse(id_table["rows"][0]["Money_Increase"]["S"].ToString());

            // Each pass adds the previous price to the current one, giving a Fibonacci-like
            // series. With Money_Increase 100, level 2 traces as follows: start at 100 with
            // increment 100, then 200 with increment 100, then 300. Levels 0 to 4 cost 100, 200,
            // 300, 500 and 800.
            for (int i = 0; i < level; ++i)
            {
                int tmp = m_nG_SpawnTimePrice;
                m_nG_SpawnTimePrice += inc_price_tmp;
                inc_price_tmp = tmp;
            }

            m_G_SpawnTimeLevelText.text = "[Lv." + level + "]";
            // Rich-text color tags show the next-level value in red after an arrow.
            m_G_SpawnTimeNumText.text = num + "초" + " -> <color=#ff1010>" + next_num + "초</color>";
            // OptionManager formats the price for display only; the raw int stays in the field for
            // the purchase check.
            m_G_SpawnTimePriceText.text = OptionManager.Instance.CalcMoneyToString(m_nG_SpawnTimePrice);
        }

        // Both branches reach this save, so the current effect, capped at max, is stored on every
        // refresh. It goes under a key separate from the level key.
        ES2.Save(num, "Prod_G_SpawnTime");
    }

    private void Init_G_SpawnNumUpgrade()
    {
        // Same gold table as the spawn-time upgrade; this upgrade reads row 1.
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForGold_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_G_SpawnNum_Lv", 0);
        int max_level = int.Parse(id_table["rows"][1]["MaxLevel"]["S"].ToString());

        int num;
        if (level >= max_level)
        {
            level = max_level;
            // The integer effect grows linearly: base plus step times level, so base 3 and step 1
            // at level 4 give 7. These fields go through int.Parse, so a decimal value in the
            // table throws a FormatException.
            num = int.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][1]["Ab_Num_Increase"]["S"].ToString()) * level);
            m_G_SpawnNumLevelText.text = "[Lv.MAX]";
            m_G_SpawnNumNumText.text = num + "마리";
            m_G_SpawnNumPriceText.text = "강화 불가능";
            // Clicks stop here at max level, and the price field keeps its earlier value.
            m_G_SpawnNumUpgradeBtn.enabled = false;
        }
        else
        {
            num = int.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][1]["Ab_Num_Increase"]["S"].ToString()) * level);
            // The next-level count, shown after the arrow.
            int next_num = int.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][1]["Ab_Num_Increase"]["S"].ToString()) * (level + 1));
            // Same Fibonacci-like price series as the spawn-time upgrade, seeded by row 1's
            // Money_Increase.
            int inc_price_tmp = int.Parse(id_table["rows"][1]["Money_Increase"]["S"].ToString());
            m_nG_SpawnNumPrice = int.Parse(id_table["rows"][1]["Money_Increase"]["S"].ToString());

            for (int i = 0; i < level; ++i)
            {
                int tmp = m_nG_SpawnNumPrice;
                m_nG_SpawnNumPrice += inc_price_tmp;
                inc_price_tmp = tmp;
            }

            m_G_SpawnNumLevelText.text = "[Lv." + level + "]";
            m_G_SpawnNumNumText.text = num + "마리" + " -> <color=#ff1010>" + next_num + "마리</color>";
            m_G_SpawnNumPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nG_SpawnNumPrice);
        }

        // Saves the capped count under a key separate from Prod_G_SpawnNum_Lv.
        ES2.Save(num, "Prod_G_SpawnNum");
    }

    private void Init_G_AntProssessionUpgrade()
    {
        // Gold table again; this upgrade reads row 2.
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForGold_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_G_AntPross_Lv", 0);
        int max_level = int.Parse(id_table["rows"][2]["MaxLevel"]["S"].ToString());

        int num;
        if (level >= max_level)
        {
            level = max_level;
            // Linear integer effect, base plus step times level, computed the same way in both
            // branches.
            num = int.Parse(id_table["rows"][2]["Ability_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][2]["Ab_Num_Increase"]["S"].ToString()) * level);
            m_G_AntProssLevelText.text = "[Lv.MAX]";
            m_G_AntProssNumText.text = num + "마리";
            m_G_AntProssPriceText.text = "강화 불가능";
            m_G_AntProssUpgradeBtn.enabled = false;
        }
        else
        {
            num = int.Parse(id_table["rows"][2]["Ability_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][2]["Ab_Num_Increase"]["S"].ToString()) * level);
            int next_num = int.Parse(id_table["rows"][2]["Ability_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][2]["Ab_Num_Increase"]["S"].ToString()) * (level + 1));
            // Fibonacci-like price series seeded by row 2's Money_Increase; the loop below runs
            // level times.
            int inc_price_tmp = int.Parse(id_table["rows"][2]["Money_Increase"]["S"].ToString());
            m_nG_AntProssPrice = int.Parse(id_table["rows"][2]["Money_Increase"]["S"].ToString());

            for (int i = 0; i < level; ++i)
            {
                int tmp = m_nG_AntProssPrice;
                m_nG_AntProssPrice += inc_price_tmp;
                inc_price_tmp = tmp;
            }

            m_G_AntProssLevelText.text = "[Lv." + level + "]";
            m_G_AntProssNumText.text = num + "마리" + " -> <color=#ff1010>" + next_num + "마리</color>";
            m_G_AntProssPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nG_AntProssPrice);
        }

        // Saved under Prod_G_AntProssNum, while the level lives under Prod_G_AntPross_Lv.
        ES2.Save(num, "Prod_G_AntProssNum");
    }

    private void Init_RJ_02_StepSpawnUpgrade()
    {
        // The red-jelly table; step 2 is row 0. Step 2 has no lock panel, so it is always open.
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_02_StepSpawn_Lv", 0);
        int max_level = int.Parse(id_table["rows"][0]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            level = max_level;
            // The percentage grows by Ab_Per_Increase per level. For example, base 1.5 and step
            // 0.5 at level 4 give 3.5.
            num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][0]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_02_StepSpawnLevelText.text = "[Lv.MAX]";
            m_RJ_02_StepSpawnNumText.text = num + "%";
            m_RJ_02_StepSpawnPriceText.text = "강화 불가능";
            m_RJ_02_StepSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][0]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][0]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            // Red-jelly prices are linear, unlike the gold series: Money_Base plus Money_Increase
            // times level. For example, 10 + 5 × 3 = 25.
            m_nRJ_02_StepSpawnPrice = int.Parse(id_table["rows"][0]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][0]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_02_StepSpawnLevelText.text = "[Lv." + level + "]";
            m_RJ_02_StepSpawnNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_02_StepSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_02_StepSpawnPrice);
        }

        // The effect is saved first, then pushed to AntSpriteManager.
        ES2.Save(num, "Prod_RJ_02_StepSpawn");
        // The first argument is the step number, which matches the step in this method's name.
        AntSpriteManager.Instance.Update_N_StepSpawnProb(2, num);
    }

    private void Init_RJ_03_StepSpawnUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_03_StepSpawn_Lv", 0);
        // Step 3 reads row 1 of the red-jelly table.
        int max_level = int.Parse(id_table["rows"][1]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            // At max level the lock panel is hidden regardless of the step-2 level.
            m_RJ_03_StepSpawnLockPanel.SetActive(false);
            level = max_level;
            num = float.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_03_StepSpawnLevelText.text = "[Lv.MAX]";
            m_RJ_03_StepSpawnNumText.text = num + "%";
            m_RJ_03_StepSpawnPriceText.text = "강화 불가능";
            m_RJ_03_StepSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            // Condition is the step-2 level needed to unlock step 3. With Condition 5, step 3
            // stays locked while step 2 is at level 4 and opens at level 5.
            int temp = int.Parse(id_table["rows"][1]["Condition"]["S"].ToString());
            // Reads the step-2 level from storage. This is why OnClick_RJ_02_StepSpawnUpgrade
            // reruns this method after saving. The panel only changes visibility: the labels,
            // price and saved effect are computed either way.
            if (temp <= CustomUtile.ES2_Load<int>("Prod_RJ_02_StepSpawn_Lv", 0)) m_RJ_03_StepSpawnLockPanel.SetActive(false);
            else m_RJ_03_StepSpawnLockPanel.SetActive(true);
            num = float.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            // Linear price from row 1: Money_Base plus Money_Increase times level.
            m_nRJ_03_StepSpawnPrice = int.Parse(id_table["rows"][1]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][1]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_03_StepSpawnLevelText.text = "[Lv." + level + "]";
            m_RJ_03_StepSpawnNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_03_StepSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_03_StepSpawnPrice);
        }

        ES2.Save(num, "Prod_RJ_03_StepSpawn");
        // Pushes the step-3 percentage to AntSpriteManager on every refresh, whether the step is
        // locked or not.
        AntSpriteManager.Instance.Update_N_StepSpawnProb(3, num);
    }

    private void Init_RJ_04_StepSpawnUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_04_StepSpawn_Lv", 0);
        // Step 4 reads row 2.
        int max_level = int.Parse(id_table["rows"][2]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            m_RJ_04_StepSpawnLockPanel.SetActive(false);
            level = max_level;
            num = float.Parse(id_table["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][2]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_04_StepSpawnLevelText.text = "[Lv.MAX]";
            m_RJ_04_StepSpawnNumText.text = num + "%";
            m_RJ_04_StepSpawnPriceText.text = "강화 불가능";
            m_RJ_04_StepSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            // Row 2's Condition is compared against the step-3 level, chaining step 4 behind step
            // 3.
            int temp = int.Parse(id_table["rows"][2]["Condition"]["S"].ToString());
            if (temp <= CustomUtile.ES2_Load<int>("Prod_RJ_03_StepSpawn_Lv", 0)) m_RJ_04_StepSpawnLockPanel.SetActive(false);
            else m_RJ_04_StepSpawnLockPanel.SetActive(true);
            num = float.Parse(id_table["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][2]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][2]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            m_nRJ_04_StepSpawnPrice = int.Parse(id_table["rows"][2]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][2]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_04_StepSpawnLevelText.text = "[Lv." + level + "]";
            m_RJ_04_StepSpawnNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_04_StepSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_04_StepSpawnPrice);
        }

        ES2.Save(num, "Prod_RJ_04_StepSpawn");
        // Pushes the step-4 percentage under step number 4.
        AntSpriteManager.Instance.Update_N_StepSpawnProb(4, num);
    }

    private void Init_RJ_05_StepSpawnUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_05_StepSpawn_Lv", 0);
        // Step 5 reads row 6, not row 3, because rows 3 to 5 hold the double-spawn, compose-next
        // and resurrection upgrades.
        int max_level = int.Parse(id_table["rows"][6]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            m_RJ_05_StepSpawnLockPanel.SetActive(false);
            level = max_level;
            num = float.Parse(id_table["rows"][6]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][6]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_05_StepSpawnLevelText.text = "[Lv.MAX]";
            m_RJ_05_StepSpawnNumText.text = num + "%";
            m_RJ_05_StepSpawnPriceText.text = "강화 불가능";
            m_RJ_05_StepSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            // Row 6's Condition is compared against the step-4 level.
            int temp = int.Parse(id_table["rows"][6]["Condition"]["S"].ToString());
            if (temp <= CustomUtile.ES2_Load<int>("Prod_RJ_04_StepSpawn_Lv", 0)) m_RJ_05_StepSpawnLockPanel.SetActive(false);
            else m_RJ_05_StepSpawnLockPanel.SetActive(true);
            num = float.Parse(id_table["rows"][6]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][6]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][6]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][6]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            m_nRJ_05_StepSpawnPrice = int.Parse(id_table["rows"][6]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][6]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_05_StepSpawnLevelText.text = "[Lv." + level + "]";
            m_RJ_05_StepSpawnNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_05_StepSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_05_StepSpawnPrice);
        }

        ES2.Save(num, "Prod_RJ_05_StepSpawn");
        // Pushes the step-5 percentage under step number 5.
        AntSpriteManager.Instance.Update_N_StepSpawnProb(5, num);
    }

    private void Init_RJ_06_StepSpawnUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_06_StepSpawn_Lv", 0);
        // Step 6 reads row 7.
        int max_level = int.Parse(id_table["rows"][7]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            m_RJ_06_StepSpawnLockPanel.SetActive(false);
            level = max_level;
            num = float.Parse(id_table["rows"][7]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][7]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_06_StepSpawnLevelText.text = "[Lv.MAX]";
            m_RJ_06_StepSpawnNumText.text = num + "%";
            m_RJ_06_StepSpawnPriceText.text = "강화 불가능";
            m_RJ_06_StepSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            // Row 7's Condition is compared against the step-5 level.
            int temp = int.Parse(id_table["rows"][7]["Condition"]["S"].ToString());
            if (temp <= CustomUtile.ES2_Load<int>("Prod_RJ_05_StepSpawn_Lv", 0)) m_RJ_06_StepSpawnLockPanel.SetActive(false);
            else m_RJ_06_StepSpawnLockPanel.SetActive(true);
            num = float.Parse(id_table["rows"][7]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][7]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][7]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][7]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            m_nRJ_06_StepSpawnPrice = int.Parse(id_table["rows"][7]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][7]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_06_StepSpawnLevelText.text = "[Lv." + level + "]";
            m_RJ_06_StepSpawnNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_06_StepSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_06_StepSpawnPrice);
        }

        ES2.Save(num, "Prod_RJ_06_StepSpawn");
        // Pushes the step-6 percentage under step number 6.
        AntSpriteManager.Instance.Update_N_StepSpawnProb(6, num);
    }

    private void Init_RJ_07_StepSpawnUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_07_StepSpawn_Lv", 0);
        // Step 7 reads row 8, the last step row used here.
        int max_level = int.Parse(id_table["rows"][8]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            m_RJ_07_StepSpawnLockPanel.SetActive(false);
            level = max_level;
            num = float.Parse(id_table["rows"][8]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][8]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_07_StepSpawnLevelText.text = "[Lv.MAX]";
            m_RJ_07_StepSpawnNumText.text = num + "%";
            m_RJ_07_StepSpawnPriceText.text = "강화 불가능";
            m_RJ_07_StepSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            // Row 8's Condition is compared against the step-6 level.
            int temp = int.Parse(id_table["rows"][8]["Condition"]["S"].ToString());
            if (temp <= CustomUtile.ES2_Load<int>("Prod_RJ_06_StepSpawn_Lv", 0)) m_RJ_07_StepSpawnLockPanel.SetActive(false);
            else m_RJ_07_StepSpawnLockPanel.SetActive(true);
            num = float.Parse(id_table["rows"][8]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][8]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][8]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][8]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            m_nRJ_07_StepSpawnPrice = int.Parse(id_table["rows"][8]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][8]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_07_StepSpawnLevelText.text = "[Lv." + level + "]";
            m_RJ_07_StepSpawnNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_07_StepSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_07_StepSpawnPrice);
        }

        ES2.Save(num, "Prod_RJ_07_StepSpawn");
        // Pushes the step-7 percentage under step number 7.
        AntSpriteManager.Instance.Update_N_StepSpawnProb(7, num);
    }

    private void Init_RJ_DoubleSpawnUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_DoubleSpawn_Lv", 0);
        // Double spawn reads row 3. It has no lock panel.
        int max_level = int.Parse(id_table["rows"][3]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            level = max_level;
            num = float.Parse(id_table["rows"][3]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][3]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_DoubleSpawnLevelText.text = "[Lv.MAX]";
            m_RJ_DoubleSpawnNumText.text = num + "%";
            m_RJ_DoubleSpawnPriceText.text = "강화 불가능";
            m_RJ_DoubleSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            num = float.Parse(id_table["rows"][3]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][3]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][3]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][3]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            // Linear price from row 3: Money_Base plus Money_Increase times level.
            m_nRJ_DoubleSpawnPrice = int.Parse(id_table["rows"][3]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][3]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_DoubleSpawnLevelText.text = "[Lv." + level + "]";
            m_RJ_DoubleSpawnNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_DoubleSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_DoubleSpawnPrice);
        }

        ES2.Save(num, "Prod_RJ_DoubleSpawn");
        // AntSpriteManager takes an int here, so the percentage is floored: 12.7 becomes 12, and
        // any value below 1 becomes 0. The saved value above keeps the fraction.
        AntSpriteManager.Instance.m_nDoubleSpawnProb = Mathf.FloorToInt(num);
    }

    private void Init_RJ_ComposeNextAntUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_CompNextAnt_Lv", 0);
        // Compose-next reads row 4.
        int max_level = int.Parse(id_table["rows"][4]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            level = max_level;
            num = float.Parse(id_table["rows"][4]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][4]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_CompNextAntLevelText.text = "[Lv.MAX]";
            m_RJ_CompNextAntNumText.text = num + "%";
            m_RJ_CompNextAntPriceText.text = "강화 불가능";
            m_RJ_CompNextAntUpgradeBtn.enabled = false;
        }
        else
        {
            num = float.Parse(id_table["rows"][4]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][4]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][4]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][4]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            m_nRJ_CompNextAntPrice = int.Parse(id_table["rows"][4]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][4]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_CompNextAntLevelText.text = "[Lv." + level + "]";
            m_RJ_CompNextAntNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_CompNextAntPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_CompNextAntPrice);
        }

        ES2.Save(num, "Prod_RJ_CompNextAnt");
        // No value is passed to this call. The save above comes first, so the new percentage is
        // already stored when AntSpriteManager is asked to update.
        AntSpriteManager.Instance.UpdateComposeNextAntProb();
    }

    private void Init_RJ_ResurrectionUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RJ_Resurrection_Lv", 0);
        // Resurrection reads row 5.
        int max_level = int.Parse(id_table["rows"][5]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            level = max_level;
            num = float.Parse(id_table["rows"][5]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][5]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RJ_ResurrectionLevelText.text = "[Lv.MAX]";
            m_RJ_ResurrectionNumText.text = num + "%";
            m_RJ_ResurrectionPriceText.text = "강화 불가능";
            m_RJ_ResurrectionUpgradeBtn.enabled = false;
        }
        else
        {
            num = float.Parse(id_table["rows"][5]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][5]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][5]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + (float.Parse(id_table["rows"][5]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            m_nRJ_ResurrectionPrice = int.Parse(id_table["rows"][5]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][5]["Money_Increase"]["S"].ToString()) * level);
            m_RJ_ResurrectionLevelText.text = "[Lv." + level + "]";
            m_RJ_ResurrectionNumText.text = num + "%" + " -> <color=#ff1010>" + next_num + "%</color>";
            m_RJ_ResurrectionPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_ResurrectionPrice);
        }

        ES2.Save(num, "Prod_RJ_Resurrection");
        // Handed over as the unrounded float.
        AntSpriteManager.Instance.m_fAntResurrection = num;
    }

    private void Init_RBJ_AutoComposeUpgrade()
    {
        // Rainbow-jelly table; auto-compose is row 0.
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRBJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RBJ_AutoCompose_Lv", 0);
        int max_level = int.Parse(id_table["rows"][0]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            level = max_level;
            // Seconds shrink linearly with level, as in the gold spawn-time upgrade. For example,
            // base 10 and step 0.5 at level 4 give 8.
            num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RBJ_AutoComposeLevelText.text = "[Lv.MAX]";
            m_RBJ_AutoComposeNumText.text = num + "초";
            m_RBJ_AutoComposePriceText.text = "강화 불가능";
            m_RBJ_AutoComposeUpgradeBtn.enabled = false;
        }
        else
        {
            num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            // Unlike the gold upgrades, rainbow-jelly prices are linear: Money_Base plus
            // Money_Increase times level.
            m_nRBJ_AutoComposePrice = int.Parse(id_table["rows"][0]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][0]["Money_Increase"]["S"].ToString()) * level);
            m_RBJ_AutoComposeLevelText.text = "[Lv." + level + "]";
            m_RBJ_AutoComposeNumText.text = num + "초" + " -> <color=#ff1010>" + next_num + "초</color>";
            m_RBJ_AutoComposePriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRBJ_AutoComposePrice);
        }

        // Saved under a key ending in Time, separate from Prod_RBJ_AutoCompose_Lv.
        ES2.Save(num, "Prod_RBJ_AutoComposeTime");
    }

    private void Init_RBJ_AutoSpawnUpgrade()
    {
        JsonData id_table = JsonMapper.ToObject(PlayerPrefs.GetString("Prod_ForRBJ_Upgrade"));
        int level = CustomUtile.ES2_Load<int>("Prod_RBJ_AutoSpawn_Lv", 0);
        // Auto-spawn reads row 1 of the rainbow-jelly table.
        int max_level = int.Parse(id_table["rows"][1]["MaxLevel"]["S"].ToString());

        float num;
        if (level >= max_level)
        {
            level = max_level;
            num = float.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][1]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            m_RBJ_AutoSpawnLevelText.text = "[Lv.MAX]";
            m_RBJ_AutoSpawnNumText.text = num + "초";
            m_RBJ_AutoSpawnPriceText.text = "강화 불가능";
            m_RBJ_AutoSpawnUpgradeBtn.enabled = false;
        }
        else
        {
            num = float.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][1]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * level);
            float next_num = float.Parse(id_table["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) - (float.Parse(id_table["rows"][1]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (level + 1));
            // Linear price from row 1, as with auto-compose.
            m_nRBJ_AutoSpawnPrice = int.Parse(id_table["rows"][1]["Money_Base"]["S"].ToString()) + (int.Parse(id_table["rows"][1]["Money_Increase"]["S"].ToString()) * level);
            m_RBJ_AutoSpawnLevelText.text = "[Lv." + level + "]";
            m_RBJ_AutoSpawnNumText.text = num + "초" + " -> <color=#ff1010>" + next_num + "초</color>";
            m_RBJ_AutoSpawnPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRBJ_AutoSpawnPrice);
        }

        // Saved before OnClick_RBJ_AutoSpawnUpgrade notifies GameManager.
        ES2.Save(num, "Prod_RBJ_AutoSpawnTime");
    }

    /// <summary>
    /// Charges the gold price from the last Init. If MinusGold returns false, it shows a notice and
    /// returns before the level, the sound or any label changes.
    /// </summary>
    public void OnClick_G_SpawnTimeUpgrade()
    {
        if (!Trainer.Instance.MinusGold(m_nG_SpawnTimePrice))
        {
            GameManager.Instance.SetNotice("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        // The new level is the stored level plus one, read fresh rather than taken from a field.
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_G_SpawnTime_Lv", 0) + 1, "Prod_G_SpawnTime_Lv");
        // Rerunning Init recomputes the labels, the next price and the saved effect before
        // GameManager is notified.
        Init_G_SpawnTimeUpgrade();
        // GameManager is notified only after the new spawn time has been saved by the Init call
        // above.
        GameManager.Instance.SetSpawnTime();
    }

    /// <summary>
    /// Same flow as the spawn-time purchase, charged at m_nG_SpawnNumPrice.
    /// </summary>
    public void OnClick_G_SpawnNumUpgrade()
    {
        if (!Trainer.Instance.MinusGold(m_nG_SpawnNumPrice))
        {
            GameManager.Instance.SetNotice("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_G_SpawnNum_Lv", 0) + 1, "Prod_G_SpawnNum_Lv");
        // Refreshes the labels and the saved count before GameManager is told about the purchase.
        Init_G_SpawnNumUpgrade();
        GameManager.Instance.SetMaxSpawnEgg(1);
    }

    /// <summary>
    /// Same flow, charged at m_nG_AntProssPrice.
    /// </summary>
    public void OnClick_G_AntProssUpgrade()
    {
        if (!Trainer.Instance.MinusGold(m_nG_AntProssPrice))
        {
            GameManager.Instance.SetNotice("골드가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_G_AntPross_Lv", 0) + 1, "Prod_G_AntPross_Lv");
        // Recomputes and saves Prod_G_AntProssNum before the GameManager call.
        Init_G_AntProssessionUpgrade();
        GameManager.Instance.SetMaxAntPross(1);
    }

    /// <summary>
    /// Charges red jelly at the price from the last Init. On failure it shows a notice and leaves
    /// the level unchanged.
    /// </summary>
    public void OnClick_RJ_02_StepSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_02_StepSpawnPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_02_StepSpawn_Lv", 0) + 1, "Prod_RJ_02_StepSpawn_Lv");
        Init_RJ_02_StepSpawnUpgrade();
        // Step 3's lock depends on the step-2 level, so step 3 is refreshed right after step 2 is
        // saved.
        Init_RJ_03_StepSpawnUpgrade();
    }

    /// <summary>
    /// Same flow for step 3, charged at m_nRJ_03_StepSpawnPrice.
    /// </summary>
    public void OnClick_RJ_03_StepSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_03_StepSpawnPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_03_StepSpawn_Lv", 0) + 1, "Prod_RJ_03_StepSpawn_Lv");
        Init_RJ_03_StepSpawnUpgrade();
        // Refreshes step 4 so its lock panel reflects the new step-3 level.
        Init_RJ_04_StepSpawnUpgrade();
    }

    public void OnClick_RJ_04_StepSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_04_StepSpawnPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_04_StepSpawn_Lv", 0) + 1, "Prod_RJ_04_StepSpawn_Lv");
        Init_RJ_04_StepSpawnUpgrade();
        // Refreshes step 5, whose lock reads the step-4 level.
        Init_RJ_05_StepSpawnUpgrade();
    }

    public void OnClick_RJ_05_StepSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_05_StepSpawnPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_05_StepSpawn_Lv", 0) + 1, "Prod_RJ_05_StepSpawn_Lv");
        Init_RJ_05_StepSpawnUpgrade();
        // Refreshes step 6, whose lock reads the step-5 level.
        Init_RJ_06_StepSpawnUpgrade();
    }

    public void OnClick_RJ_06_StepSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_06_StepSpawnPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_06_StepSpawn_Lv", 0) + 1, "Prod_RJ_06_StepSpawn_Lv");
        Init_RJ_06_StepSpawnUpgrade();
        // Refreshes step 7, whose lock reads the step-6 level.
        Init_RJ_07_StepSpawnUpgrade();
    }

    /// <summary>
    /// Step 7 ends the chain, so after a purchase only its own row is refreshed.
    /// </summary>
    public void OnClick_RJ_07_StepSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_07_StepSpawnPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_07_StepSpawn_Lv", 0) + 1, "Prod_RJ_07_StepSpawn_Lv");
        Init_RJ_07_StepSpawnUpgrade();
    }

    /// <summary>
    /// Charges red jelly; the Init call below also updates AntSpriteManager's floored double-spawn
    /// value.
    /// </summary>
    public void OnClick_RJ_DoubleSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_DoubleSpawnPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_DoubleSpawn_Lv", 0) + 1, "Prod_RJ_DoubleSpawn_Lv");
        Init_RJ_DoubleSpawnUpgrade();
    }

    /// <summary>
    /// Charges red jelly; the Init call below saves the new percentage and triggers
    /// AntSpriteManager's update.
    /// </summary>
    public void OnClick_RJ_ComposeNextAntUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_CompNextAntPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_CompNextAnt_Lv", 0) + 1, "Prod_RJ_CompNextAnt_Lv");
        Init_RJ_ComposeNextAntUpgrade();
    }

    /// <summary>
    /// Charges red jelly; the Init call below sets AntSpriteManager's resurrection value directly.
    /// </summary>
    public void OnClick_RJ_ResurrectionUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_ResurrectionPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RJ_Resurrection_Lv", 0) + 1, "Prod_RJ_Resurrection_Lv");
        Init_RJ_ResurrectionUpgrade();
    }

    /// <summary>
    /// Charges rainbow jelly at the last computed price and shows a notice on failure.
    /// </summary>
    public void OnClick_RBJ_AutoComposeUpgrade()
    {
        if (!Trainer.Instance.MinusRainbowJelly(m_nRBJ_AutoComposePrice))
        {
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RBJ_AutoCompose_Lv", 0) + 1, "Prod_RBJ_AutoCompose_Lv");
        Init_RBJ_AutoComposeUpgrade();
        // Runs after the Init call has saved Prod_RBJ_AutoComposeTime.
        GameManager.Instance.SetAutoComposeTime();
    }

    /// <summary>
    /// Charges rainbow jelly at the last computed price and shows a notice on failure.
    /// </summary>
    public void OnClick_RBJ_AutoSpawnUpgrade()
    {
        if (!Trainer.Instance.MinusRainbowJelly(m_nRBJ_AutoSpawnPrice))
        {
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();
        ES2.Save(CustomUtile.ES2_Load<int>("Prod_RBJ_AutoSpawn_Lv", 0) + 1, "Prod_RBJ_AutoSpawn_Lv");
        Init_RBJ_AutoSpawnUpgrade();
        // Runs after the Init call has saved Prod_RBJ_AutoSpawnTime.
        GameManager.Instance.SetAutoSpawnTime();
    }
}
