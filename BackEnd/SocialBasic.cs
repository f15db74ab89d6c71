using System;
using UnityEngine;
using BackEnd.Util;
using BackEnd.Value;

/// <summary>
/// SocialBasic에서는 social의 최상위 인스턴스가 들어가있고 최종 제어는 message , friend에서 처리합니다.
/// 해당 최상위 인스턴스가 존재해야만 message, friend를 사용할 수 있습니다.
/// </summary>

namespace BackEnd
{
	public class SocialBasic
	{
		private static SocialBasic Instance;
		public BackEnd.Social.Message Message;
		public BackEnd.Social.Friend Friend;

		/// <summary>
		/// Same double-checked creation as BackendUtils, guarded by this class's own syncRoot.
		/// </summary>
		internal static SocialBasic InitInstance()
		{
			if (Instance is null)  // 2번 체크 
			{
				lock (syncRoot)
				{
					if (Instance is null)  // 멀티쓰레드 상에서 2개 이상 접근하지 못하도록 체크
					{
						Instance = new SocialBasic();  // 인스턴스 생성
					}
				}
			}
			return Instance;
		}
		private SocialBasic()
		{
			// Message and Friend are singletons too, so every SocialBasic shares the same two
			// instances.
			Message = BackEnd.Social.Message.InitInstance();
			Friend = BackEnd.Social.Friend.InitInstance();
		}

		~SocialBasic()
		{

		}

		/// <summary>
		/// 닉네임으로 유저의 InDate를 가져옵니다.
		/// </summary>
		/// <returns>InDate</returns>
		public BackendReturnObject GetGamerIndateByNickname(string nickname)
		{
			// The nickname is appended to the path as given, with no escaping in this method.
			string requestUri = URLS.GET_INDATES_BY_NICKNAME+nickname;

			BackEnd.Util.RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			return ServerNetWork.GetInstance().GET(args);
		}

		/// <summary>
		/// 닉네임으로 유저의 InDate를 가져옵니다.
		/// </summary>
		public void GetGamerIndateByNickname(string nickname, BackEnd.Util.FinishChecker.isCompleted isCompleted)
		{
			string requestUri = URLS.GET_INDATES_BY_NICKNAME + nickname;

			BackEnd.Util.RequestArgument args = new RequestArgument();
			args.RequestUrl = requestUri;

			// Runs the blocking GET on a delegate worker; the result is handed to isCompleted by
			// resultCheck2.
			FinishChecker.OFO2 task = ServerNetWork.GetInstance().GET;
					
			AsyncCallback cb = new AsyncCallback((ar) =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isCompleted);
			});

			task.BeginInvoke(args, cb, null);
		}

		private static readonly object syncRoot = new object();
	}
}
