/*
 * Sends a "request_ans_check" call for one request id and returns a payload pairing that id with a
 * yes-or-no answer.
 */
using System.Collections.Generic;
using FendeNor.Lorlabex.Core;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class FBRequestAcceptAndSendCheckCommand : Command
    {
        private readonly string _id;
        public FBRequestAcceptAndSendCheckCommand (string fbResponseRequestId)  : base("request_ans_check")
        {
            WelleVo.Utils.LogManager.Debug (WelleVo.Utils.LogTags.FACEBOOK, "FBRequestAcceptAndSendCheckCommand > Init called with with {0}", fbResponseRequestId);
            _id = fbResponseRequestId;
            AddParam("request_id", fbResponseRequestId);
        }
        
        public override void ProcessReply (CommandReply reply)
        {
            // The && short-circuits, so Result["ans"] is read only for a successful reply, and any
            // failure yields false.
            reply.PayLoad = new KeyValuePair<string, bool>(_id, reply.Success && reply.Result["ans"].AsBool);
        }
    }    
}
