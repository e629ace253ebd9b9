using WelleVo.MatchEngine.Libs;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Touches;
using WelleVo.Lorlabex.CoreUI.Scripts.Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI;

//! namespace
namespace WelleVo.Lorlabex.CoreUI.Scripts.Helpers
{	
	/// <summary>
	/// Defines necessary keys for application same data which shares between all app scope :D
	/// </summary>
	public enum ApplicationContextKeys
	{
		/// <summary>
		/// Replay button event key if player click replay button this key will be true which is used to reload Last loaded Level!
		/// </summary>
		ReplayRequested,

		/// <summary>
		/// Loaded level number key
		/// </summary>
		LoadedLevel,

		/// <summary>
		/// Values are positional: ReplayRequested is 0, LoadedLevel is 1, and this key is 2. There
		/// is no None member, so an unset key reads as ReplayRequested. New keys can follow this
		/// one without renumbering the others.
		/// </summary>
		KontagentLoaderScene,
		
	}
}
