/*
 * Sends each request to the server over HTTP and turns whatever comes back into a
 * BackendReturnObject. GET, POST, PUT, DELETE and DeleteToken go through Send, which adds the
 * bearer access token, while the app-key GET and SIGNPOST skip it. Request also normalizes the
 * answer: an unreachable server becomes status 503, a body that is not JSON is wrapped in an error
 * object, and an empty body becomes "{}". Backend calls InitInstance once, and GetInstance returns
 * null until it has.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using LitJson;
using BackEnd.Value;

namespace BackEnd.Util
{
	/// <summary>
	/// 서버와 HTTP 로 통신하여 결과를 BackendReturnObject 로 돌려줍니다.
	/// 본문은 RequestArgument.List 의 JSON, 인증은 현재 access token 입니다.
	/// statusCode 는 항상 숫자 문자열, returnValue 는 항상 JSON 입니다.
	/// </summary>
	public class ServerNetWork
	{
		private static ServerNetWork Instance;
		private static readonly object syncRoot = new object();

		// Status given when the server cannot be reached at all.
		private const int NoResponseStatus = 503;
		/// <summary>
		/// 30 seconds, applied by HttpWebRequest to getting the request stream and the response.
		/// </summary>
		private const int TimeoutMilliseconds = 30000;

		/// <summary>
		/// Uses double-checked locking, so concurrent first calls still create only one instance.
		/// </summary>
		internal static ServerNetWork InitInstance()
		{
			if (Instance is null)
			{
				lock (syncRoot)
				{
					if (Instance is null)
					{
						Instance = new ServerNetWork();
					}
				}
			}
			return Instance;
		}

		/// <summary>
		/// 초기화 전에는 null 을 돌려줍니다.
		/// </summary>
		public static ServerNetWork GetInstance()
		{
			return Instance;
		}

		private ServerNetWork()
		{
		}

		public BackendReturnObject GET(RequestArgument arg)
		{
			return Send("GET", arg, null);
		}

		/// <summary>
		/// 서버 설정 확인처럼 토큰 없이 앱 아이디와 서명 키로 요청합니다.
		/// </summary>
		public BackendReturnObject GET(string url, string clientAppId, string signatureKey)
		{
			RequestArgument arg = new RequestArgument();
			arg.RequestUrl = url;

			WebHeaderCollection headers = new WebHeaderCollection();
			headers.Add("x-client-app-id", clientAppId);
			headers.Add("x-signature-key", signatureKey);
			return Request("GET", arg, headers, false);
		}

		public BackendReturnObject POST(RequestArgument arg)
		{
			return Send("POST", arg, null);
		}

		public BackendReturnObject PUT(RequestArgument arg)
		{
			return Send("PUT", arg, null);
		}

		public BackendReturnObject DELETE(RequestArgument arg)
		{
			return Send("DELETE", arg, null);
		}

		/// <summary>
		/// 가입, 로그인, 토큰 발급 요청. 응답의 토큰을 결과 객체에 담습니다.
		/// </summary>
		public BackendReturnObject SIGNPOST(RequestArgument arg, string serverStatus)
		{
			WebHeaderCollection headers = new WebHeaderCollection();
			headers.Add("x-server-status", serverStatus);
			BackendReturnObject bro = Request("POST", arg, headers, false);

			// JsonDataContaionsKey returns false for null or non-object JSON, so a failed or empty
			// answer sets no token.
			JsonData json = bro.GetReturnValuetoJSON();
			if (JsonKey.JsonDataContaionsKey(json, "access_token"))
			{
				bro.SetAccessToken(json["access_token"].ToString());
			}
			if (JsonKey.JsonDataContaionsKey(json, "refresh_token"))
			{
				bro.SetRefreshToken(json["refresh_token"].ToString());
			}
			if (JsonKey.JsonDataContaionsKey(json, "authorize_code"))
			{
				bro.SetAuthorizeCode(json["authorize_code"].ToString());
			}
			return bro;
		}

		/// <summary>
		/// access token 을 폐기합니다. 성공하면 보관 중인 토큰도 비웁니다.
		/// </summary>
		public BackendReturnObject DeleteToken(RequestArgument arg)
		{
			BackendReturnObject bro = Send("DELETE", arg, null);
			if (bro.IsSuccess())
			{
				// Only the in-memory tokens are cleared; the copies in PlayerPrefs are not touched
				// here.
				Token.accessToken = "";
				Token.refreshToken = "";
			}
			return bro;
		}

		private BackendReturnObject Send(string method, RequestArgument arg, WebHeaderCollection headers)
		{
			return Request(method, arg, headers, true);
		}

		private BackendReturnObject Request(string method, RequestArgument arg, WebHeaderCollection headers, bool authorize)
		{
			BackendReturnObject bro = new BackendReturnObject();
			int status;
			string body;

			try
			{
				// The URL is escaped first, so a nickname with a space reaches the server as %20.
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(EscapePath(arg.RequestUrl));
				request.Method = method;
				request.Timeout = TimeoutMilliseconds;
				request.Accept = "application/json";
				if (headers != null)
				{
					request.Headers.Add(headers);
				}
				// Before login the token is empty and the header is left out entirely.
				if (authorize && !string.IsNullOrEmpty(Token.accessToken))
				{
					request.Headers.Add("Authorization", "Bearer " + Token.accessToken);
				}
				if (!string.IsNullOrEmpty(arg.InDate))
				{
					request.Headers.Add("x-request-date", arg.InDate);
				}

				if (arg.List != null)
				{
					// ContentLength is the UTF-8 byte count, which for Korean text exceeds the
					// string length.
					byte[] send = Encoding.UTF8.GetBytes(JsonMapper.ToJson(arg.List));
					request.ContentType = "application/json; charset=utf-8";
					request.ContentLength = send.Length;
					using (Stream stream = request.GetRequestStream())
					{
						stream.Write(send, 0, send.Length);
					}
				}

				HttpWebResponse response;
				try
				{
					// HttpWebRequest throws WebException for 4xx and 5xx statuses.
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e) when (e.Response is HttpWebResponse)
				{
					// That error response is read like any other, keeping the server's real status
					// and body; an exception with no response goes to the outer catch.
					response = (HttpWebResponse)e.Response;
				}

				using (response)
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					status = (int)response.StatusCode;
					body = reader.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				status = NoResponseStatus;
				body = ErrorJson("NetworkError", e.Message);
			}

			JsonData json;
			try
			{
				json = string.IsNullOrEmpty(body) ? null : JsonMapper.ToObject(body);
			}
			catch (JsonException)
			{
				json = null;
				// For example, an HTML page with status 502 becomes
				// {"errorCode":"502","message":"<html>…"}, and json stays null.
				body = ErrorJson(status.ToString(), body);
			}
			if (string.IsNullOrEmpty(body))
			{
				body = "{}";
			}

			bro.SetStatusCode(status.ToString());
			bro.SetReturnValue(body);
			if (!bro.IsSuccess())
			{
				// Falls back to the numeric status when the body has no errorCode, so the error
				// code is never empty.
				bro.SetErrorCode(JsonKey.JsonDataContaionsKey(json, "errorCode") ? json["errorCode"].ToString() : status.ToString());
				bro.SetMessage(JsonKey.JsonDataContaionsKey(json, "message") ? json["message"].ToString() : "");
			}
			return bro;
		}

		private static string ErrorJson(string errorCode, string message)
		{
			JsonData json = new JsonData();
			json["errorCode"] = errorCode;
			json["message"] = message;
			return json.ToJson();
		}

		/// <summary>
		/// 주소의 경로 부분을 조각마다 escape 합니다 (닉네임, inDate 등). query 는 그대로 둡니다.
		/// </summary>
		private static string EscapePath(string url)
		{
			// After "://" the first '/' starts the path. Without "://", IndexOf gives -1 + 3 = 2
			// and the search starts at index 2.
			int pathStart = url.IndexOf('/', url.IndexOf("://", StringComparison.Ordinal) + 3);
			if (pathStart < 0)
			{
				return url;
			}
			int queryStart = url.IndexOf('?', pathStart);
			string path = queryStart < 0 ? url.Substring(pathStart) : url.Substring(pathStart, queryStart - pathStart);
			string query = queryStart < 0 ? "" : url.Substring(queryStart);

			// "/social/nickname/a b?x=1" splits into "", "social", "nickname", "a b". The empty
			// first segment keeps the leading '/', and the result is "/social/nickname/a%20b?x=1".
			string[] segments = path.Split('/');
			for (int i = 0; i < segments.Length; i++)
			{
				segments[i] = Uri.EscapeDataString(segments[i]);
			}
			return url.Substring(0, pathStart) + string.Join("/", segments) + query;
		}
	}
}
