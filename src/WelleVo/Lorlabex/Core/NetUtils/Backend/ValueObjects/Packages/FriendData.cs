namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A friend as the friend pickers list one: id and name.
    /// </summary>
    public class FriendData
    {
        public readonly string Id;
        public readonly string Name;

        public FriendData(GameFriend friend)
        {
            Id = friend.FacebookId;
            Name = friend.Name;
        }
    }
}
