using System;

namespace WelleVo.Lorlabex.Core.Helpers
{
	/// <summary>
	/// Times as milliseconds since 1970-01-01 UTC. The server's clock is learned at login through
	/// ServerNow; CurrentServerTime then runs on from it with the local clock.
	/// </summary>
	public static class TimeHelper
	{
		private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Server time minus local time, in milliseconds.
		/// </summary>
		private static long _serverOffset;

		public static long ServerNow
		{
			set { _serverOffset = value - CurrentLocalTime(); }
		}

		public static long CurrentLocalTime()
		{
			return (long)(DateTime.UtcNow - _epoch).TotalMilliseconds;
		}

		public static long CurrentServerTime()
		{
			return CurrentLocalTime() + _serverOffset;
		}

		/// <summary>
		/// The moment a server time stands for, on the local clock.
		/// </summary>
		public static long ServerTimeToClientTime(long serverTime)
		{
			return serverTime - _serverOffset;
		}

		public static DateTime LongToDateTime(long time)
		{
			return _epoch.AddMilliseconds(time).ToLocalTime();
		}

		/// <summary>
		/// Local midnight at the start of today plus the given days, e.g. 0 is today's midnight.
		/// </summary>
		public static long GetMidnight(int days)
		{
			return (long)(DateTime.Today.AddDays(days).ToUniversalTime() - _epoch).TotalMilliseconds;
		}
	}
}
