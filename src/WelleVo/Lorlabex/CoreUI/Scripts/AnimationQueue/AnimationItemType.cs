//! namespace
namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue
{
	/// <summary>
	/// Defines Animation types which is used through level animation queue :P
	/// </summary>
	public enum AnimationItemType
	{
		/// <summary>
		/// Just none
		/// </summary>
		None,

		/// <summary>
		/// Defines flat animation kind that named as moveLeft :D
		/// </summary>
		Moveleft,

		/// <summary>
		/// Defines MoveDown animation style
		/// </summary>
		MoveDown,

		/// <summary>
		/// Defines Explode animation kind :D
		/// </summary>
		Explode,

		/// <summary>
		/// Defines Swap animation kind
		/// </summary>
		Swap,

		/// <summary>
		/// Defines Bucket animation kind
		/// </summary>
		BucketCollect,

		/// <summary>
		/// Defines Scroll animation type
		/// </summary>
		Scroll,

		/// <summary>
		/// Defines explosion and color changing animation for the board blockspaces
		/// </summary>
		Paintbrush,

		/// <summary>
		/// Defines animaition kind of Rotor explosion :D
		/// </summary>
		RotorExplode,

		/// <summary>
		/// Defines UnTie animation style with ice blocksk
		/// </summary>
		UnTie,

		/// <summary>
		/// Defines Special Item creation animation :D
		/// </summary>
		SpecialItemCreation,

		/// <summary>
		/// Defines emitting plus score label animation with sound :P
		/// </summary>
		Score,

		/// <summary>
		/// Defines animation kind of Waffle
		/// </summary>
		Waffle,

		/// <summary>
		/// Enables or disables touches on the game board :D
		/// </summary>
		TouchEnabler,

		/// <summary>
		/// Defines combo hint animation type
		/// </summary>
		ComboHintEnabler,

		/// <summary>
		/// Defines special item hints on the board
		/// </summary>
		SpecialItemHintEnabler,
        
		/// <summary>
		/// Values are positional, so QueueStarter is 16. Any member inserted above it shifts it and
		/// every later kind.
		/// </summary>
		QueueStarter,

		DynamicBlocking,

		/// <summary>
		/// Define collecting blocks animations
		/// </summary>
		Collect,

		/// <summary>
		/// A separate kind from ComboHintEnabler. ComboHint is 19 and the enabler is 14.
		/// </summary>
		ComboHint,

		TimeIncrease,

		UnCinnamon,
		
		/// <summary>
		/// Drill Booster :D
		/// </summary>
		Drill,

		LegoPiece,

		/// <summary>
		/// defines when level is during won and first yellow banner is showing, so the queue stops until the banner is gone!
		/// it blocks the queue for this purpose :P
		/// </summary>
		TrainBlocking,

		PuzzleBoxRay,
		ExplodeWait,

		/// <summary>
		/// These share names with CollectGoal members, not numbers. PinWheel is 27 here but 28 in
		/// CollectGoal, so convert by name rather than by casting.
		/// </summary>
		PinWheel,
		MagicHat,
        ColorChangingCube,
        Bowling,

        IceExpand,
        ScoreBarIncrease,
        Fantastic,

        /// <summary>
        /// Last kind, value 34. Appending after it leaves all earlier values unchanged.
        /// </summary>
        GeneratorItem,
    }
}
