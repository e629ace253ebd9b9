/*
 * Keeps the player's inbox in static state: mail messages, friend messages, system notices and the
 * send and receive life counters. GetData and GetFriendData fetch from the server through
 * PomeloHelper, and SaveMessageList stores each list in PlayerPrefs as JSON and installs it as
 * MessagesList or FriendList. Query methods filter MessagesList by MessageType and IsNew, while
 * SetPandList and RemoveNewMsg change matching entries in place by id. BulkOpt sends every message
 * in one of the "Ok" states to the server in a single request, and on success removes them and
 * grants lives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FendeNor.Lorlabex.Core.BoosterOperations;
using net.pomelo;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.MatchEngine.Libs.DataStore;
using Newtonsoft.Json.Linq;
using UnityEngine;
using SimpleJson;

public class MyMessageDataHelper
{
    /// <summary>
    /// PlayerPrefs key for the mail list. As the default prefName, it also selects MessagesList in
    /// SaveMessageList.
    /// </summary>
    private const string MESSAGELISTPREF = "FGUJ^$G(";
    /// <summary>
    /// PlayerPrefs key for the friend list. Any prefName other than MESSAGELISTPREF routes to
    /// FriendList.
    /// </summary>
    private const string FREINDLISTPREF = "HHYG78";
    /// <summary>
    /// Recomputed from MessagesList alone, in SaveMessageList and after BulkOpt, even when
    /// FriendList is the list being saved.
    /// </summary>
    public static bool HasFriendMsg;

    public static List<Message> MessagesList { get; set; }
    public static int SndMax { get; set; }

    public static int RcvMax { get; set; }

    public static int SndLeft { get; set; }

    public static int RcvLeft { get; set; }

    public static List<MailNotice> NoticeList { get; set; }

    /// <summary>
    /// Makes sure all three lists are non-null before any query runs.
    /// </summary>
    static MyMessageDataHelper()
    {
        MessagesList = new List<Message>();
        FriendList = new List<Message>();
        NoticeList = new List<MailNotice>();
    }
    #region Query

    public static bool HasMessageListPlayerPrefs()
	{
		return PlayerPrefs.HasKey(MESSAGELISTPREF);
	}

    /// <summary>
    /// Treats messages as equal when Id, From, To, MessageType and P1 all match. On a match, Equals
    /// also copies x.IsNew onto y, so set operations that use this comparer carry the flag across.
    /// </summary>
    public class ComparerMessage : IEqualityComparer<Message>
    {
        public bool Equals(Message x, Message y)
        {
            if (x.Id == y.Id && x.From == y.From && x.To == y.To && x.MessageType == y.MessageType &&
                x.P1 == y.P1)
            {
                y.IsNew = x.IsNew;
                return true;
            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(Message obj)
        {
            return obj.ToString().GetHashCode();
        }
    }

    /// <summary>
    /// True when at least one message is new and is not a friend request.
    /// </summary>
    public static bool HasNewFreindMsg()
    {
        return MessagesList.Count(item => item.IsNew && item.MessageType != MessageType.AddFriend) > 0;
    }

    /// <summary>
    /// Null-safe check on the player's server mail: true if either gMails or mails has entries.
    /// </summary>
    public static bool HasNewNoticeMsg()
    {
        var mail = NPlayer.Instance.Mail;
        return null != mail && ((null != mail.gMails && mail.gMails.Count > 0) || (null != mail.mails && mail.mails.Count > 0));
    }

    /// <summary>
    /// Loads the locally stored notices, or an empty list. If none are stored, NoticeList comes
    /// back unchanged. Otherwise every notice whose Id matches a stored notice with IsGetGift is
    /// removed from NoticeList in place. Example: stored {Id 5, gift taken} drops notice 5. The
    /// returned object is NoticeList itself.
    /// </summary>
    public static List<MailNotice> FindNewNoticeMsg()
    {
        var localNotices = (List<MailNotice>)Services.GetDataService().GetValue(DataStoreKey.SystemMailId) ?? new List<MailNotice>();
        if (localNotices.Count <= 0 && NoticeList.Count > 0)
        {
            return NoticeList;
        }
        NoticeList.RemoveAll(n => localNotices.Any(s => s.Id.Equals(n.Id) && s.IsGetGift));
        return NoticeList;
    }

    public static List<MailNotice> GetLocalNoticeMsg()
    {
        return (List<MailNotice>)Services.GetDataService().GetValue(DataStoreKey.SystemMailId) ?? new List<MailNotice>();
    }

    public static bool HasLiveMsg()
    {
        return MessagesList.Count(item => item.MessageType == MessageType.ReceiveLife || item.MessageType == MessageType.AskForLife) > 0;
    }

    /// <summary>
    /// Returns a new list, so callers can reorder or trim it without touching MessagesList.
    /// </summary>
    public static List<Message> GetPandList(MessageType type)
    {
        return MessagesList.Where(item => item.MessageType == type).ToList();
    }

    /// <summary>
    /// Retypes every message whose Id appears in ids. Ids with no match are ignored, and duplicate
    /// ids just set the same type again.
    /// </summary>
    public static void SetPandList(List<int> ids, MessageType type)
    {
        for (int i = 0; i < MessagesList.Count; i++)
        {
            for (int j = 0; j < ids.Count; j++)
            {
                if (MessagesList[i].Id == ids[j])
                {
                    MessagesList[i].MessageType = type;
                }
            }
        }
    }

    public static List<Message> GetMessageList(MessageType type)
    {
        return MessagesList.Where(item => item.MessageType == type).ToList();
    }

    /// <summary>
    /// Clears only the IsNew flag. The messages stay in MessagesList.
    /// </summary>
    public static void RemoveNewMsg(List<int> ids)
    {
        for (int i = 0; i < MessagesList.Count; i++)
        {
            for (int j = 0; j < ids.Count; j++)
            {
                if (MessagesList[i].Id == ids[j])
                {
                    MessagesList[i].IsNew = false;
                }
            }
        }
    }

    public static List<Message> GetNewList(MessageType type)
    {
        return MessagesList.Where(item => item.MessageType == type && item.IsNew).ToList();
    }
    #endregion Query

    #region Data persist

    /// <summary>
    /// The target static list is cleared first and then replaced by the passed list object itself,
    /// not a copy. Later edits to MessagesList or FriendList therefore also show in the caller's
    /// list.
    /// </summary>
    private static void SaveMessageList(List<Message> messagesList, string prefName = MESSAGELISTPREF)
	{
        if (prefName == MESSAGELISTPREF)
        {
            MessagesList.Clear();
        }
        else
        {
            FriendList.Clear();
        }
		string toSave = SerializeMessages(messagesList);
		PlayerPrefs.SetString(prefName, toSave);
        if (prefName == MESSAGELISTPREF)
        {
            MessagesList = messagesList;
        }
        else
        {
            FriendList = messagesList;
        }
		HasFriendMsg = MessagesList.Count > 0;
	}

	/// <summary>
	/// Writes a JSON array by hand, with one object per message and the player's name and avatar
	/// nested under "JPlayer". An empty list gives "[]".
	/// </summary>
	private static string SerializeMessages(List<Message> messagesList)
	{
        var sb = new StringBuilder();
        sb.Append('[');
        for (int i = 0; i < messagesList.Count; i++)
        {
            var jobj = new JObject(
                new JProperty("id", messagesList[i].Id),
                new JProperty("fromId", messagesList[i].From),
                new JProperty("toId", messagesList[i].To),
                new JProperty("subject", messagesList[i].P1),
                new JProperty("content", messagesList[i].P2),
                new JProperty("attachment", messagesList[i].P3),
                new JProperty("isNew", messagesList[i].IsNew),
                new JProperty("JPlayer", new JObject(
                    new JProperty("nickname", messagesList[i].NickName),
                    new JProperty("avatarUrl", messagesList[i].Avatar))));
            // Count - i equals 1 only for the last element, so every element but the last gets a
            // trailing comma. With 3 messages, i = 0 and 1 get a comma and i = 2 does not.
            sb.Append(messagesList.Count - i == 1 ? jobj.ToString() : jobj + ",");
        }
        sb.Append(']');
        return sb.ToString();
	}

    /// <summary>
    /// Each array element must be an object that contains a "JPlayer" object. The message type is
    /// rebuilt from "subject": "0" is AskForLife, "1" is ReceiveLife and "2" is AddFriend. Entries
    /// with any other subject are dropped, so messages in the Ok states do not come back from
    /// storage.
    /// </summary>
    private static List<Message> DeserializeMessages(string content)
	{
        var msglist = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(content);
        List<Message> list = new List<Message>();
        for (int i = 0; i < msglist.Count; i++)
		{
            var fromId = JsonExtend.Get<string>((JsonObject)msglist[i], "fromId");
            var toId = JsonExtend.Get<string>((JsonObject)msglist[i], "toId");
            var jplayer = (JsonObject)((JsonObject)msglist[i])["JPlayer"];
            // The keys read here ("nickname", "avatarUrl") are the ones SerializeMessages writes.
            var nickName = JsonExtend.Get<string>(jplayer, "nickname") ?? string.Empty;
            var avatar = JsonExtend.Get<string>(jplayer, "avatarUrl") ?? string.Empty;
            var id = JsonExtend.Get<int>((JsonObject)msglist[i], "id");
            bool isNew = JsonExtend.Get<bool>((JsonObject)msglist[i], "isNew");
            string p1 = JsonExtend.Get<string>((JsonObject)msglist[i], "subject");
            var messageType = MessageType.Unknow;
            // A null or empty subject becomes "null", which falls to the default case, so the
            // entry is dropped.
            if (String.IsNullOrEmpty(p1))
            {
                p1 = "null";
            }

            switch (p1)
            {
                case "0":
                    messageType = MessageType.AskForLife;
                    break;
                case "1":
                    messageType = MessageType.ReceiveLife;
                    break;
                case "2":
                    messageType = MessageType.AddFriend;
                    break;
                default:
                    // Skips this entry entirely. Nothing is added for it.
                    continue;
            }
            string p2 = JsonExtend.Get<string>((JsonObject)msglist[i], "content");
            string p3 = JsonExtend.Get<string>((JsonObject)msglist[i], "attachment");
            Message msg = new Message(
                fromId,
                toId,
                nickName,
                avatar,
                messageType,
                id,
                p1,
                p2,
                p3,
                isNew);
            list.Add(msg);
		}
        return list;
	}
    #endregion Data persist

    #region Gateway callback

	/// <summary>
	/// On success the mail list is saved, and only notices of Type 2 are kept. SndMax comes from
	/// "GetMax" and RcvMax from "GiveMax". Each remaining count is the max plus the matching
	/// LiveLeft value, e.g. GetMax 5 and SndLiveLeft 2 give SndLeft 7.
	/// </summary>
	public static void GetData(Action success, Action<int> fail)
	{
        PomeloHelper.ReceiveMail(
            (messagelist, noticeList, record) =>
            {
                SaveMessageList(messagelist);
                NoticeList = noticeList.FindAll(n => n.Type == 2);
                var rcvLiveLeft = JsonExtend.Get<int>(record, "RcvLiveLeft");
                var sndLiveLeft = JsonExtend.Get<int>(record, "SndLiveLeft");
                SndMax = JsonExtend.Get<int>(record, "GetMax");
                RcvMax = JsonExtend.Get<int>(record, "GiveMax");
                MyMessageDataHelper.SndLeft = SndMax + sndLiveLeft;
                MyMessageDataHelper.RcvLeft = RcvMax + rcvLiveLeft;
                if (success != null)
                {
                    success.Invoke();
                }
            },
            record =>
            {
                var rcvLiveLeft = JsonExtend.Get<int>(record, "RcvLiveLeft");
                var sndLiveLeft = JsonExtend.Get<int>(record, "SndLiveLeft");
                SndMax = JsonExtend.Get<int>(record, "GetMax");
                RcvMax = JsonExtend.Get<int>(record, "GiveMax");
                MyMessageDataHelper.SndLeft = SndMax + sndLiveLeft;
                MyMessageDataHelper.RcvLeft = RcvMax + rcvLiveLeft;
                Debug.Log("mymessDataHelper.GetData.ReceiveMail.error");
                if (fail != null)
                {
                    fail.Invoke(500);
                }
            });
	}

    /// <summary>
    /// Saves under the friend key, which installs the result as FriendList. success is invoked
    /// without a null check, so it must be non-null. fail goes straight to PomeloHelper.
    /// </summary>
    public static void GetFriendData(Action success, Action fail)
    {
        PomeloHelper.ReceiveFriendMail(friendlist =>
        {
            SaveMessageList(friendlist, FREINDLISTPREF);
            success();
        }, fail);
    }

    /// <summary>
    /// Builds one JSON object mapping each target id, as a string, to 1; ids 7 and 9 give
    /// {"7":1,"9":1}. Nothing is sent when no message is in an Ok state.
    /// </summary>
    public static void BulkOpt()
    {
        var targetlist = MessagesList.Where(PredicatePandOpts).ToList();
        if (targetlist.Count > 0)
        {
            var jobj = new SimpleJson.JsonObject();
            for (int i = 0; i < targetlist.Count; i++)
            {
                jobj.Add(targetlist[i].Id.ToString(), 1);
            }
            PomeloHelper.HandlerMail(jobj, (number) =>
            {
                // Removes by predicate again rather than by the sent ids, so a message that
                // reached an Ok state while the request was pending is also removed.
                MessagesList.RemoveAll(PredicatePandOpts);
                HasFriendMsg = MessagesList.Count > 0;
                // Adds the number returned by the server as TinyLives boosters. The error callback
                // is empty, so on failure the messages stay in MessagesList.
                BoosterManager.AddBooster(BoosterType.TinyLives, number, long.MinValue);
            }, errorCode =>
            {

            });
        }
    }

    /// <summary>
    /// Matches the three Ok states that BulkOpt sends to the server.
    /// </summary>
    static bool PredicatePandOpts(Message item)
    {
        return item.MessageType == MessageType.ReceiveLifeOk || item.MessageType == MessageType.AskForLifeOk || item.MessageType == MessageType.SystemOk;
    }
    #endregion Gateway callback

    /// <summary>
    /// Set in the static constructor and replaced by SaveMessageList when it is called with
    /// FREINDLISTPREF.
    /// </summary>
    public static List<Message> FriendList { get; set; }
}
