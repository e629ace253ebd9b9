using System.Collections.Generic;
using Newtonsoft.Json;

namespace net.Domain
{
	/// <summary>
	/// A top-up pack and how many times it may be bought.
	/// </summary>
	public class Topup
	{
		public int id;
		public int BuyCount;

		/// <summary>
		/// The packs by id from the top-up table's JSON text ([{"id":8,"BuyCount":1}, ...]); none
		/// when there is no text.
		/// </summary>
		public static Dictionary<int, Topup> GetTopups(string text)
		{
			var topups = new Dictionary<int, Topup>();
			if (string.IsNullOrEmpty(text))
			{
				return topups;
			}
			foreach (var topup in JsonConvert.DeserializeObject<List<Topup>>(text))
			{
				topups[topup.id] = topup;
			}
			return topups;
		}
	}
}
