/*
 * Sets up the mode-selection screen. Start scales the UI camera, finds the main and message
 * panels, gives the message box OK and Cancel buttons, and hides the infinite mode lock.
 * ModeStarter shows text through MessageBox, and the box's buttons call MessageBox back with no
 * text to close it.
 */
using UnityEngine;

public class ModeSelectionManager : MonoBehaviour 
{
	//-------------------------------------------------------------
	public UIRoot uiRoot;
	public Camera uiCamera;

    public AudioClip acUnlock;
	//-------------------------------------------------------------
	GameObject uiPanel;
    GameObject msgPanel;
	//-------------------------------------------------------------
	void Start()
	{
        float fWidthRatio = 1280f / Screen.width;
        float fHeightRatio = 720f / Screen.height;
        // The larger of the two reference-to-screen ratios becomes the orthographic size. At
        // 1920x1080 both ratios are 0.667; at 1024x768, 1.25 wins over 0.9375.
        float fSize = fHeightRatio > fWidthRatio ? fHeightRatio : fWidthRatio;
        uiRoot.automatic = true;
        uiRoot.manualHeight = 720;
        uiCamera.orthographicSize = fSize;

		uiPanel = uiCamera.transform.GetChild(0).FindChild("UIPanel").gameObject;
		msgPanel = uiCamera.transform.GetChild(0).FindChild("MessagePanel").gameObject;
		
        msgPanel.transform.FindChild("MessageBox").gameObject.GetComponent<MsgBox>().Id = MsgBoxId.OK | MsgBoxId.Cancel;        

		Refresh();
    }
    //-------------------------------------------------------------
	void Refresh()
	{
        uiPanel.transform.FindChild("InfiniteMode").FindChild("Lock").gameObject.SetActive(false);
	}
	//-------------------------------------------------------------
	public void MessageBox(string sMsg, MsgBoxId id)
	{
		// Empty or null text closes the panel. Pressing OK adds 5 to iRib and saves, while Cancel
		// only closes. When text is given, id is unused, because the buttons were fixed in Start.
		if(string.IsNullOrEmpty(sMsg))
		{
			msgPanel.SetActive(false);

            if (id == MsgBoxId.OK) 
            {
                GameInfo.Singleton.User.iRib += 5; 

                GameInfo.Singleton.SavePlayerInfo();
            }
        }
		else
		{
            msgPanel.transform.FindChild("MessageBox").FindChild("Message_Label").gameObject.GetComponent<UILabel>().text = sMsg;
            msgPanel.SetActive(true);
        }
    }
    //------------------------------------------------------
    void OnApplicationPause(bool pauseStatus)
    {
        if (GameInfo.Singleton == null || uiCamera == null) { return; }

        if (pauseStatus)
        {
            GameInfo.Singleton.HandlePauseApplication(uiCamera.transform.FindChild("Anchor_Center").gameObject);
        }
    }
}
