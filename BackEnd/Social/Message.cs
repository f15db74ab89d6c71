/*
 * Wraps the message endpoints: listing received and sent messages, fetching or deleting one by its
 * inDate, and sending one. Each operation puts a URL, plus a Param body when sending, into a
 * RequestArgument and passes it to the GET, POST or DELETE of ServerNetWork's shared instance.
 * Every operation comes in two forms: one blocks and returns the BackendReturnObject, and one
 * starts the same call with BeginInvoke and hands the IAsyncResult and the caller's callback to
 * FinishChecker.resultCheck2. One instance, guarded by a static lock object, is shared by all
 * callers.
 */
using System;
using System.Collections.Generic;

using BackEnd.Value;
using BackEnd.Util;

/// <summary>
/// social 최상위 인스턴스인 SocialBasic의 Message 인스턴스
/// 
/// </summary>

namespace BackEnd.Social
{
	/// <summary>
	/// The constructor is private, so an instance can only come from InitInstance.
	/// </summary>
	public class Message
	{
		private static Message Instance;

		/// <summary>
		/// Double-checked locking: the outer test avoids the lock once Instance is set, and the
		/// inner test stops two threads from each creating one.
		/// </summary>
		internal static Message InitInstance()
		{
			if (Instance is null)  // 2번 체크 
			{
				lock (syncRoot)
				{
					if (Instance is null)  // 멀티쓰레드 상에서 2개 이상 접근하지 못하도록 체크
					{
						Instance = new Message();  // 인스턴스 생성
					}
				}
			}
			return Instance;
		}
		private Message()
		{

		}

		~Message()
		{

		}

		/// <summary>
		/// 내가 받은 쪽지를 요청합니다.
		/// </summary>
		public BackendReturnObject GetRecievedMessageList()
		{
			// Unlike the friend lists, these list calls send no limit or offset.
			string requestUri = URLS.GET_RECEIVED_MESSAGE_LIST;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 내가 보낸 쪽지를 요청합니다.
		/// </summary>
		public BackendReturnObject GetSentMessageList()
		{
			string requestUri = URLS.GET_SENT_MESSAGE_LIST;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 쪽지의 상세내용을 받아옵니다.
		/// </summary>
		public BackendReturnObject GetReceivedMessage(string indate)
		{
			// The inDate is appended to the URL exactly as given, so any characters in it reach
			// the path unchanged.
			string requestUri = URLS.GET_RECEIVED_MESSAGE + indate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 쪽지의 상세내용을 받아옵니다.
		/// </summary>
		public BackendReturnObject GetSentMessage(string indate)
		{
			string requestUri = URLS.GET_SENT_MESSAGE + indate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 쪽지를 보냅니다.
		/// </summary>
		public BackendReturnObject SendMessage(string receiver_indate, string contents)
		{
			string requestUri = URLS.SEND_MESSAGE;
			// Param keeps its keys in ordinal order, so "content" comes before "receiverInDate";
			// adding the same key twice would throw from SortedList.Add.
			Param param = new Param();
			param.Add("receiverInDate", receiver_indate);
			param.Add("content", contents);

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;
			// GetValue hands over Param's own SortedList, not a copy.
			args.List = param.GetValue();

			return ServerNetWork.GetInstance().POST(args);
		}

		/// <summary>
		/// 받은쪽지에서 선택한indate를 삭제합니다.
		/// </summary>
		public BackendReturnObject DeleteReceivedMessage(string message_indate)
		{
			// Delete calls carry the target inDate in the path and send no body.
			string requestUri = URLS.DELETE_RECEVIED_MESSAGE + message_indate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().DELETE(args);
		}

		/// <summary>
		/// 보낸쪽지에서 선택한indate를 삭제합니다.
		/// </summary>
		public BackendReturnObject DeleteSentMessage(string message_indate)
		{
			string requestUri = URLS.DELETE_SENT_MESSAGE + message_indate;


			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().DELETE(args);

		}

		/// <summary>
		/// 받은 쪽지 목록 요청
		/// </summary>
		public void GetRecievedMessageList(FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.GET_RECEIVED_MESSAGE_LIST;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			// Binds the GET overload that takes a RequestArgument, the one matching OFO2's
			// signature.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().GET;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			// Returns before the request finishes; the result is only delivered through isfinish
			// via resultCheck2, and no state object is passed.
			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 보낸 쪽지 목록 요청
		/// </summary>
		public void GetSentMessageList(FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.GET_SENT_MESSAGE_LIST;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			FinishChecker.OFO2 task = ServerNetWork.GetInstance().GET;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);

		}

		/// <summary>
		/// 받은 쪽지 상세 조회
		/// </summary>
		public void GetReceivedMessage(string indate, FinishChecker.isCompleted isfinish) {
			string requestUri = URLS.GET_RECEIVED_MESSAGE + indate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			FinishChecker.OFO2 task = ServerNetWork.GetInstance().GET;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 보낸 쪽지 상세 조회
		/// </summary>
		public void GetSentMessage(string indate, FinishChecker.isCompleted isfinish) {
			string requestUri = URLS.GET_SENT_MESSAGE + indate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			FinishChecker.OFO2 task = ServerNetWork.GetInstance().GET;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 쪽지 보내기
		/// </summary>
		public void SendMessage(string receiver_indate, string contents, FinishChecker.isCompleted isfinish) {
			string requestUri = URLS.SEND_MESSAGE;
			Param param = new Param();
			param.Add("receiverInDate", receiver_indate);
			param.Add("content", contents);

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;
			args.List = param.GetValue();

			// Same body as the blocking SendMessage, but it is sent through the POST overload
			// bound to OFO2.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().POST;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 받은 쪽지 선택 삭제
		/// </summary>
		public void DeleteReceivedMessage(string message_indate, FinishChecker.isCompleted isfinish) {
			string requestUri = URLS.DELETE_RECEVIED_MESSAGE + message_indate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			FinishChecker.OFO2 task = ServerNetWork.GetInstance().DELETE;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 보낸 쪽지 선택 삭제
		/// </summary>
		public void DeleteSentMessage(string message_indate, FinishChecker.isCompleted isfinish) {
			string requestUri = URLS.DELETE_SENT_MESSAGE + message_indate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			FinishChecker.OFO2 task = ServerNetWork.GetInstance().DELETE;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}
		/// <summary>
		/// Static readonly and set when the type is initialised, so it already exists by the time
		/// any InitInstance call takes the lock.
		/// </summary>
		private static readonly object syncRoot = new object();
	}
}
