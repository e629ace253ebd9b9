/*
 * Keeps player session values in static fields and mirrors most writes into Unity PlayerPrefs
 * under fixed keys. Most property getters return only the in-memory field, while LevelStartTime
 * parses the stored string on every read. The UserID setter guards account switches: assigning a
 * new non-empty id while a different one is stored wipes all PlayerPrefs and DataService data
 * before saving it. Bought roles are stored as one comma-separated string of role numbers.
 */
using System;
using System.Collections.Generic;
using WelleVo.MatchEngine.Libs.DataStore;
using UnityEngine;

public class GamePrefs
{
    #region PlayerPrefs Keys

    private const string UserNameKey = "USER_NAME";
    private const string GameTokenKey = "GAME_TOKEN";
    public const string UserIDKey = "USER_ID";
    private const string PlayerIdKey = "Player_Id";
    private const string LevelStartTimeKey = "LEVEL_START_TIME";
    private const string SocialIdKey = "SOCIAL_ID";

    private const string RoleKey = "ROLE_KEY";
    private const string BoughtRoleKey = "BOUGHT_ROLE_KEY";

    #endregion

    #region Server Config

    /// <summary>
    /// Held in memory only; nothing in this class persists them.
    /// </summary>
    public static string Host;
    public static int Port;

    #endregion

    #region Player Prefs Variables

    private static string _username;
    private static string _token;
    private static string _userID;
    private static string _playerId;
    private static long _levelStartTime;
    private static string _socialId;

    #endregion

    #region Properties

    public static string UserName
    {
        get { return _username; }
        set
        {
            _username = value;
            SetPlayerPrefs(UserNameKey, value);
        }
    }

    public static string Token
    {
        get { return _token; }
        set
        {
            _token = value;
            SetPlayerPrefs(GameTokenKey, value);
        }
    }

    public static string UserID
    {
        get { return _userID; }
        set
        {
            // Reloads the stored id first, so the check compares against PlayerPrefs rather than
            // the field; an empty or equal value leaves the field holding the stored id and writes
            // nothing.
            _userID = GetPlayerPrefs(UserIDKey);
            if (value != _userID && !string.IsNullOrEmpty(value))
            {
                // Wipes only when an earlier id existed: stored A then assigning B triggers the
                // wipe, while an empty store just saves B.
                if (!string.IsNullOrEmpty(_userID))
                {
                    PlayerPrefs.DeleteAll();
                    DataService.GetInstance().RemoveAllData();
                }

                _userID = value;
                SetPlayerPrefs(UserIDKey, value);
            }
        }
    }

    public static string PlayerId
    {
        get { return _playerId; }
        set
        {
            _playerId = value;
            SetPlayerPrefs(PlayerIdKey, value);
        }
    }

    public static long LevelStartTime
    {
        get
        {
            string levelStartTimeString = PlayerPrefs.GetString(LevelStartTimeKey);
            // Requires a prior set: a missing key reads as an empty string, which Int64.Parse
            // rejects with a FormatException.
            _levelStartTime = Int64.Parse(levelStartTimeString);
            return _levelStartTime;
        }
        set
        {
            _levelStartTime = value;
            PlayerPrefs.SetString(LevelStartTimeKey, _levelStartTime.ToString());
        }
    }

    public static string SocialId
    {
        get { return _socialId; }
        // Kept in memory only; the setter does not touch PlayerPrefs.
        set { _socialId = value; }
    }

    #endregion

    #region Functions

    private static void SetPlayerPrefs(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    private static string GetPlayerPrefs(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public static string GetUserIDPrefs()
    {
        return GetPlayerPrefs(UserIDKey);
    }

    /// <summary>
    /// Writes straight to storage, skipping the UserID setter's comparison and wipe and leaving the
    /// field unchanged.
    /// </summary>
    public static void SetUserIDPrefs(string value)
    {
        SetPlayerPrefs(UserIDKey, value);
    }

    #endregion

    public static void SetRole(int value)
    {
        PlayerPrefs.SetInt(RoleKey, value);
    }

    public static int GetRole()
    {
        // Returns 0 when no role was stored.
        return PlayerPrefs.GetInt(RoleKey);
    }

    private static List<string> StringToList(string str)
    {
        // Empty pieces are dropped, so an empty string gives an empty list and 3,,5 gives 3 and 5.
        var splittedRoleString = str.Split(',');
        var itemList = new List<string>();
        foreach (var t in splittedRoleString)
        {
            if (!string.IsNullOrEmpty(t))
            {
                itemList.Add(t);
            }
        }

        return itemList;
    }
    
    public static void SetBoughtRoles(int role)
    {
        string str = PlayerPrefs.GetString(BoughtRoleKey, string.Empty);

        List<string> itemList = StringToList(str);

        // Adds the role only if absent: stored 1,4 with role 4 stays 1,4, while role 7 gives
        // 1,4,7.
        if (!itemList.Contains(role.ToString()))
        {
            itemList.Add(role.ToString());
        }

        str = string.Join(",", itemList.ToArray());

        PlayerPrefs.SetString(BoughtRoleKey, str);
    }

    public static void SetBoughtRoles(string roles)
    {
        // Replaces the whole list verbatim, without duplicate or format checks.
        PlayerPrefs.SetString(BoughtRoleKey, roles);
    }

    public static string GetBoughtRoles()
    {
        return PlayerPrefs.GetString(BoughtRoleKey, string.Empty);
    }
}
