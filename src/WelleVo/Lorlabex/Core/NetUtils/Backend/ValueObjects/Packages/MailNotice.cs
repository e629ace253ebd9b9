using System;
using System.Collections.Generic;
using net.Domain;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A system notice in the mailbox, with the rewards it carries; IsGetGift once they are taken.
    /// </summary>
    [Serializable]
    public class MailNotice
    {
        public int Id;
        public int Type;
        public string Content;
        public string Subject;
        public DateTime CreateTime;
        public DateTime CreatedAt;
        public DateTime UpdateAt;
        public List<AwardItem> Awards;
        public bool IsGetGift;
    }
}
