using WelleVo.Utils;

//! namespace
namespace net.calvitec.calvitecapi
{
	/// <summary>
	/// The game's device services: the analytics session, which runs while the game has focus,
	/// its events, and the local notifications, which go to the device's notification service.
	/// </summary>
	public class CalvitecApiFactory
	{
		public static readonly CalvitecApiFactory Instance = new CalvitecApiFactory();

		private bool _sessionStarted;

		public void Start()
		{
			_sessionStarted = true;
			LogManager.Debug(LogTags.APP_FOCUS, "CalvitecApiFactory > Session started");
		}

		public void Stop()
		{
			_sessionStarted = false;
			LogManager.Debug(LogTags.APP_FOCUS, "CalvitecApiFactory > Session stopped");
		}

		/// <summary>
		/// Logs an analytics event with its value, level, player, subtypes and JSON data.
		/// </summary>
		public void SendEvent(string name, string value, string level, string userId, string subtype1, string subtype2, string data)
		{
			LogManager.Debug(LogTags.APP_FOCUS, "CalvitecApiFactory > Event {0} value:{1} level:{2} user:{3} {4} {5} {6} (session {7})",
				name, value, level, userId, subtype1, subtype2, data, _sessionStarted ? 1 : 0);
		}

		/// <summary>
		/// Schedules a reminder delaySeconds from now; a reminder of the same id is replaced.
		/// </summary>
		public void CreateLocalNotification(int delaySeconds, string title, bool sound, bool vibrate, string message, int id)
		{
			LocalNotification.SendNotification(id, delaySeconds, title, message, sound, vibrate);
		}

		/// <summary>
		/// Cancels every reminder still pending.
		/// </summary>
		public void CancelNotifications()
		{
			LocalNotification.ClearNotifications();
		}
	}
}
