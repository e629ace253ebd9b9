/*
 * Holds one friend's data as readonly fields, set once in the constructor and never changed after
 * that. The optional arguments default to null or 0 when the caller has no value for them.
 */
namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A friend in the game: name, id (FacebookId, the server's player id), progress and avatar.
    /// </summary>
    public class GameFriend
    {
        public readonly string Name;
        public readonly string FacebookId;
        public readonly int LevelProgress;
        public readonly string CustomImageUrl;
        public readonly int AllStar;
        public readonly string LastOfflineAt;
        public readonly int LastDayStar;
        public readonly int LastDayGates;

        /// <summary>
        /// The id is stored in FacebookId and avatarUrl in CustomImageUrl; lastOfflineAt is kept as
        /// the string given, without parsing.
        /// </summary>
        public GameFriend(string name, string id, int levelProgress, string avatarUrl, int allStar,
            bool invitable = false, string lastOfflineAt = null, int lastDayStar = 0, int lastDayGates = 0)
        {
            Name = name;
            FacebookId = id;
            LevelProgress = levelProgress;
            CustomImageUrl = avatarUrl;
            AllStar = allStar;
            LastOfflineAt = lastOfflineAt;
            LastDayStar = lastDayStar;
            LastDayGates = lastDayGates;
        }
    }
}
