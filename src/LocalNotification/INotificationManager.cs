namespace LocalNotification
{
	/// <summary>
	/// A platform's local notifications; delay is in seconds.
	/// </summary>
	interface INotificationManager
	{
		void SetNotification(string body, int delay, string title, int id);
		void CancelAllNotification();
	}
}
