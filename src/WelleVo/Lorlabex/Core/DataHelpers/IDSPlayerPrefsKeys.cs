namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// Names of the settings kept in IDSPlayerPrefs; a key is stored under its name.
	/// </summary>
	public enum IDSPlayerPrefsKeys
	{
		OpenCDKey,
		OpenSocial,
		OpenShare,
		PaymentConfig,
		OfflinePay,
		TencentLoginType,
		StarsReward
	}
}
