namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A new player's task that is done.
    /// </summary>
    public class newbieTaskRecords
    {
    }
}
