/*
 * Builds and runs the ant collection screen. Init parses the ant table from PlayerPrefs and
 * creates one content entry for each ant code from 0 up to the highest code GameManager reports,
 * keyed by that code. The other methods look entries up by code to read skill level and
 * experience, to fill the detail panel with HP and attack figures from AntSpriteManager, to lock
 * or unlock an ant through ES2, and to carry a previous ant's experience over to the next ant.
 * Each panel it opens sets GameManager.OnCurrEscape to its own close handler, so the back action
 * closes the innermost panel first. Init must run before any lookup, because the dictionary and
 * the table are created there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

public class DictionaryManager : MonoBehaviour
{
    bool m_isDictionaryOpen;
    /// <summary>
    /// The entry waiting on the lock confirmation panel, set by OpenAntLockPanel and used by
    /// OnClick_AntLockPanelYes.
    /// </summary>
    DictionaryContent m_currDictionaryContent;
    bool m_isOpenSkillExplation;

    public static DictionaryManager Instance;
    /// <summary>
    /// Holds -1 while no detail panel is open, and the shown ant's code while one is.
    /// </summary>
    public int m_nOpenAntCodeNum = -1;
    /// <summary>
    /// Parsed ant table, read as rows[code][column]["S"], where each value is a string that is
    /// parsed to int.
    /// </summary>
    public JsonData m_jd_AntInfo;
    public GameObject m_DictionaryPanel;
    public GameObject m_dictionaryContentPrefab;
    public Transform m_contentTr;
    /// <summary>
    /// Maps each ant code to its entry in the scroll content.
    /// </summary>
    public Dictionary<int, DictionaryContent> m_dicDictionaryContent;
    public Vector2 m_openScale;
    public Vector2 m_closeScale;
    public GameObject m_antLockPanel;
    public Text m_antLockNameText;
    public Text m_antLockQuestionText;
    /// <summary>
    /// True when the pending confirmation is for locking and false when it is for unlocking.
    /// </summary>
    public bool m_isCurrSelectAntLock;

    [Header("Detail")]
    public GameObject m_blackAlphaPanel;
    public GameObject m_skillExplanationPanel;

    public DetailContentAnimation m_detailContentAnim;
    public ScaleLerpUI m_detailPanelScaleLerpUI;
    public Text m_detailAntNameText;
    public Text m_detailSkillLevelText;
    public Text m_detailHpText;
    public Text m_detailAtkText;
    public Text m_detailSkillInfoText;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Reads keys 0 to Count-1, so it relies on codes running from 0 with no gaps, as Init creates
    /// them; a missing key throws KeyNotFoundException.
    /// </summary>
    public void Save()
    {
        for(int i = 0, count = m_dicDictionaryContent.Count; i < count; i++)
        {
            m_dicDictionaryContent[i].Save();
        }
    }

    public void Init()
    {
        m_jd_AntInfo = JsonMapper.ToObject(PlayerPrefs.GetString("AntInfo"));
        m_dicDictionaryContent = new Dictionary<int, DictionaryContent>();
        m_openScale = new Vector2(1f, 1f);
        m_closeScale = new Vector2(0f, 0f);

        // The count is the highest code plus one, so the range is inclusive: a highest code of 4
        // creates entries 0 to 4.
        for (int i = 0, count = (int)GameManager.Instance.m_nBiggerAntCodeNum + 1; i < count; i++)
        {
            AddDictionaryContent(i);
        }

    }

    public void AddDictionaryContent(int _nAntCodeNum)
    {
        // A code that already has an entry is ignored, so a repeated call never adds a second
        // copy.
        if (m_dicDictionaryContent.ContainsKey(_nAntCodeNum))
            return;

        // The entry is parented under the content transform so the list layout places it.
        GameObject copy = Instantiate(m_dictionaryContentPrefab, Vector3.zero, Quaternion.identity, m_contentTr);
        copy.GetComponent<DictionaryContent>().Init(_nAntCodeNum);
        m_dicDictionaryContent.Add(_nAntCodeNum, copy.GetComponent<DictionaryContent>());
    }

    /// <summary>
    /// Codes that have no entry report level 0 instead of throwing.
    /// </summary>
    public int GetSkillLevel(int _nAntCodeNum)
    {
        if (m_dicDictionaryContent.ContainsKey(_nAntCodeNum))
        {
            return (int)m_dicDictionaryContent[_nAntCodeNum].GetSkillLevel();
        }

        return 0;
    }
    /// <summary>
    /// Converts the previous ant's total skill experience into a level and leftover experience for
    /// the next ant, then writes both straight to ES2. The in-memory entry for the next ant is not
    /// updated here.
    /// </summary>
    public void CalcNextAntExp(int nPrevAntCodeNum, int nNextAntCodeNum)
    {
        int nPrevLvl = GetSkillLevel(nPrevAntCodeNum);
        int nPrevExp = 0;

        // Total experience of the previous ant is the cost of each level reached, BaseExp +
        // IncreaseExp*i for i in 0..level-1, plus current experience. Example: Base 50, Increase
        // 10, level 3, exp 20 gives 50+60+70+20 = 200.
        for(int i = 0; i < nPrevLvl; i++)
        {
            nPrevExp += int.Parse(m_jd_AntInfo["rows"][nPrevAntCodeNum]["BaseExp"]["S"].ToString());
            nPrevExp += int.Parse(Instance.m_jd_AntInfo["rows"][nPrevAntCodeNum]["IncreaseExp"]["S"].ToString()) * i;
        }
        nPrevExp += m_dicDictionaryContent[nPrevAntCodeNum].GetSkillExp();

        // Below 100 total experience, nPrevExp / 100 is 0, so nothing would carry over and nothing
        // is saved.
        if (nPrevExp < 100)
            return;

        // Integer division drops the remainder before the multiplier is applied. For example, 250
        // experience and a multiplier of 3.7 give 2 * 3 = 6.
        int nNextExp = (nPrevExp / 100) * Mathf.FloorToInt(AntSpriteManager.Instance.GetAntLevelCopy());
        int nNowLvl = 0;
        int nNextLvlExp = int.Parse(m_jd_AntInfo["rows"][nNextAntCodeNum]["BaseExp"]["S"].ToString()) + int.Parse(Instance.m_jd_AntInfo["rows"][nNextAntCodeNum]["IncreaseExp"]["S"].ToString()) * nNowLvl;

        // Spends experience level by level, at a cost of BaseExp + IncreaseExp * level. For
        // example, Base 5, Increase 2 and 20 experience: pay 5 (15 left, Lv1), pay 7 (8 left,
        // Lv2), then 9 is more than 8, so the result is Lv2 with 8 experience.
        while(true)
        {
            if(nNextExp >= nNextLvlExp)
            {
                nNextExp -= nNextLvlExp;
                nNowLvl++;
                nNextLvlExp = int.Parse(m_jd_AntInfo["rows"][nNextAntCodeNum]["BaseExp"]["S"].ToString()) + int.Parse(Instance.m_jd_AntInfo["rows"][nNextAntCodeNum]["IncreaseExp"]["S"].ToString()) * nNowLvl;
            }
            else
            {
                break;
            }
        }

        // Keys use the code padded to three digits, so code 7 saves to "Ant_007_Skill_Lv" and
        // "Ant_007_SkillExp".
        ES2.Save<int>(nNowLvl, string.Format("Ant_{0}_Skill_Lv", nNextAntCodeNum.ToString("000")));
        ES2.Save<int>(nNextExp, string.Format("Ant_{0}_SkillExp", nNextAntCodeNum.ToString("000")));
    }

    /// <summary>
    /// Refreshes the texts of a detail panel that is already open, leaving its name and animation
    /// as they are. The required experience shown is the cost of the next level, BaseExp +
    /// IncreaseExp * level.
    /// </summary>
    public void ResetDetailPanel(int _nAntCodeNum, int _nSkillLevel, int _nSkillExp)
    {
        m_detailSkillLevelText.text = "[Lv." + _nSkillLevel + "]";
        m_detailHpText.text = "체         력 : " + GetAntHp(_nAntCodeNum, _nSkillLevel);
        m_detailAtkText.text = "공   격   력 : " + GetAntAtk(_nAntCodeNum, _nSkillLevel);
        m_detailSkillInfoText.text = string.Format("숙련도 경험치 : {0} / {1}", _nSkillExp, int.Parse(m_jd_AntInfo["rows"][_nAntCodeNum]["BaseExp"]["S"].ToString()) + int.Parse(m_jd_AntInfo["rows"][_nAntCodeNum]["IncreaseExp"]["S"].ToString()) * _nSkillLevel);
    }

    public void OnClick_OpenDictionary()
    {
        // Closes any panel that is open by calling escape handlers until the chain is back at the
        // final handler. This works because each handler resets OnCurrEscape.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }
        GameManager.Instance.OnCurrEscape = OnClick_CloseDictionary;

        // Swiping is turned off while the dictionary covers the screen and turned back on in
        // OnClick_CloseDictionary.
        SwipeManager.Instance.m_isSwipe = false;
        m_DictionaryPanel.GetComponent<ScaleLerpUI>().Open();
        m_isDictionaryOpen = true;

    }

    public void OnClick_CloseDictionary()
    {    
        // With the dictionary closed, the back action goes back to the final handler.
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        
        SwipeManager.Instance.m_isSwipe = true;
        m_DictionaryPanel.GetComponent<ScaleLerpUI>().Close();
        m_isDictionaryOpen = false;
    }
    public void SetAntSkillExp(int _nAntCodeNum)
    {
        // The code must already have an entry; the indexer throws for an unknown key.
        m_dicDictionaryContent[_nAntCodeNum].SetSkillExp();
    }
    public void SetDictionaryContentMutant(int _nAntCodeNum, int _nMutantCodeNum)
    {
        m_dicDictionaryContent[_nAntCodeNum].SetMutantAntImage(_nMutantCodeNum);
    }

    public void OpenAntDetailPanel(int _nAntCodeNum, string _sName, int _nSkillLevel, int _nSkillExp)
    {
        // Records which ant is shown so other code can tell what the detail panel displays.
        m_nOpenAntCodeNum = _nAntCodeNum;

        // Back now closes this panel, and that close hands the back action to closing the
        // dictionary.
        GameManager.Instance.OnCurrEscape = OnClick_CloseDetailPanel;
        m_detailAntNameText.text = _sName;
        m_detailSkillLevelText.text = "[Lv." + _nSkillLevel + "]";
        m_detailHpText.text = "체         력 : " + GetAntHp(_nAntCodeNum, _nSkillLevel);
        m_detailAtkText.text = "공   격   력 : " + GetAntAtk(_nAntCodeNum, _nSkillLevel);
        m_detailSkillInfoText.text = string.Format("숙련도 경험치 : {0} / {1}", _nSkillExp, int.Parse(m_jd_AntInfo["rows"][_nAntCodeNum]["BaseExp"]["S"].ToString()) + int.Parse(m_jd_AntInfo["rows"][_nAntCodeNum]["IncreaseExp"]["S"].ToString()) * _nSkillLevel);
        m_detailContentAnim.Init(_nAntCodeNum);

        m_blackAlphaPanel.SetActive(true);
        m_detailPanelScaleLerpUI.Open();
    }

    /// <summary>
    /// Adds up percentage bonuses to base HP. The skill terms use integer division on the stored
    /// level from GetSkillLevel, so they grow in steps: level 25 counts sample abilities 7 and 8
    /// twice and the sleep room once.
    /// </summary>
    string GetAntHp(int _nAntCodeNum, int _nSkillLevel)
    {
        float fBaseHp = AntSpriteManager.Instance.GetAntBaseHp(_nAntCodeNum);
        float fPersentHp =
            AntSpriteManager.Instance.GetAntPersentHp(_nAntCodeNum) +
            AntSpriteManager.Instance.GetCaseAbility() +
            AntSpriteManager.Instance.GetMercenaryAbility() +
            AntSpriteManager.Instance.GetAntSampleAbility(2) +
            AntSpriteManager.Instance.GetAntSampleAbility(3) +
            AntSpriteManager.Instance.GetAntSampleAbility(14) +
            (GetSkillLevel(_nAntCodeNum) / 10) * AntSpriteManager.Instance.GetAntSampleAbility(7) +
            (GetSkillLevel(_nAntCodeNum) / 10) * AntSpriteManager.Instance.GetAntSampleAbility(8) +
            (GetSkillLevel(_nAntCodeNum) / 20) * (float)AntSpriteManager.Instance.m_fAntSleepRoom;

        // Bonus HP is base times percent over 100. For example, base 200 with 150 percent gives
        // 300.
        float fTotalHp = (fBaseHp / 100f) * fPersentHp;

        // Codes 15 and above also add the trainer AI's max HP, truncated, to the bonus part.
        if (_nAntCodeNum >= 15)
        {
            // Shows "base (+bonus)", with both parts formatted by CalcMoneyToString.
            return
                string.Format("{0} (+{1})", OptionManager.Instance.CalcMoneyToString(Mathf.FloorToInt(fBaseHp)), OptionManager.Instance.CalcMoneyToString((ulong)(Mathf.FloorToInt(fTotalHp) + System.Math.Truncate((double)GameManager.Instance.m_trainerAI.m_fMaxHp))));
        }
        else
        {
            return
                string.Format("{0} (+{1})", OptionManager.Instance.CalcMoneyToString(Mathf.FloorToInt(fBaseHp)), OptionManager.Instance.CalcMoneyToString(Mathf.FloorToInt(fTotalHp)));
        }

            
    }

    /// <summary>
    /// Same scheme as GetAntHp for attack, using the weapon ability, sample abilities 0, 1 and 14,
    /// level steps on 5 and 6, and the school value every 20 levels.
    /// </summary>
    string GetAntAtk(int _nAntCodeNum, int _nSkillLevel)
    {
        float fBaseAtk = AntSpriteManager.Instance.GetAntBaseAtk(_nAntCodeNum);
        float fPersentAtk =
            AntSpriteManager.Instance.GetAntPersentAtk(_nAntCodeNum) +
            AntSpriteManager.Instance.GetWeaponAbility() +
            AntSpriteManager.Instance.GetMercenaryAbility() +
            AntSpriteManager.Instance.GetAntSampleAbility(0) +
            AntSpriteManager.Instance.GetAntSampleAbility(1) +
            AntSpriteManager.Instance.GetAntSampleAbility(14) +
            (GetSkillLevel(_nAntCodeNum) / 10) * AntSpriteManager.Instance.GetAntSampleAbility(5) +
            (GetSkillLevel(_nAntCodeNum) / 10) * AntSpriteManager.Instance.GetAntSampleAbility(6) +
            (GetSkillLevel(_nAntCodeNum) / 20) * (float)AntSpriteManager.Instance.m_fAntSchool;

        float fTotalAtk = (fBaseAtk / 100f) * fPersentAtk;

        // Codes 15 and above add the trainer AI's attack, truncated, to the bonus.
        if (_nAntCodeNum >= 15)
        {
            return
                string.Format("{0} (+{1})", OptionManager.Instance.CalcMoneyToString(fBaseAtk), OptionManager.Instance.CalcMoneyToString((ulong)(Mathf.FloorToInt(fTotalAtk) + System.Math.Truncate((double)GameManager.Instance.m_trainerAI.m_fAtk))));
        }
        else
        {
            return
                string.Format("{0} (+{1})", OptionManager.Instance.CalcMoneyToString(fBaseAtk), OptionManager.Instance.CalcMoneyToString(Mathf.FloorToInt(fTotalAtk)));
        }
    }

    /// <summary>
    /// Closing the detail panel also closes the skill explanation and hides the dark backdrop, so
    /// none of them stays open alone.
    /// </summary>
    public void OnClick_CloseDetailPanel()
    {
        m_nOpenAntCodeNum = -1;
        GameManager.Instance.OnCurrEscape = OnClick_CloseDictionary;
        m_skillExplanationPanel.GetComponent<ScaleLerpUI>().Close();
        m_isOpenSkillExplation = false;
        m_blackAlphaPanel.SetActive(false);
        m_detailPanelScaleLerpUI.Close();
    }

    /// <summary>
    /// Toggles the explanation, with m_isOpenSkillExplation tracking which call opens it and which
    /// closes it.
    /// </summary>
    public void OnClick_SkillDetailPanel()
    {
        if (!m_isOpenSkillExplation)
        {
            m_skillExplanationPanel.GetComponent<ScaleLerpUI>().Open();
            m_isOpenSkillExplation = true;
        }
        else
        {
            m_skillExplanationPanel.GetComponent<ScaleLerpUI>().Close();
            m_isOpenSkillExplation = false;
        }
    }

    /// <summary>
    /// Stores the target entry and whether this is a lock or an unlock, sets the question to match,
    /// and routes back to the No handler.
    /// </summary>
    public void OpenAntLockPanel(DictionaryContent dicContent, bool _isLock)
    {
        GameManager.Instance.OnCurrEscape = OnClick_AntLockPanelNo;
        m_currDictionaryContent = dicContent;
        m_isCurrSelectAntLock = _isLock;
        m_antLockNameText.text = dicContent.m_sName;
        if (_isLock)
        {
            m_antLockQuestionText.text = "합성 잠금 하시겠습니까?";
        }
        else
        {
            m_antLockQuestionText.text = "합성 잠금을 해제 하시겠습니까?";
        }
        m_antLockPanel.GetComponent<ScaleLerpUI>().Open();
    }

    /// <summary>
    /// Applies the pending choice. It sets the entry's flag and sprite, saves 1 or 0 under
    /// "Ant_XXX_Lock", and tells GameManager to close or open the swipe content for that code.
    /// </summary>
    public void OnClick_AntLockPanelYes()
    {
        // Back returns to closing the dictionary once this confirmation is done.
        GameManager.Instance.OnCurrEscape = OnClick_CloseDictionary;
        if (m_isCurrSelectAntLock)
        {
            m_currDictionaryContent.m_isLock = true;
            m_currDictionaryContent.m_lockImage.sprite = m_currDictionaryContent.m_lockSprite;
            ES2.Save<int>(1, "Ant_"
                            + m_currDictionaryContent.m_nAntCodeNum.ToString("000")
                            + "_Lock");
            GameManager.Instance.CloseLockSwipeContent((int)m_currDictionaryContent.m_nAntCodeNum);
        }
        else
        {
            m_currDictionaryContent.m_isLock = false;
            m_currDictionaryContent.m_lockImage.sprite = m_currDictionaryContent.m_openSprite;
            ES2.Save<int>(0, "Ant_"
                            + m_currDictionaryContent.m_nAntCodeNum.ToString("000")
                            + "_Lock");
            GameManager.Instance.OpenLockSwipeContent((int)m_currDictionaryContent.m_nAntCodeNum);
        }
        m_antLockPanel.GetComponent<ScaleLerpUI>().Close();
    }

    public void OnClick_AntLockPanelNo()
    {
        // Declining only closes the panel, leaving the lock state and the saved value as they
        // were.
        GameManager.Instance.OnCurrEscape = OnClick_CloseDictionary;
        m_antLockPanel.GetComponent<ScaleLerpUI>().Close();
    }
}
