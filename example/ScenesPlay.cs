using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The play scene: MainGameManager with its drag panel "CameraPos" (the clip range that the
	/// creatures read) holding the door row, and the prefabs that it instantiates, kept under an
	/// inactive holder: the doors and their sign, the creatures named as the code compares them,
	/// the boss with its four parts, and the effects whose handlers or own clips the play waits on;
	/// the pause button BTN_Pause, whose grandparent the pause box goes under.
	/// </summary>
	static void Play()
	{
		MainGameManager manager = Manager<MainGameManager>();
		Button<PlayBtnHandler>(manager.uiCamera.transform.GetChild(0).gameObject, "BTN_Pause");
		GameObject drag = DragPanel(manager.uiCamera);
		manager.uiDragCamera = drag;
		manager.uiDoorGrid = Child(drag, "DoorGrid");
		manager.uiDraggableBG = Child(drag, "DraggableBG");

		GameObject prefabs = Child(manager.gameObject, "Prefabs", false);
		for (int i = 0; i < 2; i++)
		{
			manager.uiDoor[i] = Child(prefabs, i == 0 ? "Door" : "Door_Hard");
			PlayPrefab<DoorAnimHandler>(manager.uiDoor[i], "2_Door_Animation");
		}
		manager.uiDoorSign = PlayPrefab<DoorSignHandler>(prefabs, "DoorSign");
		string[] npcs = { "NPC_Piggy", "NPC_Undead", "NPC_Rambo", "NPC_Kungfu", "NPC_Iron", "NPC_Dancer", "NPC_Ninja", "NPC_Star", "NPC_FeverPiggy", "NPC_Bonus", "Boss_Mam" };
		for (int i = 0; i < npcs.Length; i++)
			manager.NpcClass[i] = PlayPrefab<NPCManager>(prefabs, npcs[i]);
		// The boss is tapped on its parts only.
		manager.NpcClass[(int)ENPCType.NT_Boss].AddComponent<BoxCollider>().enabled = false;
		string[] parts = { "Boss_Mam_Body", "Boss_Mam_Head", "Boss_Mam_LHand", "Boss_Mam_RHand" };
		for (int i = 0; i < parts.Length; i++)
			PlayPrefab<BossNPCEventHandler>(manager.NpcClass[(int)ENPCType.NT_Boss], parts[i]).GetComponent<BossNPCEventHandler>().ePart = (EEventPart)i;

		manager.uiStartCountDown = PlayPrefab<cs_EF_Count>(prefabs, "EF_Count");
		cs_EF_Clear_Message end = PlayPrefab<cs_EF_Clear_Message>(prefabs, "EF_Clear_Message").GetComponent<cs_EF_Clear_Message>();
		end.EF_Star_0 = PlayPrefab<cs_EF_Star_0>(end.gameObject, "EF_Star_0");
		end.EF_Star_1 = PlayPrefab<cs_EF_Star_1>(end.gameObject, "EF_Star_1");
		end.EF_Star_2 = PlayPrefab<cs_EF_Star_2>(end.gameObject, "EF_Star_2");
		manager.uiStageEndMsg = end.gameObject;
		manager.uiFeverFx = PlayPrefab<cs_EF_FEVER>(prefabs, "EF_FEVER", "ANI_EF_FEVER");
		manager.uiBossMsg = PlayPrefab<cs_Message_Mama>(prefabs, "Message_Mama", "ANI_Message_Mama");
		for (int i = 0; i < manager.uiNPCDamage.Length; i++)
			manager.uiNPCDamage[i] = PlayPrefab<cs_EF_User_Damage>(prefabs, "EF_User_Damage_" + i, "ANI_EF_User_Damage");
		manager.uiBonusDisappearEffect = PlayPrefab<cs_EF_Bonus_Disappear>(prefabs, "EF_Bonus_Disappear", "ANI_EF_Bonus_Disappear");
		manager.uiFogFx = PlayPrefab<cs_EF_Fog>(prefabs, "EF_Fog");
	}

	/// <summary>A prefab child carrying T, whose clip plays by itself when one is named.</summary>
	static GameObject PlayPrefab<T>(GameObject holder, string name, string clip = null) where T : Component
	{
		GameObject go = Child(holder, name);
		go.AddComponent<T>();
		if (clip != null)
			go.AddComponent<Animation>().clip = Animation.Clips[clip];
		return go;
	}
}
