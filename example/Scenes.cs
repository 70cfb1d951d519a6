using System.IO;
using UnityEngine;

/// <summary>
/// The build's scene list and a builder for each scene: what the engine loaded from the scene
/// files. A builder makes the scene's manager object, what the manager's own code cannot find by
/// itself and every button of the scene with its handler and inspector values; everything else
/// that the scripts look up by name is made blank on demand.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		Player.AddScene("Logo", Logo);
		Player.AddScene("Loading_Title", LoadingTitle);
		Player.AddScene("TutorialScene_PlayGame", TutorialPlay);
		Player.AddScene("Tutorial", Tutorial);
		Player.AddScene("MainMenu", MainMenu);
		Player.AddScene("SelectMode", SelectMode);
		Player.AddScene("StageBook_Window", StageBook);
		Player.AddScene("Stage_Window", StageWindow);
		Player.AddScene("OTTWolf", Play);
		Player.AddScene("Score", Score);
		Player.AddScene("ActiveGame", ActiveGame);
		Player.AddScene("CyvatoLogo", CyvatoLogo);

		// The pause box that GameInfo instantiates; it lives in an inactive holder that survives
		// every scene, as an asset would.
		GameObject assets = new GameObject("Resources");
		assets.SetActive(false);
		Object.DontDestroyOnLoad(assets);
		Resources.Register("PauseMessageBox", Child(assets, "PauseMessageBox").AddComponent<PauseMsg>().gameObject);
	}

	/// <summary>A new child of parent, made inactive if asked.</summary>
	public static GameObject Child(GameObject parent, string name, bool bActive = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(bActive);
		return go;
	}

	/// <summary>A button of the scene: a new child of parent carrying its handler T.</summary>
	static T Button<T>(GameObject parent, string name, bool bActive = true) where T : Component
	{
		return Child(parent, name, bActive).AddComponent<T>();
	}

	/// <summary>A UIPanelButton that sends the action of its panel to the manager on uiParent.</summary>
	static UIPanelButton PanelButton(GameObject parent, string name, GameObject uiParent, MenuPanel panel, MenuAction action)
	{
		UIPanelButton button = Button<UIPanelButton>(parent, name);
		button.uiParent = uiParent;
		button.panel = panel;
		button.action = action;
		return button;
	}

	/// <summary>
	/// The door row's drag panel "CameraPos" under the camera's first child, clipped to the
	/// 1280-wide view (the creatures read its clip range).
	/// </summary>
	static GameObject DragPanel(Camera camera)
	{
		GameObject drag = Child(camera.transform.GetChild(0).gameObject, "CameraPos");
		drag.AddComponent<UIGamePanel>();
		drag.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 1280, 720);
		return drag;
	}

	/// <summary>The MessageBox under panel, answering to owner, with its BTN_OK and BTN_Cancel.</summary>
	static GameObject MessageBox(GameObject panel, MonoBehaviour owner, MsgBoxOwner ownerClass)
	{
		MsgBox box = Child(panel, "MessageBox").AddComponent<MsgBox>();
		box.Owner = owner.gameObject;
		box.OwnerClass = ownerClass;
		Button<MsgBoxButton>(box.gameObject, "BTN_OK").btnId = MsgBoxId.OK;
		Button<MsgBoxButton>(box.gameObject, "BTN_Cancel").btnId = MsgBoxId.Cancel;
		return box.gameObject;
	}

	/// <summary>
	/// The scene's manager object named after the manager's class, with a UI camera whose first
	/// child holds the scene's panels.
	/// </summary>
	public static T Manager<T>() where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		T manager = go.AddComponent<T>();
		Child(Child(go, "Camera").AddComponent<Camera>().gameObject, "Panel");
		manager.GetType().GetField("uiCamera").SetValue(manager, go.transform.FindChild("Camera").GetComponent<Camera>());
		return manager;
	}

	static TextAsset Table(string name)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(Host.DataPath, name)));
	}

	/// <summary>
	/// The first splash, and the object named "GameInfo" that lives on through every scene: its
	/// tables, seven skin and portrait atlases and three background tunes.
	/// </summary>
	static void Logo()
	{
		GameObject go = new GameObject("GameInfo");
		GameInfo info = go.AddComponent<GameInfo>();
		go.AddComponent<AudioSource>();
		info.txtInfinite = Table("Infinite.txt");
		info.txtStages = Table("Stages.txt");
		info.txtNPCs = Table("NPCs.txt");
		info.txtInfNPCs = Table("InfNPCs.txt");
		info.txtItems = Table("Items.txt");
		info.txtSkins = Table("Skins.txt");
		info.txtMarket = Table("Market.txt");
		info.txtStrings = Table("Strings.txt");
		info.txtTestUserInfo = Table("TestUserInfo.txt");
		for (int i = 0; i < 7; i++)
		{
			info.uiSkins[i] = Child(go, "Skin" + i, false);
			info.uiSkins[i].AddComponent<UIAtlas>();
			info.uiPortraits[i] = Child(go, "Portrait" + i, false);
			info.uiPortraits[i].AddComponent<UIAtlas>();
		}
		for (int i = 0; i < 3; i++)
		{
			info.acBGM[i] = new AudioClip();
			info.acBGM[i].name = "BGM" + i;
		}
		Manager<LogoSceneManager>();
	}

	static void CyvatoLogo()
	{
		Manager<CyvatoLogoSceneManager>();
	}
}
