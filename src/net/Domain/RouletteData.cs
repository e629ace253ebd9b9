using System.Collections.Generic;
using SimpleJson;
using WelleVo.MatchEngine.Libs.DataStore;

namespace net.Domain
{
	/// <summary>
	/// A cell of the lucky wheel: the prop and amount it gives and its weight.
	/// </summary>
	public class RouletteData
	{
		public int id;
		public int propId;
		public int number;
		public int weight;

		/// <summary>
		/// The wheel's cells from the last wheel data the server sent (kept in the store); none
		/// before it was asked.
		/// </summary>
		public static List<RouletteData> GetRouletteDatas()
		{
			var cells = new List<RouletteData>();
			var text = DataService.GetInstance().GetValue(DataStoreKey.RequestCacheWheel) as string;
			if (string.IsNullOrEmpty(text))
			{
				return cells;
			}
			var res = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(text).Get<JsonArray>("res");
			foreach (JsonObject cell in res ?? new JsonArray())
			{
				cells.Add(new RouletteData
				{
					id = cell.Get<int>("id"),
					propId = cell.Get<int>("propId"),
					number = cell.Get<int>("number"),
					weight = cell.Get<int>("weight"),
				});
			}
			return cells;
		}
	}
}
