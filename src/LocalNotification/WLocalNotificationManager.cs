/*
 * Schedules and cancels device local notifications through the static WLocalNotificationManager
 * facade. The facade creates its INotificationManager on first use and forwards both calls to it.
 * AndroidNotificationManager reaches a Java plugin class through static AndroidJavaClass calls,
 * and any exception from those calls is caught and dropped, so callers get no error back.
 * EditorNotificationManager implements the same interface with empty methods.
 */
using UnityEngine;

namespace LocalNotification
{
	public class WLocalNotificationManager
	{
		static INotificationManager _manager;
		/// <summary>
		/// Built on first access, and the getter only ever creates AndroidNotificationManager, so
		/// the editor variant is not selected here.
		/// </summary>
		static INotificationManager manager
		{
			get
			{
				if (_manager == null)
					_manager = new AndroidNotificationManager();
				return _manager;
			}
		}

		public static void SetNotification(string message, int delay, string title, int id) 
		{
			manager.SetNotification(message, delay, title, id);
		}

		public static void CancelAllNotification() 
		{
			manager.CancelAllNotification();
		}
	}

	class EditorNotificationManager : INotificationManager 
	{
		public void SetNotification(string body, int delay, string title, int id) 
		{
		}
		public void CancelAllNotification() 
		{
		}
	}

	class AndroidNotificationManager : INotificationManager 
	{
		public void SetNotification(string body, int delay, string title, int id) 
		{
			try
			{
				AndroidJavaClass notification = new AndroidJavaClass("vojpushplugin.ixtatec.com.vojpushpluginlib.LocalNotification");
				// The delay arrives in seconds and is sent as milliseconds. The long literal makes
				// the product a long, so 1800 becomes 1,800,000 ms and large delays cannot
				// overflow int.
				notification.CallStatic("SetLocalNotification", id, delay * 1000L, title, body, "com.unity3d.player.UnityPlayerActivity", Application.identifier);
			}
			catch {

			}
		}
		
		public void CancelAllNotification() 
		{
			try 
			{
				AndroidJavaClass notification = new AndroidJavaClass("vojpushplugin.ixtatec.com.vojpushpluginlib.LocalNotification");
				if (notification != null)
				{
					// Ids 1 to 6 cover every id WSingletoneNotifications schedules (1, 2, 3, 5 and
					// 6), and each is cancelled by id before the plugin's CancelAll runs.
					notification.CallStatic("CancelNotification", 1);
					notification.CallStatic("CancelNotification", 2);
					notification.CallStatic("CancelNotification", 3);
					notification.CallStatic("CancelNotification", 4);
					notification.CallStatic("CancelNotification", 5);
					notification.CallStatic("CancelNotification", 6);
				}
				AndroidJavaClass nManager = new AndroidJavaClass("vojpushplugin.ixtatec.com.vojpushpluginlib.LocalNotification");
				if (nManager != null)
				{
					nManager.CallStatic("CancelAll");
				}
			}
			catch 
			{
				
			}
		}
	}
}
