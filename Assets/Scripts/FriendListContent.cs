/*
 * A friend-list row that stores a friend's nickname and indate and shows the nickname. It passes
 * both to SocialManager for removal or messaging, and Delete destroys the row's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendListContent : MonoBehaviour {

    public string m_sNickname;
    public string m_sIndate;
    public Text m_nicknameText;

    public void Init(string _sNickname, string _sIndate)
    {
        m_sNickname = _sNickname;
        m_sIndate = _sIndate;
        m_nicknameText.text =  m_sNickname;
    }

    public void OnClick_RemoveFriend()
    {
        SocialManager.Instance.OpenFriendRemoveCheckPanel(m_sNickname, m_sIndate);
    }

    public void OnClick_WriteMessage()
    {
        SocialManager.Instance.OpenWriteMessagePanel(m_sNickname, m_sIndate);
    }

    public void Delete()
    {
        Destroy(gameObject);
    }
}
