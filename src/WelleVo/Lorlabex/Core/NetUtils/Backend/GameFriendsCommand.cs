/*
 * Requests the player's game friends and, when the error code is zero, rebuilds GameFriendsHelper
 * from the reply. The "user" object updates the stored SinaData nickname and avatar when that
 * record exists and sets GameFriendsHelper.Self. Each "gates" entry with an "id" becomes a
 * GameFriend, added in order. A parse fault logs its stack trace and marks the reply failed.
 */
using System;
using FendeNor.Lorlabex.Core;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using WelleVo.MatchEngine.Libs;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Utils;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class GameFriendsCommand : Command
    {
        public GameFriendsCommand():base("game_friends")
        {
            Hashtable sendParamsHt = new Hashtable();
            Hashtable info = new Hashtable();
            info["playerid"] = CalvitecApiHelper.getPlayerID();
            sendParamsHt["info"] = info;
            string key = Command.getRequestKey();
            sendParamsHt["request_key"] = key;
            this.paramsString =  MiniJSON.jsonEncode(sendParamsHt, false, 0);
            this.requestKey = key;
        }
        
        public override void ProcessReply (CommandReply reply)
		{
			if (reply.error == 0) {
				reply.Success = true;
				try {
					GameFriendsHelper.Init ();
					JSONNode packageNode = reply.Data;
					string user = packageNode ["user"].ToString ();
					string gates = packageNode ["gates"].ToString ();
					ArrayList friendListArr = null;
					// A "gates" value that does not decode to a list leaves friendListArr null,
					// which the loop condition treats as no friends.
					if (gates != null) {
						friendListArr = MiniJSON.jsonDecode (gates) as ArrayList;
					}
					Hashtable userht =MiniJSON.jsonDecode(user) as Hashtable;
					// A missing nickname skips the self entry. A "user" that does not decode to an
					// object leaves userht null, so this indexer throws into the outer catch.
					if(userht["nickname"]!=null)
					{
						// SinaData is a value type here, so it is copied out, edited, written back
						// and then saved.
						SinaData? sinaData=(SinaData?)DataService.GetInstance().GetValue(DataStoreKey.SinaData);
						if(sinaData.HasValue){
							SinaData mySinaData=(SinaData)DataService.GetInstance().GetValue(DataStoreKey.SinaData);
							mySinaData.NickName= Convert.ToString(userht["nickname"]);
							mySinaData.ImageUrl = Convert.ToString(userht["image_url"]);
							DataService.GetInstance().SetValue(DataStoreKey.SinaData, mySinaData);
							DataService.GetInstance().Save();
						}
						
						string nickName =Convert.ToString(userht["nickname"]);
						string imageUrl =Convert.ToString(userht["image_url"]);
						int star =Convert.ToInt32(userht["star"]);
						// "?? 0" makes absent lastday fields 0; star has no default, but
						// Convert.ToInt32(null) also gives 0.
						int lastdayStar =Convert.ToInt32(userht["lastdayStar"]??0);
						int lastdayGates =Convert.ToInt32(userht["lastdayGates"]??0);
						// Self's level comes from local progress rather than the reply, and its
						// last-login text is the current local time.
						GameFriendsHelper.Self=new GameFriend(nickName,CalvitecApiHelper.getPlayerID(), UserLevelDataHelper.GetMaxReachedCoreLevel(),imageUrl,star,false,DateTime.Now.ToShortTimeString(),lastdayStar, lastdayGates);
					}
					for (int i = 0; friendListArr != null && i < friendListArr.Count; i++) {
					
						// This catch marks the reply failed but lets the loop continue, so one bad
						// entry does not stop later friends from being added.
						try {
							Hashtable tempFriendHT = friendListArr [i] as Hashtable;
							if (tempFriendHT.Contains("id")) {
								string nickName = Convert.ToString (tempFriendHT ["nickname"]);
								string identifier = Convert.ToString (tempFriendHT ["id"]);
								int maxAchievedLevel = Convert.ToInt32 (tempFriendHT ["last_unlocked_level"]);
								int star = Convert.ToInt32 (tempFriendHT ["star"]);
                                string imageUrl = Convert.ToString (tempFriendHT["image_url"]);
                                string last_login = Convert.ToString(tempFriendHT["last_login"]);
								int lastdayStar = Convert.ToInt32 (tempFriendHT["lastdayStar"]);
								int lastdayGates = Convert.ToInt32 (tempFriendHT["lastdayGates"]);
                                GameFriendsHelper.Add (new GameFriend (nickName, identifier, maxAchievedLevel, imageUrl, star, false, last_login, lastdayStar, lastdayGates));
							}
						} catch (Exception e) {
							Debug.LogError (e.StackTrace);
							reply.Success = false;
						}
					}
				} catch (Exception e) {
					Debug.LogError (e.StackTrace);
					reply.Success = false;
				}
			} else {
				reply.Success = false;
			}
		}
    }    
}
