using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The guided first play: the drag panel "CameraPos" (clipped to the 1280-wide view) holding the
	/// five doors, the five door signs, the focus, message box and hand hint, and the count-down,
	/// pig and zombie prefabs in an inactive holder.
	/// </summary>
	static void TutorialPlay()
	{
		TutorialSceneManager manager = Manager<TutorialSceneManager>();
		GameObject cameraPos = DragPanel(manager.uiCamera);
		manager.uiDragPanel = cameraPos;
		manager.uiPanel = Child(manager.gameObject, "uiPanel");
		manager.uiEffectPanel = Child(manager.gameObject, "uiEffectPanel");
		GameObject grid = Child(cameraPos, "Door_Grid");
		GameObject signs = Child(manager.uiPanel, "Door_M_Group");
		for (int i = 1; i <= 5; i++)
		{
			Child(Child(grid, "Door_S" + i), "2_Door_Animation").AddComponent<DoorAnimHandler>();
			Child(signs, "Door_M" + i).AddComponent<DoorSignHandler>();
		}
		Child(manager.uiEffectPanel, "UIFocus").AddComponent<TutorialFocus>();
		GameObject message = Child(manager.uiEffectPanel, "UI_Message");
		Child(message, "Message_Label").AddComponent<UILabel>();
		Button<TutorialMsgBox>(message, "MessageButton");
		Child(manager.uiEffectPanel, "UI_Touch").AddComponent<TutorialTouch>();

		GameObject prefabs = Child(manager.gameObject, "Prefabs", false);
		manager.uiStartCountDown = Child(prefabs, "EF_Count");
		manager.uiStartCountDown.AddComponent<cs_EF_Count>();
		string[] sNpcs = { "NPC_Piggy", "NPC_Undead" };
		for (int i = 0; i < 2; i++)
		{
			manager.NpcClass[i] = Child(prefabs, sNpcs[i]);
			manager.NpcClass[i].AddComponent<NPCManager>();
			manager.NpcClass[i].AddComponent<BoxCollider>();
		}
	}
}
