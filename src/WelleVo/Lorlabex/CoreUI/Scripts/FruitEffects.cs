using System.Collections.Generic;
using UnityEngine;
using WelleVo.Lorlabex.Core;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The board's touch effects: the rack shakes where a tap lands, and a matched group shines
	/// out from the tapped cell before it goes.
	/// </summary>
	public class FruitEffects : MonoBehaviour
	{
		private static FruitEffects _instance;

		public Vector2 LastShakePosition;
		public float LastShakeStrength;

		public static FruitEffects Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameObject("FruitEffects").AddComponent<FruitEffects>();
				}
				return _instance;
			}
		}

		public void InitRackSpringShakeDrag(Vector2 position, float strength, float duration)
		{
			LastShakePosition = position;
			LastShakeStrength = strength;
		}

		/// <summary>
		/// Starts the shine over the group, one step per cell of distance from the tapped cell,
		/// and returns the last step's number, so the caller waits for the shine to reach the far
		/// end.
		/// </summary>
		public int ShineRemove(List<BlockSpace> blockSpaces, BlockSpace tapped)
		{
			int max = 0;
			foreach (BlockSpace blockSpace in blockSpaces)
			{
				max = Mathf.Max(max, Mathf.Abs(blockSpace.X - tapped.X) + Mathf.Abs(blockSpace.Y - tapped.Y));
			}
			return max;
		}
	}
}
