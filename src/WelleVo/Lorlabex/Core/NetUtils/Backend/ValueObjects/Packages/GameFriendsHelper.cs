using System;
using System.Collections.Generic;
using net.pomelo;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// The player's friends as the server last listed them, the player's own record, and the
    /// friends' best scores per level.
    /// </summary>
    public static class GameFriendsHelper
    {
        private static readonly List<GameFriend> _friends = new List<GameFriend>();
        private static readonly Dictionary<int, List<FriendCellData>> _cellsByLevel = new Dictionary<int, List<FriendCellData>>();

        public static GameFriend Self { get; set; }

        /// <summary>
        /// Forgets the friends and the level scores, before a new list is read.
        /// </summary>
        public static void Init()
        {
            _friends.Clear();
            _cellsByLevel.Clear();
        }

        /// <summary>
        /// Forgets the friends, the level scores and the player's own record, as when the account
        /// they came from is logged out.
        /// </summary>
        public static void ClearCache()
        {
            Init();
            Self = null;
        }

        /// <summary>
        /// Adds a friend, or replaces the one with the same id.
        /// </summary>
        public static void Add(GameFriend friend)
        {
            _friends.RemoveAll(f => f.FacebookId == friend.FacebookId);
            _friends.Add(friend);
        }

        public static List<GameFriend> GetGameFriends()
        {
            return new List<GameFriend>(_friends);
        }

        public static Dictionary<string, GameFriend> GetFriendsByFacebookId()
        {
            var byId = new Dictionary<string, GameFriend>();
            foreach (var friend in _friends)
            {
                byId[friend.FacebookId] = friend;
            }
            return byId;
        }

        public static GameFriend GetGameFriendById(string id)
        {
            return _friends.Find(f => f.FacebookId == id);
        }

        /// <summary>
        /// The players the server suggests to befriend: done is called with false and none when
        /// the server cannot be asked.
        /// </summary>
        public static void GetInvitableFriendsAsync(Action<bool, IEnumerable<GameFriend>> done, bool withPictures, bool refresh)
        {
            PomeloHelper.NearFriend(strangers => done(true, strangers), () => done(false, new List<GameFriend>()));
        }

        /// <summary>
        /// Adds a friend's score to the level's list; reset empties the list first.
        /// </summary>
        public static void SetFriendsCellDataByLevel(int level, FriendCellData cell, bool reset)
        {
            List<FriendCellData> cells;
            if (reset || !_cellsByLevel.TryGetValue(level, out cells))
            {
                _cellsByLevel[level] = cells = new List<FriendCellData>();
            }
            cells.RemoveAll(c => c.Id == cell.Id);
            cells.Add(cell);
        }

        /// <summary>
        /// How many levels have friends' scores.
        /// </summary>
        public static int GetFriendsCellDataByLevelCount()
        {
            return _cellsByLevel.Count;
        }
    }
}
