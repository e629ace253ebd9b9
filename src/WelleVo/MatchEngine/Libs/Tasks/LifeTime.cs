using UnityEngine;

//! namespace
namespace WelleVo.MatchEngine.Libs.Tasks
{
	/// <summary>
	/// A Life time of service can be
	/// </summary>
	public enum LifeTime
	{
		/// <summary>
		/// Service should be live when user uses current scene only
		/// </summary>
		Scene,

		/// <summary>
		/// Service should be live during user is using the app
		/// </summary>
		App
		
	}
}
