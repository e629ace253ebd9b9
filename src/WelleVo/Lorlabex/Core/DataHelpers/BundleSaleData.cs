/*
 * Serializable record of a bundle sale's end time and whether it was bought.
 */
using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	[Serializable]
	public struct BundleSaleData
	{
		public DateTime EndTime;
		public bool DidPurchaseBundle;
	}
}
