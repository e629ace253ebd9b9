using System;
using System.Collections;
using UnityEngine;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.MatchEngine.Libs.Tasks;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// Calls to the backend; the loader is the busy mask shown while one is pending.
    /// </summary>
    public static class BackendCaller
    {
        /// <summary>
        /// Sends the command to Constants.BackendUrl, by GET or POST as it says, with the
        /// player's session (player id and token). The fields are command (its name),
        /// request_key, playerid, token and params (its paramsString). Then the callback gets
        /// the result and the replies under the command's key: SUCCESS with the replies, or
        /// NO_INTERNET (no connection), TIMEOUT (no answer within timeoutSeconds) or ERROR (an
        /// HTTP error or an answer that is not replies), with none. The first two are tried
        /// again up to retries times. With consumeReplies the replies are handed to the
        /// command's ProcessReply before the callback; otherwise the callback does it by
        /// ConsumeReplies. With showLoader the busy mask shows while the call is under way.
        /// </summary>
        public static void DoCallAsync(Command command, Action<BackendCallResult, CommandReplies> callback, int retries = 0,
            bool showLoader = false, bool consumeReplies = true, int timeoutSeconds = 10)
        {
            new Task(Call(command, callback, retries, showLoader, consumeReplies, timeoutSeconds), true, LifeTime.App);
        }

        private static IEnumerator Call(Command command, Action<BackendCallResult, CommandReplies> callback, int retries,
            bool showLoader, bool consumeReplies, int timeoutSeconds)
        {
            if (showLoader)
            {
                ShowLoader();
            }
            BackendCallResult result = BackendCallResult.ERROR;
            CommandReplies replies = null;
            for (int attempt = 0; attempt <= retries; attempt++)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    result = BackendCallResult.NO_INTERNET;
                    continue;
                }
                WWW www = Send(command);
                float deadline = Time.time + timeoutSeconds;
                while (!www.isDone && Time.time < deadline)
                {
                    yield return null;
                }
                if (!www.isDone)
                {
                    result = BackendCallResult.TIMEOUT;
                    continue;
                }
                if (!string.IsNullOrEmpty(www.error))
                {
                    // No answer at all is a connection that failed; an answer with an error
                    // status is the backend's.
                    result = www.bytes.Length == 0 ? BackendCallResult.NO_INTERNET : BackendCallResult.ERROR;
                    if (result == BackendCallResult.ERROR)
                    {
                        break;
                    }
                    continue;
                }
                replies = CommandReplies.Read(command, www.text);
                result = replies == null ? BackendCallResult.ERROR : BackendCallResult.SUCCESS;
                break;
            }
            if (showLoader)
            {
                HideLoader();
            }
            if (replies != null && consumeReplies)
            {
                replies.ConsumeReplies();
            }
            if (callback != null)
            {
                callback(result, replies);
            }
        }

        private static WWW Send(Command command)
        {
            string playerId = CalvitecApiHelper.getPlayerID();
            string token = GamePrefs.Token ?? string.Empty;
            string parameters = command.paramsString ?? string.Empty;
            if (command.RequestMethod == CommandRequestMethod.Get)
            {
                return new WWW(Constants.BackendUrl + "?command=" + Uri.EscapeDataString(command.Name) + "&request_key=" + Uri.EscapeDataString(command.requestKey)
                    + "&playerid=" + Uri.EscapeDataString(playerId) + "&token=" + Uri.EscapeDataString(token) + "&params=" + Uri.EscapeDataString(parameters));
            }
            var form = new WWWForm();
            form.AddField("command", command.Name);
            form.AddField("request_key", command.requestKey);
            form.AddField("playerid", playerId);
            form.AddField("token", token);
            form.AddField("params", parameters);
            return new WWW(Constants.BackendUrl, form);
        }

        public static void ShowLoader()
        {
            if (LoadingMask.Instance != null)
            {
                LoadingMask.Instance.StartPlay();
            }
        }

        public static void HideLoader()
        {
            if (LoadingMask.Instance != null)
            {
                LoadingMask.Instance.PausePlay();
            }
        }
    }
}
