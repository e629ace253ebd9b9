namespace FendeNor.Lorlabex.Core.ValueObjects
{
    /// <summary>
    /// A lucky-draw result as the server sends it.
    /// </summary>
    public class LuckyDrawClass
    {
        public string Name;
    }
}
