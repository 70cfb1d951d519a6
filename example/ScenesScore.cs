using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The results: ScoreSceneManager, its Home, Stage and Retry buttons (a retry, which Start turns
	/// into Next after a cleared stage) and its message box, which starts hidden and answers to the
	/// manager.
	/// </summary>
	static void Score()
	{
		ScoreSceneManager manager = Manager<ScoreSceneManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		GameObject ui = Child(panel, "UI_Panel");
		string[] sButtons = { "BTN_Home", "BTN_Stage", "BTN_Retry" };
		for (int i = 0; i < sButtons.Length; i++)
		{
			NavigateBtnHandler button = Button<NavigateBtnHandler>(ui, sButtons[i]);
			button.ScoreMgr = manager;
			button.NavigateTo = (NavBtn)i;
		}
		MessageBox(Child(panel, "Message_Panel", false), manager, MsgBoxOwner.ScoreSceneManager);
	}
}
