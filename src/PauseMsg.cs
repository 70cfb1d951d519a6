/*
 * Connects the pause box's three child buttons to GameInfo. Each PauseMsgBtn raises onClick when
 * it receives an OnClick message, and PauseMsg maps the buttons to Continue, Home and Quit.
 */
using UnityEngine;

public class PauseMsg : MonoBehaviour
{
	void Start()
	{
		// result signal, will notice to GameInfo
		transform.FindChild("BTNPlay").GetComponent<PauseMsgBtn>().onClick += OnClickContinue;
		transform.FindChild("BTNGoHome").GetComponent<PauseMsgBtn>().onClick += OnClickHome;
		transform.FindChild("BTN_Exit").GetComponent<PauseMsgBtn>().onClick += OnClickQuit;
	}

	void OnClickContinue()
	{
		GameInfo.Singleton.HandleUnpauseApplication(Unpause.Continue);
	}

	void OnClickHome()
	{
		GameInfo.Singleton.HandleUnpauseApplication(Unpause.Home);
	}

	void OnClickQuit()
	{
		GameInfo.Singleton.HandleUnpauseApplication(Unpause.Quit);
	}

}

public class PauseMsgBtn : MonoBehaviour
{
	public delegate void eventClick();
	public event eventClick onClick;
	
	/// <summary>
	/// Forwards the OnClick message to subscribers and does nothing when none are attached.
	/// </summary>
	void OnClick() { if(onClick != null) onClick(); }
    
}
