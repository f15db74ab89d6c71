/*
 * Validates the client's server settings once and hands out one shared instance, then offers
 * server-time lookups. InitInstance builds the object under a lock; the private constructor first
 * requires ServerNetWork to exist, rejects each null or empty argument in a fixed order, and then
 * asks the server to confirm the app id and signature key before loading any stored access token
 * from PlayerPrefs. ServerTime sends a GET to the time URL with the local clock as InDate, either
 * blocking or through a FinishChecker callback.
 */
using System;
using BackEnd.Value;
using BackEnd.Util;
using UnityEngine;

namespace BackEnd
{
	/// <summary>
	/// 서버 설정을 검증하고 서버 시간 조회 등의 기능을 제공한다.
	/// </summary>

	public class BackendUtils
	{
		private static BackendUtils Instance;

		/// <summary>
		/// Backend의 initialize를 진행하며 서버 설정을 검증함.
		/// </summary>
		public static BackendUtils InitInstance(string clientAppId, string packageName, string appSignatureKey, string os, string osVersion, string deviceModel, string hashString)
		{
			// The outer check skips the lock once the instance exists; the inner check covers two
			// threads that both passed the outer one at the same time.
			if (Instance is null)  // 2번 체크 
			{
				lock (syncRoot)
				{
					if (Instance is null)  // 멀티쓰레드 상에서 2개 이상 접근하지 못하도록 체크
					{
						Instance = new BackendUtils(clientAppId, packageName, appSignatureKey, os, osVersion, deviceModel, hashString);  // 인스턴스 생성
					}
				}
			}
			// Calls after the first return that first instance, and their arguments are ignored
			// without being checked again.
			return Instance;
		}

		private BackendUtils(string clientAppId, string packageName, string appSignatureKey, string os, string osVersion, string deviceModel, string hashString)
		{
			// ServerNetWork must be set up before this constructor runs, because
			// CheckServerSettings sends its request through it; the order of the checks below
			// decides which message a caller sees when several inputs are wrong.
			if (ServerNetWork.GetInstance() is null)
			{
				throw new Exception("ServerNetWork is not Initialize");
			}
			else if (clientAppId is null || clientAppId.Length is 0)
			{
				throw new Exception("clientAppId is empty");
			}
			else if (appSignatureKey is null || appSignatureKey.Length is 0)
			{
				throw new Exception("appSignatureKey is empty");
			}
			else if (osVersion is null || osVersion.Length is 0)
			{
				throw new Exception("osVersion is empty");
			}
			else if (deviceModel is null || deviceModel.Length is 0)
			{
				throw new Exception("deviceModel is empty");
			}
			else if (packageName is null || packageName.Length is 0)
			{
				throw new Exception("packageName is empty");
			}
			else if (os is null || os.Length is 0)
			{
				throw new Exception("os is empty");
			}
			else if (hashString is null || hashString.Length is 0)
			{
				throw new Exception("hashString is empty");
			}
			else if (CheckServerSettings(clientAppId, appSignatureKey))
			{
				// PlayerPrefs에서 저장된 access Token이 있는지 확인하여 있다면 load한다.
				Token.accessToken = PlayerPrefs.GetString("access_token");

				Debug.Log("Server setting success");
			}
			else
			{
				throw new Exception(" 'Client App Id' or 'Client Signature Key' is incorrect");
			}
		}

		/// <summary>
		/// Returns false instead of throwing, and logs the whole response; the constructor turns
		/// false into an exception.
		/// </summary>
		private bool CheckServerSettings(string clientAppId, string clientSignatureKey)
		{
			string requestUrl = URLS.VALIDATESERVERSETTING;
			BackendReturnObject bro;
			bro = ServerNetWork.GetInstance().GET(requestUrl, clientAppId, clientSignatureKey);

			if (bro.IsSuccess())
			{
				return true;
			}
			else
			{
				Debug.LogError(bro.ToString());
				return false;
			}
		}

		private static string version = "2.0.0";
		private static string staticOs = Application.platform.ToString().ToLower();
		/// <summary>
		/// Fixed once, when the type is first initialised, not on each call.
		/// </summary>
		private static string createDate = DateTime.Now.ToString("yyyy-MM-dd");
		private static System.Object syncRoot = new System.Object();



		public static string __GetOS()
		{
			return staticOs;
		}

		public static string __Version()
		{
			return version;
		}

		public static string __CreateDate()
		{
			return createDate;
		}


		/// <summary>
		/// 현재 서버의 시간을 가져옵니다.
		/// </summary>
		public BackendReturnObject ServerTime()
		{
			string requestUri = URLS.TIME_GET;

			DateTime tempDate = DateTime.Now.ToUniversalTime();

			// The "zzz" part adds the local offset, so the text has the shape "yyyy-MM-dd HH:mm:ss
			// GMT+09:00".
			string now = tempDate.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

			BackEnd.Util.RequestArgument args = new BackEnd.Util.RequestArgument();
			args.InDate = now;
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 현재 서버의 시간을 가져옵니다.
		/// </summary>
		public void ServerTime(BackEnd.Util.FinishChecker.isCompleted isfinish)
		{
			string requestUri = URLS.TIME_GET;

			DateTime tempDate = DateTime.Now.ToUniversalTime();

			string now = tempDate.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
			BackEnd.Util.RequestArgument args = new BackEnd.Util.RequestArgument();
			args.InDate = now;
			args.RequestUrl = requestUri;

			// The method group binds to the GET overload that takes a RequestArgument, because
			// that is the overload matching the OFO2 delegate.
			BackEnd.Util.FinishChecker.OFO2 task = ServerNetWork.GetInstance().GET;

			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			});

			// Returns at once; the response reaches isfinish only through resultCheck2, which
			// receives the IAsyncResult when the call ends.
			task.BeginInvoke(args, cb, null);
		}
	}

}
