/*
 * Builds a backend request reporting an ad-video action for the current player, serializes it to
 * JSON once in the constructor, and treats a reply as successful only when its error code is zero.
 */
using System;
using System.Collections;
using WelleVo.Lorlabex.Core.DataHelpers;
using UnityEngine;

namespace FendeNor.Lorlabex.Core.NetUtils.Backend
{
    public class ADVideoCommand : WelleVo.Lorlabex.Core.NetUtils.Backend.Command
    {
        public ADVideoCommand()
        {
            Hashtable info = new Hashtable();
            info["playerid"] = CalvitecApiHelper.getPlayerID();
            info["act_type"] = "advideo";//action type
            Hashtable sendParams = new Hashtable();
            sendParams["info"] = info;
            // One generated key is written both into the payload and into requestKey, so the two
            // carry the same value.
            string key = WelleVo.Lorlabex.Core.NetUtils.Backend.Command.getRequestKey();
            sendParams["request_key"] = key;
            this.requestKey = key;
            try
            {
                this.paramsString = MiniJSON.jsonEncode(sendParams, false, 0);
            }
            catch (Exception)
            {
                this.paramsString = string.Empty;
            }
            this.requestKey = key;
        }

        public override WelleVo.Lorlabex.Core.NetUtils.Backend.CommandRequestMethod RequestMethod
        {
            get
            {
                return WelleVo.Lorlabex.Core.NetUtils.Backend.CommandRequestMethod.Get;
            }
        }

        public override void ProcessReply(WelleVo.Lorlabex.Core.NetUtils.Backend.CommandReply reply)
        {
            // Any nonzero error code, negative values included, marks the reply as failed.
            if (0 == reply.error)
            {
                reply.Success = true;
            }
            else
            {
                reply.Success = false;
            }
        }
    }
}
