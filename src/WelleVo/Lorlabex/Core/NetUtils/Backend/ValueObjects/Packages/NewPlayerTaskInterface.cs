namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// One task for a new player.
    /// </summary>
    public class NewPlayerTaskInterface
    {
    }
}
