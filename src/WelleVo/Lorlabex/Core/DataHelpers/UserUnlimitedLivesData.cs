using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// Until EndTime the player plays without using lives. A default instance has already ended.
	/// </summary>
	[Serializable]
	public struct UserUnlimitedLivesData
	{
		public DateTime EndTime;
	}
}
