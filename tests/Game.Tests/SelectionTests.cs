using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>Mode selection, the stage books and the stage window, reached from the title.</summary>
public class SelectionTests
{
	/// <summary>
	/// Paths are joined by plain concatenation, so each prefix ends with a slash.
	/// </summary>
	const string Mode = "ModeSelectionManager/Camera/Panel/";
	const string Win = "StageWindowManager/Camera/Panel/";
	const string Info = Win + "UIPanel/StageInfo/";

	/// <summary>From the title through mode selection's stage button to the books.</summary>
	static GameRun Books(Action<UserInfo> profile)
	{
		// CanEnterInfinite is set before the profile runs, so a profile can still override it. It
		// also makes the start reach mode selection rather than the stage window.
		return FromTitle(user => { user.CanEnterInfinite = true; profile(user); }).Do("click " + Mode + "UIPanel/StageMode", "wait 0.1");
	}

	/// <summary>
	/// Returns the same run so that clicks can be chained, as in Click(Click(run, a), b).
	/// </summary>
	static GameRun Click(GameRun run, string path)
	{
		return run.Do("click " + Win + path, "wait 0.3");
	}

	[Fact]
	public void StageModeLoadsTheBooks()
	{
		using (GameRun run = Books(user => { }))
		{
			Assert.Equal("StageBook_Window", GameRun.Scene);
			Assert.Equal(EGameMode.GM_Stage, GameInfo.Singleton.eGameMode);
			run.AssertNoException();
		}
	}

	[Fact]
	public void EndlessModeTakesARibSavesAndLoadsThePlayScene()
	{
		// Two ribs go in, and the restart must read back one. This proves that entering endless
		// mode both spends a rib and saves the result.
		using (GameRun run = FromTitle(user => { user.CanEnterInfinite = true; user.iRib = 2; }))
		{
			Assert.Equal("SelectMode", GameRun.Scene);
			run.Do("click " + Mode + "UIPanel/InfiniteMode");
			Assert.Equal("OTTWolf", GameRun.Scene);
			Assert.Equal(EGameMode.GM_Infinite, GameInfo.Singleton.eGameMode);
			run.AssertNoException();
			run.Restart();
			Assert.Equal(1, GameRun.User.iRib);
		}
	}

	[Fact]
	public void EndlessModeWithoutRibAsksAndOkGivesFiveRibs()
	{
		// Cancel must leave the rib count at 0. Only OK grants the five, and it stays on mode
		// selection rather than entering the game.
		using (GameRun run = FromTitle(user => { user.CanEnterInfinite = true; user.iRib = 0; }))
		{
			run.Do("click " + Mode + "UIPanel/InfiniteMode");
			Assert.Equal("SelectMode", GameRun.Scene);
			Assert.True(Shown(Mode + "MessagePanel/MessageBox/BTN_Cancel"));
			Assert.Equal("Not enough rib, Would you buy rib now?", Label(Mode + "MessagePanel/MessageBox/Message_Label"));
			run.Do("click " + Mode + "MessagePanel/MessageBox/BTN_Cancel");
			Assert.False(Shown(Mode + "MessagePanel"));
			Assert.Equal(0, GameRun.User.iRib);
			run.Do("click " + Mode + "UIPanel/InfiniteMode", "click " + Mode + "MessagePanel/MessageBox/BTN_OK");
			Assert.False(Shown(Mode + "MessagePanel"));
			Assert.Equal("SelectMode", GameRun.Scene);
			run.AssertNoException();
			run.Restart();
			Assert.Equal(5, GameRun.User.iRib);
		}
	}

	[Fact]
	public void ModeButtonsSetTheModeAndLoadTheirScene()
	{
		using (GameRun run = FromTitle(user => user.CanEnterInfinite = true))
		{
			run.Do("click " + Mode + "UIPanel/BTN_Stage");
			Assert.Equal("Stage_Window", GameRun.Scene);
			Assert.Equal(EGameMode.GM_Stage, GameInfo.Singleton.eGameMode);
			run.AssertNoException();
		}
		// A fresh run is needed because the first button already left the selection scene.
		using (GameRun run = FromTitle(user => user.CanEnterInfinite = true))
		{
			run.Do("click " + Mode + "UIPanel/BTN_Endless");
			Assert.Equal("OTTWolf", GameRun.Scene);
			Assert.Equal(EGameMode.GM_Infinite, GameInfo.Singleton.eGameMode);
			run.AssertNoException();
		}
	}

	[Fact]
	public void AnUnactivatedProfileReachesNeitherEndlessNorALockedStage()
	{
		// No button that the title shows opens endless mode.
		List<string> buttons = new List<string>();
		// Lines of the "show" output that carry " click=" name a clickable object, and their first
		// word is its path.
		using (GameRun title = new GameRun().Do("wait 4", "show Loading_GM"))
		{
			foreach (string sLine in title.Output.ToString().Split('\n'))
			{
				if (sLine.Contains(" click="))
					buttons.Add(sLine.Split(' ')[0]);
			}
		}
		// Guards against a parse that finds no buttons, which would make the loop below pass
		// vacuously.
		Assert.Contains("Loading_GM/Camera/Panel/BTN_Start", buttons);
		foreach (string sButton in buttons)
		{
			// Each button gets a fresh run, so a scene change from one button cannot hide another
			// button's effect.
			using (GameRun run = new GameRun().Do("wait 4"))
			{
				GameRun.User.HadRunTutorial = true;
				run.Do("click " + sButton, "wait 0.5");
				Assert.NotEqual("OTTWolf", GameRun.Scene);
			}
		}
		// A locked stage's Play stays refused to click and to send, and takes no typed values.
		using (GameRun run = FromTitle(user => { }))
		{
			string sPlay = Info + "BTN_Play";
			Click(run, "UIPanel/BTN_Next");
			// Only the two plain clicks are refused as not clickable. The click with extra words
			// and the unknown message fail at parsing before any click is tried.
			run.Do("click " + sPlay, "click " + sPlay + " StageBtnHandler Action=Play", "send " + sPlay + " OnClick",
				"send " + sPlay + " OnAction", "click " + sPlay, "wait 0.3");
			Assert.Equal(2, Count(run, "Not clickable: " + sPlay));
			Assert.Contains("A click takes only a PATH", run.Output.ToString());
			Assert.Contains("Not a message of the engine or the UI toolkit: OnClick", run.Output.ToString());
			Assert.Equal("Stage_Window", GameRun.Scene);
			Assert.False(GameRun.User.Stages[1].bEnabled);
			run.AssertNoException();
		}
	}

	[Fact]
	public void PrevAndNextPageTheBooks()
	{
		using (GameRun run = Books(user => { }))
		{
			// The books open on the second book, and Back is hidden on the first book.
			Assert.Equal("UI_Stage_BG_2", Sprite(Info + "Stage_IMG"));
			Assert.True(Shown(Win + "UIPanel/BTN_Back") && Shown(Win + "UIPanel/BTN_Next"));
			Click(run, "UIPanel/BTN_Back");
			Assert.Equal("UI_Stage_BG_1", Sprite(Info + "Stage_IMG"));
			Assert.False(Shown(Win + "UIPanel/BTN_Back"));
			Click(run, "UIPanel/BTN_Next");
			Click(run, "UIPanel/BTN_Next");
			Assert.Equal("UI_Stage_BG_3", Sprite(Info + "Stage_IMG"));
			Assert.False(Shown(Win + "UIPanel/BTN_Next"));
			// The third book shows the lock while CanEnterChina is false.
			Assert.True(Shown(Win + "MessagePanel/BTN_Lock"));
			Click(run, "UIPanel/BTN_Back");
			Assert.False(Shown(Win + "MessagePanel/BTN_Lock"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void FirstBookReplaysTheTutorial()
	{
		using (GameRun run = Books(user => { }))
		{
			Click(Click(run, "UIPanel/BTN_Back"), "UIPanel/StageInfo");
			Assert.Equal("TutorialScene_PlayGame", GameRun.Scene);
			run.AssertNoException();
		}
	}

	[Fact]
	public void SecondBookStartsTheNormalHalf()
	{
		using (GameRun run = Books(user => { }))
		{
			// Hard and stage 15 are set first so that the asserts prove the second book resets
			// both.
			GameInfo.Singleton.eGameDifficulty = EGameDifficultyMode.GDM_Hard;
			GameInfo.Singleton.CurrentStage = 15;
			Click(run, "UIPanel/StageInfo");
			Assert.Equal("Stage_Window", GameRun.Scene);
			Assert.Equal(EGameDifficultyMode.GDM_Normal, GameInfo.Singleton.eGameDifficulty);
			Assert.Equal(0, GameInfo.Singleton.CurrentStage);
			run.AssertNoException();
		}
	}

	[Fact]
	public void ThirdBookStartsTheHardHalfWhenUnlocked()
	{
		using (GameRun run = Books(user => user.CanEnterChina = true))
		{
			Click(run, "UIPanel/BTN_Next");
			Assert.False(Shown(Win + "MessagePanel/BTN_Lock"));
			// The extra wait gives the stage window time to fill its labels after the scene loads.
			Click(run, "UIPanel/StageInfo").Do("wait 0.1");
			Assert.Equal("Stage_Window", GameRun.Scene);
			Assert.Equal(EGameDifficultyMode.GDM_Hard, GameInfo.Singleton.eGameDifficulty);
			Assert.Equal(12, GameInfo.Singleton.CurrentStage);
			// Index 12 is the first hard stage, so its label reads 12 - 12 + 1 = 1.
			Assert.Equal("1", Label(Info + "StageLabel"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void ThirdBookAsksForThePaidUnlock()
	{
		using (GameRun run = Books(user => { }))
		{
			Click(Click(run, "UIPanel/BTN_Next"), "UIPanel/StageInfo");
			Assert.Equal("StageBook_Window", GameRun.Scene);
			// The purchase is only prepared here. The handler stays enabled and no message box
			// opens, so a second tap can retry.
			Assert.Equal(GameInfo.SaleItemUnlockChina, GameInfo.Singleton.SMS.PayContext.iIndex);
			Assert.False(GameRun.User.CanEnterChina);
			Assert.True(GameRun.At(Info.TrimEnd('/')).GetComponent<StageBtnHandler>().Enabled);
			Assert.True(Shown(Win + "MessagePanel/BTN_Lock"));
			Assert.False(Shown(Win + "MessagePanel/MessageBox"));

			// Paid, the second half opens and is saved.
			CarrierActivity.bAnswerPaid = true;
			Click(run, "UIPanel/StageInfo");
			Assert.True(GameRun.User.CanEnterChina);
			Assert.False(Shown(Win + "MessagePanel/BTN_Lock"));
			run.AssertNoException();
			run.Restart();
			Assert.True(GameRun.User.CanEnterChina);
		}
	}

	[Fact]
	public void ThirdBookOverThePayLimitsShowsTheirMessage()
	{
		using (GameRun run = Books(user => user.iDaySpent = 50))
		{
			Click(Click(run, "UIPanel/BTN_Next"), "UIPanel/StageInfo");
			Assert.Equal("You can spend at most 50 yuan a day.", Label(Win + "MessagePanel/MessageBox/Message_Label"));
			Assert.True(Shown(Win + "MessagePanel/MessageBox/BTN_OK"));
			Assert.False(Shown(Win + "MessagePanel/MessageBox/BTN_Cancel"));
			run.Do("click " + Win + "MessagePanel/MessageBox/BTN_OK");
			Assert.False(Shown(Win + "MessagePanel/MessageBox"));
			// The day total is still 50 here, yet the month message is shown, so the month limit
			// is checked before the day limit.
			GameRun.User.iMonthSpent = 300;
			Click(run, "UIPanel/StageInfo");
			Assert.Equal("You can spend at most 300 yuan a month.", Label(Win + "MessagePanel/MessageBox/Message_Label"));
			// A null pay code means no payment was started.
			Assert.Null(GameInfo.Singleton.SMS.PayContext.sPayCode);
			Assert.False(GameRun.User.CanEnterChina);
			run.AssertNoException();
		}
	}

	[Fact]
	public void StageWindowShowsTheStage()
	{
		// Stages[1] is stage 2. A normal-half label is the index + 1.
		using (GameRun run = FromTitle(user => { user.Stages[1].bEnabled = true; user.Stages[1].bCleared = true; user.Stages[1].iStarCount = 2; }))
		{
			Assert.Equal("Stage_Window", GameRun.Scene);
			Click(run, "UIPanel/BTN_Next");
			Assert.Equal("2", Label(Info + "StageLabel"));
			Assert.Equal("BTN_Play", Sprite(Info + "BTN_Play/BTN_Icon"));
			Assert.Equal("UI_ClearLabel_ON", Sprite(Info + "PlayHistory/ClaerLabel"));
			Assert.Equal("UI_Score_Star_On", Sprite(Info + "PlayHistory/Star_2"));
			Assert.Equal("UI_Score_Star_Off", Sprite(Info + "PlayHistory/Star_3"));
			// Stage 2 asks for 4 Piggy and 1 Dancer, and has the boss.
			Assert.Equal("NPC_Type_1", Sprite(Info + "Piggy_Type/uiClearPigNormal(Clone)[0]/UI_PiggyType_Piggy_1"));
			Assert.Equal("4", Label(Info + "Piggy_Type/uiClearPigNormal(Clone)[0]/UI_PiggyType_Label_1"));
			Assert.Equal("NPC_Type_6", Sprite(Info + "Piggy_Type/uiClearPigNormal(Clone)[1]/UI_PiggyType_Piggy_1"));
			Assert.Equal("1", Label(Info + "Piggy_Type/uiClearPigNormal(Clone)[1]/UI_PiggyType_Label_1"));
			// Only two normal rows exist, for the two kinds of enemy.
			Assert.False(Shown(Info + "Piggy_Type/uiClearPigNormal(Clone)[2]"));
			Assert.True(Shown(Info + "Piggy_Type/uiClearPigBoss(Clone)"));
			Assert.False(Shown(Win + "MessagePanel/BTN_Lock"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void PrevAndNextStopAtTheEndsOfTheHalf()
	{
		using (GameRun run = FromTitle(user => { }))
		{
			Assert.False(Shown(Win + "UIPanel/BTN_Back"));
			// From stage 1, eleven Nexts reach stage 12, and the twelfth is refused because Next
			// is hidden there.
			for (int i = 0; i < 12; i++)
				Click(run, "UIPanel/BTN_Next");
			Assert.Contains("Not clickable", run.Output.ToString());
			Assert.Equal("12", Label(Info + "StageLabel"));
			Click(run, "UIPanel/BTN_Back");
			Assert.Equal("11", Label(Info + "StageLabel"));
			Assert.True(Shown(Win + "UIPanel/BTN_Next"));
			run.AssertNoException();
		}
		// Index 23 is the last hard stage, shown as 23 - 12 + 1 = 12. Eleven Backs reach index 12,
		// and the twelfth is refused.
		using (GameRun run = FromTitle(user => { GameInfo.Singleton.eGameDifficulty = EGameDifficultyMode.GDM_Hard; GameInfo.Singleton.CurrentStage = 23; }))
		{
			Assert.Equal("12", Label(Info + "StageLabel"));
			Assert.False(Shown(Win + "UIPanel/BTN_Next"));
			for (int i = 0; i < 12; i++)
				Click(run, "UIPanel/BTN_Back");
			Assert.Contains("Not clickable", run.Output.ToString());
			Assert.Equal("1", Label(Info + "StageLabel"));
			Assert.False(Shown(Win + "UIPanel/BTN_Back"));
			Click(run, "UIPanel/StageInfo/BTN_Play");
			Assert.Equal(12, GameInfo.Singleton.CurrentStage);
			run.AssertNoException();
		}
	}

	[Fact]
	public void EnabledStagePlaysAndLockedStageCannot()
	{
		// Only stage 3 is enabled, so stage 2 in between shows the buy icon and its Play refuses
		// clicks.
		using (GameRun run = FromTitle(user => user.Stages[2].bEnabled = true))
		{
			Click(run, "UIPanel/BTN_Next");
			Assert.Equal("BTN_BuyStage", Sprite(Info + "BTN_Play/BTN_Icon"));
			Assert.True(Shown(Win + "MessagePanel/BTN_Lock"));
			Click(run, "UIPanel/StageInfo/BTN_Play");
			Assert.Contains("Not clickable", run.Output.ToString());
			Assert.Equal("Stage_Window", GameRun.Scene);
			Click(run, "UIPanel/BTN_Next");
			Click(run, "UIPanel/StageInfo/BTN_Play");
			Assert.Equal("OTTWolf", GameRun.Scene);
			// Playing the third stage stores index 2.
			Assert.Equal(2, GameInfo.Singleton.CurrentStage);
			run.AssertNoException();
		}
	}
}
