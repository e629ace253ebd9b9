using UnityEngine;

namespace WelleVo.MatchEngine.Libs.AutoMotion.Scripts{
	/// <summary>
	/// a delegate class handles easing :D
	/// </summary>
	public delegate float Easer (float t);

	/// <summary>
	/// a delegate this module has and triggers when loop should finish.
	/// </summary>
	public delegate bool Predicate ();


}
