/*
 * A value type pairing a TriggerType with one payload object and an optional second payload that
 * defaults to null.
 */
namespace WelleVo.Lorlabex.Core.GameHandlers
{
    public struct DelayedTrigger
    {
        public DelayedTrigger(TriggerType type, object payload, object payload2 = null)
        {
            Type = type;
            Payload = payload;
            Payload2 = payload2;
        }

        public TriggerType Type;

        public object Payload;

        public object Payload2;

    }
}
