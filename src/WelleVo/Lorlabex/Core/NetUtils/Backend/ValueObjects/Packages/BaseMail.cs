namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A mail: subject, text and an attachment of props ("[{\"propId\":n}]"); isDelete once it is
    /// received.
    /// </summary>
    public class BaseMail
    {
        public long id;
        public string subject;
        public string content;
        public string attachment;
        public bool? isDelete;
    }
}
