namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// A message between friends: an ask for a life, a life, or a friend request (P1 is the
    /// server's subject, P2 the content, P3 the attachment).
    /// </summary>
    public class Message
    {
        public readonly string From;
        public readonly string To;
        public readonly string NickName;
        public readonly string Avatar;
        public readonly int Id;
        public readonly string P1;
        public readonly string P2;
        public readonly string P3;
        public MessageType MessageType;
        public bool IsNew;

        public Message(string from, string to, string nickName, string avatar, MessageType messageType, int id,
            string p1, string p2, string p3, bool isNew = false)
        {
            From = from;
            To = to;
            NickName = nickName;
            Avatar = avatar;
            MessageType = messageType;
            Id = id;
            P1 = p1;
            P2 = p2;
            P3 = p3;
            IsNew = isNew;
        }

        public override string ToString()
        {
            return Id + ":" + From + ">" + To + ":" + P1;
        }
    }
}
