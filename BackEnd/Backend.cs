using System;
using UnityEngine;
using BackEnd.Game;
using BackEnd.Util;
using BackEnd.Value;

namespace BackEnd
{
	/// <summary>
	/// SDK 의 시작점. Initialize 로 서버 설정을 확인하고 각 기능의 인스턴스를 만듭니다.
	/// </summary>
	public class Backend
	{
		private static Backend Instance;
		private static readonly object syncRoot = new object();

		public Back_Member BMember { get; private set; }
		public GameInfoData GameInfo { get; private set; }
		public BackendUtils Utils { get; private set; }
		public SocialBasic Social { get; private set; }
		public _Receipt Receipt { get; private set; }
		public _Rank Rank { get; private set; }
		public _Notice Notice { get; private set; }
		public _Event Event { get; private set; }
		public _Coupon Coupon { get; private set; }
		public Chart Chart { get; private set; }

		/// <summary>
		/// 처음 한 번만 초기화하고, 그 뒤에는 같은 인스턴스를 돌려줍니다.
		/// 서버 설정 확인에 실패하면 예외를 던지며 다음 호출에서 다시 시도합니다.
		/// </summary>
		public static Backend Initialize(string clientAppId, string signatureKey, string hashKey, bool isDevelop)
		{
			if (Instance is null)
			{
				lock (syncRoot)
				{
					if (Instance is null)
					{
						Instance = new Backend(clientAppId, signatureKey, hashKey, isDevelop);
					}
				}
			}
			return Instance;
		}

		private Backend(string clientAppId, string signatureKey, string hashKey, bool isDevelop)
		{
			// The app's own id stands in for the package name, which the engine does not give here.
			string packageName = clientAppId;
			string os = BackendUtils.__GetOS();
			string osVersion = SystemInfo.operatingSystem;
			string deviceModel = SystemInfo.deviceModel;

			ServerNetWork.InitInstance();
			Utils = BackendUtils.InitInstance(clientAppId, packageName, signatureKey, os, osVersion, deviceModel, hashKey);
			BMember = Back_Member.InitInstance(clientAppId, packageName, signatureKey, os, osVersion, deviceModel, hashKey, isDevelop);
			GameInfo = GameInfoData.InitInstance(clientAppId, signatureKey, osVersion, deviceModel);

			Receipt = new _Receipt(clientAppId, signatureKey, osVersion, deviceModel);
			Rank = new _Rank(clientAppId, signatureKey, osVersion, deviceModel);
			Notice = new _Notice(clientAppId, signatureKey, osVersion, deviceModel);
			Event = new _Event(clientAppId, signatureKey, osVersion, deviceModel);
			Coupon = new _Coupon(clientAppId, signatureKey, osVersion, deviceModel);
			Chart = new Chart();

			Social = SocialBasic.InitInstance();

			// BackendUtils loads the access token; the refresh token that Login sends is loaded here.
			Token.refreshToken = PlayerPrefs.GetString("refresh_token");
		}
	}
}
