/*
 * Builds a request with the current player id under "info" and a fresh request key, also stored on
 * requestKey. ProcessReply does nothing, so the reply changes no local state and reply.Success is
 * left untouched.
 */
using FendeNor.Lorlabex.Core;
using WelleVo.MatchEngine.Libs;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
using Calvitec.MatchEngine.Libs.SimpleJSON;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
	public class GetIamWinnerCfgCommand : Command
	{
		public  GetIamWinnerCfgCommand()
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
		}
	}    
}
