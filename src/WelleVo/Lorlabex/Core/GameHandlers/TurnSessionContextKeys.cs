//! namespace
namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// all keys used for turn session context
	/// </summary>
	public enum TurnSessionContextKeys
	{
		/// <summary>
		/// Selected area by user for match blocks
		/// </summary>
		SelectedBlockSpace,

		/// <summary>
		/// Player lost condition
		/// </summary>
		LostCondition,
		
		/// <summary>
		/// Player won condition
		/// </summary>
		GameWon,

		/// <summary>
		/// Game end condition
		/// </summary>
		GameEndAi,
		/// <summary>
		/// vacuum booster timer
		/// </summary>
		VacuumBoosterUsedAt,
		/// <summary>
		/// rotor booster timer
		/// </summary>
		RotorBoosterUsedAt,
		/// <summary>
		/// tnt booster timer
		/// </summary>
		TntBoosterUsedAt,
		
		/// <summary>
		/// bucket booster timer
		/// </summary>
		BucketBoosterUsedAt,

		/// <summary>
		/// drill booster timer
		/// </summary>
		DrillBoosterUsedAt,
		
		/// <summary>
		/// effected blockspaces which blockspaces were changed and should be updated
		/// </summary>
		EffectedBlockspaces,
		
		/// <summary>
		/// after the explodition of tnt, blospaces around which blockspaces should update
		/// </summary>
		AroundExplodedTntBlockspaces,
		
		/// <summary>
		/// rotors who are belong to exploded row on the board
		/// </summary>
		OnExplodedRotorRowBlockspaces,
		
		/// <summary>
		/// last user touch
		/// </summary>
		LatestUserTouchTimestamp,
		
		/// <summary>
		/// checks, is it first move
		/// </summary>
		FirstTimeTurn,
		
		/// <summary>
		/// sub queue generated
		/// </summary>
		SubQueueGenerated,

		/// <summary>
		/// board edited
		/// </summary>
		BoardEdited,

		/// <summary>
		/// flag to check if user made any move
		/// </summary>
		UserMakedAMove,
		
		/// <summary>
		/// flag to check if ice is destroyed or not
		/// </summary>
		IceDestroyed,

		/// <summary>
		/// This key, at 18, is separate from UserMakedAMove at 16. Setting one flag leaves the
		/// other unchanged.
		/// </summary>
		FakeUserMove,
		
		/// <summary>
		/// Gift Blocks for tween animation
		/// </summary>
		GiftBlocks,

		/// <summary>
		/// Toy rescued
		/// </summary>
		ToyRescued,

		/// <summary>
		/// Last key, value 21. Appending after it keeps every earlier key's number. Inserting above
		/// it shifts all the keys that follow.
		/// </summary>
		DrillAnimQueue
	}
}
