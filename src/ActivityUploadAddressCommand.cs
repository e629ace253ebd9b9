/*
 * Builds a backend request that submits a player's real name, phone and address for an activity
 * and level. The reply counts as a success only when its error code is zero.
 */
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend;

public class ActivityUploadAddressCommand : Command
{
    public ActivityUploadAddressCommand(int actId, int level, string realName, string tel, string address)
    {
        var cmd = new Hashtable();
        var info = new Hashtable();
        info["playerid"] = CalvitecApiHelper.getPlayerID();
        info["actid"] = actId;
        info["level"] = level;
        var post = new Hashtable();
        post["realname"] = realName;
        post["tel"] = tel;
        post["address"] = address;
        info["post"] = post;
        cmd["info"] = info;
        // The same generated key goes into the JSON body and into requestKey, so the request and
        // the stored key stay equal.
        string key = getRequestKey();
        cmd["request_key"] = key;

        this.paramsString = MiniJSON.jsonEncode(cmd);
        requestKey = key;
    }

    public override void ProcessReply(CommandReply reply)
    {
        if (reply.error == 0)
        {
            reply.Success = true;
        }
        else
        {
            reply.Success = false;
        }
    }
}
