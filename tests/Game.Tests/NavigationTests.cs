using UnityEngine;
using Xunit;
using static GameRun;

public class NavigationTests
{
	const string Title = "Loading_GM/Camera/Panel/BTN_Start";
	const string Box = "Loading_GM/Camera/Anchor_Center/PauseMessageBox(Clone)";
	const string Active = "ActiveSceneManager/Camera/Panel/";

	/// <summary>A profile whose tutorial has run and whose stages are all conquered.</summary>
	static GameRun AtTitleReadyToActivate()
	{
		// Four seconds take the run to the title. The profile is changed only after that, and
		// before any click reads it.
		GameRun run = new GameRun().Do("wait 4");
		GameRun.User.HadRunTutorial = true;
		GameRun.User.iMaxStage = 2;
		return run;
	}

	[Fact]
	public void BackWaitsForItsPressThenSkipsItsOwnScene()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4", "click Loading_GM/Camera/Panel/BTN_Char", "wait 0.5",
				"click MainMenuManager/Camera/Panel/BTN_Back", "wait 0.1");
			// 0.1 s after the press the menu is still up. By 0.3 s the title has loaded.
			Assert.Equal("MainMenu", GameRun.Scene);
			run.Do("wait 0.2");
			Assert.Equal("Loading_Title", GameRun.Scene);
			run.AssertNoException();
		}
	}

	[Fact]
	public void BackSkipsPlayTutorialResultsAndActivationScenesAndGoesToTitleWhenEmpty()
	{
		using (GameRun run = new GameRun())
		{
			string sToMenu = "click Loading_GM/Camera/Panel/BTN_Char";
			string sBack = "click MainMenuManager/Camera/Panel/BTN_Back";
			run.Do("wait 4", sToMenu, "wait 0.5");
			// Each assignment adds one entry. All four are scenes that Back passes over, so Back
			// falls through to the title.
			GameInfo.Singleton.History = SceneName.OTTWolf;
			GameInfo.Singleton.History = SceneName.Score;
			GameInfo.Singleton.History = SceneName.TutorialScene_PlayGame;
			GameInfo.Singleton.History = SceneName.ActiveGame;
			run.Do(sBack, "wait 0.3");
			Assert.Equal("Loading_Title", GameRun.Scene);

			run.Do(sToMenu, "wait 0.5");
			// Each read takes an entry off, so this empty loop drains the history until it reads
			// Null.
			while (GameInfo.Singleton.History != SceneName.Null)
			{
			}
			run.Do(sBack, "wait 0.3");
			Assert.Equal("Loading_Title", GameRun.Scene);
			run.AssertNoException();
		}
	}

	[Fact]
	public void PauseBoxStopsTimeAndItsButtonsContinueGoHomeOrQuit()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4", "send Loading_GM OnApplicationPause true", "wait 1");
			Assert.Equal(0.0f, Time.timeScale);
			GameObject box = GameRun.At(Box);
			Assert.True(box.activeInHierarchy);
			run.Do("click " + Box + "/BTNPlay");
			Assert.Equal(1.0f, Time.timeScale);
			Assert.False(box.activeInHierarchy);

			run.Do("send Loading_GM OnApplicationPause true", "wait 0.1", "click " + Box + "/BTNGoHome", "wait 0.1");
			Assert.Equal(1.0f, Time.timeScale);
			// One load at start-up and one from Home.
			Assert.Equal(2, Count(run, "Loaded scene Loading_Title"));

			run.Do("send Loading_GM OnApplicationPause true", "wait 0.1", "click " + Box + "/BTN_Exit", "wait 0.1");
			Assert.True(Player.bQuit);
			run.AssertNoException();
		}
	}

	[Fact]
	public void ActivationFromTitleWithStoredFlagUnlocksSavesAndSelectsMode()
	{
		using (GameRun run = AtTitleReadyToActivate())
		{
			// The flag is stored before the click, so the title activates without a payment
			// request.
			CarrierActivity.Current.Call("SetActivateFlag", "001", true);
			run.Do("click " + Title + "", "wait 0.1");
			Assert.Equal("SelectMode", GameRun.Scene);
			Assert.Equal(0, Count(run, "Payment"));
			run.AssertNoException();
			// The restart reloads the saved profile, which shows the unlock was saved.
			using (GameRun again = run.Restart())
			{
				again.Do("wait 4");
				Assert.True(GameRun.User.CanEnterInfinite);
				Assert.True(GameInfo.Singleton.StageInfos[3].Status.bEnabled);
				again.AssertNoException();
			}
		}
	}

	[Fact]
	public void ActivationSceneShowsPayLimitsAsksPaymentAndExitsToTitle()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4");
			run.Do("load ActiveGame");
			GameRun.User.iDaySpent = 45;
			run.Do("wait 0.1");
			Assert.False(GameRun.At(Active + "MessagePanel").activeSelf);
			run.Do("click " + Active + "UI_Panel/BTN_ActiveGame");
			Assert.Equal("You can spend at most 50 yuan a day.", GameRun.At(Active + "MessagePanel/MessageBox/Message_Label").GetComponent<UILabel>().text);
			run.Do("click " + Active + "MessagePanel/MessageBox/BTN_OK");
			Assert.False(GameRun.At(Active + "MessagePanel").activeSelf);
			// The day total is still 45, so the month message means the month limit is checked
			// first.
			GameRun.User.iMonthSpent = 296;
			run.Do("click " + Active + "UI_Panel/BTN_ActiveGame");
			Assert.Equal("You can spend at most 300 yuan a month.", GameRun.At(Active + "MessagePanel/MessageBox/Message_Label").GetComponent<UILabel>().text);
			Assert.Equal(0, Count(run, "Payment"));

			// Under both limits the request goes out. The carrier answers unpaid, so nothing
			// unlocks and the scene stays.
			GameRun.User.iDaySpent = GameRun.User.iMonthSpent = 0;
			run.Do("click " + Active + "UI_Panel/BTN_ActiveGame", "wait 0.5");
			Assert.Equal(1, Count(run, "Payment 001: the carrier answers unpaid"));
			Assert.Equal("ActiveGame", GameRun.Scene);
			Assert.False(GameRun.User.CanEnterInfinite);
			run.Do("click " + Active + "BTN_Exit");
			Assert.Equal("Loading_Title", GameRun.Scene);
			run.AssertNoException();
		}
	}

	[Fact]
	public void ActivationSceneWithStoredFlagUnlocksAndSelectsMode()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4");
			run.Do("load ActiveGame");
			CarrierActivity.Current.Call("SetActivateFlag", "001", true);
			run.Do("wait 0.1", "click " + Active + "UI_Panel/BTN_ActiveGame");
			Assert.Equal("SelectMode", GameRun.Scene);
			Assert.True(GameRun.User.CanEnterInfinite);
			Assert.True(GameInfo.Singleton.StageInfos[3].Status.bEnabled);
			Assert.Equal(0, Count(run, "Payment"));
			run.AssertNoException();
		}
	}
}
