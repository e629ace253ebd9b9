using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
	public struct TntExplodeAnimation
	{
		#region Public Properties

		/// <summary>
		/// What a TNT explosion's animation needs: the TNT's space, the spaces it explodes, whether a
		/// booster set it off, whether it is animated and its time scale.
		/// </summary>
		public BlockSpace TntBlockSpace;
		public List<BlockSpace> ExplodedBlocks;
		public bool isBooster;
		public bool animate;
		public float timeScale;
		#endregion
	}
}
