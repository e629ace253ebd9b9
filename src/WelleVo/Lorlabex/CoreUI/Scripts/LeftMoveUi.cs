using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// A left-over move flying onto the board at the end of a won level.
	/// </summary>
	public class LeftMoveUi : MonoBehaviour
	{
		public SpriteRenderer MoveSprite;
		public ParticleSystem MainParticleSystem;

		public void EnableRenderers(bool enable)
		{
			MoveSprite.enabled = enable;
		}
	}
}
