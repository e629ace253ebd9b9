/*
 * Static activity entry points: request methods take a JSON string and a callback, and the
 * callback_ methods take a JSON string. Every request method keeps only its callback, in one
 * static field shared by all of them.
 */
using System;
using UnityEngine;

public class SdkActivityHelper : MonoBehaviour
{
	public static string activitiesList;

	public static string luckDraw;

	public static string discount;

	public static string firstPay;

	public static string luckDrawCallBack;

	public static string postUserInfo;

	public static string postShareInfo;

	/// <summary>
	/// A single slot that all seven request methods write to. If two requests are made in a row,
	/// only the second request's callback stays here.
	/// </summary>
	private static Action<string> callBackAction;

	public static void callback_activityGetListSuccess(string json)
	{
	}

	public static void callback_activityGetLuckDrawSuccess(string json)
	{
	}

	public static void callback_activityGetDiscountSuccess(string json)
	{
	}

	public static void callback_activityGetFirstCharges(string json)
	{
	}

	public static void callback_activityPostLuckDraw(string json)
	{
	}

	public static void callback_activityPostUserInfo(string json)
	{
	}

	public static void callback_activityPostShareInfo(string json)
	{
	}

	public static void callback_avtivityPostFirstcharge(string json)
	{
	}

	public static void callback_activityGetRealPrizeLog(string json)
	{
	}

	public static void callback_activityPostDiscountJoin(string json)
	{
	}

	public static void callback_activityPostModifyContact(string json)
	{
	}

	public static void initActivitySDK()
	{
	}

	public static void activityRefreshList()
	{
	}

	/// <summary>
	/// The json argument is not read here. The callback is stored, replacing whatever an earlier
	/// request left in the shared field.
	/// </summary>
	public static void activityPostLuckDraw(string json, Action<string> call)
	{
		callBackAction = call;
	}

	public static void activityPostUserInfo(string json, Action<string> call)
	{
		callBackAction = call;
	}

	public static void activityPostShareInfo(string json, Action<string> call)
	{
		callBackAction = call;
	}

	public static void activityPostFirstchargePrize(string json, Action<string> call)
	{
		callBackAction = call;
	}

	public static void activityGetRealPrizeLog(string json, Action<string> call)
	{
		callBackAction = call;
	}

	public static void activityPostDiscountJoin(string json, Action<string> call)
	{
		callBackAction = call;
	}

	/// <summary>
	/// Like the other request methods, this overwrites the shared callback rather than queueing it.
	/// </summary>
	public static void activityPostModifyContact(string json, Action<string> call)
	{
		callBackAction = call;
	}

	public static void DelayGetActivity()
	{
	}
}
