/*
 * An int type code alongside separate slots for string, int, float, bool and JSON values.
 */
using Calvitec.MatchEngine.Libs.SimpleJSON;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public struct CommandValue
    {
        public int type;
        public string valueString;
        public int valueInt;
        public float valueFloat;
        public bool valueBool;
        public JSONNode valueJson;
    }
}
