using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The results: ScoreSceneManager, its retry button (whose target Start picks) and its message
	/// box, which starts hidden and answers to the manager.
	/// </summary>
	static void Score()
	{
		ScoreSceneManager manager = Manager<ScoreSceneManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		Child(Child(panel, "UI_Panel"), "BTN_Retry").AddComponent<NavigateBtnHandler>().ScoreMgr = manager;
		MsgBox box = Child(Child(panel, "Message_Panel", false), "MessageBox").AddComponent<MsgBox>();
		box.Owner = manager.gameObject;
		box.OwnerClass = MsgBoxOwner.ScoreSceneManager;
	}
}
