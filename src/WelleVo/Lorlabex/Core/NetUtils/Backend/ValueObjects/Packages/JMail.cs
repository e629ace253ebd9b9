namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A mail to this player alone.
    /// </summary>
    public class JMail : BaseMail
    {
    }
}
