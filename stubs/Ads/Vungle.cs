// Stands in for the Vungle Unity plugin (pre-6.x, placement-less API): an ad is available once initialized;
// playing one shows nothing and raises onAdFinishedEvent with a completed view on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
	public double TimeWatched { get; set; }
	public double TotalDuration { get; set; }
}

public class Vungle
{
	static bool initialized;

	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string androidAppId, string iosAppId, string winAppId = "")
	{
		initialized = true;
		Debug.Log("Vungle.init " + androidAppId + " " + iosAppId + " " + winAppId);
	}

	public static bool isAdvertAvailable()
	{
		return initialized;
	}

	// No video plays here, so the view is complete with nothing watched out of nothing.
	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		Debug.Log("Vungle.playAdWithOptions");
		NextFrame.Call(() => {
			if (onAdFinishedEvent != null)
				onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true, TimeWatched = 0, TotalDuration = 0 });
		});
	}
}
