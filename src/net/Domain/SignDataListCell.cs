using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// One day of the sign-in week: its place and the props it gives.
	/// </summary>
	public class SignDataListCell
	{
		public int _sort;
		public List<SignDataItem> SignItems;
	}
}
