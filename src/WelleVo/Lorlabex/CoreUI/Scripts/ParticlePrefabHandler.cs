using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The level screen's effect templates that are not per block.
	/// </summary>
	public class ParticlePrefabHandler : MonoBehaviour
	{
		public GameObject WasherParticle1;
		public GameObject WasherParticle2;
		public GameObject WasherParticle3;
	}
}
