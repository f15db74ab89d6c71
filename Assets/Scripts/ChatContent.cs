/*
 * One chat line: Init shows only the message for local lines and "name : message" for others,
 * keeping name and text only for the latter. A click opens PhotonChatManager's detail panel for
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatContent : MonoBehaviour {

    private bool m_isLocalMsg;

    public string m_sName;
    public string m_sMsg;
    public Text m_msgText;

	public void Init (string _sName, string _sMsg,bool _isLocalMsg)
    {
        m_isLocalMsg = _isLocalMsg;

        if (m_isLocalMsg)
        {
            m_msgText.text = _sMsg;
        }
        else
        {
            m_sName = _sName;
            m_sMsg = _sMsg;
            m_msgText.text = string.Format("{0} : {1}", _sName, _sMsg);
        }
    }

    public void OnClick_Detail()
    {
        // Local lines and lines whose sender name equals the trainer's own name open nothing.
        if (m_isLocalMsg == true)
            return;
        if (m_sName.Equals(Trainer.Instance.m_sName) == true)
            return;

        PhotonChatManager.Instance.OpenDetailPanel(m_sName, m_sMsg);
    }
}
