using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The activation screen: its message panel starts hidden and its box answers to the manager.
	/// </summary>
	static void ActiveGame()
	{
		ActiveSceneManager manager = Manager<ActiveSceneManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		MessageBox(Child(panel, "MessagePanel", false), manager, MsgBoxOwner.ActiveSceneManager);
	}
}
