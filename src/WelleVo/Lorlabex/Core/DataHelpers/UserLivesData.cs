/*
 * Serializable lives state: an in-game flag, the life count and two timestamps.
 */
using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	[Serializable]
	public struct UserLivesData
	{
		public bool InGame;
		public int NumberOfLives;
		public DateTime Timer;
		public DateTime ConnetTimer;
	}
}
