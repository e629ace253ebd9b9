using System;
using WelleVo.Lorlabex.CoreUI.Scripts;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs{
	/// <summary>
	/// Type of the simple banner.
	/// </summary>
	public enum SimpleBannerType{
		/// <summary>
		/// The goal banner.
		/// </summary>
		GoalBanner,
		/// <summary>
		/// The win banner.
		/// </summary>
		WinBanner,
		/// <summary>
		/// The lost banner.
		/// </summary>
		LostBanner
	}


}
