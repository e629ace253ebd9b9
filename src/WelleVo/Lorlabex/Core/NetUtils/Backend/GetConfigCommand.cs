/*
 * Builds a config request holding the player id and the caller's "act_type" value. The reply
 * counts as successful exactly when its error code is zero, and its data is not read.
 */
using System;
using FendeNor.Lorlabex.Core;
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.MatchEngine.Libs;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.Core.NetUtils.Backend;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
	public class GetConfigCommand : Command
	{
        public static int _nShowCDKey=0;
		public GetConfigCommand (Hashtable paramsHt) 
		{
			Hashtable sendParamsHt = new Hashtable();
			Hashtable info = new Hashtable();
			info["playerid"]=CalvitecApiHelper.getPlayerID();
            // paramsHt must not be null; a missing "act_type" is stored as null.
            info["act_type"] = paramsHt["act_type"];
            sendParamsHt["info"]=info;
			string key = Command.getRequestKey();
			sendParamsHt["request_key"] = key;
            requestKey = key;
            // If JSON encoding throws, the command keeps an empty paramsString instead of throwing
            // from the constructor; requestKey is set either way.
            try
            {
                paramsString = MiniJSON.jsonEncode(sendParamsHt, false, 0);
            }
            catch (Exception)
            {
                paramsString = string.Empty;
            }
			this.requestKey =  key;
		}  
		
		public override void ProcessReply (CommandReply reply)
		{
			if (reply.error == 0) {
				reply.Success=true;
			}	
			else{
				reply.Success=false;
			}
		}    
	}    
}
