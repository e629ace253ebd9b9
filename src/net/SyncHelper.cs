using System.Collections;
using System.Collections.Generic;
using net.Domain;
using net.pomelo;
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
		/// Sends the logged levels; once the server has taken them they leave the log and its sync
		/// version is kept. A failed sync keeps them for the next one.
		/// </summary>
		public static IEnumerator Sync()
		{
			var sent = new List<LevelOperation>(GetOperations());
			if (sent.Count == 0)
			{
				yield break;
			}
			bool done = false;
			PomeloHelper.Sync(new List<AllOperation> { new AllOperation { levelOperations = sent } }, result =>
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
