using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
	public struct TntExplodeAnimation
	{
		#region Public Properties

		/// <summary>
		/// These fields are private, so only code inside this struct can read or set them.
		/// </summary>
		private BlockSpace TntBlockSpace;
		private List<BlockSpace> ExplodedBlocks;
		private bool isBooster;
		private bool animate;
		private float timeScale;
		#endregion
	}
}
