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
			Hashtable requestHP = new Hashtable();
			requestHP["playerid"] = CalvitecApiHelper.getPlayerID();
			sendParamsHt["info"] = requestHP;
			string _t_key = Command.getRequestKey();
			sendParamsHt["request_key"] = _t_key;
			this.paramsString = MiniJSON.jsonEncode(sendParamsHt, false, 0);
			this.requestKey = _t_key;
		}
		
		/// <summary>
		/// The reply is not processed, so the command leaves reply.Success as it came in.
		/// </summary>
		public override void ProcessReply (CommandReply reply)
		{
		}
	}    
}
