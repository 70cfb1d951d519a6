using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The results: ScoreSceneManager, its retry button (a retry, which Start turns into Next after
	/// a cleared stage) and its message box, which starts hidden and answers to the manager.
	/// </summary>
	static void Score()
	{
		ScoreSceneManager manager = Manager<ScoreSceneManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		NavigateBtnHandler retry = Child(Child(panel, "UI_Panel"), "BTN_Retry").AddComponent<NavigateBtnHandler>();
		retry.ScoreMgr = manager;
		retry.NavigateTo = NavBtn.ToRetry;
		MessageBox(Child(panel, "Message_Panel", false), manager, MsgBoxOwner.ScoreSceneManager);
	}
}
