/*
 * Sends a "request_reject" call carrying only the message id; the reply is ignored, so nothing
 * local changes whatever the outcome.
 */
using FendeNor.Lorlabex.Core;
using WelleVo.Utils;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
	public class FBRequestRejectCommand : Command
	{
		public FBRequestRejectCommand (string id)  :base("request_reject")
		{
			LogManager.Debug (LogTags.FACEBOOK, "FBRequestRejectCommand > init with Id:{0}",id);
			AddParam ("Id", id);
		}
		
		public override void ProcessReply (CommandReply reply)
		{
			
		}
	}    
}
