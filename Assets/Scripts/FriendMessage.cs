/*
 * A sent or received message row. Init stores the name, indate and text, and labels the row "To.
 * name" when sent and "From. name" when received. The remove buttons give SocialManager only the
 * indate; the view buttons give it the name and text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendMessage : MonoBehaviour {

    public string m_sName;
    public string m_sIndate;
    public string m_sMessage;

    public Text m_nameText;

    public void Init(string _sName, string _sIndate, string _sMessage,bool _isSend)
    {

        m_sName = _sName;
        m_sIndate = _sIndate;
        m_sMessage = _sMessage;

        if(_isSend==true)
        {
            m_nameText.text = string.Format("To. {0}", m_sName);
        }
        else
        {
            m_nameText.text = string.Format("From. {0}", m_sName);
        }

    }

    public void Delete()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The stored indate is the only value passed to pick the message to remove.
    /// </summary>
    public void OnClick_RemoveSendMessage()
    {
        SocialManager.Instance.RemoveSendMessage(m_sIndate);
    }

    public void OnClick_RemoveReceiveMessage()
    {
        SocialManager.Instance.RemoveReceiveMessage(m_sIndate);
    }

    public void OnClick_ViewSendMessage()
    {
        SocialManager.Instance.OpenSendMessageView(m_sName, m_sMessage);
    }

    public void OnClick_ViewReceiveMessage()
    {
        SocialManager.Instance.OpenReceiveMessageView(m_sName, m_sMessage);
    }
}
