using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// Asks the backend for the player's data, as the game does when it starts.
    /// </summary>
    public class MobileInitCommand : Command
    {
        public MobileInitCommand() : base("mobile_init")
        {
        }

        public override void ProcessReply(CommandReply reply)
        {
            UpdateUserData(reply);
        }

        /// <summary>
        /// Takes the player's data from a successful reply's result {"user": {balance, max_level,
        /// facebook_id}}: the balance, the highest map level when it is higher, and the linked
        /// Facebook id (none when empty). A failed reply changes nothing.
        /// </summary>
        public static void UpdateUserData(CommandReply reply)
        {
            if (!reply.Success || reply.Result["user"] == null)
            {
                return;
            }
            var user = reply.Result["user"];
            BalanceHelper.SetBalance(user["balance"].AsInt, false);
            if (user["max_level"].AsInt > UserLevelDataHelper.GetMaxReachedCoreLevel())
            {
                Services.GetDataService().SetValue(DataStoreKey.MaxMapLevel, user["max_level"].AsInt);
            }
            string facebookId = user["facebook_id"];
            Services.GetDataService().SetValue(DataStoreKey.FacebookId, string.IsNullOrEmpty(facebookId) ? null : facebookId);
            Services.GetDataService().Save();
        }
    }
}
