/*
 * Keeps a single persistent notification scheduler alive across scenes. When the app loses focus,
 * it cancels old local notifications and schedules new ones for lives, timed returns, the next
 * quest start and the garden upgrade. When focus returns, it cancels them all. Every delay passes
 * through SnoozeTime, which moves fire times out of the early-morning hours.
 */
using UnityEngine;
using System;
using LocalNotification;


public class WSingletoneNotifications : MonoBehaviour
{
	private DateTime whenPlayerLeft;
	
	static WSingletoneNotifications _instance;
	
	public bool checkingNotifications = false;
	const int _7hours = 60 * 60 * 7;
	
	public static WSingletoneNotifications instance
	{
		get
		{
			if( _instance == null )
			{
				// Falls back to a scene search when accessed before Awake has run, and marks the
				// found object to survive scene loads.
				_instance = FindObjectOfType<WSingletoneNotifications>();
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}
	
	void Awake() 
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			// A later copy, such as one loaded with another scene, is destroyed, so only the first
			// instance handles focus events.
			Destroy(gameObject);
		}
	}

	public void TriggerNotificatins()
	{
        CreateAllNotifications();
    }

	public void ClearAllNotifications()
    {
        WLocalNotificationManager.CancelAllNotification();
    }
	
	public void CreateAllNotifications()
	{
		// Cancelling first keeps repeated focus losses from stacking duplicate notifications.
		ClearAllNotifications();
		if(WGameSettings.livesNotificationTime != 0)
			WLocalNotificationManager.SetNotification(WLocalization.GetWithoutCaps(WGameSettings.notificationDecription[0]), SnoozeTime((int)WGameSettings.livesNotificationTime), WLocalization.GetWithoutCaps(WGameSettings.notificationTitles[0]), 1);
		
		WLocalNotificationManager.SetNotification(WLocalization.GetWithoutCaps(WGameSettings.notificationDecription[1]), SnoozeTime(WGameSettings.notificationTimeLife[1]), WLocalization.GetWithoutCaps(WGameSettings.notificationTitles[1]), 2);
		WLocalNotificationManager.SetNotification(WLocalization.GetWithoutCaps(WGameSettings.notificationDecription[2]), SnoozeTime(WGameSettings.notificationTimeLife[2]), WLocalization.GetWithoutCaps(WGameSettings.notificationTitles[2]), 3);
		
		//quest
		int secondsToThatTime = -1;
		// Picks the first of the first three quests that is inactive and starts in the future.
		// Past start times reset the value to -1 and the search continues, so quests needs at
		// least three entries.
		for(int i = 0 ; i < 3 ; i++)
		{
			if(WPlayer.quests != null && !WPlayer.quests[i].isActive)
			{
				secondsToThatTime = (int)WPlayer.quests[i].startTime.Subtract(System.DateTime.Now).TotalSeconds;
				
				if(secondsToThatTime <= 0)
					secondsToThatTime = -1;
				else
					break;
			}
		}
		
		if(secondsToThatTime != -1)
			WLocalNotificationManager.SetNotification(WLocalization.GetWithoutCaps(WGameSettings.notificationDecription[4]), SnoozeTime(secondsToThatTime), WLocalization.GetWithoutCaps(WGameSettings.notificationTitles[4]), 5);

		//Garden
		if(WGameSettings.gardenUpgradeNotification.Subtract(DateTime.Now).TotalSeconds > 0)
			WLocalNotificationManager.SetNotification(WLocalization.GetWithoutCaps(WGameSettings.notificationDecription[5]), SnoozeTime((int)WGameSettings.gardenUpgradeNotification.Subtract(DateTime.Now).TotalSeconds), WLocalization.GetWithoutCaps(WGameSettings.notificationTitles[5]), 6);
		
		//Ads
		SetAdsNotification();
		
		//GetMore
		SetGateNotification();
	}

	void SetAdsNotification()
	{
	}

	void SetGateNotification()
	{
	}
	
	int SnoozeTime(int secondsToWait)
	{
		DateTime providedTimeWithAdded = DateTime.Now.AddSeconds(secondsToWait);

		// A fire time whose time of day lies strictly between 01:00 and 08:00 is delayed by 7
		// hours. For example, from 22:00 a 4-hour wait lands at 02:00 and becomes an 11-hour wait
		// of 39,600 s.
		if(providedTimeWithAdded.TimeOfDay.TotalHours > 1 && providedTimeWithAdded.TimeOfDay.TotalHours < 8)
		{
			secondsToWait = _7hours + secondsToWait;
		}
		
		return secondsToWait;
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		if(!focusStatus)
		{
			TriggerNotificatins();
			whenPlayerLeft = DateTime.Now;
		}
		else
		{
			ClearAllNotifications();
		}
	} 
}
