using UnityEngine;

//! namespace
namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// Tells why the explosion had made
	/// </summary>
	public enum ExplodeReason
	{
		/// <summary>
		/// nope, no idea.
		/// </summary>
		Unknown,

		/// <summary>
		/// explode due Drill Booster
		/// </summary>
		Drill,
		
		/// <summary>
		/// just beacause to get score from a match
		/// </summary>
		Match,
		
		/// <summary>
		/// Tnt blocks exploded due Explosion
		/// </summary>
		Tnt,
		
		/// <summary>
		/// Blocks exploded by Rotors
		/// </summary>
		Rotor,
		
		/// <summary>
		/// if a bucket :D
		/// </summary>
		Bucket,
		
		/// <summary>
		/// Combo :D
		/// </summary>
		Combo,
		
		/// <summary>
		/// a Block exploded due place the cursor over it
		/// </summary>
		GroundTouch,
		
		/// <summary>
		/// Scroll down forced
		/// </summary>
		ScrollDownForced,
		
		/// <summary>
		/// Vacuum exploded some blcoks where it was used on.
		/// </summary>
		Vacuum,
		
		/// <summary>
		/// Zip key explodes generators
		/// </summary>
		ZipKey,
		
		/// <summary>
		/// Blocks exploded because a bucket on the bottom or side of the bucket exploded.
		/// </summary>
		BucketSelf,
		
		/// <summary>
		/// it happens, when negetive items are removed from the board by shuffle
		/// </summary>
		NegativeItemRemove,
		
		/// <summary>
		/// It happens, when Ice explodes somewhere hows neighbours
		/// </summary>
		Ice,
		
		/// <summary>
		/// when a blcok explodes which was next both match block
		/// </summary>
		ComboNear,
		/// <summary>
		/// Values are positional: Unknown is 0 and the default, PrelevelBooster is 15, and
		/// GiftExplode is 16. Inserting a member above either renumbers everything after it, so
		/// append new reasons at the end to keep the numbers of existing reasons unchanged.
		/// </summary>
		PrelevelBooster,
		
		/// <summary>
		/// Happens, when Gift items Explodes
		/// </summary>
		GiftExplode,

		/// <summary>
		/// Happens, when a bucket is tapped
		/// </summary>
		BucketTapped,
	}
}
