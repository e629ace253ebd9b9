/*
 * Sends a "request_send" call with the request id, the help type's backend name and every
 * recipient from fbResponseTo as a JSON array; the reply is ignored.
 */
using System.Collections.Generic;
using FendeNor.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts;
using Calvitec.MatchEngine.Libs.SimpleJSON;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
	public class FBRequestSendCommand : Command
    {
		public FBRequestSendCommand (HashSet<string> fbResponseTo, string fbResponseRequestId, HelpType type ,HashSet<string> deleteTo) :base("request_send")
		{
			WelleVo.Utils.LogManager.Debug (WelleVo.Utils.LogTags.FACEBOOK, "FBRequestSendCommand > init with fbResponseRequestId:{0} type:{1}", fbResponseRequestId,type);
            JSONArray json = new JSONArray();
            foreach(string s in fbResponseTo)
            {
                json.Add(s);
            }
            AddJsonParam("to", json);
            // "delete_to" is added only when deleteTo has entries, while "to" is always sent, even
            // as an empty array. Neither set may be null, since both are enumerated or counted.
            if (deleteTo.Count > 0)
            {
                JSONArray json2 = new JSONArray();
                foreach (string s in deleteTo)
                {
                    json2.Add(s);
                }
                AddJsonParam("delete_to", json2);
            }
            AddParam("type", type.AsBackendCommand());
			AddParam("request_id", fbResponseRequestId);
		}
		
		public override void ProcessReply (CommandReply reply)
		{
			
		}
	}    
}
