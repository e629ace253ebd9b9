using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

/// <summary>
/// The game's side of the Android billing SDK. Off a device there is no SDK: no pay node is on,
/// and the SDK is told of nothing.
/// </summary>
public class SdkAndroid
{
    private static SdkAndroid _instance;

    public static SdkAndroid Instance
    {
        get { return _instance ?? (_instance = new SdkAndroid()); }
    }

    public bool getPayNodeEnabled(SalePackage salePackage, int index)
    {
        return false;
    }

    public static void onGamePause()
    {
    }
}
