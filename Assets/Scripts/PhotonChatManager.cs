using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game chat: joins the chat service under the trainer's nickname once the game has started, sends the
/// typed text on the channel, adds a ChatContent row for each message on the channel and shows a chosen
/// message's detail panel, from which it can be reported; Instance is set in Awake.
/// </summary>
public class PhotonChatManager : MonoBehaviour, IChatClientListener
{
    public static PhotonChatManager Instance;

    [Header("Chat")]
    public string m_sChatAppId;
    public string m_sChannelName = "Global";
    public GameObject m_chatContentPrefab;
    public Transform m_contentTr;
    public InputField m_chatInputField;

    [Header("Detail")]
    public GameObject m_detailPanel;
    public Text m_detailNameText;
    public Text m_detailMsgText;

    private ChatClient m_chatClient;
    private string m_sDetailName;
    private string m_sDetailMsg;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // 채팅 클라이언트는 매 프레임 Service를 불러야 콜백이 온다.
        if (m_chatClient != null)
        {
            m_chatClient.Service();
        }
    }

    public void Connect()
    {
        m_chatClient = new ChatClient(this);
        m_chatClient.Connect(m_sChatAppId, OptionManager.Instance.m_sVersion, new AuthenticationValues(Trainer.Instance.m_sName));
    }

    public void OpenDetailPanel(string _sName, string _sMsg)
    {
        m_sDetailName = _sName;
        m_sDetailMsg = _sMsg;
        m_detailNameText.text = _sName;
        m_detailMsgText.text = _sMsg;
        m_detailPanel.SetActive(true);
    }

    /*보내기*/
    public void OnClick_Send()
    {
        if (string.IsNullOrEmpty(m_chatInputField.text)) { return; }

        m_chatClient.PublishMessage(m_sChannelName, m_chatInputField.text);
        m_chatInputField.text = string.Empty;
    }

    /*신고하기*/
    public void OnClick_Report()
    {
        BackEndManager.Instance.AsyncInsertLogForChatReport(m_sDetailName, m_sDetailMsg);
        m_detailPanel.SetActive(false);
    }

    #region IChatClientListener
    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log(message);
    }

    public void OnChatStateChange(ChatState state)
    {
    }

    public void OnConnected()
    {
        m_chatClient.Subscribe(new string[] { m_sChannelName });
    }

    public void OnDisconnected()
    {
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        for (int i = 0; i < senders.Length; i++)
        {
            var chatContent = Instantiate(m_chatContentPrefab, m_contentTr);
            chatContent.GetComponent<ChatContent>().Init(senders[i], messages[i].ToString(), senders[i].Equals(Trainer.Instance.m_sName));
        }
    }
    #endregion
}
