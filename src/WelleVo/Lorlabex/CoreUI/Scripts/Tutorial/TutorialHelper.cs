using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Tutorial
{
	public static class TutorialHelper
	{
		/// <summary>
		/// Puts a tutorial's depth mask just in front of the board, behind the lifted pieces.
		/// </summary>
		public static void SetZOfDepthMask(GameObject mask)
		{
			Vector3 position = mask.transform.position;
			mask.transform.position = new Vector3(position.x, position.y, -1f);
		}
	}
}
