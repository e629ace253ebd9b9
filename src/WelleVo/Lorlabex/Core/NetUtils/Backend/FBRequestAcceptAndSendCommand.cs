/*
 * Sends a "request_ans" call that answers an incoming request with a help type and may name one
 * recipient and one entry to delete. When the reply succeeds for an incoming life message, the
 * player gains one life. A process-wide set of keys stops the same key from granting a second
 * life.
 */
using System.Collections.Generic;
using FendeNor.Lorlabex.Core;
using WelleVo.MatchEngine.Libs;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.CoreUI.Scripts;
using Calvitec.MatchEngine.Libs.SimpleJSON;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class FBRequestAcceptAndSendCommand : Command
    {
        private readonly string _messageUniqId;
        public static  HashSet<string> ConsumedMessageHolder = new HashSet<string>();
        private readonly MessageType _incomingMessageType;
        public FBRequestAcceptAndSendCommand (string id, string to, string fbResponseRequestId, MessageType incomingMessageType, HelpType sendingType,string deleteTo ) :base("request_ans")
        {
            WelleVo.Utils.LogManager.Debug (WelleVo.Utils.LogTags.FACEBOOK, "FBRequestAcceptAndSendCommand > init with Id:{0} to:{1} fbResponseRequestId:{2} incomingMessageType:{3} sendingType:{4} deleteTo:{5}", id, to, fbResponseRequestId, incomingMessageType,sendingType,deleteTo);
            // The key joins "u", the id and the request id; for example, id "7" and request "r9"
            // give "u7r9", so the same id under different requests counts separately.
            _messageUniqId = "u"+id+fbResponseRequestId;
            _incomingMessageType = incomingMessageType;
            AddParam ("Id", id);
            AddParam("type", sendingType.AsBackendCommand());
            AddParam("request_id", fbResponseRequestId);
            // A null to or deleteTo leaves that parameter out of the request instead of sending an
            // empty array; each one present is wrapped as a one-element JSON array.
            if (to != null) {
                JSONArray json = new JSONArray();
                json.Add(to);
                AddJsonParam ("to", json);
            }
            if (deleteTo != null) {
                JSONArray json = new JSONArray();
                json.Add(deleteTo);
                AddJsonParam("delete_to", json);
            }

        }

        public override void ProcessReply (CommandReply reply)
        {
            // A life is granted once per key for the process lifetime, and only when the server
            // took the message: it refuses one already accepted, whether through this command or
            // FBRequestAcceptCommand (whose holder is separate), or before a restart.
            if (reply.Success && _incomingMessageType == MessageType.ReceiveLife && !ConsumedMessageHolder.Contains(_messageUniqId))
            {
                LivesHelper.IncreaseOne(true);
                ConsumedMessageHolder.Add(_messageUniqId);
            }
            
        }
    }    
}
