using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.BoosterOperations
{
	/// <summary>
	/// The player's boosters, kept in the store under Boosters as one BoosterStoreItem per type.
	/// A booster given with a limit time is a timed one: it is kept under its Time* type (see
	/// BoosterTimeManagerStore), with one entry per booster in that type's timed list, and it is
	/// used before the plain ones. The lives packs go to the lives: a tiny pack is one life, a mid
	/// pack fills the lives, a big pack gives two hours of unlimited lives.
	/// </summary>
	public static class BoosterManager
	{
		private const int UnlimitedLivesSecondsPerBigPack = 7200;

		/// <summary>
		/// Gives boosters and saves. limitTime, in milliseconds since 1970 UTC, makes them timed
		/// boosters that expire then; long.MinValue gives plain ones.
		/// </summary>
		public static void AddBooster(BoosterType type, int count, long limitTime = long.MinValue)
		{
			BoosterType timeType;
			switch (type)
			{
				case BoosterType.Null:
					return;
				case BoosterType.TinyLives:
					LivesHelper.IncreaseNum(true, count);
					break;
				case BoosterType.MidLives:
					LivesHelper.IncreaseNum(true, count * Constants.MaximumLives);
					break;
				case BoosterType.BigLives:
					LivesHelper.AddUnlimitedLives(count * UnlimitedLivesSecondsPerBigPack);
					break;
				default:
					if (limitTime != long.MinValue && Enum.TryParse(BoosterTimeManagerStore.GetBoosterTimeKeyTest(type), out timeType))
					{
						var item = new BoosterTimeItem { ExpiredTime = TimeHelper.LongToDateTime(limitTime).ToString() };
						BoosterTimeManagerStore.AddTimeBooster(timeType, item, count);
						DataStoreKey key = BoosterTimeManagerStore.GetBoosterTimeKey(timeType);
						var timeItems = (List<BoosterTimeItem>)Services.GetDataService().GetValue(key) ?? new List<BoosterTimeItem>();
						for (int i = 0; i < count; i++)
						{
							timeItems.Add(item);
						}
						Services.GetDataService().SetValue(key, timeItems);
						break;
					}
					Dictionary<BoosterType, BoosterStoreItem> boosters = GetBoosters();
					if (boosters.ContainsKey(type))
					{
						boosters[type].IncreaseBoosterCount(count, null);
					}
					else
					{
						boosters[type] = new BoosterStoreItem(type, count, null);
					}
					break;
			}
			Services.GetDataService().Save();
		}

		/// <summary>
		/// Gives the boosters of a purchase or a reward.
		/// </summary>
		public static void BoosterBought(BoosterType type, int count)
		{
			AddBooster(type, count);
		}

		/// <summary>
		/// Gives the props of a shop offer bought count times; the caller has taken the price.
		/// </summary>
		public static void BoosterBought(ShopOfferData offerData, int count)
		{
			foreach (Prop prop in offerData.Props)
			{
				AddBooster(CommonUtils.SaleTypeToBoosterType((SaleItemType)prop.PropId), prop.PropNumber * count);
			}
		}

		/// <summary>
		/// The stored items of a booster: the plain one (empty when never owned) and the timed one,
		/// whose expired boosters are dropped first.
		/// </summary>
		public static List<KeyValuePair<BoosterType, BoosterStoreItem>> GetAllBoosterItem(BoosterType type)
		{
			var items = new List<KeyValuePair<BoosterType, BoosterStoreItem>>();
			items.Add(new KeyValuePair<BoosterType, BoosterStoreItem>(type, GetBoosterStoreItem(type)));
			BoosterStoreItem item = BoosterTimeManagerStore.GetBoosterLimitItem(type);
			if (item != null)
			{
				items.Add(new KeyValuePair<BoosterType, BoosterStoreItem>(item.Type, item));
			}
			return items;
		}

		/// <summary>
		/// The stored item of the type, or an empty one (not stored) when there is none.
		/// </summary>
		public static BoosterStoreItem GetBoosterStoreItem(BoosterType type)
		{
			return BoosterTimeManagerStore.GetBoosterTimeItemAndDontCheckExprired(type);
		}

		/// <summary>
		/// The type a use of the booster is taken from: its Time* type while an unexpired timed one
		/// is left, else the booster's own type.
		/// </summary>
		public static BoosterType GetBoosterLimitItemType(BoosterType type)
		{
			BoosterStoreItem limitItem = BoosterTimeManagerStore.GetBoosterLimitItem(type);
			return limitItem != null && limitItem.BoosterCount > 0 ? limitItem.Type : type;
		}

		/// <summary>
		/// Uses one booster of the type, a timed one first, and saves. False when none is left.
		/// </summary>
		public static bool UseBooster(BoosterType type)
		{
			BoosterStoreItem item = GetBoosterStoreItem(GetBoosterLimitItemType(type));
			if (item.BoosterCount <= 0)
			{
				return false;
			}
			if (item.Type != type)
			{
				BoosterTimeManagerStore.SubTimeBooster(item);
				var timeItems = (List<BoosterTimeItem>)Services.GetDataService().GetValue(BoosterTimeManagerStore.GetBoosterTimeKey(item.Type));
				if (timeItems != null && timeItems.Count > 0)
				{
					BoosterTimeManagerStore.SubTimeBooster(item.Type, timeItems[0]);
				}
				return true;
			}
			item.DecreaseBoosterCount();
			Services.GetDataService().Save();
			return true;
		}

		private static Dictionary<BoosterType, BoosterStoreItem> GetBoosters()
		{
			var boosters = (Dictionary<BoosterType, BoosterStoreItem>)Services.GetDataService().GetValue(DataStoreKey.Boosters);
			if (boosters == null)
			{
				boosters = new Dictionary<BoosterType, BoosterStoreItem>();
				Services.GetDataService().SetValue(DataStoreKey.Boosters, boosters);
			}
			return boosters;
		}
	}
}
