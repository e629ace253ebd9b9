using System;

namespace WelleVo.Lorlabex.Core.Helpers
{
	/// <summary>
	/// This is data structure which is used when we verify items on the server side!
	/// </summary>
	[Serializable]
	public struct OfflineReceipt
	{
		/// <summary>
		/// Field names make up the stored shape. Only PriceText and Currency may be missing from
		/// older data.
		/// </summary>
		public string Receipt;
		public string Hash;
		public string Id;

		public string Ticket;

		[System.Runtime.Serialization.OptionalField]//backward compatibility
		public string PriceText;
		[System.Runtime.Serialization.OptionalField]//backward compatibility
		public string Currency;
	}
}
