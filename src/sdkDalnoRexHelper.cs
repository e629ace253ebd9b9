using System.Collections;
using FendeNor.Lorlabex.CoreUI.Scripts;
using net.pomelo;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

/// <summary>
/// The game's side of what the device's SDK reports through SdkEditor: purchases paid on the
/// device, CD keys, notices and SDK logins. A purchase is granted only when the SDK reports it
/// paid; nothing here asks the SDK for anything.
/// </summary>
public static class sdkDalnoRexHelper
{
    public enum SNSInviteType
    {
    }

    public enum SNSLoginType
    {
    }

    /// <summary>
    /// A diamond product of the device's pay list (SdkPayConfig) was paid: its diamonds, bonus
    /// included, are added and the purchase is reported. False for any other product.
    /// </summary>
    public static bool CoinPurchaseSuccess(string identifity)
    {
        int index = SdkPayConfig._listIdentifity_Android.IndexOf(identifity);
        if (index < 0)
        {
            return false;
        }
        string diamonds = SdkPayConfig._listCoins_Android[index];
        BalanceHelper.EditBalance(int.Parse(diamonds));
        ShopDialogScript.TalkingDataPurchased(SdkPayConfig._listPrice_Android[index], identifity, diamonds);
        return true;
    }

    /// <summary>
    /// A shop offer was paid on the device (the product is the offer's id): its diamonds and props
    /// are given. An unknown product gives nothing.
    /// </summary>
    public static void purchaseSuccess(string identifity)
    {
        if (ShopDataHelper.GetInstance().GetShopOfferData(identifity) != null)
        {
            NetWorkModule.AddShopOffer(identifity);
        }
    }

    /// <summary>
    /// A paid order's goods come with the server's push for it, so nothing is given here.
    /// </summary>
    public static void callBackFunc_PurchaseSuccessWithOrderId(string json)
    {
    }

    /// <summary>
    /// The SDK's message for a CD key is shown as it is.
    /// </summary>
    public static void callback_CDKey_Failed(string json)
    {
        SdkUIHelper.Instance.showTips(json);
    }

    public static void callback_CDKey_Success(string json)
    {
        SdkUIHelper.Instance.showTips(json);
    }

    public static void setNotice(string json)
    {
        SdkUIHelper.Instance.showTips(json);
    }

    /// <summary>
    /// The game has no forum button to mark.
    /// </summary>
    public static void callback_ForumNewCount(string newCount)
    {
    }

    /// <summary>
    /// Nothing in the game waits for a share's answer.
    /// </summary>
    public static void shareFailed()
    {
    }

    public static void shareSuccess()
    {
    }

    /// <summary>
    /// Nothing in the game waits for the return from the home screen.
    /// </summary>
    public static void Invoke_callBackFunc_App_ReturnFrom_Home()
    {
    }

    /// <summary>
    /// The SDK account's id is the player's social id for this session.
    /// </summary>
    public static void initUIDSuccess(string uid)
    {
        GamePrefs.SocialId = uid;
    }

    public static void ledou_CallBack_LoginSuccess(string json)
    {
        LoginSuccess(json);
    }

    public static void wechat_CallBack_LoginSuccess(string json)
    {
        LoginSuccess(json);
    }

    public static void weibo_CallBack_LoginSuccess(string json)
    {
        LoginSuccess(json);
    }

    private static void LoginSuccess(string json)
    {
        var answer = MiniJSON.jsonDecode(json) as Hashtable;
        if (answer != null && answer["user_id"] != null)
        {
            initUIDSuccess(answer["user_id"].ToString().Trim());
        }
    }
}
