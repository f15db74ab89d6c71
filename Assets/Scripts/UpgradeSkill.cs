/*
 * Drives the upgrade panel for three skills that are paid for with red jelly. Init fills each
 * skill's level, effect and price texts from a JSON table stored in PlayerPrefs, which has one row
 * per skill (0, 1, 2). It also saves the current effect value through ES2. Each click handler
 * charges the shown price, raises the stored level and re-runs that skill's init method. The price
 * it charges must therefore have been set by an earlier init call. The first skill starts at level
 * 0, while the other two start locked at -1 and are unlocked by their first purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Globalization;

public class UpgradeSkill : MonoBehaviour
{
    [Header("Prodcut Red Jelly")]
    public Text m_RJ_DarkCloudLevelText;
    public Text m_RJ_DarkCloudNumText;
    public Text m_RJ_DarkCloudPriceText;
    public Button m_RJ_DarkCloudUpgradeBtn;
    /// <summary>
    /// Price charged by the next click. It is set only by the init method, so it holds whatever the
    /// last init call computed.
    /// </summary>
    public int m_nRJ_DarkCloudPrice;

    public Text m_RJ_RageLevelText;
    public Text m_RJ_RageNumText;
    public Text m_RJ_RagePriceText;
    public Button m_RJ_RageUpgradeBtn;
    public int m_nRJ_RagePrice;

    public Text m_RJ_BullLevelText;
    public Text m_RJ_BullNumText;
    public Text m_RJ_BullPriceText;
    public Button m_RJ_BullUpgradeBtn;
    public int m_nRJ_BullPrice;

    /// <summary>
    /// Must run before any click handler, because the handlers charge the price fields that these
    /// calls fill in.
    /// </summary>
    public void Init()
    {
        Init_RJ_DarkCloudUpgrade();
        Init_RJ_RageUpgrade();
        Init_RJ_BullUpgrade();
    }

    #region DarkCloud
    private void Init_RJ_DarkCloudUpgrade()
    {
        // The table is re-read and re-parsed from PlayerPrefs on every call. Row 0 of its rows
        // array holds this skill's settings, each stored as a string under the key S.
        JsonData _jsonData = JsonMapper.ToObject(PlayerPrefs.GetString("Skill_ForRJ_Upgrade"));

        // The fallback passed to the loader is 0, so this skill counts as already owned, unlike
        // the other two.
        int _level = CustomUtile.ES2_Load<int>("Skill_RJ_DarkCloud_Lv", 0);

        int _maxLevel = int.Parse(_jsonData["rows"][0]["MaxLevel"]["S"].ToString());

        // Levels at or above the cap are clamped, so a stored level past the cap still shows and
        // saves the capped value.
        if (_level >= _maxLevel)
        {
            _level = _maxLevel;
            float _num = float.Parse(_jsonData["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * _level;

            m_RJ_DarkCloudLevelText.text = "[Lv.MAX]";
            m_RJ_DarkCloudNumText.text = "적 3마리에게 사육사 공격력만큼 피해\n번개 갯수 " + _num + "";
            m_RJ_DarkCloudPriceText.text = "강화 불가능";
            // Disabling the Button component stops further clicks, and nothing in this class turns
            // it back on.
            m_RJ_DarkCloudUpgradeBtn.enabled = false;

            ES2.Save<float>(_num, "Skill_RJ_DarkCloud");
        }
        else
        {
            // The effect grows linearly with level: with base 1, increase 0.5 and level 2, now is
            // 2 and next is 2.5.
            float _num_now = float.Parse(_jsonData["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * _level;
            float _num_next = float.Parse(_jsonData["rows"][0]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][0]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (_level + 1);

            // The price also grows linearly with the current level: base 100, increase 50 and
            // level 2 give 200.
            m_nRJ_DarkCloudPrice = int.Parse(_jsonData["rows"][0]["Money_Base"]["S"].ToString()) + int.Parse(_jsonData["rows"][0]["Money_Increase"]["S"].ToString()) * _level;

            m_RJ_DarkCloudLevelText.text = "[Lv." + _level + "]";
            m_RJ_DarkCloudNumText.text = "적 3마리에게 사육사 공격력만큼 피해\n번개 갯수 " + _num_now + " -> <color=#ff1010>번개 갯수 " + _num_next + "</color>";
            m_RJ_DarkCloudPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_DarkCloudPrice);

            // The value saved is the current level's effect, not the preview of the next level.
            ES2.Save<float>(_num_now, "Skill_RJ_DarkCloud");
        }
    }

    public void OnClick_RJ_DarkCloudUpgrade()
    {
        // A false result ends the click with a notice and leaves the level unchanged.
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_DarkCloudPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        // The level is re-read from storage rather than kept in a field. The init call then
        // rebuilds the texts and price for the new level.
        ES2.Save<int>(CustomUtile.ES2_Load<int>("Skill_RJ_DarkCloud_Lv", 0) + 1, "Skill_RJ_DarkCloud_Lv");

        Init_RJ_DarkCloudUpgrade();
    }
    #endregion

    #region Rage
    private void Init_RJ_RageUpgrade()
    {
        JsonData _jsonData = JsonMapper.ToObject(PlayerPrefs.GetString("Skill_ForRJ_Upgrade"));

        // A stored value of -1 marks the skill as locked. Row 1 of the table belongs to this
        // skill.
        int _level = CustomUtile.ES2_Load<int>("Skill_RJ_Rage_Lv", -1);

        int _maxLevel = int.Parse(_jsonData["rows"][1]["MaxLevel"]["S"].ToString());

        // While the skill is locked, the price is the unlock price and no effect value is saved.
        if (_level < 0)
        {
            m_RJ_RageLevelText.text = "활성화";
            m_RJ_RageNumText.text = "모든 개미 공격력 증가\n지속시간 : 30초";

            m_nRJ_RagePrice = int.Parse(_jsonData["rows"][1]["Open_Price"]["S"].ToString());

            m_RJ_RagePriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_RagePrice);
        }
        else
        {
            float _num_now;

            // The clamp and the uncapped formula match the first skill, but the increase is read
            // from the percentage column.
            if (_level >= _maxLevel)
            {
                _level = _maxLevel;
                _num_now = float.Parse(_jsonData["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * _level;

                m_RJ_RageLevelText.text = "[Lv.MAX]";
                m_RJ_RageNumText.text = "30초 동안 모든 개미 공격력 증가\n" + _num_now + "%";
                m_RJ_RagePriceText.text = "강화 불가능";
                m_RJ_RageUpgradeBtn.enabled = false;
            }
            else
            {
                _num_now = float.Parse(_jsonData["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * _level;
                float _num_next = float.Parse(_jsonData["rows"][1]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][1]["Ab_Per_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (_level + 1);

                m_nRJ_RagePrice = int.Parse(_jsonData["rows"][1]["Money_Base"]["S"].ToString()) + int.Parse(_jsonData["rows"][1]["Money_Increase"]["S"].ToString()) * _level;

                m_RJ_RageLevelText.text = "[Lv." + _level + "]";
                m_RJ_RageNumText.text = "30초 동안 모든 개미 공격력 증가\n" + _num_now + "% -> <color=#ff1010>" + _num_next + "%</color>";
                m_RJ_RagePriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_RagePrice);
            }

            // Runs for both capped and uncapped levels, but only after the skill has been
            // unlocked.
            ES2.Save<float>(_num_now, "Skill_RJ_Rage");
        }
    }

    public void OnClick_RJ_RageUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_RagePrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        // At -1 the unlock hook runs before the increment. The first purchase therefore stores
        // level 0, and the next init shows level-0 stats with the regular price.
        int _level = CustomUtile.ES2_Load<int>("Skill_RJ_Rage_Lv", -1);

        if (_level < 0)
        {
            SkillManager.Instance.OpenSkill_Rage();
        }

        ES2.Save<int>(++_level, "Skill_RJ_Rage_Lv");

        Init_RJ_RageUpgrade();
    }
    #endregion

    #region Bull
    private void Init_RJ_BullUpgrade()
    {
        JsonData _jsonData = JsonMapper.ToObject(PlayerPrefs.GetString("Skill_ForRJ_Upgrade"));

        // Uses the same locked-at-minus-one scheme as Rage but reads row 2. Its effect value is
        // shown as seconds.
        int _level = CustomUtile.ES2_Load<int>("Skill_RJ_Bull_Lv", -1);

        int _maxLevel = int.Parse(_jsonData["rows"][2]["MaxLevel"]["S"].ToString());

        if (_level < 0)
        {
            m_RJ_BullLevelText.text = "활성화";
            m_RJ_BullNumText.text = "일직선상의 적에게 피해 및 기절\n피해량 : 사육사 체력";

            // The unlock price comes from its own column and is independent of the base and
            // increase columns used after unlock.
            m_nRJ_BullPrice = int.Parse(_jsonData["rows"][2]["Open_Price"]["S"].ToString());

            m_RJ_BullPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_BullPrice);
        }
        else
        {
            float _num_now;

            if (_level >= _maxLevel)
            {
                _level = _maxLevel;
                _num_now = float.Parse(_jsonData["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][2]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * _level;

                m_RJ_BullLevelText.text = "[Lv.MAX]";
                m_RJ_BullNumText.text = "사육사 체력량 만큼 피해\n기절 " + _num_now + "초";
                m_RJ_BullPriceText.text = "강화 불가능";
                m_RJ_BullUpgradeBtn.enabled = false;
            }
            else
            {
                _num_now = float.Parse(_jsonData["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][2]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * _level;
                float _num_next = float.Parse(_jsonData["rows"][2]["Ability_Base"]["S"].ToString(), CultureInfo.InvariantCulture) + float.Parse(_jsonData["rows"][2]["Ab_Num_Increase"]["S"].ToString(), CultureInfo.InvariantCulture) * (_level + 1);

                m_nRJ_BullPrice = int.Parse(_jsonData["rows"][2]["Money_Base"]["S"].ToString()) + int.Parse(_jsonData["rows"][2]["Money_Increase"]["S"].ToString()) * _level;

                m_RJ_BullLevelText.text = "[Lv." + _level + "]";
                m_RJ_BullNumText.text = "사육사 체력량 만큼 피해\n기절 " + _num_now + "초 -> <color=#ff1010>기절 " + _num_next + "초</color>";
                m_RJ_BullPriceText.text = OptionManager.Instance.CalcMoneyToString(m_nRJ_BullPrice);
            }

            // Saved only after unlock, and always as the current level's value, even when the
            // level has been clamped to the cap.
            ES2.Save<float>(_num_now, "Skill_RJ_Bull");
        }
    }

    public void OnClick_RJ_BullUpgrade()
    {
        if (!Trainer.Instance.MinusRedJelly(m_nRJ_BullPrice))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        GameManager.Instance.PlaySoundForUpgrade();

        int _level = CustomUtile.ES2_Load<int>("Skill_RJ_Bull_Lv", -1);

        if (_level < 0)
        {
            // Unlock hook for this skill. After it runs, the level moves from -1 to 0, as with
            // Rage.
            SkillManager.Instance.OpenSkill_Cow();
        }

        ES2.Save<int>(++_level, "Skill_RJ_Bull_Lv");

        Init_RJ_BullUpgrade();
    }
    #endregion
}
