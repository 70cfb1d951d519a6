/*
 * The first logo scene. It scales the UI the same way as the other scene managers and after 1.5
 * seconds loads "CyvatoLogo", which in turn goes on to the title.
 */
using UnityEngine;
using System.Collections;

public class LogoSceneManager : MonoBehaviour
{
	public UIRoot uiRoot;
	public Camera uiCamera;

	// Use this for initialization
	void Start ()
	{
		float fWidthRatio = 1280.0f / Screen.width;
		float fHeightRatio = 720.0f / Screen.height;
		float scale = (fHeightRatio > fWidthRatio) ? fHeightRatio : fWidthRatio;

		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = scale;

		StartCoroutine(WaitAndGo());
	}
	
	void Update ()
	{
		// Do nothing...
	}
	
	private IEnumerator WaitAndGo()
	{
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel("CyvatoLogo");
	}
}
