/*
 * Tracks an upgrade level for each ant sample row. Init reads a JSON table from PlayerPrefs and
 * the saved levels from ES2, then Upgrade turns each level into an ability value, a red jelly
 * price, a sample requirement and UI text. OnClick_Upgrade spends the samples and red jelly held
 * by Trainer, raises the level and reruns Upgrade for that row. Save writes the levels back in
 * three groups of five. The panel open and close handlers share GameManager's escape delegate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Text;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class AntSampleController : MonoBehaviour
{
    private JsonData m_jd_AntSample;
    /// <summary>
    /// Red jelly cost of the next upgrade for each row, set by Upgrade from the current level and
    /// read by OnClick_Upgrade.
    /// </summary>
    private ObscuredInt[] m_nArrPrice;
    [HideInInspector]
    public ObscuredInt[] m_nArrAntSampleLevel;
    /// <summary>
    /// The next upgrade needs (level + 1) times this many samples, so 5, then 10, then 15.
    /// </summary>
    private ObscuredInt m_nNeedSampleNum = 5;

    //UI
    public GameObject m_antSamplePanel;
    public Image[] m_arrSampleButtonImage;
    public GameObject[] m_arrSamplePanel;
    public Text[] m_arrAbilityText;
    public Text[] m_arrLevelText;
    public Text[] m_arrPriceText;
    public Text[] m_arrSampleNumText;

    public void Save()
    {
        StringBuilder sb = new StringBuilder();

        // Each group is written as comma-terminated values, so levels 3,0,1,0,2 become
        // "3,0,1,0,2,"; Init skips the empty piece that the trailing comma leaves after Split.
        for (int i = 0; i < 5; i++)
        {
            sb.Append((int)m_nArrAntSampleLevel[i]);
            sb.Append(",");
        }
        ES2.Save(sb.ToString(), "BattleAntSampleLv");
        sb = new StringBuilder();

        for (int i = 5; i < 10; i++)
        {
            sb.Append((int)m_nArrAntSampleLevel[i]);
            sb.Append(",");
        }
        ES2.Save(sb.ToString(), "FossilAntSampleLv");
        sb = new StringBuilder();

        for (int i = 10; i < 15; i++)
        {
            sb.Append((int)m_nArrAntSampleLevel[i]);
            sb.Append(",");
        }
        ES2.Save(sb.ToString(), "AntQueenSampleLv");
    }
    public void Init()
    {
        m_jd_AntSample = JsonMapper.ToObject(PlayerPrefs.GetString("AntSample"));

        // Both arrays are sized from the table's row count and must exist before saved levels are
        // copied in and before Upgrade runs.
        m_nArrAntSampleLevel = new ObscuredInt[m_jd_AntSample["rows"].Count];
        m_nArrPrice = new ObscuredInt[m_jd_AntSample["rows"].Count];

        OnClick_SampleTab(0);

        string[] sArrLevel = CustomUtile.ES2_Load("BattleAntSampleLv", string.Empty).Split(',');
        for(int i = 0; i < sArrLevel.Length; i++)
        {
            if (string.IsNullOrEmpty(sArrLevel[i])) continue;
            m_nArrAntSampleLevel[i] = int.Parse(sArrLevel[i]);
        }
        sArrLevel = CustomUtile.ES2_Load("FossilAntSampleLv", string.Empty).Split(',');
        for (int i = 0; i < sArrLevel.Length; i++)
        {
            if (string.IsNullOrEmpty(sArrLevel[i])) continue;
            // Fossil levels go to indices 5 to 9 and queen levels to 10 to 14, the same ranges
            // Save writes.
            m_nArrAntSampleLevel[i+5] = int.Parse(sArrLevel[i]);
        }
        sArrLevel = CustomUtile.ES2_Load("AntQueenSampleLv", string.Empty).Split(',');
        for (int i = 0; i < sArrLevel.Length; i++)
        {
            if (string.IsNullOrEmpty(sArrLevel[i])) continue;
            m_nArrAntSampleLevel[i+10] = int.Parse(sArrLevel[i]);
        }

        // This runs only after all levels are loaded, so prices, texts and the sprite manager's
        // ability values reflect saved progress.
        for (int i = 0; i < m_nArrAntSampleLevel.Length; i++) 
        {
            Upgrade(i);
        }
    }

    private void Upgrade(int _nIndex)
    {
        float baseNum = float.Parse(m_jd_AntSample["rows"][_nIndex]["BaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture);
        float increaseNum = float.Parse(m_jd_AntSample["rows"][_nIndex]["IncreaseAbility"]["S"].ToString(), CultureInfo.InvariantCulture);
        // Ability grows linearly: BaseAbility 1.5, IncreaseAbility 0.5 and level 2 show "2.5% ->
        // 3%".
        float currAbility = baseNum + (increaseNum * m_nArrAntSampleLevel[_nIndex]);
        float nextAbility = baseNum + (increaseNum * (m_nArrAntSampleLevel[_nIndex] + 1));

        int basePrice = int.Parse(m_jd_AntSample["rows"][_nIndex]["BasePrice"]["S"].ToString());
        int increasePrice = int.Parse(m_jd_AntSample["rows"][_nIndex]["IncreasePrice"]["S"].ToString());
        // Price grows linearly too: BasePrice 100 and IncreasePrice 50 at level 2 give 200.
        m_nArrPrice[_nIndex] = basePrice + (increasePrice * m_nArrAntSampleLevel[_nIndex]);
        m_arrPriceText[_nIndex].text = OptionManager.Instance.CalcMoneyToString(m_nArrPrice[_nIndex]);
        m_arrLevelText[_nIndex].text = string.Format("[Lv.{0}]", m_nArrAntSampleLevel[_nIndex]);
        m_arrAbilityText[_nIndex].text = string.Format("{0}% -> <color=#FF3232FF>{1}%</color>", currAbility, nextAbility);
        m_arrSampleNumText[_nIndex].text = string.Format("{0} / {1}", Trainer.Instance.m_nArrAntSample[_nIndex], (m_nArrAntSampleLevel[_nIndex] + 1) * m_nNeedSampleNum);
        AntSpriteManager.Instance.UpdateAntSampleAbility(_nIndex, currAbility);
    }
    /// <summary>
    /// Refreshes only the sample count text, using a count supplied by the caller and the
    /// requirement from the current level, without recomputing price or ability.
    /// </summary>
    public void SetSampleNum(int _nIndex, int _nNum)
    {
        m_arrSampleNumText[_nIndex].text = string.Format("{0} / {1}", _nNum, (m_nArrAntSampleLevel[_nIndex] + 1) * m_nNeedSampleNum);
    }
    public void OnClick_Upgrade(int _nIndex)
    {
        if (!Trainer.Instance.CheckSampleNum(_nIndex, (m_nArrAntSampleLevel[_nIndex] + 1) * m_nNeedSampleNum))
        {
            GameManager.Instance.SetNotice("표본이 부족합니다.");
            return;
        }
        if (!Trainer.Instance.CheckRedJellyNum(m_nArrPrice[_nIndex]))
        {
            GameManager.Instance.SetNotice("레드 젤리가 부족합니다.");
            return;
        }

        // Costs are deducted at the current level before the increment; Upgrade then derives the
        // next price and requirement from the new level.
        Trainer.Instance.MinusSample(_nIndex, (m_nArrAntSampleLevel[_nIndex] + 1) * m_nNeedSampleNum);
        Trainer.Instance.MinusRedJelly(m_nArrPrice[_nIndex]);

        ++m_nArrAntSampleLevel[_nIndex];
        GameManager.Instance.PlaySoundForUpgrade();
        Upgrade(_nIndex);
    }
    /// <summary>
    /// Calls the current escape handler again and again until it equals OnFinalEscape, which closes
    /// any open panels. Each handler must move OnCurrEscape forward or the loop never ends. The
    /// close handler for this panel then becomes the escape action.
    /// </summary>
    public void OnClick_OpenAntSamplePanel()
    {
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape) GameManager.Instance.OnCurrEscape();
        GameManager.Instance.OnCurrEscape = OnClick_CloseAntSamplePanel;
        m_antSamplePanel.SetActive(true);
    }
    public void OnClick_CloseAntSamplePanel()
    {
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        m_antSamplePanel.SetActive(false);
    }
    public void OnClick_SampleTab(int _nIndex)
    {
        // Every tab is reset to white and hidden, then the chosen one is greyed and shown; the
        // button and panel arrays share indices.
        for (int i = 0, iCount = m_arrSampleButtonImage.Length; i < iCount; ++i)
        {
            m_arrSampleButtonImage[i].color = Color.white;
            m_arrSamplePanel[i].SetActive(false);
        }
        m_arrSampleButtonImage[_nIndex].color = Color.grey;
        m_arrSamplePanel[_nIndex].SetActive(true);
    }
}
