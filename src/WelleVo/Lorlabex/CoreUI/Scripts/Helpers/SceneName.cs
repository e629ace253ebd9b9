using UnityEngine;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;

using WelleVo.MatchEngine.Libs.AutoMotion;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Helpers
{
    /// <summary>
    /// Types of scene names
    /// </summary>
    public enum SceneName
	{
		/// <summary>
		/// The game play.
		/// </summary>
		GamePlay,

		/// <summary>
		/// The map.
		/// </summary>
		Map,
		/// <summary>
		/// GamePlay is 0 and Map is 1, and this member is 2. An unset SceneName therefore means
		/// GamePlay, not Loader.
		/// </summary>
		Loader,

		OnlineLoader,
		Loading,
		SceneLoading,
		ForcedUpdate,
		ForcedRestart,
        Login,
        Comic,
    }

}
