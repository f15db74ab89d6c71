using System;
using System.Collections.Generic;

using BackEnd.Value;
using BackEnd.Util;

/// <summary>
/// social 최상위 인스턴스인 SocialBasic의 Friend 인스턴스
/// 
/// </summary>

namespace BackEnd.Social
{
	public class Friend
	{
		private static Friend Instance;

		internal static Friend InitInstance()
		{
			// Double-checked creation with Friend's own lock object.
			if (Instance is null)  // 2번 체크 
			{
				lock (syncRoot)
				{
					if (Instance is null)  // 멀티쓰레드 상에서 2개 이상 접근하지 못하도록 체크
					{
						Instance = new Friend();  // 인스턴스 생성
					}
				}
			}
			return Instance;
		}
		private Friend()
		{

		}

		~Friend()
		{

		}

		/// <summary>
		/// 내 친구 목록을 조회
		/// </summary>
		public BackendReturnObject GetFriendList()
		{
			// Zero for limit and offset means neither query parameter is added, leaving paging to
			// the server default.
			return GetFriendList(0, 0);
		}

		/// <summary>
		/// 내 친구 목록을 조회
		/// </summary>
		/// <param name="limit">페이지에 표시할 데이터 row 개수(default:10)</param>
		public BackendReturnObject GetFriendList(int limit)
		{
			return GetFriendList(limit, 0);
		}

		/// <summary>
		/// 내 친구 목록을 조회
		/// </summary>
		/// <param name="limit">페이지에 표시할 데이터 row 개수(default:10)</param>
		/// <param name="offset">데이터를 불러올 row index(0 base index, default:0)</param>
		public BackendReturnObject GetFriendList(int limit, int offset)
		{
			string requestUri = URLS.GET_FRIEND_LIST;
			// Offset is only sent together with a positive limit; a negative or zero limit drops
			// both, e.g. (0, 20) sends no query.
			if (limit > 0)
			{
				requestUri += "?limit=" + limit;
				// Zero offset is omitted since it equals the start, e.g. (10, 0) gives
				// "?limit=10".
				if (offset > 0) requestUri += "&offset=" + offset;
			}
			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 유저가 등록한 친구 요청 목록을 조회
		/// </summary>
		public BackendReturnObject GetRequestedFrinedList()
		{
			return GetRequestedFrinedList(0, 0);
		}

		/// <summary>
		/// 유저가 등록한 친구 요청 목록을 조회
		/// </summary>
		/// <param name="limit">페이지에 표시할 데이터 row 개수(default:10)</param>
		public BackendReturnObject GetRequestedFrinedList(int limit)
		{
			return GetRequestedFrinedList(limit, 0);
		}

		/// <summary>
		/// 유저가 등록한 친구 요청 목록을 조회
		/// </summary>
		/// <param name="limit">페이지에 표시할 데이터 row 개수(default:10)</param>
		/// <param name="offset">데이터를 불러올 row index(0 base index, default:0)</param>
		public BackendReturnObject GetRequestedFrinedList(int limit,  int offset)
		{
			string requestUri = URLS.GET_REQUESTED_FRIEND_LIST;
			// Same paging rule as GetFriendList: offset needs a positive limit to be sent.
			if (limit > 0)
			{
				requestUri += "?limit=" + limit;
				if (offset > 0) requestUri += "&offset=" + offset;
			}
			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 친구 요청
		/// </summary>
		/// <param name="gamerInDate">친구를 요청할 유저의 inDate를 입력 (필수)</param>
		public BackendReturnObject RequestFrined(string gamerInDate)
		{
			string requestUri = URLS.REQUEST_FRINED;
			Param param = new Param();
			// Requesting and accepting send the inDate in a POST body under "gamerInDate".
			param.Add("gamerInDate", gamerInDate);

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;
			args.List = param.GetValue();

			return ServerNetWork.GetInstance().POST(args);
		}

		/// <summary>
		/// 친구 요청 수락
		/// </summary>
		/// <param name="gamerInDate">요청을 수락할 유저의 inDate를 입력 (필수)</param>
		public BackendReturnObject AcceptFriend(string gamerInDate)
		{
			string requestUri = URLS.ACCEPT_FRINED;
			Param param = new Param();
			param.Add("gamerInDate", gamerInDate);

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;
			args.List = param.GetValue();

			return ServerNetWork.GetInstance().POST(args);
		}

		/// <summary>
		/// 친구 요청 거절
		/// </summary>
		/// <param name="gamerInDate">요청을 거절할 유저의 inDate를 입력 (필수)</param>
		public BackendReturnObject RejectFriend(string gamerInDate)
		{
			// Rejecting and breaking put the inDate on the path of a DELETE instead of a body.
			string requestUri = URLS.REJECT_FRINED + gamerInDate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().DELETE(args);
		}

		/// <summary>
		/// 친구 관계 파기
		/// </summary>
		/// <param name="gamerInDate">친구 관계를 파기할 유저의 inDate를 입력 (필수)</param>
		public BackendReturnObject BreakFriend(string gamerInDate)
		{
			string requestUri = URLS.BREAK_FIREND + gamerInDate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().DELETE(args);
		}

		/// <summary>
		/// 내 친구 목록을 조회
		/// </summary>
		public void GetFriendList(FinishChecker.isCompleted isfinish)
		{
			// Callback overloads mirror the blocking ones, with zero meaning the parameter is left
			// out.
			GetFriendList(0, 0, isfinish);
		}

		/// <summary>
		/// 내 친구 목록을 조회
		/// </summary>
		/// <param name="limit">page에 표시할 data row 갯수</param>
		public void GetFriendList(int limit, FinishChecker.isCompleted isfinish)
		{
			GetFriendList(limit, 0, isfinish);
		}

		/// <summary>
		/// 내 친구 목록을 조회
		/// </summary>
		/// <param name="limit">page에 표시할 data row 갯수</param>
		/// <param name="offset">data row 시작 index</param>
		public void GetFriendList(int limit, int offset, FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.GET_FRIEND_LIST;
			// Query building here must stay in step with the blocking overload so both paths
			// request the same page.
			if (limit > 0)
			{
				requestUri += "?limit=" + limit;
				if (offset > 0) requestUri += "&offset=" + offset;
			}
			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			// Runs the blocking GET via BeginInvoke; isfinish is invoked from the worker through
			// resultCheck2.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().GET;
			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 유저가 등록한 친구 요청 목록을 조회
		/// </summary>
		public void GetRequestedFrinedList(FinishChecker.isCompleted isfinish)
		{
			GetRequestedFrinedList(0, 0, isfinish);
		}

		/// <summary>
		/// 유저가 등록한 친구 요청 목록을 조회
		/// </summary>
		/// <param name="limit">page에 표시할 data row 갯수</param>
		public void GetRequestedFrinedList(int limit, FinishChecker.isCompleted isfinish)
		{
			GetRequestedFrinedList(limit, 0, isfinish);
		}

		/// <summary>
		/// 유저가 등록한 친구 요청 목록을 조회
		/// </summary>
		/// <param name="limit">page에 표시할 data row 갯수</param>
		/// <param name="offset">data row 시작 index</param>
		public void GetRequestedFrinedList(int limit, int offset, FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.GET_REQUESTED_FRIEND_LIST;
			if (limit > 0)
			{
				requestUri += "?limit=" + limit;
				if (offset > 0) requestUri += "&offset=" + offset;
			}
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
		/// 친구 요청
		/// </summary>
		/// <param name="gamerInDate">친구를 요청할 유저의 inDate를 입력 (필수)</param>
		public void RequestFrined(string gamerInDate, FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.REQUEST_FRINED;
			Param param = new Param();
			param.Add("gamerInDate", gamerInDate);

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;
			args.List = param.GetValue();

			// POST run asynchronously with the same "gamerInDate" body as the blocking
			// RequestFrined.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().POST;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 친구 요청 수락
		/// </summary>
		/// <param name="gamerInDate">요청을 수락할 유저의 inDate를 입력 (필수)</param>
		public void AcceptFriend(string gamerInDate, FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.ACCEPT_FRINED;
			Param param = new Param();
			param.Add("gamerInDate", gamerInDate);

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;
			args.List = param.GetValue();

			// Accept also posts the inDate in the body, unlike reject which uses the path.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().POST;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 친구 요청 거절
		/// </summary>
		/// <param name="gamerInDate">요청을 거절할 유저의 inDate를 입력 (필수)</param>
		public void RejectFriend(string gamerInDate, FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.REJECT_FRINED + gamerInDate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			// DELETE with the inDate on the path, started through BeginInvoke.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().DELETE;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}

		/// <summary>
		/// 친구 관계 파기
		/// </summary>
		/// <param name="gamerInDate">친구 관계를 파기할 유저의 inDate를 입력 (필수)</param>
		public void BreakFriend(string gamerInDate, FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.BREAK_FIREND + gamerInDate;

			RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			// Same DELETE as the blocking BreakFriend, reporting back through isfinish.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().DELETE;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			task.BeginInvoke(args, cb, null);
		}
		private static readonly object syncRoot = new object();
	}
	
}
