using System;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
    /// <summary>
    /// Remembers which friends have been asked for a life today, so that each is asked once a
    /// day.
    /// </summary>
    public static class FriendOffLineDataHelper
    {
        public static bool IsAskforHeartById(string id)
        {
            return PlayerPrefs.GetString("AskforHeart_" + id) == DateTime.Now.ToString("yyyy-MM-dd");
        }

        public static void AskforHeart(string id)
        {
            PlayerPrefs.SetString("AskforHeart_" + id, DateTime.Now.ToString("yyyy-MM-dd"));
        }
    }
}
