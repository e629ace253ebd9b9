/*
 * Keeps timed-booster data in the shared DataService store under two kinds of key: one dictionary
 * of BoosterStoreItem per BoosterType under DataStoreKey.Boosters, and eight lists of
 * BoosterTimeItem, one per booster, each item holding an expiry string. Every method that writes
 * reads the stored value, changes it in memory, hands it back with SetValue and then calls Save,
 * except GetBoosterLimitItem, which sets but does not save. GetBoosterTimeKey links a booster type
 * to its list, and the list readers use it. InitializeBoosterCounts creates the lists, though the
 * readers also skip a list that is null. Expiry strings are written with DateTime.ToString and
 * read back with DateTime.Parse, so both depend on the current culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Utils;
namespace FendeNor.Lorlabex.Core.BoosterOperations
{
    /// <summary>
    /// Has only static members and holds no state of its own. All data lives in the DataService
    /// singleton.
    /// </summary>
    public class BoosterTimeManagerStore
    {
        public BoosterTimeManagerStore()
        {
        }

        /// <summary>
        /// With force false, only lists that are missing are created, so stored expiry items
        /// survive. With force true, all eight lists are replaced with empty ones. A single Save
        /// runs at the end, after every key is set.
        /// </summary>
        public static void InitializeBoosterCounts(bool force = false, int count = 1)
        {
            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimeBucket) == null || force)
            {
                DataService.GetInstance().SetValue(DataStoreKey.BoosterTimeBucket,
                    new List<BoosterTimeItem>());
            }

            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimeDrill) == null || force)
            {
                DataService.GetInstance().SetValue(DataStoreKey.BoosterTimeDrill,
                    new List<BoosterTimeItem>());
            }

            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimePaintbrush) == null || force)
            {
                DataService.GetInstance().SetValue(DataStoreKey.BoosterTimePaintbrush,
                    new List<BoosterTimeItem>());
            }

            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimePuzzleCube) == null || force)
            {
                DataService.GetInstance().SetValue(DataStoreKey.BoosterTimePuzzleCube,
                    new List<BoosterTimeItem>());
            }

            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimeRotor) == null || force)
            {
                DataService.GetInstance().SetValue(DataStoreKey.BoosterTimeRotor, new
                    List<BoosterTimeItem>());
            }

            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimeRotorItem) == null || force)
            {
                DataService.GetInstance().SetValue(DataStoreKey.BoosterTimeRotorItem,
                    new List<BoosterTimeItem>());
            }

            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimeTnt) == null || force)
            {
                DataService.GetInstance().SetValue(DataStoreKey.BoosterTimeTnt, new
                    List<BoosterTimeItem>());
            }

            if ((List<BoosterTimeItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.BoosterTimeVacuum) == null || force)
            {
                DataService.GetInstance().SetValue
                    (DataStoreKey.BoosterTimeVacuum, new List<BoosterTimeItem>());
            }

            DataService.GetInstance().Save();
        }

        /// <summary>
        /// Turns the expiry into its string form and passes it on to the overload below.
        /// </summary>
        public static void AddTimeBooster(BoosterType type, DateTime expiredTime, int count = 1)
        {
            AddTimeBooster(type, new BoosterTimeItem { ExpiredTime = expiredTime.ToString() },
                count);
        }

        /// <summary>
        /// A type with no dictionary entry gets a new BoosterStoreItem. An existing entry is grown
        /// in place through IncreaseBoosterCount, which is given the count and the expiry string.
        /// </summary>
        public static void AddTimeBooster(BoosterType type, BoosterTimeItem item, int count)
        {
            try
            {
                Dictionary<BoosterType, BoosterStoreItem> boosters =
                    (Dictionary<BoosterType, BoosterStoreItem>)DataService.GetInstance().
                        GetValue
                        (DataStoreKey.Boosters);

                if (boosters == null || !boosters.ContainsKey(type))
                {
                    // The null case creates the whole dictionary. This happens when nothing has
                    // been stored under Boosters yet.
                    boosters = boosters ?? new Dictionary<BoosterType, BoosterStoreItem>();
                    // A new entry's expiry string holds the same expiry twice, joined by a comma.
                    // For an ExpiredTime of "E", the stored string is "E,E".
                    string expTime = item.ExpiredTime + ",";
                    expTime += item.ExpiredTime;

                    BoosterStoreItem newItem = new BoosterStoreItem(type, count, expTime);
                    boosters[type] = newItem;
                }
                else
                {
                    boosters[type].IncreaseBoosterCount(count, item.ExpiredTime);
                }

                // The dictionary is set back and saved in both branches. Any exception is logged,
                // and nothing is saved.
                DataService.GetInstance().SetValue(DataStoreKey.Boosters, boosters);

                DataService.GetInstance().Save();
            }
            catch (Exception e)
            {
                LogManager.Error(LogTags.BOOSTER, "BoosterManager > Cannot Add " +
                                                  "booster Error:{0}", e);
            }
        }

        /// <summary>
        /// Works on the expiry list for the type, not on the Boosters dictionary.
        /// </summary>
        public static void SubTimeBooster(BoosterType type, BoosterTimeItem item)
        {
            try
            {
                DataStoreKey key = GetBoosterTimeKey(type);
                List<BoosterTimeItem> timeItems = (List<BoosterTimeItem>)DataService.GetInstance
                    ().GetValue(key);
                if (timeItems == null)
                {
                    return;
                }

                // Removes the first element that is equal to item, as BoosterTimeItem defines
                // equality. If no element matches, the list is set and saved unchanged.
                timeItems.Remove(item);
                DataService.GetInstance().SetValue(key, timeItems);
                DataService.GetInstance().Save();
            }
            catch (Exception e)
            {
                LogManager.Error(LogTags.BOOSTER, "BoosterManager > Cannot Add booster " +
                                                  "Error:{0}", e);
            }
        }

        /// <summary>
        /// Decreases the count of the dictionary entry for the type. Unlike the BoosterStoreItem
        /// overload, this one caps the decrease at the stored count.
        /// </summary>
        public static void SubTimeBooster(BoosterType type, int count = 1)
        {
            try
            {
                Dictionary<BoosterType, BoosterStoreItem> boosters =
                    (Dictionary<BoosterType, BoosterStoreItem>)DataService.GetInstance().
                        GetValue
                        (DataStoreKey.Boosters);


                // If the dictionary has never been stored, the method returns and nothing is
                // saved.
                if (boosters == null)
                {
                    return;
                }

                // The count is capped by the booster's own count. For example, with 3 of the
                // booster stored and count 5, the booster is decreased by 3.
                // This throws KeyNotFoundException when the type has no entry. The catch below
                // then logs it, and nothing is saved.
                if (boosters[type].BoosterCount <= count)
                {
                    count = boosters[type].BoosterCount;
                }

                boosters[type].DecreaseBoosterCount(count);

                DataService.GetInstance().SetValue(DataStoreKey.Boosters, boosters);

                DataService.GetInstance().Save();
            }
            catch (Exception e)
            {
                LogManager.Error(LogTags.BOOSTER, "BoosterManager > Cannot Add booster" +
                                                  " Error:{0}", e);
            }
        }

        /// <summary>
        /// The decrease happens only when this exact booster is one of the stored values and its
        /// count is above zero. The count is not capped here. If Boosters is null, ContainsValue
        /// throws, and the catch logs it.
        /// </summary>
        public static void SubTimeBooster(BoosterStoreItem booster, int count = 1)
        {
            try
            {
                Dictionary<BoosterType, BoosterStoreItem> boosters =
                    (Dictionary<BoosterType, BoosterStoreItem>)DataService.GetInstance().
                        GetValue
                        (DataStoreKey.Boosters);
                if (boosters.ContainsValue(booster) && booster.BoosterCount > 0)
                {
                    booster.DecreaseBoosterCount(count);
                }

                // The dictionary is set and saved even when the condition failed and nothing
                // changed.
                DataService.GetInstance().SetValue(DataStoreKey.Boosters, boosters);

                DataService.GetInstance().Save();
            }
            catch (Exception e)
            {
                LogManager.Error(LogTags.BOOSTER, "BoosterManager > Cannot Add booster" +
                                                  " Error:{0}", e);
            }
        }

        /// <summary>
        /// Returns 1 as soon as any list's first item has expired. It returns -1 when every list is
        /// null or empty, and 0 when items exist but none of the checked ones has expired. It also
        /// returns 0 when an exception is logged.
        /// </summary>
        public static int GetTimeOutBoosterStatus()
        {
            try
            {
                BoosterType[] boosterTypeArray =
                {
                    BoosterType.Drill,
                    BoosterType.Rotor,
                    BoosterType.Vacuum,
                    BoosterType.Bucket,
                    BoosterType.Paintbrush,
                    BoosterType.RotorItem,
                    BoosterType.Tnt,
                    BoosterType.PuzzleCube
                };

                bool haveBoosterInStore = false;

                // Lists are visited in the array order above. A return of 1 stops the loop, so the
                // later lists are not read.
                for (int i = 0; i < boosterTypeArray.Length; i++)
                {
                    List<BoosterTimeItem> timeItems = (List<BoosterTimeItem>)DataService.
                        GetInstance().GetValue(GetBoosterTimeKey(boosterTypeArray[i]));

                    if (timeItems == null || timeItems.Count == 0)
                    {
                        continue;
                    }

                    haveBoosterInStore = true;

                    var now = DateTime.Now;

                    // Only index 0 of each list is compared. CompareTo above 0 means now is
                    // strictly later than the expiry, so an item that expires exactly now does not
                    // count as expired. For example, if the Drill list is empty and the first
                    // Rotor item expired an hour ago, the method returns 1.
                    if (now.CompareTo(DateTime.Parse(timeItems[0].ExpiredTime)) > 0)
                    {
                        return 1;
                    }
                }

                return !haveBoosterInStore ? -1 : 0;
            }
            catch (Exception e)
            {
                LogManager.Error(LogTags.BOOSTER, "haveTimeOutBooster Error:{0}", e);
                return 0;
            }
        }


        /// <summary>
        /// Removes every expired item from all eight lists and then saves once. If an expiry string
        /// fails to parse, the loop stops and Save is skipped. Lists already handled have still
        /// been set back in memory.
        /// </summary>
        public static void RefreshAllTimeItem()
        {
            try
            {
                BoosterType[] boosterTypeArray =
                {
                    BoosterType.Drill,
                    BoosterType.Rotor,
                    BoosterType.Vacuum,
                    BoosterType.Bucket,
                    BoosterType.Paintbrush,
                    BoosterType.RotorItem,
                    BoosterType.Tnt,
                    BoosterType.PuzzleCube
                };

                foreach (BoosterType boosterType in boosterTypeArray)
                {
                    List<BoosterTimeItem> timeItems = (List<BoosterTimeItem>)DataService.
                        GetInstance().GetValue(GetBoosterTimeKey(boosterType));

                    if (timeItems == null)
                    {
                        continue;
                    }

                    // The loop walks backwards, so RemoveAt never shifts an index that has not
                    // been visited yet. With items [expired, live, expired], index 2 goes first,
                    // then index 0.
                    for (int i = timeItems.Count - 1; i >= 0; i--)
                    {
                        var now = DateTime.Now;

                        if (now.CompareTo(DateTime.Parse(timeItems[i].ExpiredTime)) > 0)
                        {
                            timeItems.RemoveAt(i);
                        }
                    }

                    DataService.GetInstance().SetValue(GetBoosterTimeKey(boosterType), timeItems);
                }

                DataService.GetInstance().Save();
            }
            catch (Exception e)
            {
                LogManager.Error(LogTags.BOOSTER, "RefreshAllTimeItemType Error:{0}",
                    e);
            }
        }

        /// <summary>
        /// Returns the stored entry for the timed counterpart of a plain booster type. It returns
        /// null when the type has no counterpart or no such entry is stored.
        /// </summary>
        public static BoosterStoreItem GetBoosterLimitItem(BoosterType boosterType)
        {
            BoosterType dataStoreKey;
            // Maps a plain booster type to its timed counterpart. Any type not listed has none.
            switch (boosterType)
            {
                case BoosterType.Drill:
                    dataStoreKey = BoosterType.TimeDrill;
                    break;
                case BoosterType.Bucket:
                    dataStoreKey = BoosterType.TimeBucket;
                    break;
                case BoosterType.Vacuum:
                    dataStoreKey = BoosterType.TimeVacuum;
                    break;
                case BoosterType.RotorItem:
                    dataStoreKey = BoosterType.TimeRotorItem;
                    break;
                case BoosterType.Tnt:
                    dataStoreKey = BoosterType.TimeTnt;
                    break;
                case BoosterType.Paintbrush:
                    dataStoreKey = BoosterType.TimePaintbrush;
                    break;
                case BoosterType.PuzzleCube:
                    dataStoreKey = BoosterType.TimePuzzleCube;
                    break;
                case BoosterType.Rotor:
                    dataStoreKey = BoosterType.TimeRotor;
                    break;
                default:
                    dataStoreKey = BoosterType.Null;
                    break;
            }
            if (dataStoreKey != BoosterType.Null)
            {
                Dictionary<BoosterType, BoosterStoreItem> boosters =
                    (Dictionary<BoosterType, BoosterStoreItem>)DataService.GetInstance().GetValue
                        (DataStoreKey.Boosters);
                if (boosters != null && boosters.ContainsKey(dataStoreKey))
                {
                    BoosterStoreItem result = boosters[dataStoreKey];
                    // FlushStoreItem changes the stored entry in place. The dictionary is then set
                    // back without a Save, so the change is saved only by a later call that saves.
                    result.FlushStoreItem();
                    DataService.GetInstance().SetValue(DataStoreKey.Boosters, boosters);
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// No timed mapping or flush is applied here. The exact type given is looked up.
        /// </summary>
        public static BoosterStoreItem GetBoosterTimeItemAndDontCheckExprired
            (BoosterType boosterType)
        {
            Dictionary<BoosterType, BoosterStoreItem> boosters =
                (Dictionary<BoosterType, BoosterStoreItem>)DataService.GetInstance().GetValue
                    (DataStoreKey.Boosters);
            if (boosters != null && boosters.ContainsKey(boosterType))
            {
                // BoosterStoreItem is a reference type, since other methods return null for it. So
                // the caller gets the stored instance, and changes to it show up in the dictionary
                // in memory.
                BoosterStoreItem value = boosters[boosterType];
                return value;
            }

            // For a missing type, a new item with count 0 and a null expiry is returned. It is not
            // added to the store.
            return new BoosterStoreItem(boosterType, 0, null);
        }

        /// <summary>
        /// A plain booster type and its Time* type share one list key. Every other type gets the
        /// FacebookId key.
        /// </summary>
        public static DataStoreKey GetBoosterTimeKey(BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.Vacuum:
                case BoosterType.TimeVacuum:
                    return DataStoreKey.BoosterTimeVacuum;
                case BoosterType.Rotor:
                case BoosterType.TimeRotor:
                    return DataStoreKey.BoosterTimeRotor;
                case BoosterType.Bucket:
                case BoosterType.TimeBucket:
                    return DataStoreKey.BoosterTimeBucket;
                case BoosterType.Drill:
                case BoosterType.TimeDrill:
                    return DataStoreKey.BoosterTimeDrill;
                case BoosterType.Tnt:
                case BoosterType.TimeTnt:
                    return DataStoreKey.BoosterTimeTnt;
                case BoosterType.Paintbrush:
                case BoosterType.TimePaintbrush:
                    return DataStoreKey.BoosterTimePaintbrush;
                case BoosterType.RotorItem:
                case BoosterType.TimeRotorItem:
                    return DataStoreKey.BoosterTimeRotorItem;
                case BoosterType.PuzzleCube:
                case BoosterType.TimePuzzleCube:
                    return DataStoreKey.BoosterTimePuzzleCube;
                default:
                    return DataStoreKey.FacebookId;
            }
        }

        /// <summary>
        /// Returns the Time* name as a string for the eight plain types only. Unlike
        /// GetBoosterTimeKey, the Time* types themselves fall through to "FacebookId".
        /// </summary>
        public static string GetBoosterTimeKeyTest(BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.Vacuum:
                    return "TimeVacuum";
                case BoosterType.Rotor:
                    return "TimeRotor";
                case BoosterType.Bucket:
                    return "TimeBucket";
                case BoosterType.Drill:
                    return "TimeDrill";
                case BoosterType.Tnt:
                    return "TimeTnt";
                case BoosterType.Paintbrush:
                    return "TimePaintbrush";
                case BoosterType.RotorItem:
                    return "TimeRotorItem";
                case BoosterType.PuzzleCube:
                    return "TimePuzzleCube";
                default:
                    return "FacebookId";
            }
        }

        public static void ResetTimeBooster(Hashtable userHt)
        {
        }
    }
}
