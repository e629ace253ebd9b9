/*
 * Asks the server, through "get_og_url", for an Open Graph object for a share action, passing
 * three text arguments as Base64 of their UTF-8 bytes. On success it posts that object to "/me/"
 * plus the action the server returned. The post carries a random 16-character ref tag and, when
 * requested, the explicitly-shared flag; its result is discarded.
 */
using System;
using FendeNor.Lorlabex.Core;
using WelleVo.MatchEngine.Libs;
using System.Text;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Utils;
using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public class FacebookShareCommand : Command
    {
        private readonly bool explicitShare;
        public FacebookShareCommand(string action, string p1 = "", string p2 = "", string p3 = "", bool explicitShare = false) : base("get_og_url")
        {
            LogManager.Debug(LogTags.FACEBOOK, "FacebookShareCommand > Sharing requested:{0} p1:{1} p2:{2} p3:{3} explicitShare:{4}", action, p1, p2, p3, explicitShare);
            // Empty defaults encode to empty strings; for example, "" stays "" while "hi" becomes
            // "aGk=".
            string s1 = Convert.ToBase64String(Encoding.UTF8.GetBytes(p1));
            string s2 = Convert.ToBase64String(Encoding.UTF8.GetBytes(p2));
            string s3 = Convert.ToBase64String(Encoding.UTF8.GetBytes(p3));
            AddParam("action", action);
            AddParam("p1", s1);
            AddParam("p2", s2);
            AddParam("p3", s3);
            AddParam("is_mobile", 1);
            this.explicitShare = explicitShare;
        }

		public override void ProcessReply (CommandReply reply)
		{
			if(reply.Success)
			{
                var objectType = (string)reply.Result["object"];
                var url = (string)reply.Result["url"];
                var shareAction = (string)reply.Result["action"];

                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // The server's object type becomes the key for its URL, so object "level" with url
                // U gives {"level": U}. "ref" becomes "og__" followed by 16 random letters and
                // digits.
                dictionary[objectType] = url;
                dictionary["ref"] = "og__" + GenerateTag(16);
                if (explicitShare)
                {
                    dictionary["fb:explicitly_shared"] = "true";
                }
                LogManager.Debug(LogTags.FACEBOOK, "FacebookShareCommand > Posting share requested:{0}", shareAction);
                FB.API("/me/" + shareAction, Facebook.HttpMethod.POST, this.PostCallback, dictionary);
			}
		}

        /// <summary>
        /// Callback for FB.API; the response is ignored, so a failed post has no local effect.
        /// </summary>
        private void PostCallback(FBResult response) { }

        /// <summary>
        /// Builds a random alphanumeric string of length len. Each draw maps to one of 62 symbols:
        /// 0-9 become digits, 10-35 become 'A'-'Z' (symbol+55, so 10 gives 'A'), and 36-61 become
        /// 'a'-'z' (symbol+61, so 36 gives 'a').
        /// </summary>
        string GenerateTag(int len)
        {
            string tag = string.Empty;
            while (tag.Length < len)
            {
                float draw = UnityEngine.Random.Range(0f, 1f);
                // Random.Range with floats can return 1.0, which yields 62; the remainder turns it
                // into 0, so every draw stays one of the 62 symbols.
                int symbol = (int)Math.Floor((double)draw * 62.0) % 62;
                if (symbol < 10)
                {
                    // Appending an int adds its decimal text, so symbol 7 appends "7".
                    tag += symbol;
                }
                else
                {
                    if (symbol < 36)
                    {
                        tag += Convert.ToChar(symbol + 55);
                    }
                    else
                    {
                        tag += Convert.ToChar(symbol + 61);
                    }
                }
            }
            return tag;
        }

    }    
    
    
}
