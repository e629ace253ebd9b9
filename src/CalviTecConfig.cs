using Assets.Scripts.AdService;
using WelleVo.Lorlabex.Core.Helpers;

/// <summary>
/// This build's channel settings: the channel and server version the server list is asked with,
/// and the server and SDK address it answers.
/// </summary>
public class CalviTecConfig
{
    private static CalviTecConfig _instance;

    public static CalviTecConfig Instance
    {
        get { return _instance ?? (_instance = new CalviTecConfig()); }
    }

    public string Channel = Constants.Channel;
    public string ServerVersion = Constants.ServerVersion;
    public string ServerId;
    public string SDKServer;

    /// <summary>
    /// Whether this channel has the friends' side of the mailbox.
    /// </summary>
    public bool FriendPermission = true;

    /// <summary>
    /// The ad provider this build shows rewarded ads from.
    /// </summary>
    public AdvertType AdvertType = AdvertType.UnityAds;
}
