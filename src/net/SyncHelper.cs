using System;
using System.Collections;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using net.Domain;
using net.pomelo;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.MatchEngine.Libs.DataStore;

namespace net
{
	/// <summary>
	/// Keeps the log of played levels in the store (under Operation) until it is synced to the
	/// server.
	/// </summary>
	public static class SyncHelper
	{
		private static List<LevelOperation> GetOperations()
		{
			var operations = Services.GetDataService().GetValue(DataStoreKey.Operation) as List<LevelOperation>;
			if (operations == null)
			{
				operations = new List<LevelOperation>();
				Services.GetDataService().SetValue(DataStoreKey.Operation, operations);
			}
			return operations;
		}

		public static void SaveOperation(LevelOperation operation)
		{
			GetOperations().Add(operation);
			Services.GetDataService().Save();
		}

		/// <summary>
		/// Once the store holds a pulled state, sends the logged levels with what the device holds
		/// (the game's gold is the server's coin and its balance the server's gold); once the server
		/// has taken them the levels leave the log and its sync version is kept. A failed sync keeps
		/// them for the next one.
		/// </summary>
		public static IEnumerator Sync()
		{
			if (Services.GetDataService().GetValue(DataStoreKey.SyncVersion) == null)
			{
				yield break;
			}
			var sent = new List<LevelOperation>(GetOperations());
			var props = new Dictionary<int, int>();
			var boosters = Services.GetDataService().GetValue(DataStoreKey.Boosters) as Dictionary<BoosterType, BoosterStoreItem>;
			SaleItemType prop;
			foreach (var booster in boosters ?? new Dictionary<BoosterType, BoosterStoreItem>())
			{
				if (Enum.TryParse(booster.Key.ToString(), out prop))
				{
					props[(int)prop] = booster.Value.BoosterCount;
				}
			}
			object unlimited = Services.GetDataService().GetValue(DataStoreKey.UnlimitedLives);
			var all = new AllOperation
			{
				levelOperations = sent, coin = CoinService.GetGold(), gold = CoinService.GetCurrencyBalance(), propDatas = props,
				unlimitedLives = LivesHelper.HasUnlimitedLives() ? new DateTimeOffset(((UserUnlimitedLivesData)unlimited).EndTime).ToUnixTimeMilliseconds() : 0
			};
			bool done = false;
			PomeloHelper.Sync(new List<AllOperation> { all }, result =>
			{
				done = true;
				if (result == null || result.Get<int>("code") != 200)
				{
					NetWorkModule.Instance.ShowSyncError();
					return;
				}
				GetOperations().RemoveAll(sent.Contains);
				Services.GetDataService().SetValue(DataStoreKey.SyncVersion, result.Get<long>("version"));
				Services.GetDataService().Save();
			}, code =>
			{
				done = true;
				NetWorkModule.Instance.ShowSyncError();
			});
			while (!done)
			{
				yield return null;
			}
		}
	}
}
