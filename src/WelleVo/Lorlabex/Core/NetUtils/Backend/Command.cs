using System.Threading;
using Calvitec.MatchEngine.Libs.SimpleJSON;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// A request to the backend: its name, its parameters as JSON text (paramsString) and the key
    /// its reply comes back under (requestKey). A command built with AddParam/AddJsonParam gets
    /// paramsString from them; one that writes paramsString itself sends that text as it is.
    /// </summary>
    public abstract class Command
    {
        private static int _lastKey;
        private readonly JSONClass _params = new JSONClass();

        /// <summary>
        /// The name the backend answers the command by; a command made without one is named after
        /// its class, without "Command" and in lower case (GameConfigCommand is "gameconfig").
        /// </summary>
        public readonly string Name;

        public string paramsString;
        public string requestKey;

        protected Command() : this(null)
        {
        }

        protected Command(string name)
        {
            if (name == null)
            {
                name = GetType().Name;
                if (name.EndsWith("Command"))
                {
                    name = name.Substring(0, name.Length - "Command".Length);
                }
                name = name.ToLowerInvariant();
            }
            Name = name;
            requestKey = getRequestKey();
            paramsString = _params.ToJSON(0);
        }

        /// <summary>
        /// A key no other request of this run has.
        /// </summary>
        public static string getRequestKey()
        {
            return System.DateTime.UtcNow.Ticks.ToString("x") + "-" + Interlocked.Increment(ref _lastKey);
        }

        /// <summary>
        /// POST unless the command says GET.
        /// </summary>
        public virtual CommandRequestMethod RequestMethod
        {
            get { return CommandRequestMethod.Post; }
        }

        /// <summary>
        /// Reads the reply into the command's effects and sets reply.Success and reply.PayLoad.
        /// </summary>
        public abstract void ProcessReply(CommandReply reply);

        /// <summary>
        /// An int is sent as a JSON number, anything else as its text.
        /// </summary>
        protected void AddParam(string key, object value)
        {
            if (value is int)
            {
                _params[key].AsInt = (int)value;
            }
            else
            {
                _params[key] = value == null ? null : value.ToString();
            }
            paramsString = _params.ToJSON(0);
        }

        protected void AddJsonParam(string key, JSONNode value)
        {
            _params[key] = value;
            paramsString = _params.ToJSON(0);
        }
    }
}
