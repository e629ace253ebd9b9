/// <summary>
/// The player's profile (nickname, avatar, social network) is NPlayer's record of the player.
/// </summary>
public static class PlayerDataHelper
{
    public static PlayerData GetPlayerData()
    {
        return NPlayer.Instance.Player;
    }

    /// <summary>
    /// Takes the profile fields of the given record into NPlayer's; a record got from
    /// GetPlayerData is NPlayer's own, so its changes are already there.
    /// </summary>
    public static void UpdatePlayerData(PlayerData playerData, bool save)
    {
        PlayerData player = NPlayer.Instance.Player;
        player.Nickname = playerData.Nickname;
        player.AvatarUrl = playerData.AvatarUrl;
        player.Snstype = playerData.Snstype;
    }
}
