using System.Collections.Generic;

/// <summary>
/// The payment SDK's settings: the diamond packs on sale (coins, bonus coins, price, product id,
/// confirmation text, one entry per pack in each list) and how many extra-move and move-bomb
/// packs were bought in the current level.
/// </summary>
public static class SdkPayConfig
{
	public static readonly List<string> _listCoins_Android = new List<string>();
	public static readonly List<string> _listSendCoins_Android = new List<string>();
	public static readonly List<string> _listPrice_Android = new List<string>();
	public static readonly List<string> _listIdentifity_Android = new List<string>();
	public static readonly List<string> _listSecondSureDes_Android = new List<string>();

	public static int Buy_ProductID_extramove_Count;
	public static int Buy_ProductID_movebomb_Count;
}
