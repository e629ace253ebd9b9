//! namespace
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Helpers
{
	/// <summary>
	/// Define avaliable block colors
	/// </summary>
	public enum CharColor
	{
		/// <summary>
		/// red is 0 and so the default, not defaultColor, which is last at 8.
		/// </summary>
		red,blue,green,yellow,purple,orange, gray, darkBlue, defaultColor
	}
}
