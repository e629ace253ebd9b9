/*
 * Holds the client's copy of the player's server data as a singleton created on first access. It
 * parses server JSON replies (player, extra account fields, props, levels, awards, friends, mail,
 * ranks and version info) into in-memory objects. Much of that data is also written to the local
 * DataStore, CoinService, LivesHelper and player prefs. DeserializeAllData is the main sync path:
 * it rebuilds the AllData dictionaries, calls the Save*ToLocal helpers, and ends with one
 * DataStore Save. Several checks (ads, shop limits, the rookie pack) read the stored values rather
 * than the in-memory ones, so they see only what earlier writes put there.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;
using net.Domain;
using Newtonsoft.Json;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Tutorial;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Utils;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using SimpleJson;
using net.pomelo;

public class NPlayer
{
    const int newPlayerUnlimited = 2*3600*1000;
    #region Variables

    /// <summary>
    /// Filled in place by DeserializeVersion; the object itself is never replaced, so references
    /// taken from VersionData stay current.
    /// </summary>
    private readonly AboutVersion _versionData = new AboutVersion();

    /// <summary>
    /// Filled in place by DeserializeClientVersion and exposed unchanged through the ClientVersoin
    /// property.
    /// </summary>
    private readonly ClientVersoin _clientVersoin = new ClientVersoin();

    private readonly PlayerData _player;
    public PlayerA _playerA;
    private readonly AllData _allData;

    private readonly List<Notice> _announce = new List<Notice>();

    private readonly List<SignDataListCell> _signCellLists = new List<SignDataListCell>();

    private int _enterLevelId, _enterLevelConsumCoin, _buyStepCount, _enterLevelStepAll,_starAwardIndex;
    private  int _SignStep;
    private  int _CurSign;
    private int _playerId;
    private DateTime _lastSignDate;
    private Dictionary<int, Topup> _topups;
    private Dictionary<int, SignData> _signDatas;
    private Dictionary<int,StarAward> _starAwards;
    private Dictionary<int,MailNotice> _mailNotices;
    private List<RouletteData> _rouletteDatas;

    private static NPlayer _instance;

    public static NPlayer Instance
    {
        // Created on first read; the constructor is public, so any other instance made with new
        // keeps its own separate state.
        get { return _instance ?? (_instance = new NPlayer()); }
    }

    public SimpleJson.JsonArray PropConfig;
    public SimpleJson.JsonArray SignConfig;
    public SimpleJson.JsonArray BuyStepConfig;
    public SimpleJson.JsonArray TutorialConfig;
    public string TopupText;
    public List<PropConfig> PropConfigs;
    #endregion

    public Mail Mail;
    public System.Collections.Generic.List<SimpleJson.JsonObject> AttachmentRes= new System.Collections.Generic.List<SimpleJson.JsonObject>();
    #region Init

    /// <summary>
    /// Starts AllData with empty level, prop, star award, buy award, activity and ad dictionaries.
    /// shopDatas is not created here: InitPlayer sets it, and so does DeserializeAllData when the
    /// reply has shopDatas. SetShopStatus needs it to exist.
    /// </summary>
    public NPlayer()
    {
        _player = new PlayerData();
        _playerA = new PlayerA();
        _allData = new AllData
        {
            levelDatas = new Dictionary<int, LevelData>(),
            propDatas = new Dictionary<int, PropData>(),
            starAwards = new Dictionary<int, int>(),
            buyAwards = new Dictionary<int, int>(),
            activities=new Dictionary<string, int>(),
            adDatas=new Dictionary<int, string>(),

        };

        Ranks = new List<RankData>();
        PlayerRank = new RankData();
    }

    //Propertyies

    public ClientVersoin ClientVersoin
    {
        get { return _clientVersoin; }
    }

    public List<SignDataListCell> SignDataLists
    {
        get { return _signCellLists; }
    }

    public PlayerData Player
    {
        get { return _player; }
    }

    public List<Notice> Announce
    {
        get { return _announce; }
    }

    /// <summary>
    /// Returns the same list object as SignDataLists, so a change made through either property is
    /// seen through both.
    /// </summary>
    public List<SignDataListCell> Sign
    {
        get { return _signCellLists; }
    }

    public AllData AllData
    {
        get { return _allData; }
    }

    public AboutVersion VersionData
    {
        get { return _versionData; }
    }

    public int EnterLevelId
    {
        get { return _enterLevelId; }
    }

    public int EnterLevelConsumCoin
    {
        get { return _enterLevelConsumCoin; }
    }

    public int BuyStepCount
    {
        get { return _buyStepCount; }
    }

    public int EnterLevelStepAll
    {
        get { return _enterLevelStepAll; }
    }

    public int SignStep
    {
        get { return _SignStep; }
        set { _SignStep = value; }
    }

    public int CurSign
    {
        get { return _CurSign; }
        set { _CurSign = value; }
    }

    public bool SignStatus { get; set; }

    public DateTime LastSignDate
    {
        get { return _lastSignDate; }
        set { _lastSignDate = value; }
    }

    public Dictionary<int, Topup> Topups
    {
        // Parsed from TopupText on the first read and cached afterwards. TopupText must therefore
        // be set before that read, and later changes to it are not picked up. GetTopupById reads
        // the cache field directly, so it needs this property to have been read once.
        get { return _topups ?? (_topups = Topup.GetTopups(TopupText)); }
    }

    public Dictionary<int, MailNotice> MailNotices
    {
        // Created empty on first read; SetMailNotices replaces the whole dictionary.
        get { return _mailNotices ?? (_mailNotices = new Dictionary<int, MailNotice>()); }
        set { _mailNotices = value; }
    }

    public Dictionary<int, SignData> SignDatas
    {
        get
        {
            // Reloads whenever the cache is null or empty, so an empty result from GetSignDatas
            // triggers a fresh load on every read.
            if (_signDatas == null || _signDatas.Count == 0)
            {
                _signDatas = SignData.GetSignDatas();
            }
            return _signDatas;
        }
    }

    public List<RouletteData> RouletteDatas
    {
        get
        {
            // Same reload rule as SignDatas: an empty list is fetched again on each access.
            if (_rouletteDatas == null || _rouletteDatas.Count == 0)
            {
                _rouletteDatas = RouletteData.GetRouletteDatas();
            }
            return _rouletteDatas;
        }
    }

    public Dictionary<int, StarAward> StarAwards
    {
        get
        {
            // Same reload rule: an empty star award map is fetched again on each access.
            if (_starAwards == null || _starAwards.Count==0)
            {
                _starAwards = StarAward.GetStarAwards();
            }
            return _starAwards;
        }
    }

    public int PlayerId
    {
        get { return _playerId; }
        set
        {
            _playerId = value;
            // Every assignment also passes the id to TalkingDataDemoScript, including one that
            // repeats the current value.
            TalkingDataDemoScript.setPlayerId(_playerId);
        }
    }

    /// <summary>
    /// The name the player shows: the nickname, or the account name when there is none.
    /// </summary>
    public string PlayerName
    {
        // An empty nickname counts the same as a missing one; when Name is also null the result is
        // an empty string rather than null.
        get { return string.IsNullOrEmpty(_player.Nickname) ? _player.Name ?? string.Empty : _player.Nickname; }
    }

    public List<NewPlayerTaskInterface> Tasks { get; set; }

    public List<newbieTaskRecords> TaskRecords { get; set; }

    public NewPlayerTask NewTask { get; set; }

    public Activity Activity { get; set; }

    public bool ToDayFirstTimeInMapManagerAd { get; set; }


    public void SetSignDate (long ticks)
    {
        // A value of 0 means the server has no sign date, so the previous _lastSignDate is kept.
        if (ticks == 0)
        {
            return;
        }
        _lastSignDate = TimeHelper.LongToDateTime(ticks);
    }

    public bool CanSign()
    {
        // True only when CurSign is strictly greater than SignStep; for example CurSign 3 with
        // SignStep 3 gives false, and CurSign 4 gives true.
        return CurSign > SignStep ? true : false;
    }


    public void InitPlayer()
    {
        try
        {
            // Star award and activity states come from the local DataStore, so values saved in an
            // earlier session are present before any server reply arrives.
            _allData.starAwards = ReadStarAwardStatus();
            _allData.activities = ReadActivitiesStatus();
            // Shop and ad counts start empty until DeserializeAllData fills them. The three
            // callbacks passed to OnSalePacksHelperReady below do nothing. Any exception is only
            // logged, which can leave some of these fields set and others not.
            _allData.shopDatas = new Dictionary<int, int>();
            _allData.adDatas = new Dictionary<int, string>();
            ShopDataHelper.OnSalePacksHelperReady((sdh) =>
            {

            },
            ()=>
            {

            },
            ()=>
            {

            });
        }
        catch (Exception ex)
        {
            LogManager.Debug(LogTags.IO, "NPlayer > InitPlayer ex {0}", ex);
        }
    }

    #endregion

    #region Sign

    public void DeserializeSignDataCells(JsonArray ja)
    {
        // Clearing first makes each call replace the list instead of adding to it. Each element's
        // "props" value is itself a JSON string, which Newtonsoft turns into the item list.
        _signCellLists.Clear();
        for (int i = 0; i < ja.Count; i++)
        {
            var cell = new SignDataListCell();
            JsonObject jo = (JsonObject)ja[i];
            cell._sort = jo.Get<int>("id");
            cell.SignItems = JsonConvert.DeserializeObject<List<SignDataItem>>(jo.Get<string>("props"));
            _signCellLists.Add(cell);
        }
    }

    #endregion

    #region Announce

    public void DeserializeAnnounce(JsonArray ja)
    {
        // Notices are appended without clearing, so a second call keeps the earlier entries and
        // can hold the same id twice.
        for (int i = 0; i < ja.Count; i++)
        {
            Notice notice = new Notice();
            JsonObject jo = (JsonObject)ja[i];
            notice.Id = jo.Get<int>("id");
            notice.Content = jo.Get<string>("content");
            notice.Subject = jo.Get<string>("subject");
            notice.CreateTime = jo.Get<DateTime>("createdAt");
            notice.UpdateTime = jo.Get<DateTime>("updatedAt");
            _announce.Add(notice);
        }
    }

    #endregion

    #region Friend

    public void DeserializeFriend(JsonArray ja)
    {
        for (int i = 0; i < ja.Count; i++)
        {
            JsonObject jo = (JsonObject)ja[i];
            
            string fId = jo.Get<string>("id");
            string tId = jo.Get<string>("toId");
            // self is decided before the swap below: it is true only when the record's "id" and
            // "toId" are the same player.
            bool self = fId == tId;
            string sid = PlayerId.ToString();
            // The other player's id is the one kept. When "id" is this player's own id, "toId" is
            // used instead; otherwise "id" stays.
            if (sid.Equals(fId))
            {
                fId = tId;
            }
            
            // Uses the server nickname when present. Otherwise the default-name text followed by
            // the friend id, or the "me" text when the record points to the player themself.
            string nickname = !string.IsNullOrEmpty(jo.Get<string>("nickname"))
                ? jo.Get<string>("nickname")
                : !self
                    ? TranslationHelper.Instance.GetTextValue("strDefaultNickName") + fId
                    : TranslationHelper.Instance.GetTextValue("me");
            int levelProgress = jo.Get<int>("levelProgress");
            int allStar = jo.Get<int>("allStar");
            string avatarUrl = jo.Get<string>("avatarUrl") ?? string.Empty;
            // A missing offline time becomes "0" and a missing avatar becomes an empty string, so
            // GameFriend never receives null for these.
            string lastOfflineAt = jo.Get<string>("lastOfflineAt") ?? "0";
            int lastDayGates = jo.Get<int>("lastDayGates");
            int lastDayStar = jo.Get<int>("lastDayStar");

            GameFriendsHelper.Add(new GameFriend(nickname, fId, levelProgress, avatarUrl, allStar,
                false, lastOfflineAt, lastDayStar, lastDayGates));
        }
    }

    #endregion

    #region AboutVersion

    public void DeserializeClientVersion(JsonObject jo)
    {
        try
        {
            // Fields are set one after another. An exception stops at the failing field, leaves
            // the earlier fields updated and the later ones unchanged, and is only logged.
            _clientVersoin.currentVersion = jo.Get<string>("currentVersion");
            _clientVersoin.minVersion = jo.Get<string>("minVersion");
            _clientVersoin.name = jo.Get<string>("name");
            _clientVersoin.downloadUrl = jo.Get<string>("downloadUrl");
            _clientVersoin.desc = jo.Get<string>("desc");
            _clientVersoin.tag = jo.Get<string>("tag");
        }
        catch (Exception ex)
        {
            LogManager.Debug(LogTags.NETWORK, "NPlayer > DeserializeVersion ex {0}", ex);
        }
    }


    public void DeserializeVersion(JsonObject jo)
    {
        try
        {
            // Same partial-update behaviour as DeserializeClientVersion if a read throws.
            _versionData.Version = jo.Get<string>("version");
            _versionData.QQ = jo.Get<string>("qq");
            _versionData.Telephone = jo.Get<string>("telphone");
            _versionData.CompanyName = jo.Get<string>("company");
            _versionData.CompanyDesc = jo.Get<string>("companyDesc");
            _versionData.UpdateDesc = jo.Get<string>("updateDesc");
            _versionData.AndroidUpdateDesc = jo.Get<string>("androidUpdateDesc");
        }
        catch (Exception ex)
        {
            LogManager.Debug(LogTags.NETWORK, "NPlayer > DeserializeVersion ex {0}", ex);
        }
    }

    #endregion

    #region Player
    public void DeserializePlayer(JsonObject jo)
    {
        try
        {
            // Fields are copied in order. An exception leaves the rest unset and also skips every
            // local save below, because they share this try block.
            _player.Id = jo.Get<int>("id");
            _player.ServerId = jo.Get<int>("serverId");
            _player.Name = jo.Get<string>("name");
            _player.Nickname = jo.Get<string>("nickname");
            _player.UserId = jo.Get<int>("userId");

            _player.CreateTime = jo.Get<long>("createTime");
            _player.Disable = jo.Get<bool>("disable");
            _player.Level = jo.Get<int>("level");
            _player.Coin = jo.Get<int>("coin");
            _player.Gold = jo.Get<int>("gold");
            _player.Stamina = jo.Get<int>("stamina");
            _player.LevelProgress = jo.Get<int>("levelProgress");
            _player.AllScore = jo.Get<int>("allScore");
            _player.AllStar = jo.Get<int>("allStar");
            _player.GmLevel = jo.Get<int>("gmLevel");

            

            // GuideStep backend sends a Dictionary<int, bool> as Dictionary<int, int>.
            if (jo["guideStep"] != null) {
                string guideStep = jo["guideStep"].ToString();
                var guideSteps = JsonConvert.DeserializeObject<Dictionary<int, int>>(guideStep);
                if(_player.GuideStep == null)
                {
                    _player.GuideStep = new Dictionary<int, bool>();
                }
                foreach (KeyValuePair<int, int> kvp in guideSteps) {
                    if(_player.GuideStep.ContainsKey(kvp.Key))
                        _player.GuideStep[kvp.Key] = kvp.Value == 1;
                    else
                        _player.GuideStep.Add(kvp.Key, kvp.Value == 1);
                }
            }
            // BoosterStep
            _player.BoosterStep = jo.Get<int>("boosterStep");
            // The server sends the unlimited-lives end as a long timestamp, which TimeHelper turns
            // into a DateTime.
            long unlimitedLivesLongValue = jo.Get<long>("unlimitedLives");
            _player.UnlimitedLives = TimeHelper.LongToDateTime(unlimitedLivesLongValue);
            long wheelSpinTime = jo.Get<long>("wheelSpinTime");
            int wheelSpinCount = jo.Get<int>("wheelSpinCount");

            // After parsing, the data is pushed to local systems in turn: coin balances, tutorial
            // progress, the unlimited-lives end, the furthest map level, the first-play flag, and
            // wheel spin data. A single Save at the end persists them.
            SaveBalanceToLocal();
            TutorialHelper.SaveTutorialProgress(_player.GuideStep, (int) _player.BoosterStep);
            DataStore.Services.GetDataService().SetValue(DataStoreKey.UnlimitedLives,
                                                            new UserUnlimitedLivesData { EndTime = _player.UnlimitedLives });
            // The highest open map level is one past the last completed level; for example
            // LevelProgress 12 stores 13.
            DataStore.Services.GetDataService().SetValue(DataStoreKey.MaxMapLevel,_player.LevelProgress + 1);
            // FirstPlayFlag is only ever set to true here, never cleared, so a player with
            // LevelProgress 0 keeps whatever flag was stored before.
            if (_player.LevelProgress > 0)
            {
                DataStore.Services.GetDataService().SetValue(DataStoreKey.FirstPlayFlag,true);
            }
            DataStore.Services.GetDataService().SetValue(DataStoreKey.WheelCostData, new WheelCostData
            {
                LastSpinTime = TimeHelper.LongToDateTime(wheelSpinTime),
                SpinCount = wheelSpinCount,
            });
            DataStore.Services.GetDataService().Save();
        }
        catch (Exception ex)
        {
            Debug.LogFormat(LogTags.NETWORK, "NPlayer > DeserializePlayer ex {0}", ex);
            LogManager.Debug(LogTags.NETWORK, "NPlayer > DeserializePlayer ex {0}", ex);
        }
    }

    public void DeserializePlayerA(JsonObject jo)
    {

        try
        {
            _playerA.Id = jo.Get<int>("id");

            _playerA.GameDay = jo.Get<int>("gameDay");
            _playerA.OnlineDay = jo.Get<int>("onlineDay");
            _playerA.OnlineTime = jo.Get<long>("onlineTime");
            _playerA.LastOffline = jo.Get<long>("lastOffline");
            _playerA.LastRecoveryTime = jo.Get<long>("lastRecoveryAt");
            _playerA.LastDayStar = jo.Get<int>("lastDayStar");
            _playerA.LastDayGates = jo.Get<int>("lastDayGates");
            _playerA.SignAt = jo.Get<long>("signAt");
            // Unlike SetSignDate, a SignAt of 0 is converted as well rather than skipped. The
            // resulting date is stored under LastSign without a Save call, so it is persisted by
            // the next Save elsewhere.
            _lastSignDate = TimeHelper.LongToDateTime(_playerA.SignAt);
            DataStore.Services.GetDataService().SetValue(DataStoreKey.LastSign,_lastSignDate);
            NetWorkModule.Instance.Test();
        }
        catch (Exception ex)
        {
            LogManager.Debug(LogTags.NETWORK, "NPlayer > DeserializePlayerA ex {0}", ex);
        }

    }

    public void DeserializeFriendCellData(string toId, string name , string avatarurl, JsonObject jo)
    {
        // Expects a "levelDatas" array. For each entry a FriendCellData for this friend is
        // registered under that level id.
        JsonArray levelDatas = (JsonArray)jo["levelDatas"];
        for (int i = 0; i < levelDatas.Count; i++)
        {
            int id = ((JsonObject)levelDatas[i]).Get<int>("id");
            int highestScore = ((JsonObject) levelDatas[i]).Get<int>("highestScore");
            var cell = new FriendCellData(name, toId, highestScore, avatarurl, false);
            // The last argument is true only for the first entry handled in this call.
            GameFriendsHelper.SetFriendsCellDataByLevel(id,cell,i==0);
        }
    }

    #endregion

    #region ParseDeserialize

    private string GetLimitTime(String v)
    {
        string limittime = "[0,0]";
        limittime = v.Replace("[", string.Empty);
        limittime = limittime.Replace("]", string.Empty);
        return limittime;
    }


    /// <summary>
    /// Turns the server's JSON array of timestamps into a comma list of client times, keeping
    /// the last propNum entries. Example: five stamps with propNum 2 gives start 3, and the
    /// elements at index 3 and 4 are kept. Empty input or a parse failure gives an empty string.
    /// </summary>
    private string ConvertServerLimitsToLocal(string limits, int propNum)
    {
        if (string.IsNullOrEmpty(limits))
        {
            return string.Empty;
        }

        try
        {
            long[] stamps = Newtonsoft.Json.JsonConvert.DeserializeObject<long[]>(limits);
            System.Text.StringBuilder builder = new StringBuilder();
            // Clamped so that asking for more entries than exist keeps all of them; for example
            // three stamps with propNum 5 gives -2, clamped to 0.
            int start = stamps.Length - propNum;
            start = start <= 0 ? 0 : start;
            int i = 0;
            foreach (long l in stamps)
            {
                if (i++ >= start)
                {
                    // Each kept stamp is converted with ServerTimeToClientTime and followed by a
                    // comma; the trailing comma is trimmed below, and an empty array gives an
                    // empty string.
                    builder.AppendFormat("{0},", TimeHelper.ServerTimeToClientTime(l));
                }
            }
            string result = builder.ToString();
            if (result.EndsWith(","))
            {
                result = result.TrimEnd(',');
            }

            return result;

        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Each section only replaces its dictionary when its key is in the reply; starAwards is the
    /// exception and is always rebuilt. Any exception aborts the rest of the method, including the
    /// local saves at the end, and is only logged.
    /// </summary>
    public void DeserializeAllData(JsonObject jo)
    {
        try
        {
            //道具
            if (jo.ContainsKey("propDatas"))
            {
                JsonObject props = (JsonObject)jo["propDatas"];
                JsonObject propTimeLimits = new JsonObject();
                if (jo.ContainsKey("propTimeLimits"))
                {
                    propTimeLimits = (JsonObject)jo["propTimeLimits"];
                }
                // Only outer keys "0" through "28" are read, so entries under any other key are
                // dropped. The dictionary is keyed by each entry's inner "id". A repeated id makes
                // Add throw, which aborts the whole method.
                int count = 28;
                _allData.propDatas = new Dictionary<int, PropData>();
                for (int i = 0; i <= count; i++)
                {
                    if (props.ContainsKey(i.ToString()))
                    {
                        JsonObject j = (JsonObject)props[i.ToString()];
                        if (j != null)
                        {
                            int id = j.Get<int>("id");

                            // -1 is the fallback for a prop with no time limits. A bare -1 is not
                            // a JSON array, so the parse in ConvertServerLimitsToLocal throws and
                            // the stored limitTime becomes an empty string.
                            string limitTime = "-1";
                            if (propTimeLimits.ContainsKey(id.ToString()))
                            {
                                // The time limits are keyed by the prop id.
                                limitTime = propTimeLimits[id.ToString()].ToString();
                            }
                            PropData pd = new PropData
                            {
                                id = id,
                                number = j.Get<int>("number"),
                                limitTime = ConvertServerLimitsToLocal(limitTime, j.Get<int>("number"))
                            };
                            _allData.propDatas.Add(id, pd);
                        }
                    }
                }
            }
            if (jo.ContainsKey("levelDatas"))
            {
                JsonObject levels = (JsonObject)jo["levelDatas"];
                _allData.levelDatas = new Dictionary<int, LevelData>();
                // Levels are read from 1 upward and reading stops at the first missing key; for
                // example keys 1, 2, 3 and 5 store only levels 1 to 3.
                for (int i = 1; i <= Constants.MaxLevel; i++)
                {
                    if (levels.ContainsKey(i.ToString()))
                    {
                        JsonObject j = (JsonObject)levels[i.ToString()];
                        int id=j.Get<int>("id");
                        _allData.levelDatas.Add(id, new LevelData
                        {
                            id = id,
                            firstThroughTime = j.Get<long>("firstThroughTime"),
                            highestScore = j.Get<int>("highestScore"),
                            highestScoreTime = j.Get<long>("highestScoreTime"),
                            star = j.Get<int>("star"),
                        });
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // starAwards may be absent (a player who has won none yet); no star awards are kept then.
            JsonObject stars = jo.ContainsKey("starAwards") ? (JsonObject)jo["starAwards"] : new JsonObject();

            _allData.starAwards = new Dictionary<int, int>();
            // Section keys run from 1 to StarsRewardManager.Sections; sections the server did not
            // send are simply absent.
            for (int i = 1; i <= StarsRewardManager.Sections; i++)
            {
                if (stars.ContainsKey(i.ToString()))
                {
                    int index = Convert.ToInt32(stars[i.ToString()]);
                    _allData.starAwards[i] = index;

                }
            }
            //保存到本地
            StarsRewardManager.SaveToLocal(_allData.starAwards);
            if (jo.ContainsKey("buyAwards"))
            {
                _allData.buyAwards = new Dictionary<int, int>();
				JsonObject json = (JsonObject)jo["buyAwards"];
				// Only pack keys "0" through "15" are read; the dictionary is fresh, so Add cannot
				// hit a duplicate key.
				for (var i = 0; i < 16; i++)
				{
					if (json.ContainsKey(i.ToString()))
					{
						int index = Convert.ToInt32(json[i.ToString()]);
						_allData.buyAwards.Add(i, index);
					}
				}
			}

            if (jo.ContainsKey("activities"))
            {
                _allData.activities =new Dictionary<string, int>();
                string str = jo["activities"].ToString();
                var json=Calvitec.MatchEngine.Libs.SimpleJSON.JSONNode.Parse(str);
               
                foreach (var item in json.KeyValuePairs)
                {
                    // Each value goes through int.Parse, so a non-numeric value throws and stops
                    // the rest of the sync.
                    _allData.activities.Add(item.Key,int.Parse(item.Value));
                    
                }
            }
            if (jo.ContainsKey("shopDatas"))
            {
                string str = jo["shopDatas"].ToString();
                var json = Calvitec.MatchEngine.Libs.SimpleJSON.JSONNode.Parse(str);
                // When the parse gives null, the previous shopDatas object (which may still be
                // null) is kept.
                if (json != null)
                {
                    _allData.shopDatas = new Dictionary<int, int>();
                    foreach (var item in json.KeyValuePairs)
                    {
                        _allData.shopDatas.Add(int.Parse(item.Key), int.Parse(item.Value));
                    }
                }
                
            }
            if (jo.ContainsKey("adDatas"))
            {
                _allData.adDatas=new Dictionary<int, string>();
                string str = jo["adDatas"].ToString();
                var json = Calvitec.MatchEngine.Libs.SimpleJSON.JSONNode.Parse(str);
                
                foreach (var item in json.KeyValuePairs)
                {
                    // Each ad entry is a "count@time" string; quotes left over from the JSON text
                    // are stripped first.
                    string countAtTime=item.Value.ToString().Replace("\"",string.Empty);
                    int index=int.Parse(item.Key);
                    string[] v=countAtTime.Split('@');
                    if (v.Length==2)
                    {
                        long time=long.Parse(v[1]);
                        long midnight=TimeHelper.GetMidnight(0);
                        // A time before today's midnight means the count belongs to an earlier
                        // day. It is reset to "0@" followed by the midnight value, so a stale
                        // "2@t" becomes a count of 0. Entries that do not split into exactly two
                        // parts are stored unchanged.
                        if (time<midnight)
                        {
                            countAtTime="0@"+midnight;
                        }
                    }

                    _allData.adDatas.Add(index,countAtTime);
                }
                // The ad map is written to the DataStore right away; the Save call at the end of
                // the method persists it.
                SaveADDatasToLocal();
            }

            if (jo.ContainsKey("roles"))
            {
                string roleStr = jo["roles"].ToString();
                // The array text loses its outer brackets only; for example [1,3] is passed on as
                // 1,3.
                var roleId = roleStr.TrimEnd(']').TrimStart('[');
                GamePrefs.SetBoughtRoles(roleId);
            }

            if (jo.ContainsKey("roleIndex"))
            {
                int roleIndex =jo.Get<int>("roleIndex");
                GamePrefs.SetRole(roleIndex);
            }
            
            // These writes go into the DataStore and the Save that follows persists them together.
            // SaveLivesToLocal uses the recovery time from the last DeserializePlayerA call, so
            // that method should run first for the lives timer to be current.
            SaveActivitiesToLocal();
            SaveLevelDataToLocal();
            SaveBoostersToLocal();
            SaveLivesToLocal();
            SaveBalanceToLocal();
            SaveShopDatasToLocal();
            DataStore.Services.GetDataService().Save();
        }
        catch (Exception ex)
        {
            LogManager.Debug(LogTags.NETWORK, "NPlayer > DeserializeAllData ex {0}", ex);
        }
    }

    #endregion

    #region Rank

    #region FriendLeadboard
    public void DeserializeLevelFriendRank(JsonArray ja)
    {
        foreach (JsonObject data in ja)
        {
            int playerId = data.Get<int>("playerId");

            // The "data" field is parsed again as its own JSON text, and an entry whose text does
            // not parse is skipped.
            JSONNode jo = JSON.Parse(data["data"].ToString());
            if (jo != null)
            {
                int levelId = jo["id"].AsInt;

                int highestScore = jo["highestScore"].AsInt;


                GameFriend g = GameFriendsHelper.GetGameFriendById(playerId.ToString());
                // Only players already known to GameFriendsHelper are added; other rank rows are
                // dropped.
                if (g != null)
                {
                    FriendCellData cell = new FriendCellData(g.Name, playerId.ToString(), highestScore, g.CustomImageUrl, false);
                    // true only while no friend cell data exists yet, so within one call it is set
                    // for the first cell added.
                    bool first = GameFriendsHelper.GetFriendsCellDataByLevelCount() == 0;
                    GameFriendsHelper.SetFriendsCellDataByLevel(levelId, cell, first);
                }
            }

        }

    }

    #endregion

    public StarAward GetCurrentStarAward()
    {
        return null;
    }

    public int GetStarSlideMinValue()
    {
        return 0;
    }

    #endregion

    private void SaveBalanceToLocal()
    {
        // Gold is passed to ForceBalance and Coin to ForceGold.
        CoinService.ForceBalance(_player.Gold);
        CoinService.ForceGold(_player.Coin);
    }

    #region ShopDatas

    private void SaveShopDatasToLocal()
    {
        DataStore.Services.GetDataService().SetValue(DataStoreKey.ShopDatas, _allData.shopDatas);
    }
   

    private void ResetAdDatas()
    {
        foreach (var adData in _allData.adDatas)
        {

        }
    }

    private void SaveADDatasToLocal()
    {
        DataStore.Services.GetDataService().SetValue(DataStoreKey.ADDatas,_allData.adDatas);
    }
    #endregion

    #region Life
    private void SaveLivesToLocal()
    {
        // The lives timer reference is set one full life interval before the last server recovery:
        // LastRecoveryTime minus TimeInSecondsForLive converted to milliseconds by the factor
        // 1000. Stamina is cast to int for the lives count.
        DateTime time = TimeHelper.LongToDateTime(_playerA.LastRecoveryTime - Constants.TimeInSecondsForLive * 1000);
        var userLifeData = new UserLivesData()
        {
            ConnetTimer = time, InGame = true, NumberOfLives = (int)_player.Stamina
        };
        LivesHelper.UpdateLives(userLifeData, true);
    }

    #endregion

    #region LocalLevelData
    private void GetLocalLevelData()
    {
        _allData.levelDatas=new Dictionary<int, LevelData>();
        Dictionary<int, UserLevelData> levelDatas = UserLevelDataHelper.GetAllLevelsData();
        foreach (var item in levelDatas)
        {
            var v = item.Value;
            
            _allData.levelDatas[v.LevelNo] = new LevelData
            {
                id = v.LevelNo,
                highestScore = v.Score,
                star = v.StarsWon,
            };
        }

    }
    private void SaveLevelDataToLocal()
    {
        var levels = _allData.levelDatas;
        var levelsData = UserLevelDataHelper.GetAllLevelsData();
        // The stored level map is cleared and rebuilt entirely from _allData.levelDatas, so levels
        // known only locally are dropped.
        levelsData.Clear();
        foreach (KeyValuePair<int, LevelData> kvp in levels)
        {
            var level = kvp.Value;
            levelsData[level.id] = new UserLevelData(level.id, level.star, level.highestScore, true, true, level.firstThroughTime, level.highestScoreTime);
        }
        // Adds an entry for the next playable level, LevelProgress + 1, with no stars and no
        // score, overwriting any record under that key. The entry's own level number comes from
        // _player.Level.
        levelsData[_player.LevelProgress + 1] = new UserLevelData(_player.Level, 0, 0, false, true);
        DataStore.Services.GetDataService().SetValue(DataStoreKey.UserLevelData, levelsData);
    }

    public void SaveLevelData(UserLevelData userLevelData)
    {
        // Updates memory only; the change reaches the DataStore the next time SaveLevelDataToLocal
        // runs.
        _allData.levelDatas[userLevelData.LevelNo] = new LevelData()
        {
            id = userLevelData.LevelNo,
            firstThroughTime = userLevelData.FirstPassTime,
            highestScoreTime = userLevelData.BestTime,
            highestScore = userLevelData.Score,
            star = userLevelData.StarsWon,
        };
    }
    #endregion

    private void SaveActivitiesToLocal()
    {
        DataStore.Services.GetDataService().SetValue(DataStoreKey.ActivitiesStatus,_allData.activities);
    }


    #region SaveBoosters
    public void SaveBoostersToLocal()
    {
        // The stored booster map is fetched and cleared, then rebuilt from AllData.propDatas. If
        // nothing is stored yet, a new map is used instead.
        Dictionary<BoosterType, BoosterStoreItem> storeBoosterItems =
                (Dictionary<BoosterType, BoosterStoreItem>)DataService.GetInstance().GetValue(DataStoreKey.Boosters)
                    ?? new Dictionary<BoosterType, BoosterStoreItem>();
        storeBoosterItems.Clear();

        var boosterTypes = AllData.propDatas;
        foreach (KeyValuePair<int, PropData> booster in boosterTypes)
        {
            // Prop ids are cast to SaleItemType and mapped to booster types. If two props map to
            // the same booster type, the Add below throws.
            BoosterType boosterType = CommonUtils.SaleTypeToBoosterType((SaleItemType)booster.Key);
            string limitTime = booster.Value.limitTime == "-1" ? string.Empty : booster.Value.limitTime;
            // A prop with no time-limit entries is skipped when CommonUtils marks its booster type
            // as time-limited; other boosters are stored with an empty limit.
            if (string.IsNullOrEmpty(limitTime) && CommonUtils.IsPropLimit(boosterType)) {
                continue;

            }
            storeBoosterItems.Add(boosterType, new BoosterStoreItem(boosterType, booster.Value.number, limitTime));
        }

        DataStore.Services.GetDataService().SetValue(DataStoreKey.Boosters, storeBoosterItems);
        DataStore.Services.GetDataService().Save();
    }
    #endregion

    #region Activities
    public void SetBuyAwardState()
    {
        var tBuyAwardState = (Dictionary<int, int>)DataStore.Services.GetDataService().GetValue(DataStoreKey.BuyAward)??new Dictionary<int, int>();
        // The stored map is replaced in full by the in-memory buyAwards, then saved.
        tBuyAwardState.Clear();

        var data = AllData.buyAwards;

        foreach (var item in data)
        {
            tBuyAwardState.Add(item.Key,item.Value);
        }
        DataStore.Services.GetDataService().SetValue(DataStoreKey.BuyAward, tBuyAwardState);
		DataStore.Services.GetDataService().Save();
	}

    public void SetBuyAwardState(int packId, int count = 1)
    {
		var tBuyAwardState = (Dictionary<int, int>)DataStore.Services.GetDataService().GetValue(DataStoreKey.BuyAward) ?? new Dictionary<int, int>();
        int tcount = 0;
        if (AllData.buyAwards.ContainsKey(packId))
        {
            tcount = AllData.buyAwards[packId];
        }
        // Adds to the in-memory count, not the stored one; for example buyAwards[8] = 1 with the
        // default count gives 2. Afterwards AllData.buyAwards is the stored dictionary object
        // itself.
        tBuyAwardState[packId] = tcount + count;
        AllData.buyAwards = tBuyAwardState;
        DataStore.Services.GetDataService().SetValue(DataStoreKey.BuyAward, tBuyAwardState);
        DataStore.Services.GetDataService().Save();
    }

    public void SaveStarAwardState()
    {
        var tStarAwardState= (Dictionary<int, int>)DataStore.Services.GetDataService().GetValue(DataStoreKey.StarAwardNet)??new Dictionary<int, int>();
        // Overwrites the stored StarAwardNet map with the current in-memory one before building
        // the prefs string.
        tStarAwardState.Clear();
        
        var data = AllData.starAwards;

        foreach (var item in data)
        {
            tStarAwardState.Add(item.Key, item.Value);
        }
        DataStore.Services.GetDataService().SetValue(DataStoreKey.StarAwardNet, tStarAwardState);
        DataStore.Services.GetDataService().Save();

        int count=StarsRewardManager.GetMapRewardsInfos().Count;
        StringBuilder stringBuilder=new StringBuilder();
        // Builds one value per map reward section: the stored index minus 1 when the section is
        // present, 0 otherwise, each followed by a comma. For example three sections with {1:2,
        // 3:1} give "1,0,0,".
        for (int i = 0; i < count; i++)
        {
            if (AllData.starAwards.ContainsKey(i+1))
            {
                stringBuilder.Append(AllData.starAwards[i+1]-1);
            }
            else
            {
                stringBuilder.Append(0);
            }
            stringBuilder.Append(",");
        }
        IDSPlayerPrefs.SetString(IDSPlayerPrefsKeys.StarsReward.ToString(), stringBuilder.ToString());
        IDSPlayerPrefs.Save();
    }

    public void SaveStarAwardState(int secId,int rewardIndex)
    {
        var tStarAwardState = (Dictionary<int, int>)DataStore.Services.GetDataService().GetValue(DataStoreKey.StarAwardNet) ?? new Dictionary<int, int>();
        // Sets one section in memory and in the stored map, then saves.
        _allData.starAwards[secId] = rewardIndex;
        tStarAwardState[secId] = rewardIndex;
        DataStore.Services.GetDataService().SetValue(DataStoreKey.StarAwardNet, tStarAwardState);
        DataStore.Services.GetDataService().Save();
    }

    public Dictionary<int,int> ReadStarAwardStatus()
    {
        // Returns an empty map when nothing is stored yet; InitPlayer uses this to seed
        // AllData.starAwards.
        Dictionary<int, int> tStarAwardState =
            (Dictionary<int, int>)DataStore.Services.GetDataService().GetValue(DataStoreKey.StarAwardNet)
            ?? new Dictionary<int, int>();
        return tStarAwardState;
    }
    public Dictionary<string,int> ReadActivitiesStatus()
    {
        // Returns an empty map when nothing is stored yet; InitPlayer uses this to seed
        // AllData.activities.
        Dictionary<string, int> tactivities =
            (Dictionary<string, int>)DataStore.Services.GetDataService().GetValue(DataStoreKey.ActivitiesStatus)
            ?? new Dictionary<string, int>();

        return tactivities;
    }
    #endregion

    public Topup GetTopupById(string id)
    {
        // Int32.Parse throws on a non-numeric id, and the dictionary lookup throws for an unknown
        // one. _topups is read directly, so the Topups property must have been read before this
        // call.
        int proId = Int32.Parse(id);
        return _topups[proId];
    }


    #region Mail

    public void SetMailNotices(JsonArray mailArray)
    {
        // Each call starts from a new dictionary, so mail from earlier calls is discarded.
        _mailNotices = new Dictionary<int, MailNotice>();

        for (int i = 0; i < mailArray.Count; i++)
        {
            JsonObject mail = (JsonObject)mailArray[i];
            var item = new MailNotice
            {
                Id = mail.Get<int>("id"),
                Content = mail.Get<string>("content"),
                CreateTime = TimeHelper.LongToDateTime(mail.Get<long>("createTime")),
                CreatedAt = mail.Get<DateTime>("createdAt"),
                UpdateAt = mail.Get<DateTime>("updatedAt"),
                Subject = mail.Get<string>("subject"),
                Type = mail.Get<int>("type"),
            };
            //固定道具
            if (item.Type == 3)
                HasFixedNotice = true;
            item.Awards = new List<AwardItem>();
            // The attachment is a JSON array of objects. In each object every key is a prop id and
            // its value is the count; for example [{"5":2,"7":1}] gives two awards.
            string tAttachment = mail["attachment"].ToString();
            try
            {
                if (string.IsNullOrEmpty(tAttachment) == false)
                {
                    var attachments = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonArray>(tAttachment);
                    for (int index = 0; index < attachments.Count; index++)
                    {
                        var jo = (SimpleJson.JsonObject)attachments[index];
                        foreach (var key in jo.Keys)
                        {
                            AwardItem award = new AwardItem();
                            object propNum;
                            if (jo.TryGetValue(key, out propNum))
                            {
                                award.PropId = Convert.ToInt32(key);
                                award.PropNum = Convert.ToInt32(propNum);
                                item.Awards.Add(award);

                            }
                        }

                    }
                }
                
				// A repeated mail id makes Add throw, which is caught below.
				_mailNotices.Add(item.Id, item);
            }
            catch (Exception e)
            {
                // Any failure clears every mail gathered so far, but the loop continues, so only
                // mail after the failing one remains.
                _mailNotices.Clear();
                Debug.LogError("MailNotices.Deserialize.error..." + e);
            }
        }
    }

    #endregion

    #region RookiePackgeInfo
    public bool RookiePackgeState()
    {
        // Pack id 8 is the fixed pack checked here.
        int id = 8;
        var tBuyAwardState = (Dictionary<int, int>)DataStore.Services.GetDataService().GetValue(DataStoreKey.BuyAward) ?? new Dictionary<int, int>();
        int tcount = 0;
        if (tBuyAwardState.ContainsKey(id))
        {
            tcount = tBuyAwardState[id];
        }
        // True while the topup's BuyCount is higher than the stored purchase count; for example
        // BuyCount 1 with stored 0 gives true, and after SetBuyAwardState(8) stores 1 it gives
        // false.
        return Instance.Topups[id].BuyCount > tcount;
    }
    #endregion

    public void DeserializeSelf(JsonObject player, JsonObject playerA)
    {
        string fId = player.Get<string>("id");
        // Unlike DeserializeFriend there is no "me" fallback: a missing nickname always becomes
        // the default-name text followed by the id.
        string nickname = !string.IsNullOrEmpty(player.Get<string>("nickname"))? player.Get<string>("nickname"):TranslationHelper.Instance.GetTextValue("strDefaultNickName") + fId;
        
        int levelProgress = player.Get<int>("levelProgress");
        int allStar = player.Get<int>("allStar");
        string avatarUrl = player.Get<string>("avatarUrl") ?? string.Empty;
        string lastOfflineAt = player.Get<string>("lastOfflineAt") ?? "0";
        int lastDayGates = playerA.Get<int>("lastDayGates");
        int lastDayStar = playerA.Get<int>("lastDayStar");
        GameFriendsHelper.Self = new GameFriend(nickname, fId, levelProgress, avatarUrl, allStar,
                false, lastOfflineAt, lastDayStar, lastDayGates);
    }
    public bool HasFixedNotice;
    public void DeserializeRank(JsonArray ranks, JsonObject playerRank)
    {
        // The list is cleared and refilled on every call. PlayerRank is only replaced when a
        // player rank object is given; otherwise the previous one stays.
        Ranks.Clear();
        foreach (JsonObject rank in ranks)
        {
            Ranks.Add(ReadRankData(rank));
        }

        if (playerRank != null)
        {
            PlayerRank = ReadRankData(playerRank);
        }
    }
    public List<RankData> Ranks;
    public RankData PlayerRank;
    public RankData ReadRankData(JsonObject jobj)
    {
        // A null object gives null, so a null entry in the ranks array is added to Ranks as null.
        if (jobj == null) return null;
        return new RankData
                    {
                playerId = jobj.Get<long>("playerId"),
                allScore = jobj.Get<long>("allScore"),
                allStar = jobj.Get<int>("allStar"),
                levelNum = jobj.Get<int>("levelNum"),
                rankIndex = jobj.Get<int>("rankIndex"),
                uid = jobj.Get<long>("uid")
            };
    }
    public bool ActivitiesFinished(string storeId)
    {
        // A value of 1 marks an activity as finished; a missing key or any other value counts as
        // not finished.
        return (AllData.activities.ContainsKey(storeId) && AllData.activities[storeId] == 1);
    }

    public void SaveActivityStatus(string storeId)
    {
        // Marks the activity finished in memory and persists the whole activity map.
        AllData.activities[storeId] = 1;
        DataStore.Services.GetDataService().SetValue(DataStoreKey.ActivitiesStatus, AllData.activities);
        DataStore.Services.GetDataService().Save();
    }

    public void SetShopStatus(int shopId)
    {
        int count = 0;
        if (_allData.shopDatas.ContainsKey(shopId))
        {
            count = _allData.shopDatas[shopId];
        }
        // Increments the purchase count for this shop offer, starting from 0 when none is
        // recorded, then saves the whole map.
        count = count + 1;
        _allData.shopDatas[shopId] = count;
        SaveShopDatasToLocal();
        DataStore.Services.GetDataService().Save();
    }

    public bool ShopBuyStatus(int shopId)
    {
        var info = ShopDataHelper.GetInstance().GetShopOfferData(shopId.ToString());
        Dictionary<int, int> tshopDatas = (Dictionary<int, int>) DataStore.Services.GetDataService().GetValue(DataStoreKey.ShopDatas);
        // Reads the stored counts, not the in-memory ones. Buying is allowed when nothing is
        // stored or the stored count is below the offer's Limit; for example Limit 2 with stored 1
        // gives true, and stored 2 gives false.
        return tshopDatas == null || !tshopDatas.ContainsKey(shopId) || info.Limit > tshopDatas[shopId];
    }

    public bool GetAdStatus(ADType type)
    {
        int index=(int)type;

        Dictionary<int, string> tadDatas =
            (Dictionary<int, string>)DataStore.Services.GetDataService().GetValue(DataStoreKey.ADDatas);
        if (tadDatas == null) return true;
        string result;
        if (tadDatas.TryGetValue(index, out result))
        {
            var ad=result.Replace("\"",string.Empty).Split('@');
            long time=long.Parse(ad[1]);
            DateTime d = TimeHelper.LongToDateTime(time);
            // A count stamped on an earlier local day is treated as 0, so the daily count restarts
            // without any stored reset.
            int count = d < DateTime.Now.Date ? 0 : int.Parse(ad[0]);

            // Daily limits per ad type: ADLessFinger 3, AdBless 5, AdBlessSign 3, AdRescue 4. An
            // entry for any other type returns false, while no stored map or no entry returns
            // true.
            switch (type)
            {
                case ADType.ADLessFinger:

                    return count < 3;
                case ADType.AdBless:

                    return count < 5;
                case ADType.AdBlessSign:

                    return count < 3;
                case ADType.AdRescue:

                    return count < 4;
                default:
                    return false;
            }
        }
        return true;
    }

    public int GetAdLeftNumber(ADType type)
    {
        int index = (int) type;
        Dictionary<int, string> tadDatas =
            (Dictionary<int, string>)DataStore.Services.GetDataService().GetValue(DataStoreKey.ADDatas);
        if (tadDatas == null) return 0;

        string result;
        if (tadDatas.TryGetValue(index, out result))
        {
            var ad = result.Split('@');
            long time = long.Parse(ad[1]);
            DateTime d = TimeHelper.LongToDateTime(time);
            // Returns today's used count for this type, 0 when the stamp is from an earlier day or
            // nothing is stored.
            return d < DateTime.Now.Date ? 0 : int.Parse(ad[0]);
        }
        return 0;
    }
    public bool SetAdStatus(ADType type)
    {
        int index = (int)type;
        Dictionary<int, string> tadDatas =
            (Dictionary<int, string>)DataStore.Services.GetDataService().GetValue(DataStoreKey.ADDatas);
        string result;
        int count = 0;
        if (tadDatas == null) tadDatas=new Dictionary<int, string>();
        if (tadDatas.TryGetValue(index, out result))
        {
            var ad = result.Replace("\"", string.Empty).Split('@');
            long time = long.Parse(ad[1]);
            DateTime d = TimeHelper.LongToDateTime(time);
            count = d < DateTime.Now.Date ? 0 : int.Parse(ad[0]);

            int max = 0;
            // Uses the same per-type limits as GetAdStatus; a type not listed keeps max 0, so its
            // count is never incremented.
            switch (type)
            {
                case ADType.ADLessFinger:
                    max = 3;
                    break;
                case ADType.AdBless:
                    max = 5;
                    break;
                case ADType.AdBlessSign:
                    max = 3;
                    break;
                case ADType.AdRescue:
                    max = 4;
                    break;
            }
            // The count stops at the limit; for example AdBless stored as 5 today stays 5, while 2
            // becomes 3.
            if (count < max)
                count++;
        }
        // A new entry, a stale one (reset to 0 then incremented), or an unlisted type all end up
        // at 1.
        if (count == 0) count = 1;
        
        // Stores "count@time" with the current server time. There is no Save call here, so the
        // change is persisted by the next Save elsewhere; the method always returns true.
        tadDatas[(int) type] =count+"@"+ TimeHelper.CurrentServerTime();
        DataStore.Services.GetDataService().SetValue(DataStoreKey.ADDatas, tadDatas);
        return true;
    }
}
