// Stands in for Unity Ads (UnityEngine.Advertisements, legacy 2.x/3.x API): ready once initialized; showing an ad
// plays nothing and reports ShowResult.Finished through the options' resultCallback on the next frame.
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
		static bool initialized;

		public static void Initialize(string gameId)
		{
			initialized = true;
			Debug.Log("Advertisement.Initialize " + gameId);
		}

		public static bool IsReady(string placementId)
		{
			return initialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Advertisement.Show " + placementId);
			NextFrame.Call(() => {
				Debug.Log("Advertisement " + placementId + ": " + ShowResult.Finished);
				if (showOptions != null && showOptions.resultCallback != null)
					showOptions.resultCallback(ShowResult.Finished);
			});
		}
	}
}
