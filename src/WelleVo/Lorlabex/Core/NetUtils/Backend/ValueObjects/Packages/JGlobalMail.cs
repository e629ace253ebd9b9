namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A mail to every player.
    /// </summary>
    public class JGlobalMail : BaseMail
    {
    }
}
