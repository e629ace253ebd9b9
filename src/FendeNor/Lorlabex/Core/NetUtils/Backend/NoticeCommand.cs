/*
 * Builds a backend "notice" request for the current player and judges its reply by the error code.
 * The constructor JSON-encodes the player id, action type and one fresh request key, and stores
 * that same key on the command.
 */
using System.Collections;

namespace FendeNor.Lorlabex.Core.NetUtils.Backend
{
  
  public class NoticeCommand : WelleVo.Lorlabex.Core.NetUtils.Backend.Command
  {
    public NoticeCommand()
    {
      Hashtable info = new Hashtable();
      info["playerid"] = WelleVo.Lorlabex.Core.DataHelpers.CalvitecApiHelper.getPlayerID();
      info["act_type"] = "notice";
      string key = WelleVo.Lorlabex.Core.NetUtils.Backend.Command.getRequestKey();
      Hashtable sendParam = new Hashtable();
      sendParam["info"] = info;
      sendParam["request_key"] = key;
      this.paramsString = MiniJSON.jsonEncode(sendParam,false,0);
      this.requestKey = key;
    }

    public override CommandRequestMethod RequestMethod
    {
      get { return CommandRequestMethod.Get; }
    }

    public override void ProcessReply(WelleVo.Lorlabex.Core.NetUtils.Backend.CommandReply reply)
    {
      // Any nonzero error logs a warning and marks the reply unsuccessful without throwing.
      if (reply.error == 0)
      {
        reply.Success = true;
      }
      else
      {
        UnityEngine.Debug.Log("warn===noticeCommand not response");
        reply.Success = false;
      }
    }
  }
}
