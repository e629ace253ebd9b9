// Interim: the few members of the network-and-login area (NPlayer, PomeloHelper, the net.Domain
// model, mail and friends) that the dialogs call, until that area builds. When NPlayer.cs and
// net/pomelo/PomeloHelper.cs come into the build, this folder is deleted.
using System;
using System.Collections.Generic;
using net.Domain;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

/// <summary>The player known to the server; here only what the dialogs read.</summary>
public class NPlayer
{
    private static NPlayer _instance;

    public static NPlayer Instance
    {
        get { return _instance ?? (_instance = new NPlayer()); }
    }

    public long PlayerId;
    public string PlayerName = string.Empty;
    public AboutVersion VersionData = new AboutVersion();
    public NewPlayerTask NewTask;
    public List<NewPlayerTaskInterface> Tasks;
    public List<newbieTaskRecords> TaskRecords;
}

/// <summary>The player's friends in the game; none without the server.</summary>
public static class GameFriendsHelper
{
    public static List<GameFriend> GetGameFriends()
    {
        return new List<GameFriend>();
    }

    public static Dictionary<string, GameFriend> GetFriendsByFacebookId()
    {
        return new Dictionary<string, GameFriend>();
    }

    public static void GetInvitableFriendsAsync(Action<bool, IEnumerable<GameFriend>> onDone, bool a, bool b)
    {
        onDone(false, new List<GameFriend>());
    }
}

public class GameFriend
{
    public string FacebookId;
    public string Name;
}

public class CalviTecConfig
{
    private static CalviTecConfig _instance;

    public static CalviTecConfig Instance
    {
        get { return _instance ?? (_instance = new CalviTecConfig()); }
    }

    public string Channel = string.Empty;
    public bool FriendPermission;
}

namespace net.pomelo
{
    public class PomeloHelper
    {
        public static int InRequestCount;

        public static void GetNewTask(string url, string channel, Action<string> onDone, Action onFailed)
        {
            onFailed();
        }
    }
}

namespace net.Domain
{
    public class AboutVersion
    {
        public string Version;
    }
}

namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    using System.Collections.Generic;

    public class NewPlayerTask
    {
        public List<NewPlayerTaskInterface> activityNewbieTaskList;
        public List<newbieTaskRecords> newbieTaskRecords;
    }

    public class NewPlayerTaskInterface
    {
    }

    public class newbieTaskRecords
    {
    }

    public class MailNotice
    {
        public string Subject;
        public string Content;
    }
}

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public static class BackendCaller
    {
        public static void ShowLoader()
        {
        }

        public static void HideLoader()
        {
        }
    }
}

namespace WelleVo.Lorlabex.Core.DataHelpers
{
    public static class CalvitecApiHelper
    {
        public static string getPlayerID()
        {
            return string.Empty;
        }
    }
}

/// <summary>The payment SDK's switches; no pay node is on without the SDK.</summary>
public class SdkAndroid
{
    private static SdkAndroid _instance;

    public static SdkAndroid Instance
    {
        get { return _instance ?? (_instance = new SdkAndroid()); }
    }

    public bool getPayNodeEnabled(FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages.SalePackage salePackage, int index)
    {
        return false;
    }

    public static void onGamePause()
    {
    }
}
