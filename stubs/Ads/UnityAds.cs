// Stand-in for UnityEngine.Advertisements (Unity Ads plug-in): no ad network. After Initialize a
// placement is ready, and Show ends at once through the options' resultCallback with
// Advertisement.showResult (Finished unless a test sets Skipped or Failed).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>
		/// Set by a test: how every shown ad ends.
		/// </summary>
		public static ShowResult showResult = ShowResult.Finished;

		private static bool s_isInitialized;

		public static void Initialize(string gameId)
		{
			s_isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return s_isInitialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = s_isInitialized ? showResult : ShowResult.Failed;
			if (showOptions != null && showOptions.resultCallback != null)
			{
				showOptions.resultCallback(result);
			}
		}
	}
}
