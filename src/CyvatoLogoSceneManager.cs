/*
 * Fits the 1280×720 UI layout to the current screen, then moves on to the "Loading_Title" scene
 * after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class CyvatoLogoSceneManager : MonoBehaviour
{
	public UIRoot uiRoot;
	public Camera uiCamera;

	void Start()
	{
		// The camera size takes the larger of the two ratios. For example, 1024×768 gives 1.25
		// (width) and 0.9375 (height), so it uses 1.25.
		float fWidthRatio = 1280.0f / Screen.width;
		float fHeightRatio = 720.0f / Screen.height;
		float scale = (fHeightRatio > fWidthRatio) ? fHeightRatio : fWidthRatio;

		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = scale;

		StartCoroutine(WaitAndGo());
	}

	IEnumerator WaitAndGo() {
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel ("Loading_Title");
	}
}
