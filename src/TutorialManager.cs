/*
 * Sets up the tutorial screen: it resets the page counter that PageButtonHandler reads and writes,
 * fits the UI camera to a 1280x720 layout, and forwards pauses to GameInfo.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public UIRoot	uiRoot;
	public Camera	uiCamera;

	public int		PageCount;

	void
	Start ()
	{
		PageCount = 0;

		float fWSize = (float)1280 / Screen.width;
		float fHSize = (float)720 / Screen.height;
		float fOrthoSize = (fHSize > fWSize) ? fHSize : fWSize;

		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = fOrthoSize;
	}

	void
	OnApplicationPause (bool pauseStatus)
	{
		//
		// 참조 점검
		if (GameInfo.Singleton == null || uiCamera == null)
			return;

		//
		// 일시 중지이면 창을 띄우고 일시중지한다.
		if (pauseStatus)
			GameInfo.Singleton.HandlePauseApplication
				(uiCamera.transform.FindChild ("Anchor_Center").gameObject);
	}
}
