using System;
using System.Runtime.Remoting.Messaging;
using BackEnd.Value;

namespace BackEnd.Util
{
	/// <summary>
	/// 비동기 요청이 끝났을 때 결과를 받아 callback 에 넘겨줍니다.
	/// </summary>
	public class FinishChecker
	{
		public delegate void isCompleted(BackendReturnObject bro);
		public delegate BackendReturnObject OFO(RequestArgument arg, string serverStatus);
		public delegate BackendReturnObject OFO2(RequestArgument arg);
		public delegate BackendReturnObject LOF(string accessToken, string refreshToken);

		private static FinishChecker Instance;
		private static readonly object syncRoot = new object();

		public static FinishChecker GetInstance()
		{
			if (Instance is null)
			{
				lock (syncRoot)
				{
					if (Instance is null)
					{
						Instance = new FinishChecker();
					}
				}
			}
			return Instance;
		}

		private FinishChecker()
		{
		}

		/// <summary>
		/// OFO (SIGNPOST) 의 결과를 받아 callback 을 호출합니다.
		/// </summary>
		public void resultCheck(IAsyncResult ar, isCompleted isfinish)
		{
			OFO task = (OFO)((AsyncResult)ar).AsyncDelegate;
			isfinish(task.EndInvoke(ar));
		}

		/// <summary>
		/// OFO2 또는 Func&lt;RequestArgument, BackendReturnObject&gt; 의 결과를 받아 callback 을 호출합니다.
		/// </summary>
		public void resultCheck2(IAsyncResult ar, isCompleted isfinish)
		{
			Delegate task = (Delegate)((AsyncResult)ar).AsyncDelegate;
			BackendReturnObject bro;
			if (task is Func<RequestArgument, BackendReturnObject>)
			{
				bro = ((Func<RequestArgument, BackendReturnObject>)task).EndInvoke(ar);
			}
			else
			{
				bro = ((OFO2)task).EndInvoke(ar);
			}
			isfinish(bro);
		}

		/// <summary>
		/// 토큰 재발급(LOF) 의 결과를 받아 callback 을 호출합니다.
		/// 새 토큰은 다음 요청부터 쓰이고, PlayerPrefs 저장은 main thread 에서 SaveToken 으로 합니다.
		/// </summary>
		public void login(IAsyncResult ar, isCompleted isfinish)
		{
			LOF task = (LOF)((AsyncResult)ar).AsyncDelegate;
			BackendReturnObject bro = task.EndInvoke(ar);
			if (bro.IsSuccess() && !string.IsNullOrEmpty(bro.GetAccessToken()))
			{
				Token.accessToken = bro.GetAccessToken();
				Token.refreshToken = bro.GetrefreshToken();
			}
			isfinish(bro);
		}
	}
}
