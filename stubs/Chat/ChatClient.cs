// Stand-in for the Photon Chat client (ExitGames.Client.Photon.Chat): an in-process chat service with
// no network. A client connects, subscribes to channels and publishes; what it publishes on a channel goes
// to every client subscribed to that channel (itself too), and each client hears its callbacks at its
// next Service().
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public enum DebugLevel
	{
		WARNING
	}
}

namespace ExitGames.Client.Photon.Chat
{
	public enum ChatState
	{
		Uninitialized,
		ConnectingToFrontEnd,
		ConnectedToFrontEnd,
		Disconnected
	}

	public class AuthenticationValues
	{
		public AuthenticationValues(string userId)
		{
			UserId = userId;
		}

		public string UserId { get; private set; }
	}

	public interface IChatClientListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnChatStateChange(ChatState state);
		void OnConnected();
		void OnDisconnected();
		void OnSubscribed(string[] channels, bool[] results);
		void OnGetMessages(string channelName, string[] senders, object[] messages);
	}

	public class ChatClient
	{
		// The service: every channel with the clients subscribed to it.
		private static readonly Dictionary<string, List<ChatClient>> s_dicChannel = new Dictionary<string, List<ChatClient>>();

		private readonly IChatClientListener m_listener;
		private readonly List<Action> m_listPending = new List<Action>();

		public ChatClient(IChatClientListener listener)
		{
			m_listener = listener;
			State = ChatState.Uninitialized;
		}

		public ChatState State { get; private set; }

		public string UserId { get; private set; }

		public bool CanChat
		{
			get { return State == ChatState.ConnectedToFrontEnd; }
		}

		/// <summary>
		/// No server is contacted here, and appId and appVersion are ignored, where Photon sends
		/// them when it connects. The state goes to ConnectingToFrontEnd at once, and the connected
		/// callbacks wait for the next Service().
		/// </summary>
		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			if (State == ChatState.ConnectingToFrontEnd || State == ChatState.ConnectedToFrontEnd)
			{
				return false;
			}
			UserId = authValues != null ? authValues.UserId : null;
			State = ChatState.ConnectingToFrontEnd;
			m_listener.OnChatStateChange(State);
			Enqueue(() =>
			{
				State = ChatState.ConnectedToFrontEnd;
				m_listener.OnChatStateChange(State);
				m_listener.OnConnected();
			});
			return true;
		}

		/// <summary>
		/// Here the client leaves every channel, its queued callbacks are dropped, and State and
		/// OnDisconnected change at once. Photon reports a disconnect later, through Service().
		/// </summary>
		public void Disconnect()
		{
			lock (s_dicChannel)
			{
				foreach (List<ChatClient> subscribers in s_dicChannel.Values)
				{
					subscribers.Remove(this);
				}
				m_listPending.Clear();
			}
			if (State != ChatState.Disconnected && State != ChatState.Uninitialized)
			{
				State = ChatState.Disconnected;
				m_listener.OnChatStateChange(State);
				m_listener.OnDisconnected();
			}
		}

		/// <summary>
		/// Runs, on the caller's thread, every callback that came in since the last call.
		/// </summary>
		public void Service()
		{
			List<Action> pending;
			lock (s_dicChannel)
			{
				pending = new List<Action>(m_listPending);
				m_listPending.Clear();
			}
			foreach (Action action in pending)
			{
				action();
			}
		}

		public bool Subscribe(string[] channels)
		{
			if (!CanChat || channels == null || channels.Length == 0)
			{
				return false;
			}
			bool[] results = new bool[channels.Length];
			lock (s_dicChannel)
			{
				for (int i = 0; i < channels.Length; i++)
				{
					List<ChatClient> subscribers;
					if (!s_dicChannel.TryGetValue(channels[i], out subscribers))
					{
						subscribers = new List<ChatClient>();
						s_dicChannel[channels[i]] = subscribers;
					}
					if (!subscribers.Contains(this))
					{
						subscribers.Add(this);
					}
					results[i] = true;
				}
			}
			Enqueue(() => m_listener.OnSubscribed(channels, results));
			return true;
		}

		public bool PublishMessage(string channelName, object message)
		{
			if (!CanChat)
			{
				m_listener.DebugReturn(DebugLevel.WARNING, "PublishMessage: not connected.");
				return false;
			}
			string sender = UserId;
			lock (s_dicChannel)
			{
				List<ChatClient> subscribers;
				if (!s_dicChannel.TryGetValue(channelName, out subscribers) || !subscribers.Contains(this))
				{
					m_listener.DebugReturn(DebugLevel.WARNING, "PublishMessage: not subscribed to " + channelName + ".");
					return false;
				}
				foreach (ChatClient client in subscribers)
				{
					ChatClient receiver = client;
					receiver.m_listPending.Add(() => receiver.m_listener.OnGetMessages(channelName, new string[] { sender }, new object[] { message }));
				}
			}
			return true;
		}

		private void Enqueue(Action action)
		{
			lock (s_dicChannel)
			{
				m_listPending.Add(action);
			}
		}
	}
}
