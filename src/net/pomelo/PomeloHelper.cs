/*
 * Wraps every network call the game client makes: plain HTTP GETs through Unity WWW coroutines
 * started on NetWorkModule, and Pomelo route requests sent over one shared PomeloEntry connection.
 * Login runs Identity, which fetches a token and server address over HTTP and stores them in
 * GamePrefs. InitEntry then opens the connector, sends the entry handshake and registers push
 * handlers. Most game features then go through ConnectorRequest, which counts foreground requests,
 * can cache replies in DataService and replay them on failure, and re-runs Identity first when no
 * user id is known. Most reply handlers move to the main thread with Loom.QueueOnMainThread before
 * touching NPlayer or UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using net.Domain;
using net.pomelo;
using SimpleJson;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.MatchEngine.Libs.DataStore;
using UnityEngine;

namespace net.pomelo
{
/// <summary>
/// All members are static, so the connection, the identity URL and the in-flight counter are shared
/// by the whole process; a second login replaces the shared entry rather than opening another.
/// </summary>
public class PomeloHelper
{
  /// <summary>
  /// Route strings in Pomelo's server.handler.method form. Each is passed unchanged to
  /// ConnectRequest and must match the server handler name exactly, including case, as in
  /// LevelFriendRank.
  /// </summary>
  public const string CmdQueryEnrty = "gateway.gateHandler.queryEntry";
  public const string CmdEntry = "connector.entryHandler.entry";
  public const string CmdSync = "game.gameHandler.sync";
  public const string CmdPull = "game.gameHandler.pull";
  public const string CmdVersion = "game.gameHandler.version";
  public const string CmdEntryGame = "game.gameHandler.entry";
  public const string CmdSign = "game.gameHandler.sign";
  public const string CmdNotice = "game.gameHandler.notice";
  public const string CmdNoticeGet = "game.gameHandler.noticeGet";
  public const string CmdRoulette = "game.gameHandler.roulette";
  public const string CmdCdKey = "game.gameHandler.cdkey";
  public const string CmdFriend = "game.gameHandler.friendList";
  public const string CmdAddFriend = "game.gameHandler.addFriend";
  public const string CmdDeleteFriend = "game.gameHandler.removeFriend";
  public const string CmdShowSign = "game.gameHandler.showSign";
  public const string CmdNearFriend = "game.gameHandler.getStranger";
  /// <summary>
  /// Holds the same route as CmdSearchFriend; SearchFriend sends the latter.
  /// </summary>
  public const string CmdsearchFriend = "game.gameHandler.searchFriend";
  public const string CmdActivityReward = "game.gameHandler.getActivityReward";
  public const string CmdSearchFriend = "game.gameHandler.searchFriend";
  public const string CmdSendMail = "game.gameHandler.sendMail";
  public const string CmdReceiveMail = "game.gameHandler.receiveMail";
  public const string CmdReceiveFriendMail = "game.gameHandler.receiveFriendMail";
  public const string CmdHandleMail = "game.gameHandler.handleMail";
  public const string CmdWheelData = "game.gameHandler.getWheelData";
  public const string CmdRandWheel = "game.gameHandler.randWheel";
  public const string CmdGetRank = "rank.rankHandler.getRanking";
  public const string CmdAttachment = "game.gameHandler.attachment";
  public const string CmdFakeShowSign = "game.gameHandler.fakeShowSign";
  public const string CmdFakeSign = "game.gameHandler.fakeSign";
  public const string CmdMailList = "game.gameHandler.mailList";
  public const string CmdReceiveJMail = "game.gameHandler.receiveJMail";
  public const string CmdReceiveGlobalMail = "game.gameHandler.receiveGlobalMail";
  public const string CmdLevelFriendRank = "game.gameHandler.LevelFriendRank";
  public const string CmdAttachmentReceive = "game.gameHandler.attachmentReceive";

  /// <summary>
  /// Created only by InitEntry, which disconnects and replaces any previous one. Every route
  /// request, push-handler registration and timeout check goes through this instance, so methods
  /// that use it directly need InitEntry to have run first.
  /// </summary>
  private static PomeloEntry _pomeloEntry;
  /// <summary>
  /// Remembered by IdentityUrl so ConnectorRequest can repeat the identity step later, when
  /// GamePrefs.UserID is empty.
  /// </summary>
  private static string _identityUrl;
  /// <summary>
  /// Set to true by ConnectorRequest after it had to re-identify before sending; nothing here sets
  /// it back to false.
  /// </summary>
  public static bool IsReConnected = false;

  /// <summary>
  /// Guards _inRequestCount. ConnectorRequest increments the count when a foreground request starts
  /// and decrements it in whichever success or failure wrapper runs.
  /// </summary>
  private static object _inRequestLock = new object();
  private static int _inRequestCount = 0;

  public static PomeloEntry PomeloEntry => _pomeloEntry;

  /// <summary>
  /// When true, InitEntry adds "sdk": 1 to the entry handshake message.
  /// </summary>
  public static bool sdkLogin = false;


  static PomeloHelper()
  {
    initGateEntry();
  }

  /// <summary>
  /// Forwards to the current entry; before the first InitEntry this does nothing.
  /// </summary>
  public static void CheckEntryTimeout()
  {
    if (_pomeloEntry != null)
    {
      _pomeloEntry.CheckEntryTimeout();
    }
  }

  /// <summary>
  /// Fetches the stored identity URL, copies the returned credentials into GamePrefs, then connects
  /// to the host and port they name. successAction receives isReConnected unchanged, so
  /// ConnectorRequest can pass true through it. HTTP failures reach failAction straight from
  /// HttpRequest: 601 on timeout, 0 otherwise. An empty stored URL, or any exception while reading
  /// the reply such as an unparsable port, ends in failAction(0).
  /// </summary>
  private static void Identity(Action<bool> successAction, Action<int> failAction, bool isReConnected = false)
  {
    if (String.IsNullOrEmpty(_identityUrl))
    {
      failAction(0);
      return;
    }
    NetWorkModule.Instance.StartCoroutine(HttpRequest(_identityUrl, result =>
    {
      try
      {
        // The credentials are nested under "token"; the host and port read here decide which
        // server InitEntry connects to next.
        var data = (JsonObject)result["token"];
        var token = data["token"].ToString();
        var uid = data["uid"].ToString();
        var name = data["name"].ToString();
        GamePrefs.Token = token;
        GamePrefs.UserName = name;
        GamePrefs.Host = data["host"].ToString();
        GamePrefs.Port = int.Parse(data["port"].ToString());
        GamePrefs.UserID = uid;
        // socialId is optional, so an earlier SocialId stays in GamePrefs when the reply leaves it
        // out.
        if (data.ContainsKey("socialId"))
        {
          GamePrefs.SocialId = data["socialId"].ToString();
        }

        InitEntry(GamePrefs.Host, GamePrefs.Port, () => { Loom.QueueOnMainThread((() => { successAction(isReConnected); })); }, errorCode =>
        {
          // Only 1004 and 0 count as failures. Any other entry code falls through to success, so
          // the caller goes on as if connected.
          if (errorCode == 1004 || errorCode == 0)
          {
            failAction.Invoke(errorCode);
          }
          else
          {
            Loom.QueueOnMainThread((() => { successAction(isReConnected); }));
          }
        });
      }
      catch (Exception e)
      {
        // Catches exceptions from reading the reply and any exception thrown synchronously by
        // InitEntry, and reports both as 0.
        Debug.LogError("Identity read GamePrefs ===》" + e);
        failAction(0);
      }
    },failAction));
  }

  /// <summary>
  /// Requests UpdateUrl followed by the platform name and passes the parsed object to
  /// NPlayer.DeserializeClientVersion. A null reply or one with empty text fails with 0; HTTP
  /// failures come from HttpRequest with 601 or 0.
  /// </summary>
  public static void ClientVersion(Action successAction, Action<int> failAction)
  {
    var url = Constants.UpdateUrl + Constants.Platform;
    NetWorkModule.Instance.StartCoroutine(HttpRequest(url, result =>
    {
      if (result == null)
      {
        failAction(0);
      }
      else
      {
        if (!string.IsNullOrEmpty(result.ToString()))
        {
          NPlayer.Instance.DeserializeClientVersion(result);
          successAction();
        }
        else
        {
          failAction(0);
        }
      }
    }, failAction));
  }

  public static void Identity(string platform, string channel, string identityContent, Action<bool> successAction, Action<int> failAction)
  {
    // Builds IdentityUri/platform/channel/identityContent and goes through IdentityUrl, so the URL
    // is stored for later reconnects.
    var url = Constants.IdentityUri + "/" + platform + "/" + channel + "/" + identityContent;
    IdentityUrl(url, successAction, failAction);
  }

  public static void IdentityUrl(string identityUrl, Action<bool> successAction, Action<int> failAction)
  {
    // Stored before Identity runs, so a later ConnectorRequest with no user id repeats this same
    // identity call.
    _identityUrl = identityUrl;
    Identity(successAction, failAction);
  }

  public static bool CanConnectServer()
  {
    // Always true, so Init always calls successAction.
    return true;
  }

  /// <summary>
  /// Number of foreground ConnectorRequest calls still waiting for a callback; background requests
  /// never change it.
  /// </summary>
  public static int InRequestCount => _inRequestCount;

  /// <summary>
  /// Sends one route request through the shared entry. For foreground requests both callbacks are
  /// wrapped, and each wrapper first decrements the in-flight counter. On success with a cacheKey,
  /// the reply text is saved if its code is 200 or nothing is cached yet. On failure, a cached
  /// reply that parses goes to the original success callback instead of the failure. Background
  /// requests skip all of this, so a cacheKey passed with background true has no effect.
  /// </summary>
  private static void ConnectorRequest(string uri, JsonObject msg, Action<JsonObject> successAction, Action<int> failAction = null, bool background = false, DataStoreKey cacheKey = DataStoreKey.NO_STORE)
  {
    if (!background)
    {
      lock (_inRequestLock)
      {
        ++_inRequestCount;
      }
      // Captured before successAction is reassigned, so the wrapper calls the caller's callback
      // and not itself.
      var success = successAction;
      successAction = result =>
      {
        lock (_inRequestLock)
        {
          --_inRequestCount;
        }
        if (cacheKey != DataStoreKey.NO_STORE)
        {
          var code = result.Get<int>("code");
          // A non-200 reply overwrites the cache only when the cache is empty, which keeps a good
          // cached reply as a fallback. Example: cached reply has code 200, new reply has code
          // 500: the cache is unchanged, but success still receives the 500 reply.
          if (code == 200 || DataService.GetInstance().GetValue(cacheKey) == null)
          {
            DataService.GetInstance().SetValue(cacheKey, result.ToString());
            DataService.GetInstance().Save();
          }
        }
        success(result);
      };
      var fail = failAction;
      failAction = failCode =>
      {
        lock (_inRequestLock)
        {
          --_inRequestCount;
          Debug.Log("_inRequestCount success = " + _inRequestCount);
        }
        // The caller never sees the failure when a cached reply exists. success then runs with
        // data that may be old, and fail is not called.
        if (cacheKey != DataStoreKey.NO_STORE)
        {
          var s = DataService.GetInstance().GetValue(cacheKey) as string;
          if (s != null)
          {
            try
            {
              var cacheResult = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(s);
              if (cacheResult != null)
              {
                success(cacheResult);
                return;
              }
            }
            catch (Exception)
            {
              //ignore
            }
          }
        }
        // fail may be null; the failure then produces no callback at all.
        if (fail != null)
        {
          fail(failCode);
        }
      };
    }

    // Without a user id the session is rebuilt first, and the request is sent only after Identity
    // succeeds. An identity failure goes to the already wrapped failAction, so the counter still
    // drops.
    if (string.IsNullOrEmpty(GamePrefs.UserID))
    {
      Identity(isReConnected =>
      {
        IsReConnected = true;
        _pomeloEntry.ConnectRequest(uri, msg, successAction, failAction, false, background);
      }, failAction, true);
    }
    else
    {
      _pomeloEntry.ConnectRequest(uri, msg, successAction, failAction, false, background);
    }
  }

  /// <summary>
  /// Calls exactly one of the two callbacks, synchronously; because CanConnectServer returns true,
  /// failAction is never used.
  /// </summary>
  public static void Init(Action successAction, Action failAction = null)
  {
    if (CanConnectServer())
    {
      successAction();
    }
    else if (failAction != null)
    {
      failAction();
    }
  }

  private static void initGateEntry()
  {
  }

  /// <summary>
  /// Appended last in GetSign, after partner id, version and timestamp.
  /// </summary>
  private static string signKey = "<SIGN_KEY>";

  /// <summary>
  /// Base URL for ServerList, which appends "servers_list" and the query string.
  /// </summary>
  private static string ossUrl { get { return Constants.ServerUrl; } }
  /// <summary>
  /// Replaces the shared entry with a new connector entry for the given address. Once connected,
  /// the handshake sends GamePrefs.Token. Code 200 stores playerId and any secretKey, calls Entry,
  /// registers push handlers through ReqNotify, and only then calls successAction. A non-200 code
  /// or a transport failure calls failAction with that code and disconnects. With no stored token
  /// the connection is dropped and neither callback runs.
  /// </summary>
  private static void InitEntry(string serverHost, int serverPort, Action successAction, Action<int> failAction)
  {
    Debug.Log("pomelo InitEntry => " + serverHost + " : " + serverPort);
    // Disconnecting first keeps a single live connection, since the static field is overwritten on
    // the next line.
    if (_pomeloEntry != null) _pomeloEntry.Disconnect();
    _pomeloEntry = new PomeloEntry(EntryType.CONNECTOR);
    _pomeloEntry.Init(serverHost, serverPort, () => new JsonObject(), connect =>
    {
      if (string.IsNullOrEmpty(GamePrefs.Token))
      {
        _pomeloEntry.Disconnect();
        return;
      }

      var msg = new JsonObject
      {
        {"token", GamePrefs.Token},
      };
      if (sdkLogin)
      {
        msg["sdk"] = 1;
      }

      Debug.Log("pomelo ConnectEntry");
      // Sent directly on the entry instead of through ConnectorRequest, so the handshake neither
      // counts toward InRequestCount, uses a cache, nor triggers Identity again.
      _pomeloEntry.ConnectRequest(CmdEntry, msg, result =>
      {
        var code = result.Get<int>("code");
        Debug.Log("pomelo Entry code = " + code);
        if (code != 200)
        {
          failAction(code);
          _pomeloEntry.Disconnect();
          return;
        }

        NPlayer.Instance.PlayerId = result.Get<int>("playerId");
        var secretKey = result.Get<string>("secretKey");
        // An empty or missing secretKey leaves the previous static PomeloEntry.secretKey in place.
        if (!string.IsNullOrEmpty(secretKey))
        {
          net.pomelo.PomeloEntry.secretKey = secretKey;
        }

        // Order matters for callers: the session is entered and push handlers are registered
        // before successAction tells them the connection is ready.
        _pomeloEntry.Entry();
        ReqNotify();
        successAction();
      }, failCode =>
      {
        failAction(failCode);
        _pomeloEntry.Disconnect();
      }, true);
    }, 60);
    _pomeloEntry.ReClientConnect(EntryType.CONNECTOR);
  }

  /// <summary>
  /// Sends queued operations as a background request, so there is no counter and no cache. The
  /// version sent is the stored SyncVersion, or "0" when none is stored. With a null or empty list,
  /// or if building the message throws, successAction(null) runs at once, so callers must accept a
  /// null reply.
  /// </summary>
  public static void Sync(List<AllOperation> allOperations, Action<JsonObject> successAction, Action<int> failAction = null)
  {
    try
    {
      if (allOperations != null && allOperations.Count > 0)
      {
        var obj = new JsonObject();
        obj["version"] = (DataService.GetInstance().GetValue(DataStoreKey.SyncVersion) ?? "0").ToString();
        obj["allOperations"] = allOperations;
        ConnectorRequest(CmdSync, obj, successAction, failAction,true);
        return;
      }
    }
    catch (Exception e)
    {
      Debug.Log("PomeloHelper.Sync.Exception： " + e);
    }
    // Reached only when nothing was sent; the return above skips it after the request is handed
    // off.
    successAction(null);
  }

  /// <summary>
  /// Replaces all local state with the server copy. On the main thread it wipes PlayerPrefs and the
  /// data store, keeping only the user id and both mute settings. It then resets the level and
  /// friend helpers and deserializes "player", "playerA" and "allDatas". The failure code is
  /// dropped and failAction is called with no arguments.
  /// </summary>
  public static void Pull(Action<JsonObject> successAction, Action failAction)
  {
    var msg = new JsonObject {};
    ConnectorRequest(CmdPull, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
          {
            Debug.Log("---------------------------->  PULL <------------------------------");
            // Read before DeleteAll clears it, then written back through SetUserIDPrefs.
            var uid = GamePrefs.UserID;
            PlayerPrefs.DeleteAll();
            // Read before RemoveAllData so the audio settings survive the wipe; a null value is
            // written back as null.
            var muteMusic = (bool?)Services.GetDataService().GetValue(DataStoreKey.MuteMusic);
            var muteSound = (bool?)Services.GetDataService().GetValue(DataStoreKey.MuteSound);
            Services.GetDataService().RemoveAllData();
            Services.GetDataService().SetValue(DataStoreKey.MuteMusic, muteMusic);
            Services.GetDataService().SetValue(DataStoreKey.MuteSound, muteSound);
            UserLevelDataHelper.ResetMaxReached();
            GameFriendsHelper.Init();
            GamePrefs.SetUserIDPrefs(uid);

            var playerJson = (JsonObject)result["player"];
            var allDatasJson = (JsonObject)result["allDatas"];
            var playerAJson = (JsonObject)result["playerA"];
            // Player data is loaded before NewFunctionOpenManager.Init, and successAction runs
            // last with the full reply.
            NPlayer.Instance.DeserializePlayer(playerJson);
            NPlayer.Instance.DeserializePlayerA(playerAJson);
            NPlayer.Instance.DeserializeAllData(allDatasJson);
            NewFunctionOpenManager.Instance.Init();
            successAction(result);
          });
        }
        , failCode => failAction());
  }

  /// <summary>
  /// Background version check. On the main thread it reads version and contextTime, and
  /// attachmentTime when present (0 otherwise), and sets TimeHelper.ServerNow from "now". It also
  /// stores mail notices and sign data, then calls successAction. mailShown is -999 unless the
  /// stored notices number exactly one, in which case it is that notice's Id.
  /// </summary>
  public static void CheckSyncVersion(Action<long, long, long , int> successAction, Action<int> failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdVersion, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var version = result.Get<long>("version");
                  var serverTsInMs = result.Get<long>("now");
                  var contextTime = result.Get<long>("contextTime");
                  var attachmentTime = 0L;
                  if (result.ContainsKey("attachmentTime")) {
                    attachmentTime = result.Get<long>("attachmentTime");
                  }
                  var notice = result.Get<JsonArray>("notice");
                  var mailShown = -999;
                  if (notice != null) {
                    NPlayer.Instance.SetMailNotices(notice);
                    // Example: one notice with Id 12 gives mailShown 12; zero or two notices leave
                    // -999.
                    if (1 == NPlayer.Instance.MailNotices.Count) {
                      mailShown = NPlayer.Instance.MailNotices.FirstOrDefault().Value.Id;
                    }
                  }

                  TimeHelper.ServerNow = serverTsInMs;
                  // Each sign field is optional and overwrites its NPlayer value only when
                  // present; -1 is the fallback passed to Get for signStep and curSign.
                  if (result.ContainsKey("signItems"))
                  {
                      var sign = result.Get<JsonArray>("signItems");
                      NPlayer.Instance.DeserializeSignDataCells(sign);
                  }
                  if (result.ContainsKey("signStep"))
                  {
                      NPlayer.Instance.SignStep = result.Get<int>("signStep", -1);
                  }
                  if (result.ContainsKey("curSign"))
                  {
                      NPlayer.Instance.CurSign = result.Get<int>("curSign", -1);
                  }

                  successAction(version, contextTime, attachmentTime, mailShown);
                });
        }
        , failAction, true);
  }

  /// <summary>
  /// Copies the "status" object into NPlayer sign state: a signStatus above 0 means signed, and
  /// signAt is applied only when present. A missing status or any parse error calls failAction
  /// through the catch. Transport failures have no failure callback here, so they report nothing.
  /// </summary>
  public static void EntryGame(Action successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdEntryGame, msg,
        result =>
        {
          try
          {
            Debug.Log(result);
            var status = result.Get<JsonObject>("status");
            NPlayer.Instance.SignStep = status.Get<int>("signStep", -1);
            var s = status.Get<int>("signStatus", -1);
            NPlayer.Instance.SignStatus = s > 0;
            if (status.ContainsKey("signAt"))
            {
              NPlayer.Instance.SetSignDate(status.Get<long>("signAt"));
            }

            successAction();
          } catch (Exception)
          {
            failAction();
          }
        }
        , null);
  }

  /// <summary>
  /// Calls successAction only when the reply's "success" flag is true. A false flag and a transport
  /// failure both end in failAction; the flag case runs on the main thread.
  /// </summary>
  public static void Sign(Action successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdSign, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
          {
            var success = result.Get<bool>("success");
            if (success)
            {
              successAction();
            }
            else
            {
              failAction();
            }
          });
        }
        , failCode =>
        {
          failAction();
        });
  }

  /// <summary>
  /// Foreground calls use the RequestCacheSign cache, so after one good reply a later failure is
  /// answered with the cached sign data through successAction; background calls skip the cache.
  /// Both paths run callbacks on the main thread, and a null reply goes to failedAction.
  /// </summary>
  public static void ShowSign(Action<JsonObject> successAction, Action failedAction, bool background = false)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdShowSign, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
            {
              if (result != null)
              {
                successAction(result);
              }
              else
              {
                failedAction();
              }
            });
       }
        , failCode =>
        {
          Loom.QueueOnMainThread(failedAction);
        }, background, background ? DataStoreKey.NO_STORE : DataStoreKey.RequestCacheSign);
  }

  /// <summary>
  /// On code 200 passes the "res" array, otherwise calls failAction. Both callbacks run directly,
  /// without Loom. Transport failures produce no callback because the failure argument is null.
  /// </summary>
  public static void Notice(Action<JsonArray> successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdNotice, msg,
        result =>
        {
          Debug.Log(result);
          var code = result.Get<int>("code");
          if (code == 200)
          {
            var noticeJson = result.Get<JsonArray>("res");
            successAction(noticeJson);
          }
          else
          {
            failAction();
          }
        }
        , null);
  }

  /// <summary>
  /// successAction receives the same noticeId it was given, and only on code 200.
  /// </summary>
  public static void NoticeGet(int noticeId, Action<int> successAction, Action failAction)
  {
    var msg = new JsonObject
        {
            {"id", noticeId}
        };
    ConnectorRequest(CmdNoticeGet, msg,
        result =>
        {
          Debug.Log("noticeGet ==========");
          Debug.Log(result);
          var code = result.Get<int>("code");
          if (code == 200)
          {
            successAction(noticeId);
          }
          else
          {
            failAction();
          }
        }
        , null);
  }

  /// <summary>
  /// Fetches partner notice text over HTTP. successAction may be null; HTTP failures reach
  /// failAction with 601 on timeout or 0 otherwise.
  /// </summary>
  public static void NoticeGet(string partnerId, Action<string> successAction, Action<int> failAction)
  {
    var url = Constants.Notice + "/" + partnerId;
    NetWorkModule.Instance.StartCoroutine(HttpRequest(url, jo =>
    {
      var notice = jo.Get<string>("notice_content");
      if (successAction != null)
        successAction(notice);
    },failAction));
  }



  /// <summary>
  /// On code 200 passes "rouletteId" to successAction; any other code calls failAction, directly
  /// rather than through Loom.
  /// </summary>
  public static void Roulette(Action<int> successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdRoulette, msg,
        result =>
        {
          Debug.Log(result);
          var code = result.Get<int>("code");
          if (code == 200)
          {
            successAction(result.Get<int>("rouletteId"));
          }
          else
          {
            failAction();
          }
        }
        , null);
  }

  /// <summary>
  /// Redeems a key and turns the reply into awards. Codes 5001 and 500 each send their own fixed
  /// message to failAction; every other code is treated as success and parsed. "id" and "number"
  /// are parallel comma-separated lists: id "101,205" with number "3,1" gives AwardItems 101×3 and
  /// 205×1.
  /// </summary>
  public static void CdKey(string keyId, Action<List<AwardItem>> successAction, Action<string> failAction)
  {
    var msg = new JsonObject
        {
            {"id", keyId},
        };
    ConnectorRequest(CmdCdKey, msg,
        result =>
        {
          var code = result.Get<int>("code");
          var failInfor = string.Empty;
          if (code == 5001)
          {
            failInfor = "该CDKey已经被使用";
            failAction(failInfor);
          }
          else if (code == 500)
          {
            failInfor = "兑换码不存在";
            failAction(failInfor);
          }
          else
          {
            var awardList = new List<AwardItem>();
            var ids = result.Get<string>("id").Split(',');
            var counts = result.Get<string>("number").Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
              var award = new AwardItem
              {
                PropId = Convert.ToInt32(ids[i]),
                PropNum = Convert.ToInt32(counts[i]),
              };
              awardList.Add(award);
            }
            successAction(awardList);
          }
        }
        , null);
  }

  /// <summary>
  /// On code 200 builds a GameFriend from each "res" entry through DeserializeGameFriend, which
  /// always takes the other player's side of each pair.
  /// </summary>
  public static void NearFriend(Action<List<GameFriend>> successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdNearFriend, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 200)
                  {
                    var nearFriendList = (JsonArray)result["res"];
                    var gameFriendList = new List<GameFriend>();
                    for (int i = 0; i < nearFriendList.Count; i++)
                    {
                      var gameFriend = DeserializeGameFriend((JsonObject)nearFriendList[i]);
                      gameFriendList.Add(gameFriend);
                    }
                    successAction(gameFriendList);
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , null);
  }

  /// <summary>
  /// Loads the friend list into NPlayer. The request always names RequestCacheFriend, but the cache
  /// applies only when background is false; a failed request can then be answered with the last
  /// cached list.
  /// </summary>
  public static void GetFriend(Action successAction, Action failAction,bool background = false)
  {

    var msg = new JsonObject { };
    ConnectorRequest(CmdFriend, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 200)
                  {
                    var friend = (JsonArray)result["res"];
                    NPlayer.Instance.DeserializeFriend(friend);
                    successAction();
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , 
            failCode => { failAction();},
        background, DataStoreKey.RequestCacheFriend);
  }

  /// <summary>
  /// toId is sent as an array. Code 200 calls successAction; any other code goes to failAction with
  /// that code.
  /// </summary>
  public static void AddFriend(ArrayList toId, Action successAction, Action<int> failAction)
  {
    var msg = new JsonObject
    {
      {"toId", toId},
    };
    ConnectorRequest(CmdAddFriend, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  Debug.Log("Add Friend");
                  var code = result.Get<int>("code");
                  var res = result.Get<object>("res");
                  if (code == 200)
                  {
                    successAction();
                  }
                  else
                  {
                    //添加好友失败
                    failAction(code);
                  }
                });
        }
        , null);
  }
  

  /// <summary>
  /// Code 3001 means no such user. On 200 a GameFriend is built from "res", and a missing nickname
  /// becomes the translated default name followed by the id, so id "88" shows as that text plus 88.
  /// </summary>
  public static void SearchFriend(int toId, Action<GameFriend> successAction, Action<string> failAction)
  {
    var msg = new JsonObject
    {
      {"toId", toId},
    };
    ConnectorRequest(CmdSearchFriend, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 3001)
                  {
                    failAction("用户不存在");
                  }
                  else if (code == 200)
                  {
                    var friendJSON = (JsonObject)result["res"];
                    var id = friendJSON.Get<string>("id");
                    var nickName = !string.IsNullOrEmpty(friendJSON.Get<string>("nickname"))
                            ? friendJSON.Get<string>("nickname")
                            : TranslationHelper.Instance.GetTextValue("strDefaultNickName") + id;
                    var levelProgress = friendJSON.Get<int>("levelProgress");
                    var allStar = friendJSON.Get<int>("allStar");
                    var avatarUrl = friendJSON.Get<string>("avatarUrl") ?? string.Empty;
                    var gameFriend = new GameFriend(nickName, id, levelProgress, avatarUrl, allStar);
                    successAction(gameFriend);
                  }
                  else
                  {
                    failAction("异常错误");
                  }
                });
        }
        , null);
  }

  /// <summary>
  /// Codes 4003 and 4004 each map to a fixed message, and every other non-200 code maps to a third
  /// one; only 200 calls successAction.
  /// </summary>
  public static void DeleteFriend(ArrayList toId, Action successAction, Action<string> failAction)
  {
    var msg = new JsonObject
    {
      {"toId", toId},
    };
    ConnectorRequest(CmdDeleteFriend, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  Debug.Log("DeleteFriend");
                  var code = result.Get<int>("code");
                  var failInfor = string.Empty;
                  if (code == 4003)
                  {
                    failInfor = "好友删除失败";
                    failAction(failInfor);
                  }
                  else if (code == 4004)
                  {
                    failInfor = "你已经添删除该好友";
                    failAction(failInfor);
                  }
                  else if (code == 200)
                  {
                    successAction();
                  }
                  else
                  {
                    failInfor = "该玩家不存在";
                    failAction(failInfor);
                  }
                });
        }
        , null);
  }

  public static void GetLevelFriendRank(int levelNo, Action<JsonArray> successAction, Action failAction)
  {
    // The key is "levelNO", with capital NO, and must match what the server reads.
    var msg = new JsonObject
    {
      {"levelNO", levelNo},
    };
    ConnectorRequest(CmdLevelFriendRank, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 200)
                  {
                    var friend = result.Get<JsonArray>("res");
                    successAction(friend);
                    
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , null);
  }

  /// <summary>
  /// Claims the attachment with this id; only code 200 counts as success.
  /// </summary>
  public static void GetAttachmentReceive(long id, Action successAction, Action failAction)
  {
    var msg = new JsonObject
    {
      {"id", id},
    };
    ConnectorRequest(CmdAttachmentReceive, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 200)
                  {
                    successAction();
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , null);
  }

  /// <summary>
  /// Success here is code 6000, not 200; every other code, including 200, calls failAction.
  /// </summary>
  public static void GetActivityReward(string actId, string target, Action successAction, Action failAction)
  {
    var msg = new JsonObject
    {
      { "config_id", actId },
      { "target", target },
    };
    ConnectorRequest(CmdActivityReward, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 6000)
                  {
                    successAction();
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , null);
  }

  /// <summary>
  /// On code 200 passes friend mail parsed by DeserializeMessage. A transport failure only shows
  /// the connection tip through LoadingMask and never calls failAction.
  /// </summary>
  public static void ReceiveFriendMail(Action<List<Message>> successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdReceiveFriendMail, msg,
        res =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  Debug.Log("ReceiveFriendMail");
                  var code = res.Get<int>("code");
                  if (code == 200)
                  {
                    var friendMailArray = res.Get<JsonArray>("result");
                    var friendMailList = DeserializeMessage(friendMailArray);
                    successAction(friendMailList);
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , failCode =>
         {
           LoadingMask.Instance.PlayLoad(() => { SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strConnectFailed"), -1f); });
         });
  }

  /// <summary>
  /// Treats every code except 500 as success and passes the parsed mail list, the parsed notices
  /// and the raw "record" object. On 500 only "record" goes to failAction. A transport failure
  /// shows the connection tip without calling failAction.
  /// </summary>
  public static void ReceiveMail(Action<List<Message>, List<MailNotice>, JsonObject> successAction, Action<JsonObject> failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdReceiveMail, msg,
        res =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  Debug.Log("SandMail");
                  var code = res.Get<int>("code");
                  if (code != 500)
                  {
                    var mailArray = res.Get<JsonArray>("result");
                    var notice = res.Get<JsonArray>("notice");
                    var record = res.Get<JsonObject>("record");
                    var mailList = DeserializeMessage(mailArray);
                    var mailNotices = DeserializeNotice(notice);
                    successAction(mailList, mailNotices, record);
                  }
                  else
                  {
                    var record = res.Get<JsonObject>("record");
                    failAction(record);
                  }
                });
        }
        , failCode =>
         {
           LoadingMask.Instance.PlayLoad(() => { SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strConnectFailed"), -1f); });
         });
  }

  /// <summary>
  /// Each entry's "attachment" is JSON text for an array of objects that map prop ids to counts:
  /// [{"1001":5,"1002":1}] gives awards 1001×5 and 1002×1. A notice with an empty attachment still
  /// gets an empty award list.
  /// </summary>
  private static List<MailNotice> DeserializeNotice(JsonArray mailArray)
  {
    var mailNoticeList = new List<MailNotice>();
    for (int i = 0; i < mailArray.Count; i++)
    {
      var info = (JsonObject)mailArray[i];
      var mailNotice = new MailNotice
      {
        Id = info.Get<int>("id"),
        Content = info.Get<string>("content"),
        Subject = info.Get<string>("subject"),
        Awards = new List<AwardItem>(),
      };
      var attachment = info["attachment"].ToString();
      try
      {
          if (!string.IsNullOrEmpty(attachment))
          {
              var attachmentArray = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(attachment);
              for (int j = 0; j < attachmentArray.Count; j++)
              {
                  var attachInfo = (JsonObject)attachmentArray[j];
                  foreach (var key in attachInfo.Keys)
                  {
                      var award = new AwardItem();
                      object propNum;
                      if (attachInfo.TryGetValue(key, out propNum))
                      {
                          award.PropId = Convert.ToInt32(key);
                          award.PropNum = Convert.ToInt32(propNum);
                          mailNotice.Awards.Add(award);
                      }
                  }
              }
          }
          mailNoticeList.Add(mailNotice);
      }
      catch(Exception e)
      {
          // An error in one notice clears every notice collected so far, but the loop continues,
          // so only the notices after it remain.
          mailNoticeList.Clear();
          Debug.LogError("MailNotices.Deserialize.error..." + e);
      }
    }
    return mailNoticeList;
  }

  /// <summary>
  /// fromId is the current player id. On 200 successAction receives the reply's AskForLiveAt flag;
  /// otherwise failAction receives the code.
  /// </summary>
  public static void SendMail(ArrayList toId, string subject, string content, string attachment, Action<bool> successAction, Action<int> failAction)
  {
    var msg = new JsonObject
    {
      {"fromId", NPlayer.Instance.PlayerId},
      {"toId", toId},
      {"subject", subject },
      {"content", content},
      {"attachment", attachment},
    };
    ConnectorRequest(CmdSendMail, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {

                  Debug.Log("SandMail");
                  var code = result.Get<int>("code");
                  var askForLiveAt = result.Get<bool>("AskForLiveAt");
                  if (code == 200)
                  {
                    successAction(askForLiveAt);
                  }
                  else
                  {
                    failAction(code);
                  }
                });
        }
        , null);
  }

  public static void HandlerMail(JsonObject opts, Action<int> successAction, Action<int> failAction)
  {
    // Sends the caller's opts unchanged; on 200 successAction receives the reply's "number".
    ConnectorRequest(CmdHandleMail, opts,
      result =>
      {
        Loom.QueueOnMainThread(() =>
            {
              Debug.Log("HandlerMail");
              var code = result.Get<int>("code");
              var number = result.Get<int>("number");
              if (code == 200)
              {
                successAction(number);
              }
              else
              {
                failAction(code);
              }
            });
      }
      , null);
  }

  /// <summary>
  /// A foreground request cached under RequestCacheWheel, so a failure after one good reply is
  /// answered with the cached wheel data. Only when nothing is cached does the failure path run:
  /// inside LoadingMask.PlayLoad it calls failAction first, then shows the tip.
  /// </summary>
  public static void GetWheelData(Action<JsonArray> successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdWheelData, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {

                  var code = result.Get<int>("code");
                  if (code == 200)
                  {
                    successAction(result.Get<JsonArray>("res"));
                  }
                  else
                  {
                    failAction();
                  }
                });
        },
        failCode =>
        {
          LoadingMask.Instance.PlayLoad(() =>
                {
                  failAction();
                  SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strConnectFailed"), -1f);
                });
        }, false, DataStoreKey.RequestCacheWheel);
  }

  /// <summary>
  /// Background request, so no counter and no cache; on 200 successAction receives "wheelId".
  /// </summary>
  public static void RandWheel(Action<int> successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdRandWheel, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 200)
                  {
                    successAction(result.Get<int>("wheelId"));
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , failCode =>
         {
           failAction();
         }, true);
  }

  /// <summary>
  /// Stores the ranks in NPlayer; the player's own rank is read from the key "playerRnk". On
  /// transport failure failAction runs at once, and the tip follows through LoadingMask.
  /// </summary>
  public static void GetRank(Action<JsonObject> successAction, Action failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdGetRank, msg,
        result =>
        {
          Loom.QueueOnMainThread(() =>
                {
                  var code = result.Get<int>("code");
                  if (code == 200)
                  {
                    var rank = (JsonArray)result["ranks"];
                    var playerRank = (JsonObject)result["playerRnk"];
                    NPlayer.Instance.DeserializeRank(rank, playerRank);
                    successAction(result);
                  }
                  else
                  {
                    failAction();
                  }
                });
        }
        , failCode =>
         {
           failAction();
           LoadingMask.Instance.PlayLoad(() => { SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strConnectFailed"), -1f); });
         });
  }

  /// <summary>
  /// Gets a token for the device UUID and stores user id, token and name in GamePrefs, but not host
  /// or port, and opens no connection. An exception inside the success body is caught by
  /// HttpRequest and ends in failAction.
  /// </summary>
  public static void GetGameToken(Action successAction, Action failAction)
  {
    var url = Constants.OnKeyLogin + "/dev?name=" + Constants.UUID;
    NetWorkModule.Instance.StartCoroutine(HttpRequest(url, result =>
    {
      var data = (JsonObject)result["token"];
      var token = data["token"].ToString();
      var uid = data["uid"].ToString();
      var name = data["name"].ToString();
      GamePrefs.UserID = uid;
      GamePrefs.Token = token;
      GamePrefs.UserName = name;
      successAction();
    }, failCode =>
    {
      failAction();
    }));
  }

  public static void GetActivities_Receive(string platform, string channel, Action<string> successAction, Action failAction)
  {

    // The platform argument is the whole URL. The raw body text goes to successAction; a timeout,
    // or an exception thrown by successAction, calls failAction.
    var url = platform;
    NetWorkModule.Instance.StartCoroutine(HttpRequestActivity(url, result =>
    {
      if (result == null)
      {
        failAction();
      }
      else
      {
        successAction(result);
      }
    }, failAction));
  }

  public static void GetActivities_upgradeFile(string url, string channel,Action<Texture2D> successAction, Action failAction)
  {
    // Passes the downloaded texture on; on failure HttpRequestActivity_img also pauses the loading
    // mask.
    NetWorkModule.Instance.StartCoroutine(HttpRequestActivity_img(url, result =>
    {
      if (result == null)
      {
        failAction();
      }
      else
      {
        successAction(result);
      }
    }, failAction));
  }

  public static void GetActivities_Save(string platform, string channel, Action<string> successAction, Action failAction)
  {
    // As in GetActivities_Receive, platform is the whole URL and the raw body text is passed on.
    string url = platform;

    Debug.Log("保存收集数据,url=" + url);
    NetWorkModule.Instance.StartCoroutine(HttpRequestActivity(url, result =>
    {
      if (result == null)
      {
        failAction();
      }
      else
      {
        successAction(result);
      }
    }, failAction));
  }

  public static void HttpCDKey(string cdkey, Action<string> successAction, Action<string> failAction)
    {
        // Path segments are the key, the player id, the server id saved by the last ServerList
        // call, and the channel. Every failure reaches failAction with null.
        var url = Constants.Cdkey + "/" + cdkey + "/" + NPlayer.Instance.PlayerId + "/"
                  + CalviTecConfig.Instance.ServerId + "/" + CalviTecConfig.Instance.Channel;
        NetWorkModule.Instance.StartCoroutine(
            HttpRequestActivity(url, successAction, () => { failAction(null); }));
    }

    public static void HttpServerList(Action<JsonArray> successAction, Action<string> failAction)
    {
        // Fetches the server list array for the configured server version and platform; any
        // failure gives failAction(null).
        var url = Constants.ServerList + "/" + Constants.ServerVersion + "/" + Constants.Platform;
        NetWorkModule.Instance.StartCoroutine(HttpRequestServerList(url, successAction, () => { failAction(null); }));
    }
    

  public static void Pay(string platform, string channel, int playerId, int shopId, Action<int> successAction, Action failAction)
  {
    // Requests an order for shopId. Code 200 passes orderId on; any other code or an HTTP failure
    // calls failAction.
    var url = Constants.PayUri + "/" + platform + "/" + channel + "/" + playerId + "?shopId=" + shopId;
    NetWorkModule.Instance.StartCoroutine(HttpRequest(url, o =>
    {
      var code = o.Get<int>("code");
      var orderId = o.Get<int>("orderId");
      if (code == 200)
      {
        successAction(orderId);
      }
      else
      {
        failAction();
      }
    }, failCode =>
    {
      failAction();
    }));
  }

  public static void NotifyOrder(string platform, string channel, int playerId, int orderId, Action<int> successAction, Action failAction)
  {
    // Reports the order by id; a reply with code 500 or an HTTP failure calls failAction.
    var url = Constants.NotifyOrder + "/" + platform + "/" + channel + "/" + playerId + "/" + orderId;
    NetWorkModule.Instance.StartCoroutine(HttpRequest(url, result =>
    {
      var code = result.Get<int>("code");
      if (code == 500)
      {
        failAction();
      }
    }, failCode =>
    {
      failAction();
    }));
  }

  public static void AnnounceGet(string platform, string channel, Action successAction, Action failAction)
  {
    // Goes through AnnounceHttpRequest, which caches the announcement under RequestCacheAnnounce,
    // so a failed fetch can still show the last cached announcement.
    var url = Constants.Announcement + "/" + platform + "/" + channel;
    NetWorkModule.Instance.StartCoroutine(AnnounceHttpRequest(url, result =>
    {
      if (result == null)
      {
        failAction();
      }
      else
      {
        NPlayer.Instance.DeserializeAnnounce(result);
        successAction();
      }
    }, failAction));
  }

  public static void AboutGet(string platform, string channel, Action successAction, Action failAction)
  {
    var url = Constants.About + "/" + platform + "/" + channel;
    // Passes the parsed reply to NPlayer.DeserializeVersion; a null reply or an HTTP failure calls
    // failAction.
    NetWorkModule.Instance.StartCoroutine(HttpRequest(url, result =>
    {
      if (result == null)
      {
        failAction();
      }
      else
      {
        NPlayer.Instance.DeserializeVersion(result);
        successAction();
      }
    }, failCode =>
    {
      failAction();
    }));
  }

  public static void GetActivities(string platform, string channel, Action<string> successAction, Action failAction)
  {
    // Requests platform/status/playerId. On a null result or any failure the loading mask is
    // paused before failAction.
    string url = platform + "/status/" + NPlayer.Instance.PlayerId;

    
    NetWorkModule.Instance.StartCoroutine(HttpRequestActivity(url, result =>
    {
      if (result == null)
      {
        LoadingMask.Instance.PausePlay();
        failAction();
      }
      else
      {
        successAction(result);
      }
    }, () =>
    {
      LoadingMask.Instance.PausePlay();
      failAction();
    }));
  }

  public static void GetNewTask(string platform, string channel, Action<string> successAction, Action failAction)
  {
    // Requests platform/playerId, with the same failure handling as GetActivities.
    string url = platform + "/" + NPlayer.Instance.PlayerId;

    NetWorkModule.Instance.StartCoroutine(HttpRequestActivity(url, result =>
    {
      if (result == null)
      {
        LoadingMask.Instance.PausePlay();
        failAction();
      }
      else
      {
        successAction(result);
      }
    }, () =>
    {
      LoadingMask.Instance.PausePlay();
      failAction();
    }));
  }

  public static void NewbieTaskId(string platform, string channel, Action<string> successAction, Action failAction)
  {
    // The platform argument is the whole URL; on failure failAction is handed to
    // LoadingMask.PlayLoad instead of being called directly.
    string url = platform;
    Debug.Log("url:" + url);
    NetWorkModule.Instance.StartCoroutine(HttpRequestActivity(url, result =>
    {
      if (result == null)
      {
        failAction();
      }
      else
      {
        successAction(result);
      }
    }, () =>
    {
      LoadingMask.Instance.PlayLoad(failAction);
    }));
  }

  public static void newbieTaskRecord(string platform, string channel, Action<string> successAction, Action failAction)
  {
    // Same flow as NewbieTaskId: platform is the URL, raw text on success, and failure runs
    // through LoadingMask.PlayLoad.
    string url = platform;
    NetWorkModule.Instance.StartCoroutine(HttpRequestActivity(url, result =>
    {
      if (result == null)
      {
        failAction();
      }
      else
      {
        successAction(result);
      }
    }, () =>
    {
      LoadingMask.Instance.PlayLoad(failAction);
    }));
  }

  /// <summary>
  /// Checks the download every frame, with a 2-second limit measured in Time.time, which follows
  /// the game's time scale. A timeout, a download error or an exception while reading the texture
  /// each calls failAction and pauses the loading mask. The WWW is disposed on every path.
  /// </summary>
  public static IEnumerator HttpRequestActivity_img(string url, Action<Texture2D> successAction, Action failAction)
  {
    var www = new WWW(url);
    var timeout = Time.time + 2f;
    while (!www.isDone)
    {
      if (Time.time > timeout)
      {
        Debug.LogError("Time out ");
        www.Dispose();
        failAction();
        LoadingMask.Instance.PausePlay();
        yield break;
      }
      yield return null;
    }
    var www_error = www.error;
    var www_isDone = www.isDone;
    if (!String.IsNullOrEmpty(www_error))
    {
      Debug.Log("DOWNLOAD IMG ERROR : " + www_error);
      www.Dispose();
      failAction();
      LoadingMask.Instance.PausePlay();
    }
    else
    {
      try
      {
        var data = www.texture;
        successAction(data);
      }
      catch (Exception e)
      {
        Debug.Log("HttpRequest  error " + url);
        Debug.LogError(e);
        failAction();
        LoadingMask.Instance.PausePlay();
      }
      finally
      {
        www.Dispose();
      }
    }
  }
  /// <summary>
  /// Coroutine that waits up to 2 seconds of Time.time, then parses the body as a JsonObject. A
  /// timeout calls failAction(601). A parse error, or an exception thrown by successAction itself,
  /// calls failAction(0), so a failing success callback also triggers the failure callback.
  /// </summary>
  public static IEnumerator HttpRequest(string url, Action<JsonObject> successAction, Action<int> failAction)
  {
    var www = new WWW(url);
    var timeout = Time.time + 2;
    while (!www.isDone)
    {
      if (Time.time > timeout)
      {
        Debug.LogError("Time out => " + url);
        www.Dispose();
        failAction(601);
        yield break;
      }
      yield return null;
    }
    var www_text = www.text;
    var www_error = www.error;
    var www_isDone = www.isDone;
    try
    {
      var data = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(www_text);
      successAction(data);
    }
    catch (Exception e)
    {
      Debug.LogError(e);
      failAction(0);
    }
    finally
    {
      www.Dispose();
    }
  }

  /// <summary>
  /// Same wait and 2-second limit as HttpRequest, but parses a JsonArray; every failure, timeout
  /// included, calls failAction with no code.
  /// </summary>
  public static IEnumerator HttpRequestServerList(string url, Action<JsonArray> successAction, Action failAction)
  {
    var www = new WWW(url);
    var timeout = Time.time + 2;
    while (!www.isDone)
    {
      if (Time.time > timeout)
      {
        Debug.LogError("Time out => " + url);
        www.Dispose();
        failAction();
        yield break;
      }
      yield return null;
    }
    var www_text = www.text;
    var www_error = www.error;
    var www_isDone = www.isDone;
    try
    {
      var data = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(www_text);
      successAction(data);
    }
    catch (Exception e)
    {
      Debug.LogError(e);
      failAction();
    }
    finally
    {
      www.Dispose();
    }
  }
  /// <summary>
  /// Waits up to 5 seconds and passes the raw body text without parsing it; only a timeout or an
  /// exception from successAction calls failAction.
  /// </summary>
  public static IEnumerator HttpRequestActivity(string url, Action<string> successAction, Action failAction)
  {
    var www = new WWW(url);
    var timeout = Time.time + 5;
    while (!www.isDone)
    {
      if (Time.time > timeout)
      {
        Debug.LogError("Time out ");
        www.Dispose();
        failAction();
        yield break;
      }
      yield return null;
    }
    var www_text = www.text;
    var www_error = www.error;
    var www_isDone = www.isDone;
    try
    {
      successAction(www_text);
    }
    catch (Exception e)
    {
      Debug.Log("HttpRequest  error " + url);
      Debug.LogError(e);
      failAction();
    }
    finally
    {
      www.Dispose();
    }
  }

  /// <summary>
  /// Waits for www for timeout seconds and can substitute a cached body. timeout doubles as a
  /// marker: 0 after a timeout, -1 when cached text stands in, otherwise the deadline. The do-while
  /// yields one frame before the first isDone check.
  /// </summary>
  public static IEnumerator doRequest(WWW www, float timeout, Action<WWW, string> success,
        Action<WWW> fail, DataStoreKey cacheKey = DataStoreKey.NO_STORE)
  {
    timeout += Time.time;
    do
    {
      if (Time.time > timeout)
      {
        www.Dispose();
        timeout = 0;
        Debug.LogError("Time out ");
        break;
      }
      yield return null;
    } while (!www.isDone);
    // After a timeout the body is never read; text stays null.
    string text = timeout == 0 ? null : www.text;
    if (cacheKey != DataStoreKey.NO_STORE)
    {
      // Example: the cache key is set, the request times out, and the cache holds text. text
      // becomes the cached copy, timeout becomes -1, and success runs. With nothing cached, text
      // becomes empty, timeout stays 0, and fail runs.
      if (timeout == 0 || text == null || text.Length == 0)
      {
        text = DataService.GetInstance().GetValue(cacheKey) as string;
        if (text == null)
        {
          text = string.Empty;
        }
        else
        {
          timeout = -1;
        }
      }
      else
      {
        // Any non-empty live body is cached, even one that later fails to parse.
        DataService.GetInstance().SetValue(cacheKey, text);
        DataService.GetInstance().Save();
      }
    }
    // An empty live body with no cache still reaches success, with an empty string, because text
    // is empty rather than null.
    if (timeout == 0)
    {
      if (fail != null) fail(www);
    }
    else if (text != null)
    {
      success(www, text);
    }
    else
    {
      if (fail != null) fail(www);
    }
  }

  /// <summary>
  /// Not an iterator itself: it creates the WWW as soon as it is called and returns doRequest's
  /// enumerator, with a 10-second limit and the RequestCacheAnnounce cache. Text that does not
  /// parse as a JsonArray, such as the empty string doRequest can pass, calls failAction.
  /// </summary>
  public static IEnumerator AnnounceHttpRequest(string url, Action<JsonArray> successAction, Action failAction)
  {
    var www = new WWW(url);
    return doRequest(www, 10f,
      (w, text) =>
      {
        try
        {
          var data = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(text);
          successAction(data);
        }
        catch (Exception e)
        {
          Debug.LogError(e);
          failAction();
        }
      }, w => failAction(), DataStoreKey.RequestCacheAnnounce);
  }


  /// <summary>
  /// Turns mail entries into Message objects; a null array gives an empty list. Subjects "0", "1"
  /// and "2" map to AskForLife, ReceiveLife and AddFriend. Any other subject, including a missing
  /// one turned into "null", skips the entry through continue.
  /// </summary>
  private static List<Message> DeserializeMessage(JsonArray ja)
  {
    var list = new List<Message>();
    if (ja == null)
    {
      return list;
    }

    for (int i = 0; i < ja.Count; i++)
    {
      var fromId = ((JsonObject)ja[i]).Get<string>("fromId");
      var toId = ((JsonObject)ja[i]).Get<string>("toId");
      var jPlayer = (JsonObject)((JsonObject)ja[i])["JPlayer"];
      var nickName = jPlayer.Get<string>("nickName") ?? string.Empty;
      // The avatar is read from the key spelled "avater"; a missing value becomes empty.
      var avatar = jPlayer.Get<string>("avater") ?? string.Empty;

      var id = ((JsonObject)ja[i]).Get<int>("id");
      var subject = ((JsonObject)ja[i]).Get<string>("subject");
      var msgType = MessageType.Unknow;
      if (string.IsNullOrEmpty(subject))
      {
        subject = "null";
      }
      switch (subject)
      {
        case "0":
          msgType = MessageType.AskForLife;
          break;
        case "1":
          msgType = MessageType.ReceiveLife;
          break;
        case "2":
          msgType = MessageType.AddFriend;
          break;
        default:
          continue;
      }
      var content = ((JsonObject)ja[i]).Get<string>("content");
      var attachment = ((JsonObject)ja[i]).Get<string>("attachment");
      var message = new Message(fromId, toId, nickName, avatar, msgType, id, subject, content, attachment);
      list.Add(message);
    }
    return list;
  }

  /// <summary>
  /// Friend entries carry both ids of a pair. When "id" equals the local player's id, "toId" is
  /// used instead, so the result always describes the other player. Example: local id 42, id "42",
  /// toId "77" gives a friend with id "77". A missing lastOfflineAt becomes "0".
  /// </summary>
  private static GameFriend DeserializeGameFriend(JsonObject jo)
  {
    var selfId = jo.Get<string>("id");
    var targetId = jo.Get<string>("toId");
    if (selfId == NPlayer.Instance.PlayerId.ToString())
    {
      selfId = targetId;
    }
    var nickName = !string.IsNullOrEmpty(jo.Get<string>("nickname"))
            ? jo.Get<string>("nickname")
            : TranslationHelper.Instance.GetTextValue("strDefaultNickName") + selfId;
    var levelProgress = jo.Get<int>("levelProgress");
    var allstar = jo.Get<int>("allStar");
    var avatarUrl = jo.Get<string>("avatarUrl") ?? string.Empty;
    var lastOfflineTime = jo.Get<string>("lastOfflineAt") ?? "0";
    var lastDayGates = jo.Get<int>("lastDayGates");
    var lastDayStar = jo.Get<int>("lastDayStar");

    return new GameFriend(nickName, selfId, levelProgress, avatarUrl, allstar, false, lastOfflineTime, lastDayStar, lastDayGates);
  }


  /// <summary>
  /// Registers push handlers on the current entry's client, each running on the main thread.
  /// onAttachment passes the payload to NetWorkModule.Attachment, onMail refreshes the mail list,
  /// and onLock only logs. It also sends CmdAttachment as a foreground request with empty
  /// callbacks, which counts toward InRequestCount until it is answered.
  /// </summary>
  private static void ReqNotify()
  {
    _pomeloEntry.Client.on("onAttachment", res =>
    {
      Loom.QueueOnMainThread(() =>
      {
        NetWorkModule.Instance.Attachment(res);
      });
    });
    var msg = new JsonObject { };
    ConnectorRequest(CmdAttachment, msg,
        result =>
        {
        }
        , failCode =>
        {
        }, false, DataStoreKey.NO_STORE);

    _pomeloEntry.Client.on("onMail", res =>
    {
      Loom.QueueOnMainThread(() =>
      {
        NetWorkModule.Instance.GetMailList(null, null);
      });
    });

    _pomeloEntry.Client.on("onLock", res =>
    {
      Loom.QueueOnMainThread(() =>
      {
        Debug.Log("------> LOCK NOTIFY");
      });
    });
  }

  public static void Attachemnt()
  {
  }

  /// <summary>
  /// On code 200 the "mails" value is turned into text on the main thread and passed on; every
  /// failure gives failAction(null).
  /// </summary>
  public static void MailList(Action<string> successAction, Action<string> failAction)
  {
    var msg = new JsonObject { };
    ConnectorRequest(CmdMailList, msg,
        res =>
        {
          if (200 == res.Get<int>("code"))
          {
            var mails = res["mails"];
            Loom.QueueOnMainThread(() =>
            {
              successAction(mails.ToString());
            });
          } else
          {
            Loom.QueueOnMainThread(() => {
              failAction(null);
            });
          }
        }
        , (failCode) =>
          {
            Loom.QueueOnMainThread(() =>
            {
              failAction(null);
            });
          }, false, DataStoreKey.NO_STORE);
  }
  
  /// <summary>
  /// Claims one mail by id. Both success and failure receive null, on the main thread.
  /// </summary>
  public static void ReceiveJMail(long mailId, Action<string> successAction, Action<string> failAction)
  {
    var msg = new JsonObject
    {
      { "mailId", mailId},
    };
    ConnectorRequest(CmdReceiveJMail, msg,
        res =>
        {
          var code = res.Get<int>("code");
          if (200 == code)
          {
            Loom.QueueOnMainThread(() => {
              successAction(null);
            });
          } else
          {
            Loom.QueueOnMainThread(() => {
              failAction(null);
            });
          }
        }
        , (failCode) =>
          {
            Loom.QueueOnMainThread(() => {
              failAction(null);
            });
          }, false, DataStoreKey.NO_STORE);
  }

  /// <summary>
  /// Same flow as ReceiveJMail, on the global-mail route.
  /// </summary>
  public static void ReceiveGlobalMail(long mailId, Action<string> successAction, Action<string> failAction)
  {
    var msg = new JsonObject
    {
      { "mailId", mailId},
    };
    ConnectorRequest(CmdReceiveGlobalMail, msg,
        res =>
        {
          var code = res.Get<int>("code");
          if (200 == code)
          {
            Loom.QueueOnMainThread(() => {
              successAction(null);
            });
          } else
          {
            Loom.QueueOnMainThread(() => {
              failAction(null);
            });
          }
        }
        , (failCode) =>
        {
          Loom.QueueOnMainThread(() => {
            failAction(null);
          });
        }, false, DataStoreKey.NO_STORE);
  }

  /// <summary>
  /// Asks the server-list service for this channel and server version, signed with GetSign over
  /// partner id, version and timestamp. On return_code 1 the first server_info entry is used: its
  /// id goes into CalviTecConfig.ServerId, and its ip and port build SDKServer. An empty
  /// server_info throws inside successAction, which HttpRequest turns into a failure.
  /// </summary>
  public static void ServerList(Action successAction, Action failAction)
  {
    var channel = CalviTecConfig.Instance.Channel;
    var serverVersion = CalviTecConfig.Instance.ServerVersion;
    // The same divided timestamp is both signed and sent, so the two values always match.
    var timestamp = TimeHelper.CurrentLocalTime() / 1000;
    Debug.Log("server list timestamp : " + timestamp);
    var sign = GetSign(channel, serverVersion, timestamp);
    Debug.Log("sign => " + sign);
    var url = ossUrl + "servers_list?sign=" + sign + "&partner_id=" + channel
      + "&version=" + serverVersion + "&timestamp=" + timestamp;
    NetWorkModule.Instance.StartCoroutine(HttpRequest(url, result =>
    {
      Debug.Log(result);
      var returnCode = result.Get<int>("return_code");
      if (returnCode == 1)
      {
        var serverInfoList = result.Get<JsonArray>("server_info");
        var serverInfo = (JsonObject)serverInfoList[0];
        var serverIp = serverInfo.Get<string>("server_ip");
        var port = serverInfo.Get<int>("server_port");
        var serverId = serverInfo.Get<string>("server_id");
        CalviTecConfig.Instance.ServerId = serverId;
        CalviTecConfig.Instance.SDKServer = "http://" + serverIp + ":" + port + "/blast-master/";
        SetServerIp(serverIp, port);
        successAction();
        return;
      }
      failAction();
    }, failCode =>
    {
      failAction();
    }));
  }

  private static void SetServerIp(string serverIp, int port)
  {
  }

  /// <summary>
  /// Concatenates the fields and signKey, computes the MD5 of the UTF-8 bytes, and writes the
  /// 16-byte hash as 32 lowercase hex characters. Only 24 of them are returned, starting at index
  /// 3, so characters 0 to 2 and 27 to 31 are dropped.
  /// </summary>
  private static string GetSign(string partnerId, string version, long timestamp)
  {
    var str = partnerId + version + timestamp + signKey;
    var bytes = System.Text.Encoding.UTF8.GetBytes(str);
    var md5 = System.Security.Cryptography.MD5.Create();
    var result = md5.ComputeHash(bytes);
    var strBuilder = new System.Text.StringBuilder(40);
    for (int i = 0; i < result.Length; i++)
    {
      strBuilder.Append(result[i].ToString("x2"));
    }
    str = strBuilder.ToString();
    Debug.Log("sign : " + str);
    return str.Substring(3, 24);
  }


  /// <summary>
  /// Attaches an onTopup handler to the entry current at call time, ignoring the payload; InitEntry
  /// must have created that entry first.
  /// </summary>
  public static void OnTopup(Action successAction)
  {
    _pomeloEntry.Client.on("onTopup", result =>
    {
      successAction();
    });
  }

  /// <summary>
  /// Attaches an onShop handler to the current entry and passes each push payload unchanged to
  /// successAction; it needs an entry created by InitEntry.
  /// </summary>
  public static void OnShop(Action<JsonObject> successAction)
  {
    _pomeloEntry.Client.on("onShop", result =>
    {
      successAction(result);
    });
  }
}
}
