/*
 * Unity component holding one public particle system reference for other code to use.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
	public class RotorSmoke : MonoBehaviour
	{
		public ParticleSystem RotorParticle;
	}
}
