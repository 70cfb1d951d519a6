using UnityEngine;

public static partial class Scenes
{
	/// <summary>The title: LoadingSceneManager on "Loading_GM", with its Option and About panels.</summary>
	static void LoadingTitle()
	{
		LoadingSceneManager manager = Manager<LoadingSceneManager>();
		manager.gameObject.name = "Loading_GM";
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		Child(panel, "Option_Panel", false).AddComponent<GameOptionManager>();
		Child(panel, "About_Panel", false);
	}

	/// <summary>The help pages: the first page shows only the title, without Back.</summary>
	static void Tutorial()
	{
		GameObject panel = Manager<TutorialManager>().uiCamera.transform.GetChild(0).gameObject;
		Child(panel, "Tutorial_IMG", false);
		Child(panel, "Tutorial_Label_IMG", false);
		Child(panel, "Btn_Back", false);
	}
}
