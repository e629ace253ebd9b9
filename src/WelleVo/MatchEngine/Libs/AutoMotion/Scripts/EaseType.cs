namespace WelleVo.MatchEngine.Libs.AutoMotion.Scripts
{
	/// <summary>
	/// The shapes a motion can take from its start value to its end value. "In" curves start slow,
	/// "Out" curves end slow, and the Back curves swing past the line before settling.
	/// </summary>
	public enum EaseType
	{
		/// <summary>
		/// Even speed from start to end.
		/// </summary>
		Linear,

		/// <summary>
		/// Starts at rest and speeds up (t squared).
		/// </summary>
		QuadIn,

		/// <summary>
		/// Starts fast and slows down to rest (the mirror of QuadIn).
		/// </summary>
		QuadOut,

		/// <summary>
		/// Starts at rest and speeds up, harder than QuadIn (t cubed).
		/// </summary>
		CubeIn,

		/// <summary>
		/// Starts fast and slows down to rest, harder than QuadOut (the mirror of CubeIn).
		/// </summary>
		CubeOut,

		/// <summary>
		/// A quarter sine wave: starts at rest and reaches full speed at the end.
		/// </summary>
		SineIn,

		/// <summary>
		/// A quarter sine wave: starts at full speed and comes to rest at the end.
		/// </summary>
		SineOut,

		/// <summary>
		/// Backs off about 10% the wrong way first, then shoots to the end.
		/// </summary>
		BackIn,

		/// <summary>
		/// Overshoots the end by about 10%, then settles back onto it.
		/// </summary>
		BackOut,

		/// <summary>
		/// Backs off at the start and overshoots at the end, turning at the halfway point.
		/// </summary>
		BackInOut,

		/// <summary>
		/// Like BackIn with a small back-off, about 2%.
		/// </summary>
		MiniBackIn,

		/// <summary>
		/// Like BackOut with a small overshoot, about 2%.
		/// </summary>
		MiniBackOut
	}
}
