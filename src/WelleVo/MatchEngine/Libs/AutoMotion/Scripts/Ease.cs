using UnityEngine;

namespace WelleVo.MatchEngine.Libs.AutoMotion.Scripts
{
	/// <summary>
	/// The easing curves behind EaseType. Each takes the share of the motion's time gone by, from 0
	/// to 1, and gives the share of the way covered: 0 at the start and 1 at the end. The Back
	/// curves go below 0 or above 1 on the way.
	/// </summary>
	internal static class Ease
	{
		/// <summary>
		/// How far the Back curves swing past the line: about 10% of the way.
		/// </summary>
		private const float BackSwing = 1.70158f;

		/// <summary>
		/// The swing of BackInOut, widened so each half still swings about 10%.
		/// </summary>
		private const float BackInOutSwing = BackSwing * 1.525f;

		/// <summary>
		/// How far the MiniBack curves swing past the line: about 2% of the way.
		/// </summary>
		private const float MiniBackSwing = 0.8f;

		/// <summary>
		/// The curve of an ease type.
		/// </summary>
		public static Easer FromType(EaseType type)
		{
			switch (type)
			{
				case EaseType.QuadIn:
					return t => t * t;
				case EaseType.QuadOut:
					return t => t * (2f - t);
				case EaseType.CubeIn:
					return t => t * t * t;
				case EaseType.CubeOut:
					return t => 1f - Cube(1f - t);
				case EaseType.SineIn:
					return t => 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case EaseType.SineOut:
					return t => Mathf.Sin(t * Mathf.PI / 2f);
				case EaseType.BackIn:
					return t => BackIn(t, BackSwing);
				case EaseType.BackOut:
					return t => 1f - BackIn(1f - t, BackSwing);
				case EaseType.BackInOut:
					return t => t < 0.5f
						? BackIn(2f * t, BackInOutSwing) / 2f
						: 1f - BackIn(2f - 2f * t, BackInOutSwing) / 2f;
				case EaseType.MiniBackIn:
					return t => BackIn(t, MiniBackSwing);
				case EaseType.MiniBackOut:
					return t => 1f - BackIn(1f - t, MiniBackSwing);
				default:
					return t => t;
			}
		}

		private static float Cube(float t)
		{
			return t * t * t;
		}

		/// <summary>
		/// Backs off below 0 before rising to 1; the larger the swing, the deeper the back-off.
		/// </summary>
		private static float BackIn(float t, float swing)
		{
			return t * t * ((swing + 1f) * t - swing);
		}
	}
}
