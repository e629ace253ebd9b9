using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The level screen's two cameras, the board's (MainCamera) and the interface's (UiCamera),
	/// and the mapping between them. The game is played in portrait; while an animation or a
	/// dialog needs the layout still, orientation changes are held off.
	/// </summary>
	public class OrientationManager : MonoBehaviour
	{
		public Camera MainCamera;
		public Camera UiCamera;
		public float MainCameraMultiplier = 1f;
		public float UICameraMultiplier = 1f;
		public GameObject Background;

		/// <summary>
		/// The screen stands upright.
		/// </summary>
		public static bool IsPortrait(Camera camera)
		{
			return Screen.height >= Screen.width;
		}
		public static bool IsOrientationLocked { get; private set; }

		public static void DisableOrientationChange(Camera camera)
		{
			IsOrientationLocked = true;
		}

		public static void EnableOrientationChange()
		{
			IsOrientationLocked = false;
		}

		public Vector3 PositionInUiCamera(Vector3 position)
		{
			return Map(position, MainCamera, UiCamera);
		}

		public Vector3 PositionInMainCamera(Vector3 position)
		{
			return Map(position, UiCamera, MainCamera);
		}

		private static Vector3 Map(Vector3 position, Camera from, Camera to)
		{
			float scale = to.orthographicSize / from.orthographicSize;
			Vector3 offset = position - from.transform.position;
			return to.transform.position + new Vector3(offset.x * scale, offset.y * scale, position.z);
		}

		/// <summary>
		/// Moves the board's background into the interface layer, so a tutorial's mask can cover
		/// the board.
		/// </summary>
		/// <summary>
		/// The paintbrush panel keeps its place: the screen does not turn.
		/// </summary>
		public void ArrangePaintBrushPanel()
		{
		}

		public void PushBackgroundToUi()
		{
			Background.transform.position = PositionInUiCamera(Background.transform.position);
		}
	}
}
