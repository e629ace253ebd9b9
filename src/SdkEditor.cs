/*
 * A single persistent MonoBehaviour, created on first use of Instance, receives SDK callbacks and
 * routes them into the game. Activity, CD-key, share and login results go to SdkActivityHelper or
 * sdkDalnoRexHelper. Purchase results hide the backend loader and then pay out through the
 * gift-package, lost-game, booster or coin handlers before notifying onPurchaseFinised. Init and
 * login results go out through static events, and UDID, version code and the second-confirm flag
 * sit in static fields read by static getters. Most outbound do_* and SDK requests have empty
 * bodies or return fixed values. resetAndroidPayConfig rebuilds SdkPayConfig's parallel Android
 * pay lists from a JSON switch map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;

using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using FendeNor.Lorlabex.Core.NetUtils.Backend;

using WelleVo.Lorlabex.Core.NetUtils.Backend;
using WelleVo.MatchEngine.Lorlabex.GameHandlers;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using WelleVo.MatchEngine.Lorlabex;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

public class SdkEditor : MonoBehaviour
{
	private const string blockID = "YOUR_BLOCK_ID";


	/// <summary>
	/// login_type values compared in callBackFunc_tencentLoginSuccess: only 101 and 102 keep a
	/// stored login type and update the player profile.
	/// </summary>
	public const int LOGIN_TYPE_WEIXIN = 101;
	public const int LOGIN_TYPE_QQ = 102;
	public const int LOGIN_TYPE_QUICK = 103;
	public const int LOGIN_TYPE_GUEST = 100;

    /// <summary>
    /// Set only by the Instance getter, so every caller shares the object that getter creates.
    /// </summary>
    private static SdkEditor instance;
	
	/// <summary>
	/// Raised by callBackFunc_SDKInitCompleted, always with false.
	/// </summary>
	public static event Action<bool> onSDKInitCompleted_event;
	public static event Action<string> onTencentLoginFailed_event;
	public static event Action onTencentLoginSuccess_event;
	
	
	//支付完成通知ui层  参数1:是否支付成功 参数2 商品id
	public Action<bool, string> onPurchaseFinised;
	

	/// <summary>
	/// Filled by callBackFunc_GetUDID and read back through getUDID; stays empty until that
	/// callback arrives.
	/// </summary>
	private static string _UDID = string.Empty;
	private static int _VersionCode;


	/// <summary>
	/// Written only for the exact strings "true" and "false"; GetSecondSureEnabled does not read
	/// it.
	/// </summary>
	private static bool _SecondSureEnabled;
	
	/// <summary>
	/// Passed to rechargeReport after purchases; nothing shown here assigns it, so those reports
	/// carry 0.0.
	/// </summary>
	private float payprice = 0.0f;

	/// <summary>
	/// Polled by DoBuySuccess and DoPaySuccess: 0 means still pending, 1 success, 2 failure.
	/// </summary>
	private int _payState;
	/// <summary>
	/// Reported as the product id, in string form, by DoBuySuccess.
	/// </summary>
	private int _shopId;

	public static SdkEditor Instance
	{
		get
		{
			if(instance == null)
			{
				// Creates the host object lazily and marks it to survive scene loads, so the
				// callbacks and the pending-purchase state outlive level changes.
				var talkingDataObj = new GameObject("TalkingDataLife");
				DontDestroy.AddDontDestroyOnLoad(talkingDataObj);
				instance = talkingDataObj.AddComponent<SdkEditor>();
			}
			return instance;
		}
	}

    public void autoAddFriend(string friendID)
    {
        // Sends an AddfriendCommand through BackendCaller. The result only reaches the log: a
        // failed call logs failure, and a successful call logs success only when the first reply
        // reports Success.
        BackendCaller.DoCallAsync(new AddfriendCommand(friendID), delegate(BackendCallResult success, CommandReplies repliesToCommands)
        {
            if (success != BackendCallResult.SUCCESS)
            {
                Debug.Log("autoAddFriend  fail ");
            }
            else if (repliesToCommands != null)
            {
                // Replies are consumed before the first one is read; an empty reply list logs
                // nothing.
                repliesToCommands.ConsumeReplies();
                CommandReply commandReply = null;
                if (repliesToCommands._replies.Count > 0)
                {
                    commandReply = repliesToCommands._replies[0];
                }
                if (commandReply != null && commandReply.Success)
                {
                    Debug.Log("autoAddFriend success ");
                }
            }
        }, 0, false, false, 10);
    }

	
	public void callback_activityGetDiscountSuccess(string json)
	{
		// Each callback_activity method passes its JSON unchanged to the SdkActivityHelper method
		// of the same name.
		SdkActivityHelper.callback_activityGetDiscountSuccess(json);
	}
	
	public void callback_activityGetFirstCharges(string json)
	{
		SdkActivityHelper.callback_activityGetFirstCharges(json);
	}
	public void callback_activityGetListSuccess(string json)
	{
		SdkActivityHelper.callback_activityGetListSuccess(json);
	}
	public void callback_activityGetLuckDrawSuccess(string json)
	{
		SdkActivityHelper.callback_activityGetLuckDrawSuccess(json);
	}
	private void callback_activityGetRealPrizeLog(string json)
	{
		SdkActivityHelper.callback_activityGetRealPrizeLog(json);
	}
	private void callback_activityPostDiscountJoin(string json)
	{
		SdkActivityHelper.callback_activityPostDiscountJoin(json);
	}
	public void callback_activityPostLuckDraw(string json)
	{
		SdkActivityHelper.callback_activityPostLuckDraw(json);
	}
	private void callback_activityPostModifyContact(string json)
	{
		SdkActivityHelper.callback_activityPostModifyContact(json);
	}
	public void callback_activityPostShareInfo(string json)
	{
		SdkActivityHelper.callback_activityPostShareInfo(json);
	}
	public void callback_activityPostUserInfo(string json)
	{
		SdkActivityHelper.callback_activityPostUserInfo(json);
	}
	public void callback_avtivityPostFirstcharge(string json)
	{
		SdkActivityHelper.callback_avtivityPostFirstcharge(json);
	}
	
	private void callback_CDKey_Failed(string json)
	{
		sdkDalnoRexHelper.callback_CDKey_Failed(json);
	}
	
	private void callback_CDKey_Success(string json)
	{
		sdkDalnoRexHelper.callback_CDKey_Success(json);
	}
	
	
	   private void callback_ForumNewCount(string newCount)
	    {
	        Debug.Log("unity forum new:" + newCount);
            // Logs the count, then forwards the raw string without parsing it.
            sdkDalnoRexHelper.callback_ForumNewCount(newCount);
	    }
	
	
	private void callback_GiftPackage(string json)
	{
	    
	}
	
	
	private void callback_Share_Failed(string msg)
	{
		sdkDalnoRexHelper.shareFailed();
	}
	

	
	private void callBackFunc_App_Enter_Home(string msg)
	{
	    
        
	}
	
	private void callBackFunc_App_ReturnFrom_Home(string msg)
	{
		// Uses string-based Invoke, so renaming Invoke_callBackFunc_App_ReturnFrom_Home breaks
		// this call without a compile error. The 0.2-second delay runs the return handler on a
		// later frame.
		Invoke("Invoke_callBackFunc_App_ReturnFrom_Home", 0.2f);
	}
	
	private void callBackFunc_GetUDID(string UDID)
	{
		_UDID = UDID;
	}
	
	private void callBackFunc_GetVersionCode(int VersionCode)
	{
		_VersionCode = VersionCode;
	}
	
	private void callBackFunc_initUIDSuccess(string uid)
	{
		sdkDalnoRexHelper.initUIDSuccess(uid);
        
        
	}
	
	private void callBackFunc_PurchaseCancel()
	{
	    // A cancel is handled like a failure for the lost-game flow, but unlike
	    // callBackFunc_PurchaseFailed it does not notify onPurchaseFinised or the gift-package
	    // dialog.
	    BackendCaller.HideLoader();
        LostGameHandler.PurchaseFailedEvent();
	}
	
	public void callBackFunc_PurchaseFailed(string identifity)
	{
	    Debug.Log("callBackFunc_PurchaseFailed:" + identifity);
        // Listeners hear about the failure before the loader is hidden and the lost-game and
        // gift-package handlers reset.
        if(onPurchaseFinised != null){
		    Debug.Log("callBackFunc_PurchaseFailed 12");
            onPurchaseFinised(false, identifity);
        }
	    BackendCaller.HideLoader();
        LostGameHandler.PurchaseFailedEvent();
        GiftPackageDialogScript.PurchaseFailedEvent();
    }
	
    public void callBackFunc_PurchaseSuccess(string identifity)
	{
        BackendCaller.HideLoader();
        
        // Handlers are tried in a fixed order and the first that claims the purchase ends the
        // chain: gift package, then coin purchase, then the two special identifiers, then the
        // lost-game flow, then offline boosters, and finally sdkDalnoRexHelper.purchaseSuccess.
        if (GiftPackageDialogScript.PurchaseSuccessEvent()==false)
        {
            // A coin purchase notifies listeners and reports the recharge. When it returns false,
            // the other branches still tell listeners of success before paying out.
            if (sdkDalnoRexHelper.CoinPurchaseSuccess(identifity))
            {
                if(onPurchaseFinised != null){
                    onPurchaseFinised(true, identifity);
                }
                GameTaskManager.getInstace().rechargeReport(payprice);
            }
            else
            {
                
        
                if(onPurchaseFinised != null){
                    onPurchaseFinised(true, identifity);
                }
				
				// This identifier only sets a PlayerPrefs flag; no item is granted and no recharge
				// is reported here.
				if (identifity == "net.fendenor.toyblastth")
				{
					PlayerPrefs.SetInt("net.fendenor.toyblastth", 1);	
				}
				else if (identifity == "net.fendenor.toyblast.middlelifeth")
				{
					PlayerPrefs.SetInt("net.fendenor.toyblast.middlelifeth", 1);	
					// Grants one MidLives booster, then shows the purchase-complete tip and plays
					// the life-fill sound.
					BoosterManager.AddBooster(BoosterType.MidLives, 1, long.MinValue);
					SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strBuyComplate"));
					
					SdkUIHelper.Instance.getDialogManager().CurrentAudioManager.PlayShortAudioEffect(AnimationQueue.ShortAudioEffectType.LifeFillClip);

					GameTaskManager.getInstace().rechargeReport(payprice);
				}
                else if(LostGameHandler.PurchaseSuccessEvent())
                {
                    GameTaskManager.getInstace().rechargeReport(payprice);
                }
                else if (getOfflinePayBoosterType(identifity) != true)
                {
				    sdkDalnoRexHelper.purchaseSuccess(identifity);
				}
                else
                {
                    GameTaskManager.getInstace().rechargeReport(payprice);
                }
            }
        }
	}
    
    private void callBackFunc_PurchaseSuccessWithOrderId(string json)
	{
	    // The loader is hidden before the order-id JSON is forwarded for handling.
	    BackendCaller.HideLoader();
		sdkDalnoRexHelper.callBackFunc_PurchaseSuccessWithOrderId(json);
	}
	
	public void callBackFunc_SDKInitCompleted(string param)
	{
		
		Debug.Log("callBackFunc_SDKInitCompleted:" + param);
		
		if(onSDKInitCompleted_event!=null)
		{
			// The param string is only logged; listeners always receive false.
			onSDKInitCompleted_event(false);
		}
	}
	
	private void callBackFunc_setNotice(string json)
	{
		sdkDalnoRexHelper.setNotice(json);
	}   
	
	public void callBackFunc_setSecondSureEnabled(string json)
	{
        
		// checkPlatForm always returns true, so this guard never returns early; the same holds for
		// every checkPlatForm guard below.
		if(!checkPlatForm()) return;
		// Matching is exact and case-sensitive. "True", empty or any other text leaves the
		// previous value unchanged.
		if (json.Equals("true"))
		{
			_SecondSureEnabled = true;
		}
		else if (json.Equals("false"))
		{
			_SecondSureEnabled = false;
		}
	}
	
	private void callBackFunc_shareSuccess(string msg)
	{
		sdkDalnoRexHelper.shareSuccess();
	}

	
	public void callBackFunc_tencentLoginFail(string msg)
	{
		Debug.Log("callBackFunc_tencentLoginFail:" + msg);

		if(onTencentLoginFailed_event!=null)
		{
			onTencentLoginFailed_event(msg);
		}

	}
	
	public void callBackFunc_tencentLoginSuccess(string json)
	{
		// With no subscriber the JSON is never parsed and nothing is stored, including the user
		// id.
		if(onTencentLoginSuccess_event != null)
		{
			var dic = MiniJSON.jsonDecode(json) as Hashtable;
			
			// user_id and login_type must be present: a missing key gives null here and ToString
			// throws.
			var userId = dic["user_id"].ToString().Trim();
			int loginType= System.Convert.ToInt32(dic["login_type"]);

            // Example: login_type 101 stores 101, sets Snstype "wechat" and copies a non-blank
            // nickname and avatar; login_type 103 deletes the stored login type and leaves player
            // data unchanged.
            if (loginType == LOGIN_TYPE_WEIXIN || loginType == LOGIN_TYPE_QQ)
			{
				IDSPlayerPrefs.SetInt(IDSPlayerPrefsKeys.TencentLoginType.ToString(), loginType);
				// The profile is updated only when the payload has a nickname key, even though an
				// avatar alone could be copied.
				if(dic["nickname"]!=null){
                    PlayerData playerData = PlayerDataHelper.GetPlayerData();
					if (loginType == LOGIN_TYPE_WEIXIN)
					{
                        playerData.Snstype="wechat";
					}
					
					if (loginType == LOGIN_TYPE_QQ)
					{
                        playerData.Snstype="QQ";
					}
					
					if(dic["nickname"]!=null && !string.IsNullOrEmpty(dic["nickname"].ToString().Trim())){
						playerData.Nickname = dic["nickname"].ToString().Trim();
					}
					
					if(dic["avatar"]!=null && !string.IsNullOrEmpty(dic["avatar"].ToString().Trim()))
					{
						playerData.AvatarUrl=dic["avatar"].ToString().Trim();
					}
                    PlayerDataHelper.UpdatePlayerData(playerData,true);
						
				}
			}
			else
			{
				IDSPlayerPrefs.DeleteKey(IDSPlayerPrefsKeys.TencentLoginType.ToString());
			}
			// Prefs are saved before initUIDSuccess and the success event, so handlers of either
			// see the stored login type.
			IDSPlayerPrefs.Save();
			sdkDalnoRexHelper.initUIDSuccess(userId);
			onTencentLoginSuccess_event();
		}
		
	}
	
	/// <summary>
	/// This method and the empty ones below do nothing, and the value-returning ones give fixed
	/// results.
	/// </summary>
	public void CancelNotifications()
	{
	}
	
	public void checkForumNewMsg()
	{
	}
	
	static private bool checkPlatForm()
	{
	
		// Fixed result, so every guarded method runs its body.
		return true;
	}
	
	public void clearLeDouLoginToken()
	{
	    if(!checkPlatForm()) return;
	    
	}
	
	public void CreateLocalNotification(int delay, string title, bool useSound, bool useVibration, string message, int id)
    {
    }
	
	public void DelayGetActivity()
	{
	}
	
	public void do_activityGetRealPrizeLog(string json)
	{
	}
	
	public void do_activityPostDiscountJoin(string json)
	{
	}

	public void do_activityPostFirstchargePrize(string json)
	{

	    
	}
	public void do_activityPostLuckDraw(string json)
	{

	}
	
	public void do_activityPostModifyContact(string json)
	{

	}
	
	public void do_activityPostShareInfo(string json)
	{

	}
	
	public void do_activityPostUserInfo(string json)
	{

	}
	
	public void do_activityRefreshList()
	{
	}
	
	public void do_CDKeyUse(string key)
	{

	}

	
	public void do_clipboardSet(string text)
	{

	}
	
	public void do_CustomEventFlow(string eventId, string eventParam, string EventParamValue, string extStr)
	{

	}
	
	public void do_dialPhone(string phone)
	{

	}
	
	public string do_getClipString()
	{
		return string.Empty;
	}
	
	public string do_GetCustomChannel()
	{
		// Always reports the channel as "public"; the other channel and version getters return
		// empty strings.
		return "public";
	}
	
	public int do_getNetworkType()
	{
		// -1 is returned for every call; no network check is made.
		return -1;
	}
	
	public string do_GetStringChannel()
	{
		return string.Empty;
	}
	
	public string do_GetStringVersion()
	{
		return string.Empty;
	}
	
	public void do_gotoForum()
	{

	}
	
	public void do_gotoForum(string id)
	{

	}
	
	public void do_ItemFlow(int iGoodsType, int iGoodsId, int AfterCount, int Count, int reason, int subReason, string extStr)
	{

	}
	
	public void do_ItemMoneyFlow(int moneyType, int iMoney, int iGoodsType, int iGoodsId, int Count, int level, string extStr)
	{

	}
	
	public void do_MoneyFlow(int moneyType, int Money, int AfterMoney, int level, int reason, int subreason, string extStr)
	{
	    
	    

	}
	
	public string do_ReadText(string textName)
	{
		return string.Empty;
	}

	
	public void do_RoundFlow(int BattleType, int BattleID, int RoundScore, int RoundTime, int Result, int Gold, string extStr)
	{

	}
	
	public void do_SetTokenAfterLeDouSDKLogin()
	{
	    if(!checkPlatForm()) return;

	}
	
	public void do_showLogin()
	{
	    if(!checkPlatForm()) return;

	}
	
	public void do_ShowMessageDialog(string json)
	{
	    if(!checkPlatForm()) return;
	    // The argument is shown as tip text as-is, without JSON parsing.
	    SdkUIHelper.Instance.showTips(json);
	}
	
	public void do_SnsFlow(int SNSType, int SNSSubType, int RecNum, int Count, string extStr)
	{

	}
	
	public void do_snsInvite(sdkDalnoRexHelper.SNSInviteType type)
	{

	}
	
	public void do_snsLogin(sdkDalnoRexHelper.SNSLoginType type)
	{
	    if(!checkPlatForm()) return;

	}
	
	public void do_snsLogOut()
	{
	    if(!checkPlatForm()) return;

	}
	
	public void do_weiboCheckAutoLogin()
	{
	    if(!checkPlatForm()) return;

	}
	
	public void do_weiboLogin()
	{
	    if(!checkPlatForm()) return;

	}
	
	public void do_weiboLogout()
	{
	    if(!checkPlatForm()) return;

	}
	
	public void do_weiboSetCacheAfterLogin(string token)
	{
	    if(!checkPlatForm()) return;

	}
	
	
	public void doBuyProdect(string identifity, string extraInfo)
	{
		
		

		
	}
	
	public void doBuyProductByPaymentRright(string shopId, int payment, float discount, float showPrice)
	{
		
		
	}
	
	public void RecieverPurchaseFinised(string message)
	{
		// Expects "flag" or "flag,id", where flag "1" means success. Example: "1,abc" gives (true,
		// "abc") and "0" gives (false, "").
		string[] split = message.Split(',');
		Debug.Log("sdk editor : RecieverPurchaseFinised " + (onPurchaseFinised == null));
		if(onPurchaseFinised != null){
			onPurchaseFinised(split[0].Equals("1"), split.Length==2?split[1]:string.Empty);
		}else{
			if(split[0].Equals("1")){
				// This path reads split[1], so a successful message with no comma part throws
				// here.
				ShopDialogScript.TalkingDataPurchased(split[1], string.Empty);
			}
		}
	}
	
	public void doBuyProductByPayment(string mShopId, int payment, float discount, float showPrice)
	{	
	}
	
	private IEnumerator DoBuySuccess()
	{
		// Runs once a frame until _payState leaves 0. Values other than 1 and 2 end the coroutine
		// without notifying anyone.
		while (this._payState == 0)
		{
			yield return null;
		}
		if (this._payState == 1)
		{
			// The shop id is reported, not a store identifier; ShopToIdentify is not used for it.
			this.onPurchaseFinised(true, this._shopId.ToString());
		}
		else if (this._payState == 2)
		{
			this.onPurchaseFinised(false, this._shopId.ToString());
		}
		base.StopCoroutine("DoBuySuccess");
		yield break;
	}
	
	private string ShopToIdentify(int shopId)
	{
		int num = shopId;
		// Only shop ids 4, 5 and 6 map to diamond identifiers; any other id gives an empty string.
		switch (num)
		{
		case 4:
			return "net.fendenor.toyblast.diamond300";
		case 5:
			return "net.fendenor.toyblast.diamond680";
		case 6:
			return "net.fendenor.toyblast.diamond1280";
		default:
			return string.Empty;
		}
	}
	
	private IEnumerator DoPaySuccess()
	{
		// Waits for the pay state to change, then ends without acting on the result.
		while (this._payState == 0)
		{
			yield return null;
		}
		yield break;
	}
	
	public void doInitSDK()
	{
	}
	
	public void doLoginWechat()
	{
	}
	
	public void doRateApp()
	{
	}
	
	public void doShareToSNS(int SNSType, int type, int level, int score)
	{
	    
		
	}
	
	
	public void doShareToWeixinByUrl()
	{
	}
	
	
	
	
	public void doShowFeedback()
	{
	}
	
	public static string getIMEI()
	{
		// Returns the same constant text on every call; no device identifier is read.
		return "imei";
	}
	
	
	
	
	private bool getOfflinePayBoosterType(string identifity)
	{
		// 0 means not a booster, 1 a level booster and 2 a lives pack. The BoosterType default is
		// only a placeholder value used when the code stays 0.
		int boosterOfflineType = 0;
		BoosterType boosterType = BoosterType.Vacuum;
		if (identifity == "net.fendenor.toyblast.drill")
		{
			boosterType = BoosterType.Drill;
			boosterOfflineType = 1;
		}
		else if (identifity == "net.fendenor.toyblast.train")
		{
			boosterType = BoosterType.Rotor;
			boosterOfflineType = 1;
		}
		else if (identifity == "net.fendenor.toyblast.vacuum")
		{
			boosterType = BoosterType.Vacuum;
			boosterOfflineType = 1;
		}
		else if (identifity == "net.fendenor.toyblast.bucket")
		{
			boosterType = BoosterType.Bucket;
			boosterOfflineType = 1;
		}
		else if (identifity == "net.fendenor.toyblast.paintbrush")
		{
			boosterType = BoosterType.Paintbrush;
			boosterOfflineType = 1;
		}
		else if (identifity == "net.fendenor.toyblast.middlelife")
		{
			boosterType = BoosterType.MidLives;
			boosterOfflineType = 2;
		}
		else if (identifity == "net.fendenor.toyblast.biglife2")
		{
			boosterType = BoosterType.BigLives;
			boosterOfflineType = 2;
		}
		
		// Hidden for every identifier, including ones that return false, before the caller falls
		// through to the generic handler.
		BackendCaller.HideLoader();
		
		if (boosterOfflineType == 1)
		{
			// In a level the booster bar takes it; with no level open it goes to the store.
			LevelManager levelManager = SdkUIHelper.Instance.getDialogManager().CurrentLevelManager;
			if (levelManager != null)
			{
				levelManager.CurrentBoosterManagerUi.offlineAddBooster(boosterType);
			}
			else
			{
				BoosterManager.AddBooster(boosterType, 1, long.MinValue);
			}
			return true;
		}
		else if (boosterOfflineType == 2)
		{
			
			// Lives packs always go straight to BoosterManager with a tip and sound, whether or
			// not a level is open.
			BoosterManager.AddBooster(boosterType, 1, long.MinValue);
			SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strBuyComplate"));
			SdkUIHelper.Instance.getDialogManager().CurrentAudioManager.PlayShortAudioEffect(AnimationQueue.ShortAudioEffectType.LifeFillClip);
			return true;
		}
		
		return false;
	}
	
	public string getPaymentName(string payment)
	{
		return string.Empty;
	}
	
	public bool getPayNodeEnabled(string nodeName)
	{
        // Every node name is reported enabled, including the empty one.
        return true;
	}
    
    public bool getPayNodeEnabled(SalePackage salePackage, int shopDiamondIndex = -1)
	{
        if (!checkPlatForm())
        { 
		    return false;
        }

		string nodeName = string.Empty;
		// Reads only the first item, so the package needs at least one item; the other items do
		// not affect the result.
		switch (salePackage.Items[0].SaleItemType)
		{
			case SaleItemType.ExtraMove:
                // -10 picks the move-bomb identifier for extra moves; any other index, including
                // the default -1, picks extra-move.
                if (shopDiamondIndex == -10)
				{
					nodeName = "net.fendenor.toyblast.movebomb";
				}
                else
                {
					nodeName = "net.fendenor.toyblast.extramove";
                }
				return getPayNodeEnabled(nodeName);
				
			case SaleItemType.Drill:
            	nodeName = "net.fendenor.toyblast.drill";
            	return getPayNodeEnabled(nodeName);
			case SaleItemType.Bucket:
            	nodeName = "net.fendenor.toyblast.bucket";			
            	return getPayNodeEnabled(nodeName);
			case SaleItemType.Vacuum:
            	nodeName = "net.fendenor.toyblast.vacuum";			
            	return getPayNodeEnabled(nodeName);
			case SaleItemType.Rotor:
            	nodeName = "net.fendenor.toyblast.train";			
            	return getPayNodeEnabled(nodeName);
			case SaleItemType.Tnt:
			case SaleItemType.Swap:
			case SaleItemType.ExtraTime:
			case SaleItemType.ExtraBombCount:
			case SaleItemType.RotorItem:
			case SaleItemType.PuzzleCube:
				// These types pass an empty node name, which the string overload still reports as
				// enabled.
				return getPayNodeEnabled(nodeName);
			case SaleItemType.Paintbrush:
            	nodeName = "net.fendenor.toyblast.paintbrush";
            	return getPayNodeEnabled(nodeName);
			case SaleItemType.MidLives:
            	nodeName = "net.fendenor.toyblast.middlelife";
            	return getPayNodeEnabled(nodeName);
			case SaleItemType.BigLives:
            	nodeName = "net.fendenor.toyblast.biglife2";
            	return getPayNodeEnabled(nodeName);
		default:
            return getPayNodeEnabled(nodeName);
		}
	}
	
	
	public  bool GetSecondSureEnabled()
	{
        return false;
	}
	
	public static string getUDID()
	{
		return _UDID;
	}
	
	public static int getVersionCode()
	{
		return _VersionCode;
	}
	
	public static void guestLogin()
	{
	}
	
	public static bool hasAD()
	{
		// The try only returns false and the catch also returns false, so this always reports no
		// ad.
		if(!checkPlatForm()) return false;
		
		try
		{
			return false;
		}
		catch (Exception e)
		{
			return false;
		}
	}
	
	public void initActivitySDK()
	{
		
	}
	
	public void Invoke_callBackFunc_App_ReturnFrom_Home()
	{
		// Runs 0.2 seconds after callBackFunc_App_ReturnFrom_Home through string-based Invoke, so
		// it must stay public and keep this name.
		sdkDalnoRexHelper.Invoke_callBackFunc_App_ReturnFrom_Home();
	}
	
	public static bool isAvailablePayment(int payment)
	{
		// Both overloads accept every payment value.
		return true;
	}
	
	public static bool isAvailablePayment(string payment)
    {
		return true;
	}
	
	public static bool IsMusicEnable()
	{
		return true;
	}
	
	public bool isStarFormOppoGameCenter()
	{
		return false;
	}
	
	public void ledou_CallBack_LoginSuccess(string json)
	{
		sdkDalnoRexHelper.ledou_CallBack_LoginSuccess(json);
	}
	
	public static void logout()
	{
		
	}
	
	public static void onGamePause()
	{
		
		
	}
	
	public void openWechat()
	{
	}
	
	public static void preloadAD()
	{
		
		
	}
	
	public void resetAndroidPayConfig(string json)
	{
	    if(!checkPlatForm()) return;
	    // All five lists are cleared first and then filled together, so index i in each list
	    // describes the same product. A product whose switch is not exactly 1 is left out of every
	    // list.
	    SdkPayConfig._listCoins_Android.Clear();
		SdkPayConfig._listSendCoins_Android.Clear();
		SdkPayConfig._listPrice_Android.Clear();
		SdkPayConfig._listIdentifity_Android.Clear();
		SdkPayConfig._listSecondSureDes_Android.Clear();
	    
		
		JSONNode node = JSON.Parse(json);
		
		// Example: if only the 127 switch is 1, each list holds one entry: coins "127", bonus "7",
		// price "12", its identifier and its confirmation text.
		if(node["net.fendenor.toyblast.diamond62"].AsInt == 1)
		{
			SdkPayConfig._listCoins_Android.Add("62");
		    SdkPayConfig._listSendCoins_Android.Add("2");
		    SdkPayConfig._listPrice_Android.Add("6");
		    SdkPayConfig._listIdentifity_Android.Add("net.fendenor.toyblast.diamond62");
		    SdkPayConfig._listSecondSureDes_Android.Add("你确定要花费6元购买\n62钻吗？");
		}
		
		if(node["net.fendenor.toyblast.diamond127"].AsInt == 1)
		{
			SdkPayConfig._listCoins_Android.Add("127");
		    SdkPayConfig._listSendCoins_Android.Add("7");
		    SdkPayConfig._listPrice_Android.Add("12");
		    SdkPayConfig._listIdentifity_Android.Add("net.fendenor.toyblast.diamond127");
		    SdkPayConfig._listSecondSureDes_Android.Add("你确定要花费12元购买\n127钻吗？");
		}
		
		if(node["net.fendenor.toyblast.diamond303"].AsInt == 1)
		{
			SdkPayConfig._listCoins_Android.Add("303");
		    SdkPayConfig._listSendCoins_Android.Add("23");
		    SdkPayConfig._listPrice_Android.Add("28");
		    SdkPayConfig._listIdentifity_Android.Add("net.fendenor.toyblast.diamond303");
		    SdkPayConfig._listSecondSureDes_Android.Add("你确定要花费28元购买\n303钻吗？");
		}
		
		if(node["net.fendenor.toyblast.diamond800"].AsInt == 1)
		{
			SdkPayConfig._listCoins_Android.Add("800");
		    SdkPayConfig._listSendCoins_Android.Add("120");
		    SdkPayConfig._listPrice_Android.Add("68");
		    SdkPayConfig._listIdentifity_Android.Add("net.fendenor.toyblast.diamond800");
		    SdkPayConfig._listSecondSureDes_Android.Add("你确定要花费68元购买\n800钻吗？");
		}
	    
	}
	
	public static void showAD()
	{
		
		
	}
	
	public static void ShowExit()
	{
		
		
	}
	
	
	public void showLevelHelp(string lv)
	{
		
	}
	
	public void starOppoGameCenter()
	{
	}
	
	public static void tencentLogin(int loginType)
	{
	}
	
	public void wechat_CallBack_LoginSuccess(string json)
	{
		// Wechat, weibo and ledou login results pass their JSON straight to sdkDalnoRexHelper;
		// only tencent login is parsed in this class.
		sdkDalnoRexHelper.wechat_CallBack_LoginSuccess(json);
	}
	
	private void weibo_CallBack_LoginSuccess(string json)
	{
		sdkDalnoRexHelper.weibo_CallBack_LoginSuccess(json);
	}
	
}
