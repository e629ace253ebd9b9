/*
 * Sends a "request_accept" call for one message id and, for a life message, grants one life on a
 * successful reply. The key is "u" plus the id, so id "42" gives "u42". Other message types are
 * only logged.
 */
using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core;
using WelleVo.MatchEngine.Libs;
using WelleVo.Utils;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.CoreUI;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class FBRequestAcceptCommand : Command
    {
        private readonly MessageType _messageType;
        private readonly string _messageUniqId;
        /// <summary>
        /// Shared by all instances for the process lifetime and kept apart from
        /// FBRequestAcceptAndSendCommand's set; this class adds keys and never removes them.
        /// </summary>
        public static  HashSet<string> ConsumedMessageHolder = new HashSet<string>();

        public FBRequestAcceptCommand(MessageType type, string id) : base("request_accept")
        {
            LogManager.Debug(LogTags.FACEBOOK, "FBRequestAcceptCommand > init with type:{0} Id:{1}", type, id);
            _messageType = type;
            _messageUniqId = "u"+id;
            AddParam("Id", id);
        }

        public override void ProcessReply(CommandReply reply)
        {
            if (_messageType == MessageType.ReceiveLife)
            {
                // The static set stops the same message id from granting more than one life within
                // this run; the server's refusal of a message already accepted stops it across runs.
                if (reply.Success && !ConsumedMessageHolder.Contains(_messageUniqId))
                {
                    LivesHelper.IncreaseOne(true);
                    ConsumedMessageHolder.Add(_messageUniqId);
                }
            }
            else
            {
                // Non-life types get no local effect, and the reply's outcome is ignored for them.
                LogManager.Debug(LogTags.FACEBOOK, "FBRequestAcceptCommand > Does not now what to do with {0}", _messageType);
            }
        }
    }
}
