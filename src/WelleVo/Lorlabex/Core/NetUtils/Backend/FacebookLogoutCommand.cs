/*
 * Handles the reply to "mobile_fb_logout" without checking its outcome. It sends a
 * FacebookDisconnect event, clears cached game friends, clears the stored Facebook id and then
 * hands the reply to MobileInitCommand.UpdateUserData.
 */
using FendeNor.Lorlabex.Core;
using FendeNor.Lorlabex.Core.NetUtils.Backend;
using WelleVo.MatchEngine.Libs;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Utils;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using WelleVo.Lorlabex.Core.DataHelpers;
using net.calvitec.calvitecapi;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class FacebookLogoutCommand : Command
    {

        public FacebookLogoutCommand() : base("mobile_fb_logout")
        {
        }

        public override void ProcessReply(CommandReply reply)
        {
            LogManager.Debug(LogTags.FACEBOOK, "FacebookLogoutCommand > Logout Facebook called.");
            var maxMapLevelObj = Services.GetDataService().GetValue(DataStoreKey.MaxMapLevel);
            // A missing MaxMapLevel counts as 0, so the event's level label reads "0" before any
            // map level has been stored.
            var maxMapLevel = maxMapLevelObj == null ? 0 : (int)maxMapLevelObj;

            JSONClass rootNode = new JSONClass();
            CalvitecApiHelper.PopulateWithUserData(rootNode);
            rootNode["device"] = SystemInfo.deviceModel;
            rootNode["device_version"] = SystemInfo.operatingSystem;
            // The event payload holds the user data plus device model, operating system, and
            // new_comer as 1 for true or 0 for false.
            rootNode["new_comer"].AsInt = CalvitecApiHelper.NewComerOrReturningAsBoolean() ? 1 : 0;

            string param = rootNode.ToJSON(1);
            // The event goes out before the friend cache and Facebook id are cleared.
            CalvitecApiFactory.Instance.SendEvent("FacebookDisconnect", maxMapLevel.ToString(), null, FB.UserId, null, null, param);
            GameFriendsHelper.ClearCache();
			Services.GetDataService().SetValue(DataStoreKey.FacebookId, null);
			MobileInitCommand.UpdateUserData(reply);
			LogManager.Debug(LogTags.FACEBOOK, "FacebookLogoutCommand > Logout Facebook completed.");
		}
	}    
}
