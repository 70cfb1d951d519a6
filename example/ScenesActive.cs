using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The activation screen: its activation and exit buttons, and its message panel, which starts
	/// hidden and whose box answers to the manager.
	/// </summary>
	static void ActiveGame()
	{
		ActiveSceneManager manager = Manager<ActiveSceneManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		Button<ActivateBtn>(Child(panel, "UI_Panel"), "BTN_ActiveGame");
		Button<ActiveExitBtn>(panel, "BTN_Exit");
		MessageBox(Child(panel, "MessagePanel", false), manager, MsgBoxOwner.ActiveSceneManager);
	}
}
