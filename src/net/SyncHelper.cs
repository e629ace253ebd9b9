using System.Collections.Generic;
using net.Domain;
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
	}
}
