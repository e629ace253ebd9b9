/*
 * Builds a request for up to 20 of the current player's messages after the message id given as
 * msgid. The reply is marked successful exactly when its error code is zero, and no reply data is
 * read here.
 */
using WelleVo.Lorlabex.Core.NetUtils.Backend;
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
namespace FendeNor.Lorlabex.Core.NetUtils.Backend
{
	public class FetchmsgCommand : Command
	{
		public static int _nShowCDKey=0;
        public FetchmsgCommand (int msgid) 
		{
			Hashtable sendParamsHt = new Hashtable();
			Hashtable info = new Hashtable();
			info["playerid"]=CalvitecApiHelper.getPlayerID();
			info["limit"]=20;
			info["preMaxMsgId"]=msgid;
			sendParamsHt["info"]=info;
			string key = Command.getRequestKey();
			sendParamsHt["request_key"] = key;
			// The JSON body nests the player fields under "info" beside the request key, and
			// requestKey keeps that same key.
			this.paramsString =  MiniJSON.jsonEncode(sendParamsHt,false,0);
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
