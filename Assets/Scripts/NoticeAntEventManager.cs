/*
 * Builds the notice and event popup from backend JSON and decides whether it opens automatically.
 * Awake selects the first tab, re-enables the "NoticeAndEventEnable" flag when there is no last
 * save time or the day differs from the server's, and creates one prefab entry per notice row and
 * per event row. Start opens the popup only while that flag is not 0, and the toggle handler
 * writes the flag. Each open or close step reassigns GameManager's OnCurrEscape, so the back key
 * always closes whichever layer is on top: detail, list, then the game option panel or the final
 * escape.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class NoticeAntEventManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it refers to the most recently woken instance.
    /// </summary>
    public static NoticeAntEventManager Instance;

    public GameObject m_noticeAndEventAlphaPanel;
    public GameObject m_noticeAndEvnetPanel;
    public GameObject m_detailPanel;

    public Text m_detailTitleText;
    public Text m_detailContentText;
    public Text m_detailDateText;

    public GameObject m_noticeAntEventPrefab;

    public Transform m_noticeContentTr;
    public Transform m_eventContentTr;

    public Toggle m_toggle;
    public Image[] m_arrBtnImage;
    public GameObject[] m_arrScrollView;

    /// <summary>
    /// The tab button and scroll view currently selected. OnClick_Cotent resets the previous pair
    /// before selecting a new one.
    /// </summary>
    private Image m_currBtnImage;
    private GameObject m_currScrollView;

    private void Awake()
    {
        Instance = this;
        
        OnClick_Cotent(0);

        var lastTime = CustomUtile.ES2_Load<string>("LastSaveTime", string.Empty);
        // With no saved "LastSaveTime", the popup is re-enabled.
        if (lastTime.Equals(string.Empty))
        {            
            ES2.Save<int>(1, "NoticeAndEventEnable");                         
        }
        else
        {            
            // Only the day-of-month fields are compared. BackEndManager.m_sServerTime must hold a
            // parseable time when this Awake runs, or DateTime.Parse throws.
            var lastTimeDay = System.DateTime.Parse(lastTime).Day;
            var serverTimeDay = System.DateTime.Parse(BackEndManager.Instance.m_sServerTime).Day;

            if (lastTimeDay != serverTimeDay)
            {                
                ES2.Save<int>(1, "NoticeAndEventEnable");                
            }            
        }

        //공지사항------------------------------------------------------------
        JsonData jd_Notice = BackEndManager.Instance.GetNoticeJsonData();
        int nNoticeCount = jd_Notice["rows"].Count;
        for (int i = 0; i < nNoticeCount; i++)
        {
            // The posting date is parsed and reformatted with DateTime.ToString, so the shown text
            // follows the current culture.
            string datetime = System.DateTime.Parse(jd_Notice["rows"][i]["postingDate"]["S"].ToString()).ToString();
            GameObject instanceObj = Instantiate(m_noticeAntEventPrefab, m_noticeContentTr);
            instanceObj.GetComponent<NoticeAndEvent>().Init(jd_Notice["rows"][i]["title"]["S"].ToString(), jd_Notice["rows"][i]["content"]["S"].ToString(), datetime);
        }

        //이벤트------------------------------------------------------------
        jd_Notice = BackEndManager.Instance.GetEventJsonData();
        nNoticeCount = jd_Notice["rows"].Count;
        for (int i = 0; i < nNoticeCount; i++)
        {
            string datetime = System.DateTime.Parse(jd_Notice["rows"][i]["postingDate"]["S"].ToString()).ToString();
            GameObject instanceObj = Instantiate(m_noticeAntEventPrefab, m_eventContentTr);
            instanceObj.GetComponent<NoticeAndEvent>().Init(jd_Notice["rows"][i]["title"]["S"].ToString(), jd_Notice["rows"][i]["content"]["S"].ToString(), datetime);
        }
    }

    private void Start()
    {
        // A stored 0 means "don't show". The toggle is shown as on and the popup stays closed,
        // leaving OnCurrEscape untouched.
        if (CustomUtile.ES2_Load<int>("NoticeAndEventEnable", 1) == 0)
        {
            m_toggle.isOn = true;
            return;
        }               
        
        GameManager.Instance.OnCurrEscape = OnClick_Close;
        m_noticeAndEventAlphaPanel.SetActive(true);
    }

    public void OpenNoticeAndEventPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_Close;
        m_noticeAndEventAlphaPanel.SetActive(true);
    }

    /// <summary>
    /// Replaces the list with the detail view and routes the back key to OnClick_CloseDetailPanel,
    /// which restores the list.
    /// </summary>
    public void OpenDetailPanel(string _sTitle, string _sContent, string _sDate)
    {
        m_detailTitleText.text = _sTitle;
        m_detailContentText.text = _sContent;
        m_detailDateText.text = _sDate;

        GameManager.Instance.OnCurrEscape = OnClick_CloseDetailPanel;
        m_noticeAndEvnetPanel.SetActive(false);
        m_detailPanel.SetActive(true);
    }

    /// <summary>
    /// _nIndex must be valid in both m_arrBtnImage and m_arrScrollView. The selected tab button is
    /// tinted grey and the previous one reset to white.
    /// </summary>
    public void OnClick_Cotent(int _nIndex)
    {
        if (m_currBtnImage != null)
        {
            m_currBtnImage.color = Color.white;
        }
        m_currBtnImage = m_arrBtnImage[_nIndex];
        m_currBtnImage.color = Color.grey;

        if (m_currScrollView != null)
        {
            m_currScrollView.SetActive(false);
        }        
        m_currScrollView = m_arrScrollView[_nIndex];
        m_currScrollView.SetActive(true);
    }

    public void OnClick_Close()
    {
        // When the game option panel is open underneath, the back key is handed to it and the
        // option panel is reopened. Otherwise the back key falls through to GameManager's final
        // escape.
        if (!GameOption.Instance.m_isGameOptionOpen)
        {
            GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        }
        else
        {
            GameManager.Instance.OnCurrEscape = GameOption.Instance.OnClickCloseGameOption;
            GameOption.Instance.m_gameOptionScaleLerpUI.Open();
        }

        m_noticeAndEventAlphaPanel.SetActive(false);
    }

    public void OnClick_CloseDetailPanel()
    {
        GameManager.Instance.OnCurrEscape = OnClick_Close;
        m_detailPanel.SetActive(false);
        m_noticeAndEvnetPanel.SetActive(true);
    }

    public void OnChange_NoShow(Toggle _toggle)
    {
        // Toggle on stores 0 (don't auto-open), and toggle off stores 1.
        if (_toggle.isOn)
        {
            ES2.Save<int>(0, "NoticeAndEventEnable");
        }
        else
        {
            ES2.Save<int>(1, "NoticeAndEventEnable");
        }
    }
}
