/*
 * A pending friend-request row that shows the requester's name. Refuse and accept pass only the
 * stored indate to SocialManager, and Delete destroys the row's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestFriendListContent : MonoBehaviour {

    private string m_sName;
    public string m_sIndate;
    public Text m_nameText;

    public void Init(string _sName, string _sIndate)
    {
        m_sName = _sName;
        m_sIndate = _sIndate;
        m_nameText.text = m_sName;
    }

    public void OnClick_Refuse()
    {
        SocialManager.Instance.RequestFriend_Refuse(m_sIndate);
    }

    public void OnClick_Acceptance()
    {
        SocialManager.Instance.RequestFriend_Acceptance(m_sIndate);
    }

    public void Delete()
    {
        Destroy(gameObject);
    }
}
