namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A friend's best score on one level, as a level's friend list shows it.
    /// </summary>
    public class FriendCellData
    {
        public readonly string Name;
        public readonly string Id;
        public readonly int Score;
        public readonly string AvatarUrl;
        public readonly bool IsSelf;

        public FriendCellData(string name, string id, int score, string avatarUrl, bool isSelf)
        {
            Name = name;
            Id = id;
            Score = score;
            AvatarUrl = avatarUrl;
            IsSelf = isSelf;
        }
    }
}
