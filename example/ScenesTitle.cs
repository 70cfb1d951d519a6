using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The title: LoadingSceneManager on "Loading_GM", a LoadingMenuHandler button for each Navigate
	/// value, the Option panel with its three toggles, OK and Cancel, and the About panel with its
	/// close button.
	/// </summary>
	static void LoadingTitle()
	{
		LoadingSceneManager manager = Manager<LoadingSceneManager>();
		manager.gameObject.name = "Loading_GM";
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		string[] sButtons = { "BTN_Start", "BTN_Shop", "BTN_Char", "BTN_More", "BTN_Help", "BTN_About", "BTN_Setup", "BTN_Exit" };
		for (int i = 0; i < sButtons.Length; i++)
			Button<LoadingMenuHandler>(panel, sButtons[i]).navigate = (Navigate)i;
		GameObject option = Child(panel, "Option_Panel", false);
		option.AddComponent<GameOptionManager>();
		foreach (string sName in new string[] { "1_BG_Sound", "2_EffectSound", "3_PushMessage" })
			PanelButton(Child(option, sName), "UI_OptionOn_IMG", option, MenuPanel.Loading, MenuAction.ToggleOnOff);
		PanelButton(option, "button_OK", option, MenuPanel.Loading, MenuAction.Exit);
		PanelButton(option, "button_Cancel", option, MenuPanel.Loading, MenuAction.Exit);
		PanelButton(Child(panel, "About_Panel", false), "BTN_Close", manager.gameObject, MenuPanel.About, MenuAction.Exit);
	}

	/// <summary>
	/// The help pages: the first page shows only the title, without Back; Next and Back step
	/// through the pages, Skip leaves.
	/// </summary>
	static void Tutorial()
	{
		TutorialManager manager = Manager<TutorialManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		GameObject image = Child(panel, "Tutorial_IMG", false);
		GameObject title = Child(panel, "Tutorial_Title_IMG");
		GameObject label = Child(panel, "Tutorial_Label_IMG", false);
		PageButtonHandler next = Button<PageButtonHandler>(panel, "Btn_Next");
		PageButtonHandler back = Button<PageButtonHandler>(panel, "Btn_Back", false);
		next.isNext = true;
		foreach (PageButtonHandler page in new PageButtonHandler[] { next, back })
		{
			page.TutorialGM = manager.gameObject;
			page.Tutorial_IMG = image;
			page.Tutorial_Title_IMG = title;
			page.Tutorial_Label_IMG = label;
			page.Btn_Next = next.gameObject;
			page.Btn_Back = back.gameObject;
		}
		Button<SkipButtonHandler>(panel, "Btn_Skip");
	}
}
