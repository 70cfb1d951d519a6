using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The play scene, entered by the stage window's Play from the title's Start: each test arranges
/// the stage that the window shows (and the profile where it needs to), then plays through typed
/// commands only.
/// </summary>
public class PlayTests
{
	const string Game = "MainGameManager";
	const string Pos = Game + "/Camera/Panel/CameraPos";
	const string Grid = Pos + "/DoorGrid";
	const string Effects = Game + "/uiEffectPanel";

	/// <summary>
	/// Opens the window on iStage through the title, with the difficulty and the optional profile
	/// change applied. Then it presses Play and lets two seconds of the play scene pass.
	/// </summary>
	static GameRun Start(int iStage, EGameDifficultyMode eDifficulty = EGameDifficultyMode.GDM_Normal, Action<UserInfo> profile = null)
	{
		GameRun run = FromTitle(user =>
		{
			user.Stages[iStage].bEnabled = true;
			GameInfo.Singleton.eGameDifficulty = eDifficulty;
			GameInfo.Singleton.CurrentStage = iStage;
			if (profile != null)
				profile(user);
		});
		run.Do("click StageWindowManager/Camera/Panel/UIPanel/StageInfo/BTN_Play", "wait 0.3");
		Assert.Equal("OTTWolf", GameRun.Scene);
		return run.Do("wait 2");
	}

	/// <summary>Puts on a new skin with every slot open, holding the given items (index, durability).</summary>
	static Action<UserInfo> Skin(int iSkin, params int[] items)
	{
		return user =>
		{
			user.AddSkin(iSkin);
			user.PutOnSkin(iSkin);
			user.AdjustSkinSlots();
			// items holds pairs: (1000004, 3, 1000005, 1) puts item 1000004 with durability 3 in
			// slot 0 and 1000005 with durability 1 in slot 1. An odd count throws at items[i + 1].
			for (int i = 0; i < items.Length; i += 2)
			{
				user.EquippedSkin.Slots[i / 2].bEnabled = true;
				user.EquippedSkin.Slots[i / 2].Item = new InvenItem { iIndex = items[i], iCount = 1, iDurability = items[i + 1] };
			}
			user.UpdateItemEffect();
		};
	}

	/// <summary>The child of the object at path named name, or null; makes no blank child.</summary>
	static GameObject Find(string path, string name)
	{
		Transform parent = GameRun.At(path).transform;
		for (int i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).name == name)
				return parent.GetChild(i).gameObject;
		}
		return null;
	}

	/// <summary>
	/// Counts the shown life icons, so the result runs from 0 to 5.
	/// </summary>
	static int Health()
	{
		int iLives = 0;
		for (int i = 1; i <= 5; i++)
			iLives += GameRun.At(Game + "/uiUserHealth/UI_SkinLife" + i).activeSelf ? 1 : 0;
		return iLives;
	}

	/// <summary>
	/// Reads a private field of the play manager by reflection. A wrong name makes GetField return
	/// null and GetValue throw.
	/// </summary>
	static object Field(string name)
	{
		return typeof(MainGameManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameRun.At(Game).GetComponent<MainGameManager>());
	}

	[Fact]
	public void NormalStageCountsDownItsGoalAndClearing()
	{
		using (GameRun run = Start(0))
		{
			string goal = Game + "/uiClearCount/uiClearPigNormal(Clone)/UI_PiggyType_Label_1";
			Assert.Equal("3", Label(goal));
			Assert.Null(Find(Effects, "EF_Count(Clone)"));
			Play(run, 30, () => Label(goal) != "3");
			// One piggy: 10 points and the skin's 1, a fifth of the fever bar.
			Assert.Equal("2", Label(goal));
			Assert.Equal("11", Label(Game + "/uiUserScore"));
			Assert.Equal(0.2f, GameRun.At(Game + "/uiFeverBar").GetComponent<UIFilledSprite>().fillAmount, 3);
			Play(run, 30, () => Find(Effects, "EF_Clear_Message(Clone)") != null);
			// The banner first hides every star of its first group.
			run.Do("wait 0.5");
			Assert.Equal(0.0f, GameRun.At(Effects + "/EF_Clear_Message(Clone)/EF_Star_0/Star_13").GetComponent<UISprite>().alpha);
			run.Do("wait 2");
			Assert.Equal("Score", GameRun.Scene);
			Assert.Equal(101, GameInfo.Singleton.GainedGold);
			run.AssertNoException();
			using (GameRun again = run.Restart())
			{
				Assert.True(GameRun.User.Stages[0].bCleared);
				Assert.Equal(3, GameRun.User.Stages[0].iStarCount);
				Assert.True(GameRun.User.Stages[1].bEnabled);
			}
		}
	}

	[Fact]
	public void LosingAllHealthFailsTheStageWithNoGold()
	{
		using (GameRun run = Start(7))
		{
			Play(run, 90, () => Find(Effects, "EF_Clear_Message(Clone)") != null, p => p.EndsWith("NPC_Undead(Clone)"));
			run.Do("wait 0.6");
			Assert.Equal(0, Health());
			Assert.Null(Find(Effects, "EF_User_Damage_0(Clone)"));
			Assert.Equal("EF_END_Stage_Fail_Label", GameRun.At(Effects + "/EF_Clear_Message(Clone)/EF_Clear_Label").GetComponent<UISprite>().spriteName);
			run.Do("wait 2");
			Assert.Equal("Score", GameRun.Scene);
			Assert.Equal(0, GameInfo.Singleton.GainedGold);
			Assert.False(GameRun.User.Stages[7].bCleared);
			Assert.False(GameRun.User.Stages[8].bEnabled);
			run.AssertNoException();
		}
	}

	[Fact]
	public void HardStageClearsOnTheHardHalf()
	{
		using (GameRun run = Start(12, EGameDifficultyMode.GDM_Hard, Skin(2000006)))
		{
			Assert.NotNull(Find(Grid, "Door_Hard(Clone)"));
			Assert.Equal("BGM2", GameInfo.Singleton.GetComponent<AudioSource>().clip.name);
			Play(run, 90, () => Find(Effects, "EF_Clear_Message(Clone)") != null);
			// Stage 12 is labelled the first of the hard half.
			Assert.Equal("1", Label(Effects + "/EF_Clear_Message(Clone)/StageLabel/Child0"));
			run.Do("wait 2.1");
			Assert.Equal("Score", GameRun.Scene);
			// The first clear's 300, doubled by the golden skin, and its 5 % more.
			Assert.Equal(630, GameInfo.Singleton.GainedGold);
			Assert.Equal(12, GameRun.User.iMaxHardStage);
			Assert.True(GameRun.User.Stages[12].bCleared);
			// Past the third stage the next one opens only once the game is activated.
			Assert.False(GameRun.User.Stages[13].bEnabled);
			run.AssertNoException();
		}
	}

	[Fact]
	public void DraggingScrollsByWholeDoorsAndOnlyDoorsInViewOpen()
	{
		using (GameRun run = Start(2))
		{
			// The pointer moves 200 px left, yet the panel settles at -426, one whole door. Door 3
			// then stands at twice that step.
			run.Do("mouse 640 360", "send " + Pos + " OnPress true", "mouse 440 360", "send " + Pos + " OnDrag 0,0", "send " + Pos + " OnPress false", "wait 0.5");
			Assert.Equal(-426.0f, GameRun.At(Pos).transform.localPosition.x);
			Assert.Equal(852.0f, GameRun.At(Grid + "/Door(Clone)[3]").transform.position.x);
			string signs = Game + "/uiDoorSignGroup/DoorSign(Clone)";
			Assert.Equal("UI_DM_BG_1", GameRun.At(signs + "[0]/UI_DM_BG").GetComponent<UISprite>().spriteName);
			Assert.Equal("UI_DM_BG_2", GameRun.At(signs + "[3]/UI_DM_BG").GetComponent<UISprite>().spriteName);
			bool bFirst = false, bLast = false, bDropped = false;
			// The check never stops play. It only records what happens during the full 30 s.
			Play(run, 30, () =>
			{
				// Door 0 is scrolled out of view, so no creature may appear in it.
				bFirst |= Creatures().Exists(p => p.Contains("[0]/"));
				bLast |= Creatures().Exists(p => p.Contains("[3]/"));
				bDropped |= GameRun.At(signs + "[0]/UI_DM").GetComponent<UISprite>().spriteName == "UI_DM_6";
				return false;
			});
			Assert.False(bFirst);
			Assert.True(bLast);
			Assert.True(bDropped);
			run.AssertNoException();
		}
	}

	[Fact]
	public void FullFeverBringsTheBonusRoundWhichEndsByTimeOrKill()
	{
		using (GameRun run = Start(11))
		{
			string bonus = null;
			// The check also stores the bonus creature's path, which the taps below use.
			Func<bool> round = () => (bonus = Creatures().Find(p => p.EndsWith("NPC_Bonus(Clone)"))) != null;
			Play(run, 60, round);
			Assert.NotNull(Find(Effects, "EF_FEVER(Clone)"));
			Assert.False(GameRun.At(Pos).GetComponent<UIGamePanel>().EnableDrag);
			Assert.Equal(0.0f, GameRun.At(Game + "/uiFeverBar").GetComponent<UIFilledSprite>().fillAmount);
			// The round ends by time within 8.1 s, restoring drag and removing the fever effect.
			run.Do("wait 8.1");
			Assert.False(round());
			Assert.Null(Find(Effects, "EF_FEVER(Clone)"));
			Assert.True(GameRun.At(Pos).GetComponent<UIGamePanel>().EnableDrag);
			Play(run, 60, round);
			int iScore = int.Parse(Label(Game + "/uiUserScore").Replace(",", ""));
			for (int i = 0; i < 20; i++)
				run.Do("click " + bonus);
			run.Do("wait 0.1");
			Assert.False(round());
			Assert.Null(Find(Effects, "EF_FEVER(Clone)"));
			Assert.True(int.Parse(Label(Game + "/uiUserScore").Replace(",", "")) > iScore);
			// With no taps, creatures come back after the round.
			Play(run, 10, () => Creatures().Count > 0, p => false);
			Assert.NotEmpty(Creatures());
			run.AssertNoException();
		}
	}

	/// <summary>The attacking hand's guide, shown while its blow can be blocked.</summary>
	static string Attacking(string boss)
	{
		// A guide counts only at full alpha. Returns null when neither hand attacks.
		foreach (string hand in new string[] { "LHand", "RHand" })
		{
			GameObject guide = Find(boss, "EF_Guide_touch_" + hand);
			if (guide != null && guide.GetComponent<UISprite>().alpha == 1.0f)
				return boss + "/Boss_Mam_" + hand;
		}
		return null;
	}

	[Fact]
	public void BossRoundFollowsTheGoalAndKillingTheBossClearsTheStage()
	{
		using (GameRun run = Start(1))
		{
			Play(run, 60, () => Find(Effects, "Message_Mama(Clone)") != null);
			Assert.Empty(Creatures());
			run.Do("wait 2.1");
			Assert.Null(Find(Effects, "Message_Mama(Clone)"));
			string boss = Creatures().Find(p => p.EndsWith("Boss_Mam(Clone)"));
			Assert.NotNull(boss);
			int iHealth = Health();
			// Waits up to 90 × 0.03 = 2.7 s for a hand to attack.
			for (int i = 0; i < 90 && Attacking(boss) == null; i++)
				run.Do("wait 0.03");
			// Tapping the attacking hand blocks its blow, so health stays. The next, unblocked
			// blow costs health.
			run.Do("click " + Attacking(boss), "wait 0.5");
			Assert.Null(Attacking(boss));
			Assert.Equal(iHealth, Health());
			run.Do("wait 3");
			Assert.True(Health() < iHealth);
			// Six taps on the head kill the boss.
			for (int i = 0; i < 6; i++)
				run.Do("click " + boss + "/Boss_Mam_Head");
			run.Do("wait 3.5");
			Assert.Equal("Score", GameRun.Scene);
			Assert.True(GameRun.User.Stages[1].bCleared);
			Assert.Equal(1, GameRun.User.iMaxStage);
			Assert.True(GameRun.User.Stages[2].bEnabled);
			run.AssertNoException();
		}
	}

	[Fact]
	public void ItemsWearOutInPlayAndAreSavedWithTheProfile()
	{
		using (GameRun run = Start(0, EGameDifficultyMode.GDM_Normal, Skin(2000001, 1000004, 3, 1000005, 1, 1000003, 1)))
		{
			// Extra health and longer combos cost one use at the start.
			Assert.Equal("2", Label(Game + "/uiSlotItem[0]/_P_ItemCount"));
			// Slot 1 had one use, now spent, so its count is blank.
			Assert.Equal("", Label(Game + "/uiSlotItem[1]/_P_ItemCount"));
			Assert.Equal("1", Label(Game + "/uiSlotItem[2]/_P_ItemCount"));
			Play(run, 30, () => Creatures().Count > 0, p => false);
			// The knife's roll came up for this creature.
			At(Creatures()[0]).GetComponent<NPCManager>().bOneShotByItem = true;
			run.Do("click " + Creatures()[0], "wait 0.1");
			Assert.Equal("", Label(Game + "/uiSlotItem[2]/_P_ItemCount"));
			Play(run, 60, () => false);
			Assert.Equal("Score", GameRun.Scene);
			run.AssertNoException();
			// Items worn to zero are gone from the saved profile. The extra health keeps 2 of its
			// 3 uses.
			using (GameRun again = run.Restart())
			{
				List<SkinSlot> slots = GameRun.User.EquippedSkin.Slots;
				Assert.Equal(2, slots[0].Item.iDurability);
				Assert.Null(slots[1].Item);
				Assert.Null(slots[2].Item);
			}
		}
	}

	[Fact]
	public void StopwatchKeepsTheComboHalfASecondLonger()
	{
		using (GameRun run = Start(0, EGameDifficultyMode.GDM_Normal, Skin(2000001, 1000005, 3)))
		{
			Play(run, 30, () => (int)Field("iComboCount") > 0);
			// Without taps the combo is still alive at 3.3 s but gone by 3.7 s.
			run.Do("wait 3.3");
			Assert.True((int)Field("iComboCount") > 0);
			run.Do("wait 0.4");
			Assert.Equal(0, (int)Field("iComboCount"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void ShortenFogClearsTheNinjasFogSooner()
	{
		using (GameRun run = Start(6, EGameDifficultyMode.GDM_Normal, Skin(2000004)))
		{
			List<GameObject> fogs = new List<GameObject>();
			Play(run, 60, () =>
			{
				Transform grid = GameRun.At(Grid).transform;
				for (int i = 0; i < grid.childCount; i++)
				{
					// Doors share one name, so the index suffix picks each one.
					GameObject fog = Find(Grid + "/" + grid.GetChild(i).name + "[" + i + "]", "EF_Fog(Clone)");
					if (fog != null)
						fogs.Add(fog);
				}
				return fogs.Count > 0;
			}, p => !p.EndsWith("NPC_Undead(Clone)") && !p.EndsWith("NPC_Ninja(Clone)"));
			Assert.NotNull(Find(Effects, "uiSkinSkillEffect(Clone)"));
			// The fog lasts 2 s, a half less with the skin's 50 %.
			run.Do("wait 1.4");
			// A destroyed Unity object compares equal to null.
			Assert.True(fogs.TrueForAll(fog => fog == null));
			run.AssertNoException();
		}
	}

	[Fact]
	public void KillAllKillsTheCreaturesBesideTheTappedOne()
	{
		using (GameRun run = Start(0, EGameDifficultyMode.GDM_Normal, Skin(2000005)))
		{
			Play(run, 60, () => Creatures().Count == 2, p => false);
			// The first creature is marked kill-all and tapped. The other one dies with it.
			At(Creatures()[0]).GetComponent<NPCManager>().bKillAll = true;
			run.Do("click " + Creatures()[0]);
			Assert.Empty(Creatures());
			Assert.NotNull(Find(Effects, "uiSkinSkillEffect(Clone)"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void InvincibleComesBackEveryTenKills()
	{
		using (GameRun run = Start(11, EGameDifficultyMode.GDM_Normal, Skin(2000007)))
		{
			int iTimes = 0;
			bool bOn = false;
			Play(run, 90, () =>
			{
				// Counts each rise of the invincible time above zero, so two rises mean it came
				// back once.
				bool bNow = (float)Field("fInvincibleTime") > 0.0f;
				iTimes += bNow && !bOn ? 1 : 0;
				bOn = bNow;
				return iTimes == 2;
			});
			Assert.Equal(2, iTimes);
			run.AssertNoException();
		}
	}

	[Fact]
	public void PauseButtonPausesUnderItsGrandparentAndResumesWhenPressedAgain()
	{
		using (GameRun run = Start(0))
		{
			run.Do("click " + Game + "/Camera/Panel/BTN_Pause", "wait 0.1");
			Assert.Equal(0.0f, Time.timeScale);
			// The box opens under the button's grandparent, the camera.
			Assert.True(Shown(Game + "/Camera/PauseMessageBox(Clone)"));
			run.Do("click " + Game + "/Camera/Panel/BTN_Pause");
			Assert.Equal(1.0f, Time.timeScale);
			run.AssertNoException();
		}
	}

	[Fact]
	public void PauseOpensThePauseBoxAndStopsTime()
	{
		using (GameRun run = Start(0))
		{
			Play(run, 30, () => Creatures().Count > 0, p => false);
			List<string> creatures = Creatures();
			float fTime = Time.time;
			// With the time scale at zero, ten seconds move neither Time.time nor the creatures.
			run.Do("send " + Game + " OnApplicationPause true", "wait 10");
			Assert.Equal(0.0f, Time.timeScale);
			Assert.NotNull(Find(Game + "/Camera/Anchor_Center", "PauseMessageBox(Clone)"));
			Assert.Equal(creatures, Creatures());
			Assert.Equal(fTime, Time.time);
			run.AssertNoException();
		}
	}
}
