using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// A sign-in day and the props it gives.
	/// </summary>
	public class SignData
	{
		public int Day;
		public List<SignDataItem> Items;

		/// <summary>
		/// The days of the sign-in week the server last sent, by day.
		/// </summary>
		public static Dictionary<int, SignData> GetSignDatas()
		{
			var signDatas = new Dictionary<int, SignData>();
			foreach (var cell in NPlayer.Instance.SignDataLists)
			{
				signDatas[cell._sort] = new SignData { Day = cell._sort, Items = cell.SignItems };
			}
			return signDatas;
		}
	}
}
