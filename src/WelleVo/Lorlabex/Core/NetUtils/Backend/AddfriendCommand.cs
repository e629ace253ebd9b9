namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// Makes the player and another one friends; the reply fails when there is no such player or
    /// they are friends already.
    /// </summary>
    public class AddfriendCommand : Command
    {
        public AddfriendCommand(string friendId) : base("addfriend")
        {
            AddParam("to", friendId);
        }

        public override void ProcessReply(CommandReply reply)
        {
        }
    }
}
