/*
 * Fits this panel to the UI camera's view and loads the online or offline loader scene.
 */
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using UnityEngine;

public class LevelLoaderCanvasScript : MonoBehaviour {

	public Camera UICamera;

	public void ArrangePanel() {		
		// This is the view height in local units: orthographic size 5 at y scale 0.01 gives 1000.
		float desiredHeight = UICamera.orthographicSize * 2f / transform.localScale.y;
		GetComponent<RectTransform>().sizeDelta = new Vector2(desiredHeight * UICamera.aspect, desiredHeight);	   
	}

	public void OpenLevelLoader() {
		SceneManager.LoadLevel(SceneName.OnlineLoader);
	}

	public void OfflineLoader() {
		SceneManager.LoadLevel(SceneName.Loader);
	}
}
