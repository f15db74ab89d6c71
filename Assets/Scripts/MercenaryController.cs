/*
 * Manages the mercenary list and each mercenary's state: 0 locked, 1 unlocked, 2 unlocked and
 * scouted. Init reads the mercenary table from the PlayerPrefs JSON "MercenaryInfo" and the state
 * list from ES2 key "ProssMercenary". It derives from the arrival stage how many codes are shown
 * and creates one MercenaryPanel per shown code. The scout cap is 1 plus one slot per six unlocked
 * mercenaries. Panels and their popups call back OpenMercenary, Scout and Discharge, which change
 * the state and update the "current / max" label. Save writes the states back, and the open/close
 * handlers chain escape so one press closes the info panel and the next closes the list.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Text;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class MercenaryController : MonoBehaviour
{
    /// <summary>
    /// Scout cap: 1 plus the number of unlocked mercenaries divided by 6, using integer division.
    /// </summary>
    ObscuredInt m_nMercenaryMaxProssNum;
    /// <summary>
    /// Number of scouted mercenaries. It is only raised through Scout, which includes the panel
    /// Scout calls made while Init restores saved states.
    /// </summary>
    ObscuredInt m_nMercenaryCurrProssNum;

    public JsonData m_jd_MercenaryInfo;

    /// <summary>
    /// State per table row, indexed by mercenary code, with values 0, 1 or 2.
    /// </summary>
    public ObscuredInt[] m_nArrProssMercenary;

    /// <summary>
    /// Highest code that has a panel, at most the row count minus 1.
    /// </summary>
    ObscuredInt m_nMaxMercenaryCodeNum;

    StringBuilder m_sb;

    public GameObject m_mercenaryPanelPrefab;
    public GameObject m_mercenaryPanel;
    public Text m_jellyPieceText;
    public Text m_mercenaryProssText;
    public Transform m_contentTr;
    public MercenaryRemovalLock m_mercenaryRemovalLock;
    public MercenaryScoutDischarge m_mercenaryScoutDisCharge;
    public GameObject m_mercenaryInfoPanel;

    public void Init()
    {
        // Each row is expected to hold Price, Name, Scale and Ability, each as a string under "S";
        // they are parsed with the invariant culture.
        m_jd_MercenaryInfo = JsonMapper.ToObject(PlayerPrefs.GetString("MercenaryInfo"));
        int nArrivalStage = StageManager.Instance.m_nArrivalStage;

        m_nMercenaryMaxProssNum = 1;

        m_nArrProssMercenary = new ObscuredInt[m_jd_MercenaryInfo["rows"].Count];

        int nCount = 0;

        // Stored as a comma-separated list with a trailing comma, so the last split element is
        // empty and skipped. For example, "0,1,2," splits to "0", "1", "2" and "".
        string sProssMercenary = CustomUtile.ES2_Load("ProssMercenary", string.Empty);
        if (!string.IsNullOrEmpty(sProssMercenary))
        {
            string[] sArr_ProssMercenary = sProssMercenary.Split(',');

            nCount = sArr_ProssMercenary.Length;
            for (int i = 0; i < nCount; ++i)
            {
                if (string.IsNullOrEmpty(sArr_ProssMercenary[i])) { continue; }
                m_nArrProssMercenary[i] = int.Parse(sArr_ProssMercenary[i]);
            }
        }
        else
        {
            // On first run, an all-zero (all locked) list sized to the table is written
            // immediately.
            nCount = m_nArrProssMercenary.Length;

            m_sb = new StringBuilder();
            for (int i = 0; i < nCount; ++i)
            {
                m_sb.Append(m_nArrProssMercenary[i]);
                m_sb.Append(",");
            }
            ES2.Save(m_sb.ToString(), "ProssMercenary");
        }

        // Worked example: stage 401 gives nBossDanger 20, nBossMutation 1 and nEloAntCodeNum
        // (20/5)%3 = 1, so the highest code is 6+4+1-1 = 10. Stage 1 gives 3, so codes 0 to 3 are
        // shown.
        int nBossDanger = (nArrivalStage - 1) / 20;
        int nBossMutation = (nArrivalStage - 1) / 300;
        int nEloAntCodeNum = (nBossDanger / 5) % 3;


        if (nArrivalStage <= 2100)
		{
            m_nMaxMercenaryCodeNum = nBossMutation * 6 + 4 + nEloAntCodeNum - 1;
        }
        else
		{
            m_nMaxMercenaryCodeNum = m_jd_MercenaryInfo["rows"].Count - 1;
        }

        // Counts unlocked states (1 or 2) within the shown codes only. For example, 13 unlocked
        // gives 13/6 = 2, so the cap is 3.
        int nMinus = 0;
        for (int i = 0; i < m_nMaxMercenaryCodeNum + 1; ++i)
		{
            if (m_nArrProssMercenary[i] == 1 || m_nArrProssMercenary[i] == 2) { ++nMinus; }
        }

        nMinus /= 6;
        m_nMercenaryMaxProssNum += nMinus;

        // nCnt is the number of scout slots left while restoring. A saved scouted mercenary beyond
        // the cap is demoted to 1 in memory only; it reaches storage on the next Save.
        int nCnt = m_nMercenaryMaxProssNum;
        for (int i = 0; i < m_nMaxMercenaryCodeNum + 1; ++i)
        {
            GameObject go = Instantiate(m_mercenaryPanelPrefab, m_contentTr);
            if (m_nArrProssMercenary[i] == 0)
            {
                go.GetComponent<MercenaryPanel>().Init(i, int.Parse(m_jd_MercenaryInfo["rows"][i]["Price"]["S"].ToString()), m_jd_MercenaryInfo["rows"][i]["Name"]["S"].ToString(), float.Parse(m_jd_MercenaryInfo["rows"][i]["Scale"]["S"].ToString(), CultureInfo.InvariantCulture), true);
            }
            else
            {
                go.GetComponent<MercenaryPanel>().Init(i, int.Parse(m_jd_MercenaryInfo["rows"][i]["Price"]["S"].ToString()), m_jd_MercenaryInfo["rows"][i]["Name"]["S"].ToString(), float.Parse(m_jd_MercenaryInfo["rows"][i]["Scale"]["S"].ToString(), CultureInfo.InvariantCulture), false);
                if (m_nArrProssMercenary[i] == 2)
                {
					if (nCnt > 0)
					{
                        // The panel's Scout calls back this controller's Scout, which sets state 2
                        // and increments the current scout count.
                        go.GetComponent<MercenaryPanel>().Scout();
                        --nCnt;
                    }
                    else
                    {
                        m_nArrProssMercenary[i] = 1;
                    }
                }
                // The ability is registered for every unlocked code, whether scouted or not.
                AntSpriteManager.Instance.AddMercenaryAbility(i, float.Parse(m_jd_MercenaryInfo["rows"][i]["Ability"]["S"].ToString(), CultureInfo.InvariantCulture));
            }
        }

        m_jellyPieceText.text = OptionManager.Instance.CalcMoneyToString(Trainer.Instance.m_nJellyPeiece);
        m_mercenaryProssText.text = string.Format("{0} / {1}", m_nMercenaryCurrProssNum, m_nMercenaryMaxProssNum);

    }

    /// <summary>
    /// Writes the whole state array, including codes that have no panel yet, in the same
    /// trailing-comma format Init reads.
    /// </summary>
    public void Save()
    {
        int nCount = m_nArrProssMercenary.Length;

        m_sb = new StringBuilder();
        for (int i = 0; i < nCount; ++i)
        {
            m_sb.Append(m_nArrProssMercenary[i]);
            m_sb.Append(",");
        }
        ES2.Save(m_sb.ToString(), "ProssMercenary");
    }

    /// <summary>
    /// Adds locked panels only for newly reached codes; the state array already covers every row.
    /// For example, going from highest code 3 to stage 301 gives (15/5)%3 = 0 and 6+4+0-1 = 9, so
    /// panels 4 to 9 are created.
    /// </summary>
    public void Refresh(int _nArrivalStage)
	{
        if (m_nMaxMercenaryCodeNum == m_jd_MercenaryInfo["rows"].Count - 1) { return; }

        int nBossDanger = (_nArrivalStage - 1) / 20;
        int nBossMutation = (_nArrivalStage - 1) / 300;
        int nEloAntCodeNum = (nBossDanger / 5) % 3;

        // Returns early when the stage formula does not exceed the current highest code.
        if (nBossMutation * 6 + 4 + nEloAntCodeNum - 1 <= m_nMaxMercenaryCodeNum) { return; }

        int nMaxAntCodeNum = m_nMaxMercenaryCodeNum;
        if (_nArrivalStage <= 2100)
        {
            m_nMaxMercenaryCodeNum = nBossMutation * 6 + 4 + nEloAntCodeNum - 1;
        }
        else
        {
            m_nMaxMercenaryCodeNum = m_jd_MercenaryInfo["rows"].Count - 1;
        }

        for (int i = nMaxAntCodeNum + 1; i < m_nMaxMercenaryCodeNum + 1; ++i)
        {
            GameObject go = Instantiate(m_mercenaryPanelPrefab, m_contentTr);
            go.GetComponent<MercenaryPanel>().Init(i, int.Parse(m_jd_MercenaryInfo["rows"][i]["Price"]["S"].ToString()), m_jd_MercenaryInfo["rows"][i]["Name"]["S"].ToString(), float.Parse(m_jd_MercenaryInfo["rows"][i]["Scale"]["S"].ToString(), CultureInfo.InvariantCulture), true);
        }

        // Posts an in-game notice through GameManager that new mercenaries were added.
        GameManager.Instance.SetNotice("용병 목록에 새로운 용병이 추가되었습니다.");
    }


    public void SetJellyPieceText()
	{
        m_jellyPieceText.text = OptionManager.Instance.CalcMoneyToString(Trainer.Instance.m_nJellyPeiece);
    }

    /// <summary>
    /// Recomputes the cap over the whole state array, counting any state above 0, whereas Init
    /// counts only the shown codes.
    /// </summary>
    public void OpenMercenary(int _nMercenaryCode)
	{
        m_nArrProssMercenary[_nMercenaryCode] = 1;

        AntSpriteManager.Instance.AddMercenaryAbility(_nMercenaryCode, float.Parse(m_jd_MercenaryInfo["rows"][_nMercenaryCode]["Ability"]["S"].ToString(), CultureInfo.InvariantCulture));

        m_nMercenaryMaxProssNum = 1;

        int nMinus = 0;
        int nArrCount = m_nArrProssMercenary.Length;
        for (int i = 0; i < nArrCount; ++i)
        {
            if (m_nArrProssMercenary[i] > 0) { ++nMinus; }
        }

        nMinus /= 6;
        m_nMercenaryMaxProssNum += nMinus;

        m_mercenaryProssText.text = string.Format("{0} / {1}", m_nMercenaryCurrProssNum, m_nMercenaryMaxProssNum);
    }

    /// <summary>
    /// Returns false only for state 1 (unlocked, not scouted); it returns true for both locked and
    /// scouted.
    /// </summary>
    public bool CheckScoutMercenary(int _nMercenaryCode)
	{
        if (m_nArrProssMercenary[_nMercenaryCode] == 1)
		{
            return false;
        }

        return true;
    }
    public bool CheckRemainScoutNum()
    {
        if (m_nMercenaryCurrProssNum >= m_nMercenaryMaxProssNum)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The cap is not checked here. Init guards its own calls with nCnt, and CheckRemainScoutNum
    /// reports whether a slot remains.
    /// </summary>
    public void Scout(int _nMercenaryCode)
    {
        m_nArrProssMercenary[_nMercenaryCode] = 2;
        ++m_nMercenaryCurrProssNum;

        m_mercenaryProssText.text = string.Format("{0} / {1}", m_nMercenaryCurrProssNum, m_nMercenaryMaxProssNum);
    }

    public void Discharge(int _nMercenaryCode)
    {
        m_nArrProssMercenary[_nMercenaryCode] = 1;
        --m_nMercenaryCurrProssNum;

        m_mercenaryProssText.text = string.Format("{0} / {1}", m_nMercenaryCurrProssNum, m_nMercenaryMaxProssNum);
    }

    public void OnClick_OpenMercenaryPanel()
    {
        // Invokes the current escape handler repeatedly until it becomes the final one, closing
        // open panels in turn. Each handler in the chain must eventually restore OnFinalEscape.
        while (GameManager.Instance.OnCurrEscape != GameManager.Instance.OnFinalEscape)
        {
            GameManager.Instance.OnCurrEscape();
        }

        GameManager.Instance.OnCurrEscape = OnClick_CloseMercenaryPanel;
        m_mercenaryPanel.SetActive(true);
    }

    public void OnClick_CloseMercenaryPanel()
    {
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        m_mercenaryPanel.SetActive(false);
    }

    public void OnClick_OpenMercenaryInfoPanel()
	{
        GameManager.Instance.OnCurrEscape = OnClick_CloseMercenaryInfoPanel;
        m_mercenaryInfoPanel.SetActive(true);
    }
    public void OnClick_CloseMercenaryInfoPanel()
	{
        // Escape from the info panel falls back to closing the mercenary list, so the list closes
        // on the next escape.
        GameManager.Instance.OnCurrEscape = OnClick_CloseMercenaryPanel;
        m_mercenaryInfoPanel.SetActive(false);
    }
}
