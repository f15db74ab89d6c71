using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game chat: joins the chat service once the game has started and shows a chosen message's
/// detail panel; Instance is set in Awake.
/// </summary>
public class PhotonChatManager : MonoBehaviour
{
    public static PhotonChatManager Instance;

    [Header("Detail")]
    public GameObject m_detailPanel;
    public Text m_detailNameText;
    public Text m_detailMsgText;

    private void Awake()
    {
        Instance = this;
    }

    public void Connect()
    {
        // TODO: connect to the chat service and subscribe to the game's channel.
    }

    public void OpenDetailPanel(string _sName, string _sMsg)
    {
        m_detailNameText.text = _sName;
        m_detailMsgText.text = _sMsg;
        m_detailPanel.SetActive(true);
    }
}
