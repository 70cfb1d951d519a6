/*
 * Scales the UI like the logo scenes and finds the option and about panels under the camera's
 * first child. It then shows or hides those panels on request and hands the centre anchor to
 * GameInfo when the app is paused.
 */
using UnityEngine;

public class LoadingSceneManager : MonoBehaviour
{
	public UIRoot uiRoot;
	public Camera uiCamera;
	private GameObject uiOptionPanel;
	private GameObject uiAboutPanel;

	void Start()
	{
		float fWidthRatio = 1280.0f / Screen.width;
		float fHeightRatio = 720.0f / Screen.height;
		float scale = (fHeightRatio > fWidthRatio) ? fHeightRatio : fWidthRatio;

		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = scale;

		// Both panels are looked up here, so OpenSetup, OpenAbout and CloseAbout need Start to
		// have run first.
		uiOptionPanel = uiCamera.transform.GetChild(0).FindChild("Option_Panel").gameObject;
		uiAboutPanel = uiCamera.transform.GetChild(0).FindChild("About_Panel").gameObject;
	}

	public void OpenSetup()
	{
		// Activates the panel only if it is not already active in the hierarchy. Opening it again
		// has no effect.
		if(!uiOptionPanel.activeInHierarchy) {
			uiOptionPanel.SetActive(true);
		}
	}

	public void OpenAbout()
	{
		if(!uiAboutPanel.activeInHierarchy) {
			uiAboutPanel.SetActive(true);
		}
	}

	public void CloseAbout()
	{
		if(uiAboutPanel.activeInHierarchy) {
			uiAboutPanel.SetActive(false);
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Pause can arrive when either is missing. In that case nothing is handed on.
		if(GameInfo.Singleton == null ||
		   uiCamera == null) {
			return;
		}
		if(pauseStatus == true) {
			GameInfo.Singleton.HandlePauseApplication(uiCamera.transform.FindChild("Anchor_Center").gameObject);
		}
	}
}
