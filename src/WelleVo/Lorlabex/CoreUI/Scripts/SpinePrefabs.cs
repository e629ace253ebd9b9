using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The skeleton templates of the coloured cubes' idle animations, made from their prefab
	/// (Resources/Prefabs/SpinePrefabs) on first use.
	/// </summary>
	public class SpinePrefabs : MonoBehaviour
	{
		private static SpinePrefabs _instance;

		public GameObject BlueSpinePrefab;
		public GameObject GreenSpinePrefab;
		public GameObject RedSpinePrefab;
		public GameObject OrangeSpinePrefab;
		public GameObject PurpleSpinePrefab;
		public GameObject YellowSpinePrefab;

		public static SpinePrefabs Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Instantiate(Resources.Load<GameObject>("Prefabs/SpinePrefabs")).GetComponent<SpinePrefabs>();
				}
				return _instance;
			}
		}
	}
}
