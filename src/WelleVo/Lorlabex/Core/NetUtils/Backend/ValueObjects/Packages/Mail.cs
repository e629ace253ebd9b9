using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// The mailbox as the server lists it: the player's own mails and the mails sent to everyone.
    /// </summary>
    public class Mail
    {
        public List<JMail> mails;
        public List<JGlobalMail> gMails;
    }
}
