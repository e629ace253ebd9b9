// Stand-in for the TalkingData game analytics SDK: the calls the game makes, each kept in a list
// (an event with its parameters, "event ID {key=value, ...}") instead of being sent.
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Each of these classes turns its call into one line of text and appends it to TalkingDataGA.Sent,
/// so all the game's analytics calls sit together in that one list, in the order they were made.
/// </summary>
public static class TalkingDataGA
{
    public static readonly List<string> Sent = new List<string>();

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Sent.Add("event " + actionId + (parameters == null ? "" :
            " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
    }
}

public static class TalkingDataDemoScript
{
    public static void setPlayerId(int playerId)
    {
        TalkingDataGA.Sent.Add("player " + playerId);
    }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        TalkingDataGA.Sent.Add("purchase " + item + " x" + itemNumber + " for " + priceInVirtualCurrency);
    }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType,
        double virtualCurrencyAmount, string paymentType)
    {
        TalkingDataGA.Sent.Add("charge request " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " for "
            + virtualCurrencyAmount + " by " + paymentType);
    }

    public static void OnChargeSuccess(string orderId)
    {
        TalkingDataGA.Sent.Add("charge success " + orderId);
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { TalkingDataGA.Sent.Add("begin " + missionId); }

    public static void OnCompleted(string missionId) { TalkingDataGA.Sent.Add("completed " + missionId); }

    public static void OnFailed(string missionId, string cause) { TalkingDataGA.Sent.Add("failed " + missionId + ": " + cause); }
}
