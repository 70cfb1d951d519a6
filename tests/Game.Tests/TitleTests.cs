using System.IO;
using UnityEngine;
using Xunit;
using static GameRun;

public class TitleTests
{
	const string Panel = "Loading_GM/Camera/Panel/";
	const string Option = Panel + "Option_Panel/";
	const string Page = "TutorialManager/Camera/Panel/";

	static GameRun Title()
	{
		// The wait lets the title scene finish loading before any click.
		return new GameRun().Do("wait 4");
	}

	static string Toggle(string name)
	{
		return Option + name + "/UI_OptionOn_IMG";
	}

	static void Start(GameRun run)
	{
		run.Do("click " + Panel + "BTN_Start", "wait 0.5");
	}

	[Fact]
	public void StartGameRunsTheTutorialFirst()
	{
		using (GameRun run = Title())
		{
			Start(run);
			// A fresh profile has not run the tutorial, so Start goes there first.
			Assert.Equal("TutorialScene_PlayGame", GameRun.Scene);
			run.AssertNoException();
		}
	}

	[Theory]
	[InlineData(true, 5, "SelectMode")]
	[InlineData(false, 1, "Stage_Window")]
	public void StartGameAfterTheTutorialPicksTheMode(bool bBought, int iMaxStage, string sScene)
	{
		using (GameRun run = Title())
		{
			GameRun.User.HadRunTutorial = true;
			GameRun.User.CanEnterInfinite = bBought;
			GameRun.User.iMaxStage = iMaxStage;
			Start(run);
			Assert.Equal(sScene, GameRun.Scene);
			// The mode is asserted only on the stage-window path.
			if (!bBought)
				Assert.Equal(EGameMode.GM_Stage, GameInfo.Singleton.eGameMode);
			run.AssertNoException();
		}
	}

	[Fact]
	public void StartGameAsksForActivationAndTakesTheButtonBackAfterTheAnswer()
	{
		using (GameRun run = Title())
		{
			GameRun.User.HadRunTutorial = true;
			// With max stage 2 and nothing bought, Start asks for activation instead of opening
			// the stage window.
			GameRun.User.iMaxStage = 2;
			Start(run);
			// By default the carrier answers unpaid. The title stays, and stage 4 stays locked.
			Assert.Contains("Payment 001: the carrier answers unpaid", run.Output.ToString());
			Assert.Equal("Loading_Title", GameRun.Scene);
			Assert.False(GameRun.User.CanEnterInfinite);
			Assert.False(GameInfo.Singleton.StageInfos[3].Status.bEnabled);

			// The button works again: a paid answer now unlocks the game.
			CarrierActivity.bAnswerPaid = true;
			run.Do("click " + Panel + "BTN_Start", "wait 0.5");
			Assert.Equal("SelectMode", GameRun.Scene);
			Assert.True(GameRun.User.CanEnterInfinite);
			Assert.True(GameInfo.Singleton.StageInfos[3].Status.bEnabled);
			// A paid activation is saved to usrdat.txt.
			Assert.True(File.Exists(Path.Combine(run.SavePath, "usrdat.txt")));
			run.AssertNoException();
		}
	}

	[Fact]
	public void OptionsToggleTheFlagsAndOkSavesThemAndStopsTheMusic()
	{
		using (GameRun run = Title())
		{
			run.Do("click " + Panel + "BTN_Setup");
			Assert.Equal("UI_OptionOnLabel", Sprite(Toggle("1_BG_Sound")));
			// Effect sound is left alone, so it must remain on while the other two turn off.
			run.Do("click " + Toggle("1_BG_Sound"), "click " + Toggle("3_PushMessage"));
			Assert.False(GameInfo.Singleton.Option.bEnableBgm);
			Assert.True(GameInfo.Singleton.Option.bEnableSoundEffect);
			Assert.False(GameInfo.Singleton.Option.bEnableNotify);
			Assert.Equal("UI_OptionOffLabel", Sprite(Toggle("1_BG_Sound")));
			Assert.Equal("UI_OptionOnLabel", Sprite(Toggle("2_EffectSound")));
			Assert.Equal("UI_OptionOffLabel", Sprite(Toggle("3_PushMessage")));
			run.Do("click " + Option + "button_OK");
			Assert.False(GameRun.At(Panel + "Option_Panel").activeSelf);
			// With the music switched off, OK stops the playing source.
			Assert.False(GameInfo.Singleton.GetComponent<AudioSource>().isPlaying);
			run.AssertNoException();

			// The next start reads the saved options, and the first opening shows them.
			using (GameRun next = run.Restart())
			{
				next.Do("wait 4", "click " + Panel + "BTN_Setup");
				Assert.False(GameInfo.Singleton.Option.bEnableNotify);
				Assert.Equal("UI_OptionOffLabel", Sprite(Toggle("1_BG_Sound")));
				Assert.Equal("UI_OptionOffLabel", Sprite(Toggle("3_PushMessage")));
				next.AssertNoException();
			}
		}
	}

	[Fact]
	public void OptionsCancelRestoresAndOkWithoutChangeSavesNothing()
	{
		using (GameRun run = Title())
		{
			// Cancel must restore the effect-sound flag that the click turned off.
			run.Do("click " + Panel + "BTN_Setup",
				"click " + Toggle("2_EffectSound"),
				"click " + Option + "button_Cancel");
			Assert.True(GameInfo.Singleton.Option.bEnableSoundEffect);
			Assert.False(GameRun.At(Panel + "Option_Panel").activeSelf);

			run.Do("click " + Panel + "BTN_Setup");
			Assert.Equal("UI_OptionOnLabel", Sprite(Toggle("2_EffectSound")));
			run.Do("click " + Option + "button_OK");
			// An OK without changes writes no "opt" file and keeps the music playing.
			Assert.False(File.Exists(Path.Combine(run.SavePath, "opt")));
			Assert.True(GameInfo.Singleton.GetComponent<AudioSource>().isPlaying);
			run.AssertNoException();
		}
	}

	[Fact]
	public void AboutOpensAndItsButtonClosesIt()
	{
		using (GameRun run = Title())
		{
			run.Do("click " + Panel + "BTN_About");
			Assert.True(GameRun.At(Panel + "About_Panel").activeSelf);
			run.Do("click " + Panel + "About_Panel/BTN_Close");
			Assert.False(GameRun.At(Panel + "About_Panel").activeSelf);
			run.AssertNoException();
		}
	}

	[Fact]
	public void HelpStepsThroughThePagesWithinRangeAndSkipReturnsToTheTitle()
	{
		using (GameRun run = Title())
		{
			// Back is refused on the first page, and the scene stays on the tutorial.
			run.Do("click " + Panel + "BTN_Help", "click " + Page + "Btn_Back");
			Assert.Equal("Tutorial", GameRun.Scene);
			Assert.Contains("Not clickable: " + Page + "Btn_Back", run.Output.ToString());

			run.Do("click " + Page + "Btn_Next");
			Assert.Equal("Tutorial_1", Sprite(Page + "Tutorial_IMG"));
			// The title image shows only on the first page.
			Assert.False(GameRun.At(Page + "Tutorial_Title_IMG").activeSelf);
			run.Do("click " + Page + "Btn_Back");
			Assert.False(GameRun.At(Page + "Btn_Back").activeSelf);
			Assert.True(GameRun.At(Page + "Tutorial_Title_IMG").activeSelf);

			// Fifteen Nexts go past the last page. The refused extra clicks must leave page 15 and
			// the count unchanged.
			for (int i = 0; i < 15; i++)
				run.Do("click " + Page + "Btn_Next");
			Assert.Equal(15, GameRun.At("TutorialManager").GetComponent<TutorialManager>().PageCount);
			Assert.Equal("Tutorial_15", Sprite(Page + "Tutorial_IMG"));
			Assert.False(GameRun.At(Page + "Btn_Next").activeSelf);
			// The last page hides both Next and the label image, and Back restores them.
			Assert.False(GameRun.At(Page + "Tutorial_Label_IMG").activeSelf);
			run.Do("click " + Page + "Btn_Back");
			Assert.Equal("Tutorial_14", Sprite(Page + "Tutorial_IMG"));
			Assert.True(GameRun.At(Page + "Btn_Next").activeSelf);
			Assert.Equal("UI_Piggy_Info", Sprite(Page + "Tutorial_Label_IMG"));

			run.Do("click " + Page + "Btn_Skip", "wait 0.5");
			Assert.Equal("Loading_Title", GameRun.Scene);
			run.AssertNoException();
		}
	}

	[Fact]
	public void MoreGamesReachesTheCarrier()
	{
		using (GameRun run = Title())
		{
			run.Do("click " + Panel + "BTN_More");
			Assert.Contains("ViewMoreGames: the carrier's page of more games would open", run.Output.ToString());
			run.AssertNoException();
		}
	}

	[Theory]
	[InlineData("click " + Panel + "BTN_Exit")]
	[InlineData("key Escape")]
	public void QuitEndsTheProgram(string sCommand)
	{
		using (GameRun run = Title())
		{
			run.Do(sCommand, "wait 0.2");
			Assert.True(Player.bQuit);
			run.AssertNoException();
		}
	}
}
