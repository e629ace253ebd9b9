/*
 * Sends an "inbox_quota" request with the recipients joined by commas and the help type's backend
 * name. On a successful, non-empty result it splits the comma-separated string into a string array
 * payload; otherwise the payload stays null.
 */
using System;
using FendeNor.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class FBInboxQuotaCommand : Command
    {
        public FBInboxQuotaCommand (string[] to, HelpType type)  : base("inbox_quota")
        {
            AddParam("to", string.Join(",", to));
            AddParam("type", type.AsBackendCommand());
        }
        
        public override void ProcessReply (CommandReply reply)
        {
            reply.PayLoad = null;
            if (reply.Success)
            {
                var replyResult = (string)reply.Result;
                if (!string.IsNullOrEmpty(replyResult))
                {
                    reply.PayLoad = replyResult.Split (',');
                }
            }
        }
    }    
}
