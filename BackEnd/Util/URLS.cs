/*
 * Builds each server address from the base URL in the BACKEND_BASE_URL environment variable. The
 * variable is read again on every property access, so no address is cached. Addresses ending in
 * '/' take a value appended by the caller, as Chart does with CHART_ONE_GET + chartName, and
 * ServerNetWork.EscapePath escapes that value later. An unset variable throws on the first address
 * read. For Chart.GetChartAndSave that happens on the calling thread, before any work is queued.
 */
using System;

namespace BackEnd.Util
{
	/// <summary>
	/// 서버 주소 목록. 서버 주소는 설정 BACKEND_BASE_URL (예: http://127.0.0.1:PORT) 에서 읽습니다.
	/// 뒤에 값을 붙여 쓰는 주소는 '/' 로 끝납니다.
	/// </summary>
	public static class URLS
	{
		private static string BASE
		{
			get
			{
				string url = Environment.GetEnvironmentVariable("BACKEND_BASE_URL");
				if (string.IsNullOrEmpty(url))
				{
					// The exception reaches whichever caller first builds a URL, not
					// Backend.Initialize.
					throw new Exception("BACKEND_BASE_URL is not set");
				}
				return url.TrimEnd('/');
			}
		}

		public static string VALIDATESERVERSETTING { get { return BASE + "/setting/validate"; } }

		public static string FEDERATION_URL { get { return BASE + "/auth/federation"; } }
		/// <summary>
		/// TOKEN_GENERATE and TOKEN_DELETE share one path, so only the HTTP verb the caller sends
		/// tells them apart.
		/// </summary>
		public static string TOKEN_GENERATE { get { return BASE + "/auth/token"; } }
		public static string TOKEN_DELETE { get { return BASE + "/auth/token"; } }
		public static string SIGNOUT_URL { get { return BASE + "/auth/signout"; } }

		public static string NICKNAME_URL { get { return BASE + "/user/nickname"; } }
		public static string USER_INFO { get { return BASE + "/user/info"; } }

		public static string TIME_GET { get { return BASE + "/time"; } }

		public static string GAMEINFO_TABLE_GET { get { return BASE + "/game/info/table"; } }
		/// <summary>
		/// Ends in '/', so the caller appends a value directly, for example the table name or
		/// inDate.
		/// </summary>
		public static string GAMEINFO_LIST_GET { get { return BASE + "/game/info/list/"; } }
		public static string GAMEINFO_PUBLIC_LIST_GET { get { return BASE + "/game/info/public/list/"; } }
		public static string GAMEINFO_ONE_GET { get { return BASE + "/game/info/one/"; } }
		/// <summary>
		/// Insert, update and delete share "/game/info/" and differ only in the verb and the
		/// appended value.
		/// </summary>
		public static string GAMEINFO_INSERT { get { return BASE + "/game/info/"; } }
		public static string GAMEINFO_UPDATE { get { return BASE + "/game/info/"; } }
		public static string GAMEINFO_DELETE { get { return BASE + "/game/info/"; } }
		public static string GAMEINFO_INSERT_LOG { get { return BASE + "/game/log/"; } }

		public static string CHART_LIST_GET { get { return BASE + "/chart/list"; } }
		public static string CHART_ONE_GET { get { return BASE + "/chart/one/"; } }

		public static string RANK_LIST_GET { get { return BASE + "/rank/list"; } }
		public static string RANK_ONE_GET { get { return BASE + "/rank/one/"; } }

		public static string NOTICE_LIST_GET { get { return BASE + "/notice/list"; } }
		public static string NOTICE_ONE_GET { get { return BASE + "/notice/one/"; } }
		public static string EVENT_LIST_GET { get { return BASE + "/event/list"; } }
		public static string EVENT_ONE_GET { get { return BASE + "/event/one/"; } }

		public static string COUPON_LIST { get { return BASE + "/coupon/list"; } }
		public static string COUPON_USE { get { return BASE + "/coupon/use"; } }

		public static string RECEIPT_URL { get { return BASE + "/receipt"; } }

		public static string ROOM_URL { get { return BASE + "/room"; } }

		/// <summary>
		/// The nickname appended here is escaped segment by segment, so spaces and Korean text
		/// survive.
		/// </summary>
		public static string GET_INDATES_BY_NICKNAME { get { return BASE + "/social/nickname/"; } }
		public static string GET_FRIEND_LIST { get { return BASE + "/social/friend/list"; } }
		public static string GET_REQUESTED_FRIEND_LIST { get { return BASE + "/social/friend/request/list"; } }
		public static string REQUEST_FRINED { get { return BASE + "/social/friend/request"; } }
		public static string ACCEPT_FRINED { get { return BASE + "/social/friend/accept"; } }
		/// <summary>
		/// Differs from REQUEST_FRINED only by the trailing '/' and the value appended after it.
		/// </summary>
		public static string REJECT_FRINED { get { return BASE + "/social/friend/request/"; } }
		public static string BREAK_FIREND { get { return BASE + "/social/friend/"; } }

		public static string GET_RECEIVED_MESSAGE_LIST { get { return BASE + "/social/message/received/list"; } }
		public static string GET_SENT_MESSAGE_LIST { get { return BASE + "/social/message/sent/list"; } }
		/// <summary>
		/// GET_RECEIVED_MESSAGE and DELETE_RECEVIED_MESSAGE build the same path; the verb chooses
		/// the action.
		/// </summary>
		public static string GET_RECEIVED_MESSAGE { get { return BASE + "/social/message/received/"; } }
		public static string GET_SENT_MESSAGE { get { return BASE + "/social/message/sent/"; } }
		public static string SEND_MESSAGE { get { return BASE + "/social/message"; } }
		public static string DELETE_RECEVIED_MESSAGE { get { return BASE + "/social/message/received/"; } }
		public static string DELETE_SENT_MESSAGE { get { return BASE + "/social/message/sent/"; } }
	}
}
