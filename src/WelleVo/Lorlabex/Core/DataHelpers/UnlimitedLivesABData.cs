/*
 * Serializable single-field record that holds an end-session count.
 */
using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	[Serializable]
	public struct UnlimitedLivesABData
	{
		public int EndSessionCount;
	}
}
