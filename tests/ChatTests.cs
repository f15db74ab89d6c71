using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Xunit;

public class ChatTests
{
	// Rides on the row prefab to list each ChatContent row the chat manager instantiates.
	private class RowProbe : MonoBehaviour
	{
		/// <summary>
		/// Static, so rows from every instance gather in one list; the test clears it before it
		/// starts.
		/// </summary>
		public static readonly List<ChatContent> Rows = new List<ChatContent>();

		private void Awake()
		{
			// Awake runs on each copy instantiated from the prefab.
			Rows.Add(GetComponent<ChatContent>());
		}
	}

	// Another player's chat client.
	private class OtherPlayer : IChatClientListener
	{
		public readonly List<string> Got = new List<string>();

		public void DebugReturn(DebugLevel level, string message) { }
		public void OnChatStateChange(ChatState state) { }
		public void OnConnected() { }
		public void OnDisconnected() { }
		public void OnSubscribed(string[] channels, bool[] results) { }
		public void OnGetMessages(string channelName, string[] senders, object[] messages)
		{
			for (int i = 0; i < senders.Length; i++)
			{
				// Stored in the same "sender : message" form that other players' rows show.
				Got.Add(senders[i] + " : " + messages[i]);
			}
		}
	}

	private static ChatClient NewClient(string name, string channel, OtherPlayer listener = null)
	{
		ChatClient client = new ChatClient(listener ?? new OtherPlayer());
		// Service is called once after Connect so that the connection is processed before
		// subscribing.
		client.Connect("", "", new AuthenticationValues(name));
		client.Service();
		client.Subscribe(new string[] { channel });
		return client;
	}

	[Fact]
	public void Connect_ShowsChannelMessages_DetailPanel_ReportWritesChatReportLog()
	{
		EngineLoop.Reset();
		RowProbe.Rows.Clear();
		BackendServer.Player player = BackendServer.NewNamedPlayer();
		BackEndManager.Instance.m_backend = BackendServer.Backend;
		Trainer.Instance.m_sName = player.Nickname;

		GameObject prefab = EngineLoop.CreatePrefab("ChatContent");
		EngineLoop.FillBlanks(prefab.AddComponent<ChatContent>(), 0);
		prefab.AddComponent<RowProbe>();
		PhotonChatManager chat = new GameObject("PhotonChatManager").AddComponent<PhotonChatManager>();
		chat.m_chatContentPrefab = prefab;
		EngineLoop.FillBlanks(chat, 0);
		chat.m_detailPanel.SetActive(false);

		string other = "other" + player.Nickname;
		OtherPlayer otherPlayer = new OtherPlayer();
		ChatClient otherClient = NewClient(other, chat.m_sChannelName, otherPlayer);
		// A second client that uses the player's own nickname.
		ChatClient myOtherDevice = NewClient(player.Nickname, chat.m_sChannelName);

		// Before Connect nothing arrives.
		otherClient.PublishMessage(chat.m_sChannelName, "too early");
		EngineLoop.StepFor(0.1f);
		Assert.Empty(RowProbe.Rows);

		chat.Connect();
		EngineLoop.Step(0.02f);
		otherClient.PublishMessage(chat.m_sChannelName, "hello ants");
		myOtherDevice.PublishMessage(chat.m_sChannelName, "mine");
		EngineLoop.Step(0.02f);

		Assert.Equal(2, RowProbe.Rows.Count);
		Assert.Equal(other + " : hello ants", RowProbe.Rows[0].m_msgText.text);
		// The player's own message is a local row: text only.
		Assert.Equal("mine", RowProbe.Rows[1].m_msgText.text);

		// The send button: empty text sends nothing; typed text reaches every subscriber, the sender as a local row.
		otherClient.Service();
		// Service first takes in the earlier messages, so after Clear only the send under test is
		// counted.
		otherPlayer.Got.Clear();
		// This first send has an empty input field.
		chat.OnClick_Send();
		chat.m_chatInputField.text = "sent here";
		chat.OnClick_Send();
		Assert.Equal("", chat.m_chatInputField.text);
		EngineLoop.Step(0.02f);
		otherClient.Service();
		Assert.Equal(new[] { player.Nickname + " : sent here" }, otherPlayer.Got);
		Assert.Equal(3, RowProbe.Rows.Count);
		Assert.Equal("sent here", RowProbe.Rows[2].m_msgText.text);

		RowProbe.Rows[0].OnClick_Detail();
		Assert.True(chat.m_detailPanel.activeSelf);
		Assert.Equal(other, chat.m_detailNameText.text);
		Assert.Equal("hello ants", chat.m_detailMsgText.text);

		chat.OnClick_Report();
		// Waits up to 10 s for a ChatReport log under the player's inDate that carries the
		// reported sender and message.
		Assert.True(EngineLoop.StepUntil(() => BackendServer.Server.Logs.Exists(l => l["logType"].ToString() == "ChatReport"
			&& l["gamerInDate"].ToString() == player.InDate
			&& l["param"]["Sender"]["S"].ToString() == other
			&& l["param"]["Message"]["S"].ToString() == "hello ants"), 10f));
		Assert.Empty(EngineLoop.Errors);
		otherClient.Disconnect();
		myOtherDevice.Disconnect();
	}
}
