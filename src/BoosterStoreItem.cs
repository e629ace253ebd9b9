using System;
using System.Collections.Generic;
using System.Linq;
using FendeNor.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.Helpers;

/// <summary>
/// The player's stock of one booster type. A timed booster (a Time* type) also keeps its expiry
/// times in LimitTime, comma-separated, each a DateTime text or milliseconds since 1970 UTC; it
/// stays usable while one of them is still ahead (a time that cannot be read has passed), and
/// FlushStoreItem empties it once all have passed. A plain booster has no LimitTime and never
/// expires.
/// </summary>
[Serializable]
public class BoosterStoreItem
{
	public BoosterType Type;
	public int BoosterCount;
	public string LimitTime;

	public BoosterStoreItem(BoosterType type, int boosterCount, string limitTime)
	{
		Type = type;
		BoosterCount = boosterCount;
		LimitTime = limitTime;
	}

	/// <summary>
	/// Adds boosters; a given expiry time joins the item's times.
	/// </summary>
	public void IncreaseBoosterCount(int count, string limitTime)
	{
		BoosterCount += count;
		if (!string.IsNullOrEmpty(limitTime))
		{
			LimitTime = string.IsNullOrEmpty(LimitTime) ? limitTime : LimitTime + "," + limitTime;
		}
	}

	/// <summary>
	/// Takes boosters away, down to zero at most. An item used up forgets its times, so the next
	/// grant starts it afresh.
	/// </summary>
	public void DecreaseBoosterCount(int count = 1)
	{
		BoosterCount = Math.Max(0, BoosterCount - count);
		if (BoosterCount == 0)
		{
			LimitTime = null;
		}
	}

	/// <summary>
	/// Drops the expiry times that have passed; when none is left, the timed boosters are gone.
	/// </summary>
	public void FlushStoreItem()
	{
		if (string.IsNullOrEmpty(LimitTime))
		{
			return;
		}
		List<string> times = LimitTime.Split(',').Where(time => ExpiresAt(time) > DateTime.Now).ToList();
		LimitTime = string.Join(",", times);
		if (times.Count == 0)
		{
			BoosterCount = 0;
		}
	}

	private static DateTime ExpiresAt(string time)
	{
		long millis;
		DateTime date;
		if (long.TryParse(time, out millis))
		{
			return TimeHelper.LongToDateTime(millis);
		}
		return DateTime.TryParse(time, out date) ? date : DateTime.MinValue;
	}
}
