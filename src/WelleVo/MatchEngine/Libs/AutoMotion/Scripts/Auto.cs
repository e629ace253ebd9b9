using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WelleVo.MatchEngine.Libs.AutoMotion.Scripts
{
	/// <summary>
	/// Motions as coroutines: each call gives an enumerator that moves, scales or fades its target
	/// over the given game time, along the given ease, and leaves it exactly on the end value. Give
	/// it to StartCoroutine, yield it from another coroutine, or hand it to a Task.
	///
	/// Nothing happens until the enumerator is first stepped: the start value is read then, and the
	/// target is set to it in that same step. Each later step is one frame. A motion ends in the
	/// frame in which a WaitForSeconds of the same length, started with it, ends. A motion of zero
	/// length sets the end value in its first step. If the target is destroyed on the way, the
	/// motion stops there.
	/// </summary>
	public static class Auto
	{
		/// <summary>
		/// Shakes are random, but the same on every run, and take nothing from UnityEngine.Random,
		/// so a shake never changes what the game draws next.
		/// </summary>
		private static readonly System.Random ShakeRandom = new System.Random(7);

		/// <summary>
		/// Moves the transform to the target, in its parent's space (localPosition).
		/// </summary>
		public static IEnumerator MoveTo(this Transform transform, Vector3 target, float duration, EaseType ease)
		{
			Vector3 start = transform.localPosition;
			foreach (float share in Progress(duration, ease))
			{
				if (transform == null) yield break;
				transform.localPosition = start + (target - start) * share;
				yield return null;
			}
			if (transform == null) yield break;
			transform.localPosition = target;
		}

		/// <summary>
		/// Moves the transform to the target in world space (position). onComplete, if given, is
		/// called once the transform is on the target.
		/// </summary>
		public static IEnumerator MoveToGlobal(this Transform transform, Vector3 target, float duration, EaseType ease,
			Action onComplete = null)
		{
			Vector3 start = transform.position;
			foreach (float share in Progress(duration, ease))
			{
				if (transform == null) yield break;
				transform.position = start + (target - start) * share;
				yield return null;
			}
			if (transform == null) yield break;
			transform.position = target;
			if (onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// Puts the transform on the source, in its parent's space, and moves it back to where it
		/// was when the motion began.
		/// </summary>
		public static IEnumerator MoveFrom(this Transform transform, Vector3 source, float duration, EaseType ease)
		{
			Vector3 target = transform.localPosition;
			foreach (float share in Progress(duration, ease))
			{
				if (transform == null) yield break;
				transform.localPosition = source + (target - source) * share;
				yield return null;
			}
			if (transform == null) yield break;
			transform.localPosition = target;
		}

		/// <summary>
		/// Moves the transform, in its parent's space, along a curve that leaves toward the control
		/// point and arrives at the target (a quadratic Bezier curve). The control point pulls the
		/// path toward it, but the path does not pass through it.
		/// </summary>
		public static IEnumerator CurveTo(this Transform transform, Vector3 control, Vector3 target, float duration,
			EaseType ease)
		{
			Vector3 start = transform.localPosition;
			foreach (float share in Progress(duration, ease))
			{
				if (transform == null) yield break;
				transform.localPosition = Bezier(start, control, target, share);
				yield return null;
			}
			if (transform == null) yield break;
			transform.localPosition = target;
		}

		/// <summary>
		/// CurveTo in world space: the start, the control point and the target are all world
		/// positions.
		/// </summary>
		public static IEnumerator CurveToGlobal(this Transform transform, Vector3 control, Vector3 target,
			float duration, EaseType ease)
		{
			Vector3 start = transform.position;
			foreach (float share in Progress(duration, ease))
			{
				if (transform == null) yield break;
				transform.position = Bezier(start, control, target, share);
				yield return null;
			}
			if (transform == null) yield break;
			transform.position = target;
		}

		/// <summary>
		/// Scales the transform (localScale) to the target, evenly when no ease is given.
		/// </summary>
		public static IEnumerator ScaleTo(this Transform transform, Vector3 target, float duration,
			EaseType ease = EaseType.Linear)
		{
			Vector3 start = transform.localScale;
			foreach (float share in Progress(duration, ease))
			{
				if (transform == null) yield break;
				transform.localScale = start + (target - start) * share;
				yield return null;
			}
			if (transform == null) yield break;
			transform.localScale = target;
		}

		/// <summary>
		/// Sets the transform's localScale to the source and scales it back to what it was when the
		/// motion began.
		/// </summary>
		public static IEnumerator ScaleFrom(this Transform transform, Vector3 source, float duration, EaseType ease)
		{
			Vector3 target = transform.localScale;
			foreach (float share in Progress(duration, ease))
			{
				if (transform == null) yield break;
				transform.localScale = source + (target - source) * share;
				yield return null;
			}
			if (transform == null) yield break;
			transform.localScale = target;
		}

		/// <summary>
		/// Fades the renderer's alpha from one value to another, evenly when no ease is given. The
		/// other colour channels are left as they are, and the alpha never leaves 0 to 1, even on a
		/// Back curve.
		/// </summary>
		public static IEnumerator FadeTo(this SpriteRenderer renderer, float from, float to, float duration,
			EaseType ease = EaseType.Linear)
		{
			foreach (float share in Progress(duration, ease))
			{
				if (renderer == null) yield break;
				SetAlpha(renderer, from + (to - from) * share);
				yield return null;
			}
			if (renderer == null) yield break;
			SetAlpha(renderer, to);
		}

		/// <summary>
		/// An even FadeTo that switches the renderer on for the fade, so it can be seen, and leaves
		/// it switched on or off as enabled says once the fade is over.
		/// </summary>
		public static IEnumerator FadeToWithEnabling(this SpriteRenderer renderer, float from, float to,
			float duration, bool enabled)
		{
			renderer.enabled = true;
			IEnumerator fade = FadeTo(renderer, from, to, duration);
			while (fade.MoveNext())
			{
				yield return fade.Current;
			}
			if (renderer == null) yield break;
			renderer.enabled = enabled;
		}

		/// <summary>
		/// Shakes the transform in its parent's space: each frame it stands off its place by up to
		/// amount along x and y, at random, and it goes back exactly to its place at the end.
		/// </summary>
		public static IEnumerator Shake(this Transform transform, float amount, float duration)
		{
			Vector3 start = transform.localPosition;
			foreach (float share in Progress(duration, EaseType.Linear))
			{
				if (transform == null) yield break;
				transform.localPosition = start + new Vector3(Jitter(amount), Jitter(amount), 0f);
				yield return null;
			}
			if (transform == null) yield break;
			transform.localPosition = start;
		}

		/// <summary>
		/// Gives, once a frame while the duration of game time lasts, the share of the way covered
		/// along the ease: 0 at first, then growing with Time.time. It starts counting when first
		/// asked, and ends once Time.time reaches the end, so the last value it gives is below 1:
		/// the caller sets the end value itself.
		/// </summary>
		private static IEnumerable<float> Progress(float duration, EaseType ease)
		{
			Easer easer = Ease.FromType(ease);
			float start = Time.time;
			float end = start + duration;
			while (Time.time < end)
			{
				yield return easer(Mathf.Clamp01((Time.time - start) / duration));
			}
		}

		private static Vector3 Bezier(Vector3 start, Vector3 control, Vector3 target, float t)
		{
			float u = 1f - t;
			return start * (u * u) + control * (2f * u * t) + target * (t * t);
		}

		private static void SetAlpha(SpriteRenderer renderer, float alpha)
		{
			Color color = renderer.color;
			color.a = Mathf.Clamp01(alpha);
			renderer.color = color;
		}

		private static float Jitter(float amount)
		{
			return (float)(ShakeRandom.NextDouble() * 2.0 - 1.0) * amount;
		}
	}
}
