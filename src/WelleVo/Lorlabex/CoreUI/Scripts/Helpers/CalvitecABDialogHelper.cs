using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Helpers
{
	/// <summary>
	/// The A/B test's dialog choices for this player, as stored.
	/// </summary>
	public class CalvitecABDialogHelper
	{
		public static readonly CalvitecABDialogHelper Instance = new CalvitecABDialogHelper();

		/// <summary>
		/// Whether the player's group is reminded of the conversion offer (ShowConversionOffer).
		/// </summary>
		public bool ShouldSetDisplayConversionOfferNotification()
		{
			return Services.GetDataService().GetValue(DataStoreKey.ShowConversionOffer) as bool? ?? false;
		}
	}
}
