using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial play scene (TutorialScene_PlayGame), reached by the title's Start with a new
/// profile and played with the host program's typed commands.
/// </summary>
public class TutorialTests
{
	const string sMessage = "TutorialSceneManager/uiEffectPanel/UI_Message";
	const string sDrag = "TutorialSceneManager/Camera/Panel/CameraPos";
	const string sDoors = sDrag + "/Door_Grid";
	const string sGoal = "TutorialSceneManager/uiPanel/UI_PiggyType/uiClearPigNormal(Clone)/UI_PiggyType_Label_1";

	/// <summary>The message that the box shows, or null while it is hidden.</summary>
	static string Shown()
	{
		if (!GameRun.At(sMessage).activeInHierarchy)
			return null;
		return GameRun.At(sMessage + "/Message_Label").GetComponent<UILabel>().text;
	}

	static string Goal()
	{
		return GameRun.At(sGoal).GetComponent<UILabel>().text;
	}

	/// <summary>Checks that the box shows the message, then clicks its button.</summary>
	static void Answer(GameRun run, StringId id)
	{
		Assert.Equal(GameInfo.StringTable[id], Shown());
		run.Do("click " + sMessage + "/MessageButton");
	}

	/// <summary>The path of the first NPC of that prefab behind a door, or null.</summary>
	static string Npc(string sPrefab)
	{
		for (int i = 1; i <= 5; i++)
		{
			Transform door = GameRun.At(sDoors + "/Door_S" + i).transform;
			for (int c = 0; c < door.childCount; c++)
			{
				if (door.GetChild(c).name == sPrefab + "(Clone)")
					return sDoors + "/Door_S" + i + "/" + sPrefab + "(Clone)";
			}
		}
		return null;
	}

	/// <summary>A new profile that the title's Start takes to the tutorial.</summary>
	static GameRun Begin()
	{
		GameRun run = new GameRun();
		run.Do("wait 4", "click Loading_GM/Camera/Panel/BTN_Start");
		return ToZombie(run);
	}

	/// <summary>
	/// From the scene's load through the count-down and steps 1 and 2 (two pigs tapped, the doors
	/// dragged two segments on) until the zombie's first message shows.
	/// </summary>
	static GameRun ToZombie(GameRun run)
	{
		run.Do("wait 3.5");
		Assert.Equal("TutorialScene_PlayGame", GameRun.Scene);
		Transform focus = GameRun.At("TutorialSceneManager/uiEffectPanel/UIFocus").transform;
		Assert.Equal(-298f, focus.localPosition.y);
		Answer(run, StringId.Tutor1_DoorIcon);
		Answer(run, StringId.Tutor2_DoorIconProgress);
		run.Do("wait 4");
		string sPig = Npc("NPC_Piggy");
		Assert.Equal(sDoors + "/Door_S1/NPC_Piggy(Clone)", sPig);
		Assert.Equal(-426f, focus.localPosition.x);
		run.Do("click " + sPig);
		Assert.Contains("Not clickable: " + sPig, run.Output.ToString());
		Answer(run, StringId.Tutor3_Piggy);
		Assert.Equal(GameInfo.StringTable[StringId.Tutor4_HowtoKill], Shown());
		Assert.True(GameRun.At("TutorialSceneManager/uiEffectPanel/UI_Touch").activeInHierarchy);
		run.Do("click " + sPig, "wait 4");
		Assert.Equal("4", Goal());
		Answer(run, StringId.Tutor5_AnotherPig);
		Assert.Equal(GameInfo.StringTable[StringId.Tutor6_Drag], Shown());
		Drag(run, 0, 2);
		run.Do("wait 2.5");
		Assert.Equal(2, GameRun.At(sDrag).GetComponent<UIGamePanel>().CurrentSegment);
		Assert.Null(Shown());
		sPig = Npc("NPC_Piggy");
		Assert.Equal(sDoors + "/Door_S4/NPC_Piggy(Clone)", sPig);
		run.Do("click " + sPig, "wait 5");
		Assert.Equal("3", Goal());
		Assert.Equal(sDoors + "/Door_S5/NPC_Undead(Clone)", Npc("NPC_Undead"));
		return run;
	}

	/// <summary>Step 3 passed by leaving the zombie alone, and step 4's messages read.</summary>
	static void ToFreeRound(GameRun run)
	{
		Answer(run, StringId.Tutor7_Zombie);
		Answer(run, StringId.Tutor8_DontEat);
		run.Do("wait 3");
		Answer(run, StringId.Tutor10_ZombiePass);
		run.Do("wait 2");
		Answer(run, StringId.Tutor11_ClearCondition);
		Answer(run, StringId.Tutor12_LeftPigs);
		Answer(run, StringId.Tutor13_StartPlay);
		Assert.Null(Shown());
	}

	/// <summary>Drags the doors from one segment to another, as a finger would.</summary>
	static void Drag(GameRun run, int iFrom, int iTo)
	{
		run.Do("mouse 1000 360", "send " + sDrag + " OnPress true", "mouse " + (1000 + (iFrom - iTo) * 426) + " 360",
			"send " + sDrag + " OnDrag -1,0", "send " + sDrag + " OnPress false", "wait 0.5");
	}

	/// <summary>
	/// In the free round, taps iCount NPCs of that prefab as they come out, or until a message
	/// shows; after each 4 s with nothing out, drags the view to the doors at the other end.
	/// </summary>
	static void Hunt(GameRun run, string sPrefab, int iCount)
	{
		int iIdle = 0;
		for (int i = 0; i < 200 && iCount > 0 && Shown() == null; i++)
		{
			string sNpc = Npc(sPrefab);
			if (sNpc != null)
			{
				run.Do("click " + sNpc);
				iCount--;
			}
			if (Npc("NPC_Piggy") == null && Npc("NPC_Undead") == null && ++iIdle == 8)
			{
				int iSegment = GameRun.At(sDrag).GetComponent<UIGamePanel>().CurrentSegment;
				Drag(run, iSegment, 2 - iSegment);
				iIdle = 0;
			}
			run.Do("wait 0.5");
		}
	}

	[Fact]
	public void GuidedPlayRunsEveryStepFromTheTitlesStart()
	{
		using (GameRun run = Begin())
		{
			ToFreeRound(run);
			Assert.Null(Npc("NPC_Undead"));
			Assert.Equal("3", Goal());
			Assert.True(GameRun.At(sDrag).GetComponent<UIGamePanel>().EnableDrag);
			run.AssertNoException();
		}
	}

	[Fact]
	public void KillingTheZombieShowsTutor9AndRepeatsStep3()
	{
		using (GameRun run = Begin())
		{
			Answer(run, StringId.Tutor7_Zombie);
			Answer(run, StringId.Tutor8_DontEat);
			run.Do("click " + Npc("NPC_Undead"), "wait 1");
			Answer(run, StringId.Tutor9_ZombieFail);
			Assert.Equal("260", GameRun.At("TutorialSceneManager/uiUserScore").GetComponent<UILabel>().text);
			run.Do("wait 5");
			Assert.Equal(sDoors + "/Door_S5/NPC_Undead(Clone)", Npc("NPC_Undead"));
			ToFreeRound(run);
			run.AssertNoException();
		}
	}

	[Fact]
	public void LosingTheFreeRoundShowsTutor14ResetsTheGoalAndRepeatsStep4()
	{
		using (GameRun run = Begin())
		{
			ToFreeRound(run);
			Hunt(run, "NPC_Piggy", 1);
			Assert.Equal("2", Goal());
			Hunt(run, "NPC_Undead", 1);
			Answer(run, StringId.Tutor14_PlayFail);
			Assert.Equal("3", Goal());
			Assert.True(GameRun.At("TutorialSceneManager/uiUserHealth/UI_SkinLife1").activeSelf);
			Assert.Null(Npc("NPC_Piggy"));
			run.Do("wait 2");
			Answer(run, StringId.Tutor11_ClearCondition);
			run.AssertNoException();
		}
	}

	[Fact]
	public void CompletingItSavesTheProfileAndOpensTheFirstStage()
	{
		using (GameRun run = Begin())
		{
			ToFreeRound(run);
			Hunt(run, "NPC_Piggy", 3);
			run.Do("wait 1");
			Answer(run, StringId.Tutor15_Complete);
			Assert.Equal("Stage_Window", GameRun.Scene);
			Assert.Equal(EGameMode.GM_Stage, GameInfo.Singleton.eGameMode);
			Assert.Equal(0, GameInfo.Singleton.CurrentStage);
			run.AssertNoException();
			run.Restart().Do("wait 4");
			Assert.True(GameRun.User.HadRunTutorial);
		}
	}

	[Fact]
	public void ReplayingItFromTheFirstBookRunsItAgainAndEndsInSelectModeWithEndlessBought()
	{
		using (GameRun run = Begin())
		{
			ToFreeRound(run);
			Hunt(run, "NPC_Piggy", 3);
			GameRun.User.CanEnterInfinite = true;
			run.Do("wait 1", "click " + sMessage + "/MessageButton");
			Assert.Equal("SelectMode", GameRun.Scene);
			run.Do("click ModeSelectionManager/Camera/Panel/UIPanel/StageMode", "wait 0.1",
				"click StageWindowManager/Camera/Panel/UIPanel/BTN_Back", "wait 0.3",
				"click StageWindowManager/Camera/Panel/UIPanel/StageInfo", "wait 0.3");
			ToZombie(run);
			ToFreeRound(run);
			Hunt(run, "NPC_Piggy", 3);
			run.Do("wait 1");
			Answer(run, StringId.Tutor15_Complete);
			Assert.Equal("SelectMode", GameRun.Scene);
			run.AssertNoException();
		}
	}
}
