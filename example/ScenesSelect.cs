using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Mode selection: UIPanel's StageMode and InfiniteMode buttons (ModeStarter), BTN_Stage and
	/// BTN_Endless (straight to the stage window or endless mode: this screen is reached only in an
	/// activated game), Back, and the hidden MessagePanel whose box answers to the manager.
	/// </summary>
	static void SelectMode()
	{
		ModeSelectionManager manager = Manager<ModeSelectionManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		MessageBox(Child(panel, "MessagePanel", false), manager, MsgBoxOwner.ModeSelectionManager);
		GameObject ui = Child(panel, "UIPanel");
		foreach (EGameMode mode in new EGameMode[] { EGameMode.GM_Stage, EGameMode.GM_Infinite })
		{
			ModeStarter button = Button<ModeStarter>(ui, mode == EGameMode.GM_Stage ? "StageMode" : "InfiniteMode");
			button.ModeMgr = manager;
			button.Mode = mode;
		}
		Button<StageModeBtnHandler>(ui, "BTN_Stage");
		Button<InfiniteModeBtnHandler>(ui, "BTN_Endless");
		Button<HistoryBackBtn>(panel, "BTN_Back").Scene = SceneName.SelectMode;
	}

	/// <summary>The three books; the book's Play button is UIPanel/StageInfo itself.</summary>
	static void StageBook()
	{
		StageWindowManager manager = StageManager(StageType.Book, SceneName.StageBook_Window);
		StageButton(manager, "StageInfo", StageAction.Play);
	}

	/// <summary>
	/// One stage of a half; its Play button is UIPanel/StageInfo/BTN_Play, whose collider the
	/// manager turns off on a locked stage.
	/// </summary>
	static void StageWindow()
	{
		StageWindowManager manager = StageManager(StageType.Stage, SceneName.Stage_Window);
		StageButton(manager, "StageInfo/BTN_Play", StageAction.Play).gameObject.AddComponent<BoxCollider>();
	}

	/// <summary>
	/// The stage window's manager of the given type, with the hidden message box that answers to it,
	/// UIPanel's BTN_Back and BTN_Next, and Back.
	/// </summary>
	static StageWindowManager StageManager(StageType type, SceneName scene)
	{
		StageWindowManager manager = Manager<StageWindowManager>();
		manager.stageType = type;
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		MessageBox(Child(panel, "MessagePanel"), manager, MsgBoxOwner.StageWindowManager).SetActive(false);
		Child(panel, "UIPanel");
		StageButton(manager, "BTN_Back", StageAction.GoToPrev);
		StageButton(manager, "BTN_Next", StageAction.GoToNext);
		Button<HistoryBackBtn>(panel, "BTN_Back").Scene = scene;
		return manager;
	}

	static StageBtnHandler StageButton(StageWindowManager manager, string path, StageAction action)
	{
		Transform ui = manager.uiCamera.transform.GetChild(0).FindChild("UIPanel");
		foreach (string name in path.Split('/'))
			ui = ui.FindChild(name);
		StageBtnHandler button = ui.gameObject.AddComponent<StageBtnHandler>();
		button.StageMgr = manager;
		button.Action = action;
		return button;
	}
}
