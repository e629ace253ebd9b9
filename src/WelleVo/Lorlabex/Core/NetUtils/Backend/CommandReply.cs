using Calvitec.MatchEngine.Libs.SimpleJSON;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// The backend's answer to one command: error 0 is success (Success starts as error == 0, and
    /// ProcessReply may change it), Result and Data are the reply's "result" and "data", PayLoad is
    /// what ProcessReply made of them for the caller.
    /// </summary>
    public class CommandReply
    {
        public readonly Command Command;
        public int error;
        public JSONNode Result;
        public JSONNode Data;

        public CommandReply(Command command, JSONNode reply)
        {
            Command = command;
            error = reply["error"].AsInt;
            Result = reply["result"];
            Data = reply["data"];
            Success = error == 0;
        }

        public bool Success { get; set; }

        public object PayLoad { get; set; }

        /// <summary>
        /// True once the reply has been handed to its command.
        /// </summary>
        internal bool Consumed;
    }
}
