using System.Collections.Generic;
using Calvitec.MatchEngine.Libs.SimpleJSON;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// The replies of one backend call, each matched to its command by request key; a reply under
    /// another key is dropped.
    /// </summary>
    public class CommandReplies
    {
        public List<CommandReply> _replies = new List<CommandReply>();

        /// <summary>
        /// Reads {"replies":[{"request_key", "error", "result", "data"}]}; null when the text is
        /// not such JSON.
        /// </summary>
        public static CommandReplies Read(Command command, string text)
        {
            JSONNode root;
            try
            {
                root = JSON.Parse(text);
            }
            catch (System.FormatException)
            {
                return null;
            }
            if (root == null || root["replies"].AsArray == null)
            {
                return null;
            }
            var replies = new CommandReplies();
            foreach (JSONNode reply in root["replies"].AsArray)
            {
                if ((string)reply["request_key"] == command.requestKey)
                {
                    replies._replies.Add(new CommandReply(command, reply));
                }
            }
            return replies;
        }

        /// <summary>
        /// Hands each reply to its command's ProcessReply, once: a second call does nothing.
        /// </summary>
        public void ConsumeReplies()
        {
            foreach (CommandReply reply in _replies)
            {
                if (!reply.Consumed)
                {
                    reply.Consumed = true;
                    reply.Command.ProcessReply(reply);
                }
            }
        }
    }
}
