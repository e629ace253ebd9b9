/*
 * Requests the leaderboard for the current player and, when the error code is zero, fills
 * GlobalLeadboardHelper. The player's own cell comes from "myrank", and one cell per "rank" entry
 * is pushed in array order. Each JSON node is turned back into text and decoded by MiniJSON into
 * Hashtables and ArrayLists. Any exception logs its stack trace and marks the reply failed, but
 * cells already pushed stay.
 */
using System;
using FendeNor.Lorlabex.Core;
using WelleVo.MatchEngine.Libs;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using UnityEngine;


namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
	public class FriendListCommond : Command
	{
		public  FriendListCommond() : base( "get_leaderboard" )
		{
			Hashtable sendParamsHt = new Hashtable();
			Hashtable info = new Hashtable();
			info["playerid"] = CalvitecApiHelper.getPlayerID();
			sendParamsHt["info"] = info;
			string key = Command.getRequestKey();
			sendParamsHt["request_key"] = key;
			this.paramsString = MiniJSON.jsonEncode(sendParamsHt, false, 0);
			this.requestKey = key;
		}
		
		public override void ProcessReply (CommandReply reply)
		{
			if (reply.error == 0) {
				reply.Success = true;
				try {
					// Init is called before any parsing, so it runs even when parsing later
					// throws.
					GlobalLeadboardHelper.Init ();
					JSONNode packageNode = reply.Data;
					string myRankString = packageNode ["myrank"].ToString () ;
					ArrayList friendListArr = MiniJSON.jsonDecode (packageNode ["rank"].ToString ()) as ArrayList;
					Hashtable myRankHT = MiniJSON.jsonDecode (myRankString) as Hashtable;
					// A missing or non-object "myrank" only skips the own cell. A "rank" that does
					// not decode to a list leaves friendListArr null, so the loop throws and the
					// reply fails.
					if (myRankHT != null) {
						string userName = Convert.ToString (myRankHT ["nickname"]);
						string userId = Convert.ToString (myRankHT ["playerid"]);
						int rank = Convert.ToInt32 (myRankHT ["rank"]);
						string star = Convert.ToString (myRankHT ["star"]);
						string imageUrl = Convert.ToString (myRankHT ["avatar"]);
						GlobalLeadboardHelper.setMyCell (new GlobalLeaderboardCell (userName, userId, imageUrl, rank, star));
					}
					for (int i = 0; i < friendListArr.Count; i++) {
						Hashtable tempFriendHT = friendListArr [i] as Hashtable;
						string userName = Convert.ToString (tempFriendHT ["nickname"]);
						string userId = Convert.ToString (tempFriendHT ["playerid"]);
						int rank = Convert.ToInt32 (tempFriendHT ["rank"]);
						string star = Convert.ToString (tempFriendHT ["star"]);
						string imageUrl = Convert.ToString (tempFriendHT ["avatar"]);
						GlobalLeadboardHelper.Push (new GlobalLeaderboardCell (userName, userId, imageUrl, rank, star));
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
