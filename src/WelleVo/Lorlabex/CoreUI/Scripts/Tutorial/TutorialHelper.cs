using System.Collections.Generic;
using UnityEngine;
using WelleVo.MatchEngine.Libs.DataStore;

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

		/// <summary>
		/// Keeps the tutorial steps the server says are done (step to done) and the booster tutorial
		/// step reached.
		/// </summary>
		public static void SaveTutorialProgress(Dictionary<int, bool> guideSteps, int boosterStep)
		{
			Services.GetDataService().SetValue(DataStoreKey.Tutorials, new Dictionary<int, bool>(guideSteps ?? new Dictionary<int, bool>()));
			PlayerPrefs.SetInt(BoosterStepKey, boosterStep);
		}

		private const string BoosterStepKey = "BoosterStep";
	}
}
