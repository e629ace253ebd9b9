namespace WelleVo.Lorlabex.CoreUI.Scripts.Touches
{
    /// <summary>
    /// Type of possible user Action while Playing on the scene
    /// </summary>
    public enum UserActionType
    {
        /// <summary>
        /// None is 0 and the default for an unset action. Empty is a separate member with value 8.
        /// </summary>
        None,
        BlockHit,
        BlockOver,
        BlockOverMove,
        BoosterHit,
        BoosterDragged,
        BoosterDropped,
        EpisodeLock,//world clock
        Empty,
        OutOfSettingsTouched,
    }
}
