/*
 * Serializable friend id with the times an add-friend request and a heart request were sent.
 */
using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
    [Serializable]
    public struct FriendOffLine
	{
		public string Id;
		public DateTime SendAddFriendTime;
		public DateTime AskForHeartTime;
	}


}
