using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// Endless mode played to its end and the results screen: each test arranges the profile at the
/// title, enters a stage or endless mode by the game's own buttons, plays it out and acts on the
/// results through typed commands.
/// </summary>
public class ScoreTests
{
	const string Grid = "MainGameManager/Camera/Panel/CameraPos/DoorGrid";
	const string Effects = "MainGameManager/uiEffectPanel";
	const string Mode = "ModeSelectionManager/Camera/Panel/";
	const string Win = "StageWindowManager/Camera/Panel/";
	const string Panel = "ScoreSceneManager/Camera/Panel/";
	const string Box = Panel + "Message_Panel/MessageBox/";
	const string Retry = Panel + "UI_Panel/BTN_Retry";

	/// <summary>Endless mode from mode selection, in an activated game.</summary>
	static GameRun Endless(Action<UserInfo> profile)
	{
		// profile is called without a check, so it must not be null. Activation makes the title
		// lead to mode selection.
		GameRun run = FromTitle(user => { user.CanEnterInfinite = true; profile(user); }).Do("click " + Mode + "UIPanel/InfiniteMode");
		Assert.Equal("OTTWolf", GameRun.Scene);
		return run.Do("wait 2");
	}

	/// <summary>
	/// The stage window's Play: an activated game comes to the first stage through mode selection
	/// and the second book, else the title opens the window on the stage given.
	/// </summary>
	static GameRun Stage(int iStage, Action<UserInfo> profile)
	{
		GameRun run = FromTitle(user =>
		{
			user.Stages[iStage].bEnabled = true;
			GameInfo.Singleton.CurrentStage = iStage;
			profile(user);
		});
		// An activated game lands on mode selection, so stage mode and the window are opened by
		// hand.
		if (GameRun.Scene == "SelectMode")
			run.Do("click " + Mode + "UIPanel/StageMode", "wait 0.1", "click " + Win + "UIPanel/StageInfo", "wait 0.3");
		run.Do("click " + Win + "UIPanel/StageInfo/BTN_Play", "wait 0.3");
		Assert.Equal("OTTWolf", GameRun.Scene);
		return run.Do("wait 2");
	}

	/// <summary>Plays to the results, tapping as tap accepts.</summary>
	static GameRun Results(GameRun run, Predicate<string> tap = null)
	{
		// The check never stops play. Up to 110 s are played until the results appear.
		Play(run, 110, () => false, tap);
		Assert.Equal("Score", GameRun.Scene);
		return run.Do("wait 0.1");
	}

	[Fact]
	public void EndlessStepsUpBringsTheBossAndEndsWhenHealthRunsOut()
	{
		using (GameRun run = Endless(user => { user.iRib = 1; user.AddSkin(2000006); user.PutOnSkin(2000006); }))
		{
			// Entering endless mode took the one rib.
			Assert.Equal(0, GameRun.User.iRib);
			Func<int> doors = () => GameRun.At(Grid).transform.childCount;
			// Doors step up from 4 to 5 to 6 as play goes on.
			Assert.Equal(4, doors());
			Play(run, 30, () => doors() == 5);
			Assert.Equal(5, doors());
			Play(run, 45, () => doors() == 6);
			Assert.Equal(6, doors());
			// The clock stops in the bonus rounds that the taps bring.
			Play(run, 45, () => Creatures().Exists(p => p.EndsWith("Boss_Mam(Clone)")));
			Assert.Contains(Creatures(), p => p.EndsWith("Boss_Mam(Clone)"));
			int iScore = int.Parse(Label("MainGameManager/uiUserScore").Replace(",", ""));
			Results(run, p => false);
			// The score's gold, doubled by the golden skin, and its 5 % more.
			int iGold = iScore / 100 * 2;
			Assert.Equal(iGold + (int)(iGold * 0.05f), GameInfo.Singleton.GainedGold);
			Assert.True(iGold > 0);
			Assert.Equal(iScore, GameRun.User.iMaxScore);
			Assert.Equal(iScore.ToString("N0"), Label("ScoreSceneManager/uiPlayScore"));
			Assert.Equal("You earned " + GameInfo.Singleton.GainedGold + " gold. Pay 2 yuan to get 3 times as much?", Label(Box + "Message_Label"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void FirstClearShowsTheResultsCreditsTheGoldAndOffersNext()
	{
		using (GameRun run = Results(Stage(0, user => { user.iGold = 7; user.iMaxScore = 99999; })))
		{
			Assert.Equal("Wolf", Label("ScoreSceneManager/uiPlayerName"));
			Assert.Equal("1", Label("ScoreSceneManager/uiPlayerLevel"));
			Assert.Same(GameInfo.Singleton.GetSkinAtlas("Skin_Wolf"), GameRun.At("ScoreSceneManager/uiCharacter").GetComponent<UISprite>().atlas);
			Assert.Equal("UI_Item_None", Sprite("ScoreSceneManager/uiItem[0]/0_P_UseItem_Object"));
			Assert.Equal("UI_Item_Lock", Sprite("ScoreSceneManager/uiItem[3]/0_P_UseItem_Object"));
			Assert.Equal("99,999", Label("ScoreSceneManager/uiBestScore"));
			Assert.True(GameRun.User.Stages[0].iScore > 0);
			Assert.Equal(GameRun.User.Stages[0].iScore.ToString("N0"), Label("ScoreSceneManager/uiPlayScore"));
			Assert.Equal(GameRun.User.Stages[0].iMaxCombo.ToString("N0"), Label("ScoreSceneManager/uiBestCombo"));
			Assert.Equal("+101", Label("ScoreSceneManager/uiPlayerGold"));
			Assert.Equal("UI_Score_Star_On", Sprite("ScoreSceneManager/uiStar[2]"));
			Assert.Equal("button_Next", Sprite(Retry + "/UI_BGImage"));
			Assert.False(Shown(Panel + "Message_Panel"));
			// 7 held plus the 101 earned. A first clear credits the gold at once, and the restart
			// shows it was saved.
			Assert.Equal(108, GameRun.User.iGold);
			run.AssertNoException();
			run.Restart();
			Assert.Equal(108, GameRun.User.iGold);
		}
	}

	/// <summary>A repeated first stage in an activated game, at its results.</summary>
	static GameRun Repeated(Action<UserInfo> profile)
	{
		// Being cleared and no longer a first try makes the stage a repeat, which brings the gold
		// offer.
		return Results(Stage(0, user =>
		{
			user.CanEnterInfinite = true;
			user.Stages[0].bCleared = true;
			user.Stages[0].bFirstTry = false;
			user.iGold = 7;
			profile(user);
		}));
	}

	[Fact]
	public void RepeatedStageOffersTheGoldMultiplierAndCancelCreditsTheGoldOnce()
	{
		using (GameRun run = Repeated(user => { }))
		{
			Assert.Equal("You earned 20 gold. Pay 2 yuan to get 3 times as much?", Label(Box + "Message_Label"));
			Assert.True(Shown(Box + "BTN_OK") && Shown(Box + "BTN_Cancel"));
			// Gold is held back until the offer is answered. Cancel credits 7 + 20 = 27.
			Assert.Equal(7, GameRun.User.iGold);
			run.Do("click " + Box + "BTN_Cancel", "wait 0.1");
			Assert.False(Shown(Panel + "Message_Panel"));
			Assert.Equal(27, GameRun.User.iGold);
			Assert.Equal(0, Count(run, "Payment"));
			run.AssertNoException();
			run.Restart();
			Assert.Equal(27, GameRun.User.iGold);
		}
	}

	/// <summary>
	/// The offer costs 2 yuan. 49 + 2 passes the 50-yuan day limit, and 299 + 2 passes the 300-yuan
	/// month limit. At 0 and 0 the request goes out.
	/// </summary>
	[Theory]
	[InlineData(49, 0, "You can spend at most 50 yuan a day.")]
	[InlineData(0, 299, "You can spend at most 300 yuan a month.")]
	[InlineData(0, 0, null)]
	public void GoldMultiplierOkAsksPaymentUnderThePayLimits(int iDaySpent, int iMonthSpent, string sLimit)
	{
		using (GameRun run = Repeated(user => { user.iDaySpent = iDaySpent; user.iMonthSpent = iMonthSpent; }))
		{
			run.Do("click " + Box + "BTN_OK", "wait 0.1");
			Assert.Equal(sLimit == null ? 1 : 0, Count(run, "Payment 007: the carrier answers unpaid"));
			if (sLimit != null)
			{
				Assert.Equal(sLimit, Label(Box + "Message_Label"));
				Assert.False(Shown(Box + "BTN_Cancel"));
				run.Do("click " + Box + "BTN_OK", "wait 0.1");
			}
			Assert.False(Shown(Panel + "Message_Panel"));
			Assert.Equal("Score", GameRun.Scene);
			// The 20 gold is not credited after OK in either case: when a limit stops the request,
			// or when the carrier answers unpaid.
			Assert.Equal(7, GameRun.User.iGold);
			run.AssertNoException();
		}
	}

	[Fact]
	public void NextPlaysTheNextStageWhenItIsOpenElseOpensTheStageWindow()
	{
		using (GameRun run = Results(Stage(0, user => { })))
		{
			// After 0.1 s the results are still up. By 0.3 s stage 1 plays.
			run.Do("click " + Retry, "wait 0.1");
			Assert.Equal("Score", GameRun.Scene);
			run.Do("wait 0.2");
			Assert.Equal("OTTWolf", GameRun.Scene);
			Assert.Equal(1, GameInfo.Singleton.CurrentStage);
			run.AssertNoException();
		}
		// The hard half's next stage opens only in an activated game.
		using (GameRun run = Results(Stage(12, user => GameInfo.Singleton.eGameDifficulty = EGameDifficultyMode.GDM_Hard)))
		{
			// Next still shows here, but it leads to the window on the closed stage 13.
			Assert.Equal("button_Next", Sprite(Retry + "/UI_BGImage"));
			run.Do("click " + Retry, "wait 0.3");
			Assert.Equal("Stage_Window", GameRun.Scene);
			Assert.Equal(13, GameInfo.Singleton.CurrentStage);
			run.AssertNoException();
		}
	}

	[Fact]
	public void FailedStageShowsRetryWhichReplaysIt()
	{
		using (GameRun run = Results(Stage(7, user => { }), p => p.EndsWith("NPC_Undead(Clone)")))
		{
			Assert.False(GameRun.User.Stages[7].bCleared);
			Assert.Equal("button_Retry", Sprite(Retry + "/UI_BGImage"));
			Assert.Equal("+0", Label("ScoreSceneManager/uiPlayerGold"));
			run.Do("click " + Retry, "wait 0.3");
			Assert.Equal("OTTWolf", GameRun.Scene);
			Assert.Equal(7, GameInfo.Singleton.CurrentStage);
			run.AssertNoException();
		}
	}

	[Fact]
	public void StageAndHomeLeaveTheResults()
	{
		using (GameRun run = Results(Endless(user => { }), p => false))
		{
			run.Do("click " + Panel + "UI_Panel/BTN_Stage", "wait 0.3");
			Assert.Equal("Stage_Window", GameRun.Scene);
			// Leaving endless results for the window switches the mode to stages.
			Assert.Equal(EGameMode.GM_Stage, GameInfo.Singleton.eGameMode);
			run.AssertNoException();
		}
		using (GameRun run = Results(Stage(0, user => { })))
		{
			run.Do("click " + Panel + "UI_Panel/BTN_Home", "wait 0.3");
			Assert.Equal("MainMenu", GameRun.Scene);
			Assert.True(Shown("MainMenuManager/Camera/Panel/2_1_SkinShop"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void EndlessRetryTakesARibSavesAndPlaysAgain()
	{
		// Entering endless mode takes one of the two ribs and the retry takes the other. The
		// restart shows the result was saved.
		using (GameRun run = Results(Endless(user => user.iRib = 2), p => false))
		{
			// No gold, no offer.
			Assert.Equal(0, GameInfo.Singleton.GainedGold);
			Assert.False(Shown(Panel + "Message_Panel"));
			Assert.Equal(1, GameRun.User.iRib);
			run.Do("click " + Retry, "wait 0.3");
			Assert.Equal("OTTWolf", GameRun.Scene);
			Assert.Equal(EGameMode.GM_Infinite, GameInfo.Singleton.eGameMode);
			Assert.Equal(0, GameRun.User.iRib);
			run.AssertNoException();
			run.Restart();
			Assert.Equal(0, GameRun.User.iRib);
		}
	}

	[Fact]
	public void EndlessRetryWithoutRibsOffersRibsAnsweredUnpaid()
	{
		// The one rib goes on entry, so the retry finds none.
		using (GameRun run = Results(Endless(user => user.iRib = 1), p => false))
		{
			run.Do("click " + Retry, "wait 0.3");
			Assert.Equal("Out of ribs. Buy 5 ribs for 2 yuan?", Label(Box + "Message_Label"));
			run.Do("click " + Box + "BTN_Cancel");
			Assert.False(Shown(Panel + "Message_Panel"));
			run.Do("click " + Retry, "wait 0.3", "click " + Box + "BTN_OK", "wait 0.1");
			Assert.Equal(1, Count(run, "Payment 008: the carrier answers unpaid"));
			Assert.False(Shown(Panel + "Message_Panel"));
			// An unpaid answer adds no ribs.
			Assert.Equal(0, GameRun.User.iRib);
			// Retry answers again once the payment is answered.
			run.Do("click " + Retry, "wait 0.3");
			Assert.True(Shown(Box + "BTN_Cancel"));
			Assert.Equal("Score", GameRun.Scene);
			run.Do("click " + Box + "BTN_Cancel");

			// Ribs sold for gold are not offered: the market sells them for cash, so the test
			// changes the table to reach that branch.
			int i = Array.FindIndex(GameInfo.Singleton.MarketTable, item => item.iIndex == GameInfo.SaleItemRib5);
			GameInfo.Singleton.MarketTable[i].ePriceType = EItemPriceType.Gold;
			run.Do("click " + Retry, "wait 0.3");
			Assert.Equal("Not enough ribs.", Label(Box + "Message_Label"));
			Assert.False(Shown(Box + "BTN_Cancel"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void ClearingTheThirdStageUnpaidAsksActivationAndUnlocksNothing()
	{
		using (GameRun run = Results(Stage(2, user => { })))
		{
			Assert.True(GameRun.User.Stages[2].bCleared);
			// Clearing the third stage sends the same 001 request that activation uses. Answered
			// unpaid, it opens nothing, even after a restart.
			Assert.Equal(1, Count(run, "Payment 001: the carrier answers unpaid"));
			Assert.Equal("Score", GameRun.Scene);
			Assert.False(GameRun.User.CanEnterInfinite);
			Assert.False(GameInfo.Singleton.StageInfos[3].Status.bEnabled);
			run.AssertNoException();
			run.Restart();
			Assert.False(GameRun.User.Stages[3].bEnabled);
		}
	}
}
