using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	public static class CameraExtensions
	{
		/// <summary>
		/// The world height of the bottom edge of what the camera shows.
		/// </summary>
		public static float CurrentBottomY(this Camera camera)
		{
			return camera.transform.position.y - camera.orthographicSize;
		}
	}
}
