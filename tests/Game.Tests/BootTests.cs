using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootReachesTheTitleWithEveryTableLoaded()
	{
		using (GameRun run = new GameRun())
		{
			// Four seconds of play time takes the boot through both logo scenes to the title.
			run.Do("wait 4");
			Assert.Equal("Loading_Title", GameRun.Scene);
			// Carriage returns are dropped so the order check holds with either line ending.
			Assert.Contains("Loaded scene Logo\nLoaded scene CyvatoLogo\nLoaded scene Loading_Title", run.Output.ToString().Replace("\r", ""));
			GameInfo info = GameInfo.Singleton;
			Assert.Equal(24, info.Stages);
			Assert.True(info.InfiniteStages > 0);
			Assert.Equal(7, info.SkinTable.Count);
			Assert.Equal(5, info.ItemTable.Count);
			Assert.Equal("Wolf", GameRun.User.Name);
			Assert.True(info.StageInfos[0].Status.bEnabled && info.StageInfos[12].Status.bEnabled);
			Assert.Equal("BGM1", info.GetComponent<AudioSource>().clip.name);
			Assert.True(info.GetComponent<AudioSource>().isPlaying);
			run.AssertNoException();
		}
	}

	[Fact]
	public void SavedProfileAndOptionsComeBackOnTheNextBoot()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4");
			GameRun.User.iGold = 4321;
			GameRun.User.Stages[1].bCleared = true;
			GameInfo.Singleton.SavePlayerInfo();
			GameInfo.Singleton.Option.bEnableBgm = false;
			GameInfo.Singleton.SaveGameOption();

			// Restart boots again, so these values can only come from the saved profile and
			// options.
			run.Restart().Do("wait 4");
			Assert.Equal(4321, GameRun.User.iGold);
			Assert.True(GameInfo.Singleton.StageInfos[1].Status.bCleared);
			// This is never set above; it follows from stage 1 being saved as cleared.
			Assert.Equal(1, GameRun.User.iMaxStage);
			Assert.False(GameInfo.Singleton.Option.bEnableBgm);
			// With the saved option off, the title leaves the music stopped.
			Assert.False(GameInfo.Singleton.GetComponent<AudioSource>().isPlaying);
			run.AssertNoException();
		}
	}

	[Fact]
	public void ProfileKeepsEveryFieldThroughItsSaveText()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4");
			UserInfo user = GameRun.User;
			user.iGold = 12; user.iRuby = 3; user.iRib = 4; user.iMaxScore = 5; user.iMaxStage = 6;
			user.iMaxHardStage = 14; user.iDaySpent = 7; user.iMonthSpent = 8; user.iLevel = 9;
			user.PayDate = new DateTime(2026, 3, 4);
			user.CanEnterInfinite = true; user.CanEnterChina = true; user.HadRunTutorial = true;
			user.AddSkin(2000002);
			user.EquippedSkin.Slots[1].bEnabled = true;
			user.EquippedSkin.Slots[1].Item = new InvenItem { iIndex = 1000003, iCount = 1, iDurability = 7 };
			user.InvenItems.Add(new InvenItem { iIndex = 1000001, iCount = 2, iDurability = 5 });
			user.Stages[2].iScore = 300; user.Stages[2].iMaxCombo = 4; user.Stages[2].iStarCount = 2;
			user.Stages[2].bCleared = true; user.Stages[2].bFirstTry = false;
			user.UnlockMarketItem(3);

			string text = UserInfo.ToJSON(user);
			UserInfo back = UserInfo.FromJSON(text);
			// Writing the loaded profile again must give the same text, which catches any field
			// the load drops.
			Assert.Equal(text, UserInfo.ToJSON(back));
			Assert.Equal(new DateTime(2026, 3, 4), back.PayDate);
			Assert.True(back.CanEnterInfinite && back.CanEnterChina && back.HadRunTutorial);
			Assert.Equal(7, back.UserSkins[0].Slots[1].Item.iDurability);
			Assert.True(back.IsMarketItemUnlocked(3));
		}
	}

	[Fact]
	public void NameWithSeparatorsLoadsWithoutThemInsteadOfHanging()
	{
		UserInfo user = new UserInfo();
		user.sName = "Big, Bad: Wolf";
		// The load runs on another task, so a load that never ends fails after five seconds
		// instead of stalling the test run.
		System.Threading.Tasks.Task<UserInfo> load = System.Threading.Tasks.Task.Run(() => UserInfo.FromJSON(UserInfo.ToJSON(user)));
		Assert.True(load.Wait(5000), "the load hangs");
		UserInfo back = load.Result;
		// The separators are dropped from the name, and the fields after it still load.
		Assert.Equal("Big Bad Wolf", back.sName);
		Assert.Equal(user.iGold, back.iGold);
	}

	[Fact]
	public void OptionsKeepEveryFieldThroughTheirSaveText()
	{
		foreach (bool bValue in new bool[] { true, false })
		{
			GameOption option = new GameOption();
			option.bEnableBgm = bValue;
			option.bEnableSoundEffect = !bValue;
			option.bEnableNotify = bValue;
			// Each pass gives neighbouring fields opposite values, so a field read into the wrong
			// place or left at its default fails.
			GameOption back = GameOption.FromJSON(GameOption.ToJSON(option));
			Assert.Equal(new bool[] { bValue, !bValue, bValue }, new bool[] { back.bEnableBgm, back.bEnableSoundEffect, back.bEnableNotify });
		}
	}

	[Fact]
	public void PaymentAnsweredUnpaidLeavesTheProfileAsItWas()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4");
			string before = UserInfo.ToJSON(GameRun.User);
			SMSReturn answer = new SMSReturn();
			GameInfo.Singleton.SMSHandler = ret => answer = ret;
			GameInfo.Singleton.SMS.TryPayment(GameInfo.Singleton.GetSaleItemInfo(GameInfo.SaleItemActivateGame), true);
			// The host program can't forge the carrier's answer.
			run.Do("send GameInfo OnSMSPayReturn 001|1", "wait 0.1");
			Assert.Contains("Not a message of the engine", run.Output.ToString());
			Assert.Equal("001", answer.PayName);
			Assert.NotEqual(SMSResult.Succeeded, answer.Result);
			// The handler is cleared after its one answer.
			Assert.Null(GameInfo.Singleton.SMSHandler);
			Assert.False(GameInfo.Singleton.SMS.GetActivateFlag("001"));
			Assert.Equal(before, UserInfo.ToJSON(GameRun.User));
			run.AssertNoException();
		}
	}

	[Fact]
	public void TheStartLoadsNoPaidSceneAndSetsNothingOnGameInfo()
	{
		using (GameRun run = new GameRun())
		{
			// SelectMode and a click on GameInfo are not offered at the title; both must be
			// refused with no scene change.
			run.Do("wait 4", "load SelectMode", "click GameInfo");
			Assert.Equal("Loading_Title", GameRun.Scene);
			Assert.Contains("Not a button of the scene: GameInfo", run.Output.ToString());
			run.AssertNoException();
		}
	}
}
