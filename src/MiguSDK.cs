/*
 * Implements I_SDK by forwarding login, logout, player-info reporting and payment calls to an
 * Android Java adapter object. Most methods call a method of the same name on the static Adapter,
 * which is created on first use and then shared by every MiguSDK instance. Both payment methods
 * first turn the game's product id into a three-digit trade type string, then pass prices and
 * counts to Java as strings. LoginGame and AutoLogin do not touch the adapter and go back through
 * AB_SDK.ME instead.
 */
using UnityEngine;
using Alronor;
using WelleVo.Lorlabex.Core.Helpers;
using System;

public class MiguSDK : I_SDK
{
    #region 用户属性、action、Callback

    /// <summary>
    /// Records that the adapter constructor has already run, so Adapter creates the Java object at
    /// most once per process.
    /// </summary>
    private static bool _loaded;
    private static AndroidJavaObject _adapter;

    #endregion

    #region 登录注销 可不实现

    /// <summary>
    /// 初始化成功 异步
    /// </summary>
    /// <returns></returns>
    public bool IsInitAsync() { return false; }

    /// <summary>
    /// sdk  登录 异步 全局
    /// </summary>
    public void LoginSDK()
    {
        UnityEngine.Debug.Log("MiguSDKloginSDK");
        Adapter.Call("loginSDK");
    }

    public void LoginGame(string autoInfo)
    {
        AB_SDK.ME.LoginGame(autoInfo);
    }

    public void AutoLogin()
    {
        AB_SDK.ME.LoginAuthInfo(Constants.UUID);
    }

    /// <summary>
    /// Lazily creates the Java adapter on first access and returns the same cached object on every
    /// later call.
    /// </summary>
    public static AndroidJavaObject Adapter
    {
        get
        {
            if (!_loaded)
            {
                _loaded = true;

                // Needs the named Java class to be present in the Android build, because
                // AndroidJavaObject looks it up through JNI when it is constructed.
                _adapter = new AndroidJavaObject("com.calvitec.solvonor.qa.sdk.Adapter");
            }
            return _adapter;
        }
    }

    /// <summary>
    /// 调用SDK登录
    /// </summary>
    /// <param name="type"></param>
    /// <param name="changeAccount">是否切换账号</param>
    public void Login(string type, bool changeAccount)
    {
        Adapter.Call("login", type, changeAccount);
    }

    /// <summary>
    /// 注销 异步
    /// </summary>
    public bool Logout()
    {
        try
        {
            // Any exception from the Java call is turned into false, so callers cannot tell a
            // failed call from a logout that returned false.
            return Adapter.Call<bool>("logout");

        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 得到用户名
    /// </summary>
    /// <param name="loginInfo"></param>
    /// <returns></returns>
    public string GetLoginUsername(string loginInfo)
    {
        return Adapter.Call<string>("getLoginUsername", loginInfo);
    }
    #endregion

    /// <summary>
    /// 上报游戏角色信息 可不实现
    /// </summary>
    public void SubmitPlayInfo(int dataType, long roleID, string roleName, int roleLevel, long serverID, string serverName, int moneyNum, int vip, long roleCTime)
    {
        // The arguments must stay in this order and keep these types, because AndroidJavaObject
        // picks the Java method by its name and argument signature.
        Adapter.Call("submitPlayInfo", dataType, roleID, roleName, roleLevel, serverID, serverName, moneyNum, vip, roleCTime);
    }

    /// <summary>
    /// 调用支付接口，获取请求支付参数
    /// </summary>
    public string PreparePay(string id, string name, string desc, int originPrice, int currentPrice, int number, string data)
    {


        UnityEngine.Debug.Log("PreparePay");
        // Ids not listed below keep this default: for example, id "30" becomes "002", while id
        // "99" stays "006", just as the listed id "5" does.
        string tradeType = "006";
        switch (id)
        {
            case "30":
                tradeType = "002";
                break;
            case "31":
                tradeType = "003";
                break;
            case "51":
                tradeType = "001";
                break;
            case "4":
                tradeType = "004";
                break;
            case "6":
                tradeType = "005";
                break;
            case "5":
                tradeType = "006";
                break;
            case "52":
                tradeType = "007";
                break;
            case "53":
                tradeType = "008";
                break;
            case "54":
                tradeType = "009";
                break;
            case "55":
                tradeType = "010";
                break;
            case "56":
                tradeType = "011";
                break;
            case "59":
                tradeType = "012";
                break;
            case "57":
                tradeType = "013";
                break;
            case "58":
                tradeType = "014";
                break;
            case "81":
                tradeType = "015";
                break;
            case "82":
                tradeType = "016";
                break;
            case "17":
                tradeType = "017";
                break;
        }

        // Sends only the current price and count, as decimal strings (600 becomes "600"), followed
        // by a fixed "1".
        string orderID = Adapter.Call<string>("preparePay", tradeType, name, desc, currentPrice.ToString(), number.ToString(), "1");
        // An empty order id is treated the same as a missing one, so callers only need to check
        // for null.
        if (string.IsNullOrEmpty(orderID))
        {
            return null;
        }

        return orderID;
    }
    /// <summary>
    /// Uses the same id-to-trade-type table as PreparePay, so both tables must be edited together
    /// when products are added.
    /// </summary>
    public void PayOrderInfo(string orderId, string payInfo, string id, string name, string desc, int originPrice, int currentPrice, int number, string data)
    {
        string tradeType = "006";
        switch (id)
        {
            case "30":
                tradeType = "002";
                break;
            case "31":
                tradeType = "003";
                break;
            case "51":
                tradeType = "001";
                break;
            case "4":
                tradeType = "004";
                break;
            case "6":
                tradeType = "005";
                break;
            case "5":
                tradeType = "006";
                break;
            case "52":
                tradeType = "007";
                break;
            case "53":
                tradeType = "008";
                break;
            case "54":
                tradeType = "009";
                break;
            case "55":
                tradeType = "010";
                break;
            case "56":
                tradeType = "011";
                break;
            case "59":
                tradeType = "012";
                break;
            case "57":
                tradeType = "013";
                break;
            case "58":
                tradeType = "014";
                break;
            case "81":
                tradeType = "015";
                break;
            case "82":
                tradeType = "016";
                break;
            case "17":
                tradeType = "017";
                break;
        }
        UnityEngine.Debug.Log("sdk ------------------> PayOrderInfo id : " + id + ", name : " + name + ", desc : " + desc + ", originPrice : " + originPrice + ", currentPrice : " + currentPrice + ", number : " + number + ", data : " + data);
        // Unlike PreparePay, this call forwards the order and pay info, the original price and the
        // extra data, with every int converted to a string.
        string from = Adapter.Call<string>("payOrderInfo", orderId, payInfo, tradeType, name, desc, originPrice.ToString(), currentPrice.ToString(), number.ToString(), data);
    }



}
