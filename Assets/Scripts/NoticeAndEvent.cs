/*
 * Holds one notice or event entry: Init stores the title, content and date and shows the title,
 * and a click passes all three to NoticeAntEventManager's detail panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class NoticeAndEvent : MonoBehaviour
{
    public Text m_titleText;
    public string m_sTitle;
    public string m_sContent;
    public string m_sDate;

    public void Init(string _sTitle, string _sContent, string _sDate)
    {
        m_sTitle = _sTitle;
        m_sContent = _sContent;
        m_sDate = _sDate;
        m_titleText.text = _sTitle;
    }

    public void OnClick_Detail()
    {
        NoticeAntEventManager.Instance.OpenDetailPanel(m_sTitle, m_sContent, m_sDate);
    }
}
