using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// Analytics counters for one play of a level: how often each pair of special pieces was
	/// combined (PI11 rotor with rotor, PI12 rotor with TNT, and so on), and the last offer shown.
	/// </summary>
	public class KontagentData
	{
		public int CurrentKontagentDataPI01;
		public int CurrentKontagentDataPI02;
		public int CurrentKontagentDataPI03;
		public int CurrentKontagentDataPI11;
		public int CurrentKontagentDataPI12;
		public int CurrentKontagentDataPI13;
		public int CurrentKontagentDataPI22;
		public int CurrentKontagentDataPI23;
		public int CurrentKontagentDataPI33;
		public string LastOffers;
		public int BoostersBought;

		public void BoosterBought(ShopOfferData offerData, int count)
		{
			BoostersBought += count;
		}
	}
}
