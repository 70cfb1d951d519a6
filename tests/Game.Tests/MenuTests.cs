using System;
using UnityEngine;
using Xunit;

/// <summary>The main menu's jobs, run from the title as the host program runs them.</summary>
public class MenuTests
{
	/// <summary>
	/// These are paths of the main menu's objects and the commands that click them. P ends with a
	/// slash so a child's path can follow it.
	/// </summary>
	const string P = "MainMenuManager/Camera/Panel/";
	const string Tabs = "click " + P + "UI_Panel/GameBG/";
	const string Ok = "click " + P + "10_MessageBox/MessageBox/BTN_OK";
	const string Grid = P + "1_2_Cha_Inventory_Panel/Inventory_Panel/Grid/Inventory_Item";
	const string Slot = "click " + P + "1_0_CharacterMainPanel/Character_Info/Slot_";
	const string LevelUp = "click " + P + "1_1_ChaInfo_Panel/BTN_SkinLevelUp";
	const string Shop = P + "2_2_ItemShop_Panel";
	const string Buy = "click " + Shop + "/ItemInfo/BuyItem";
	const string Skins = P + "2_1_SkinShop";

	/// <summary>
	/// Boots, lets the test arrange the profile, then takes the title's Character or Shop button.
	/// </summary>
	static GameRun Menu(Navigate navigate, Action<UserInfo> arrange = null)
	{
		// The profile is arranged after the boot and before the title's button, so the menu opens
		// on it.
		GameRun run = new GameRun().Do("wait 4");
		if (arrange != null)
			arrange(GameRun.User);
		return run.Do("click Loading_GM/Camera/Panel/BTN_" + (navigate == Navigate.Shop ? "Shop" : "Char"), "wait 0.2");
	}

	static UserInfo Saved(GameRun run)
	{
		// This boots again, so what follows comes from the saved profile, not the one in memory.
		run.Restart().Do("wait 0.1");
		return GameRun.User;
	}

	static bool Shown(string path)
	{
		return GameRun.At(P + path).activeInHierarchy;
	}

	static string Text(string path)
	{
		return GameRun.At(P + path).GetComponent<UILabel>().text;
	}

	static string Sprite(string path)
	{
		return GameRun.At(P + path).GetComponent<UISprite>().spriteName;
	}

	/// <summary>The open message box's text, or null.</summary>
	static string Message()
	{
		return Shown("10_MessageBox") ? Text("10_MessageBox/MessageBox/Message_Label") : null;
	}

	static string Str(StringId id)
	{
		return GameInfo.StringTable[id];
	}

	static string Select(int iCell)
	{
		// Grid cells are named from 1, so cell 0 is Inventory_Item1.
		return "click " + Grid + (iCell + 1);
	}

	static string SelectProduct(int iItem)
	{
		return "click " + Shop + "/ItemWindow/Item" + iItem;
	}

	static string SkinButton(int i)
	{
		return "click " + Skins + "/uiSkins[" + i + "]/StateButton";
	}

	/// <summary>Drags the icon of an inventory cell to a screen point (the builder's layout).</summary>
	static void Drag(GameRun run, int iCell, int x, int y)
	{
		string icon = "send " + Grid + (iCell + 1) + "/ItemIcon ";
		// Cells sit 4 to a row, 100 apart, going down from (790, 510): cell 5 is at (890, 410).
		// The icon is pressed and dragged at its cell, then dragged again and released at (x, y).
		run.Do("mouse " + (790 + 100 * (iCell % 4)) + " " + (510 - 100 * (iCell / 4)), icon + "OnPress true", icon + "OnDrag 1,0",
			"mouse " + x + " " + y, icon + "OnDrag 1,0", icon + "OnPress false");
	}

	static InvenItem Item(int iIndex, int iCount = 1)
	{
		InvenItem item = new InvenItem();
		item.iIndex = iIndex;
		item.iCount = iCount;
		return item;
	}

	[Fact]
	public void TabsSwitchPanelsAndArrivalOpensThePanelThatStartPicks()
	{
		using (GameRun run = Menu(Navigate.Character))
		{
			Assert.True(Shown("1_1_ChaInfo_Panel") && Shown("1_0_CharacterMainPanel"));
			Assert.False(Shown("1_2_Cha_Inventory_Panel") || Shown("2_1_SkinShop") || Shown("2_2_ItemShop_Panel") || Shown("10_MessageBox"));
			run.Do(Tabs + "BTN_Character_Inventory");
			Assert.True(Shown("1_2_Cha_Inventory_Panel") && !Shown("1_1_ChaInfo_Panel"));
			Assert.Equal("BTN_ChaTab_Inventory_On", Sprite("UI_Panel/GameBG/BTN_Character_Inventory"));
			run.Do(Tabs + "BTN_Shop");
			Assert.True(Shown("2_1_SkinShop") && !Shown("1_2_Cha_Inventory_Panel") && !Shown("1_0_CharacterMainPanel"));
			Assert.Equal("BTN_Shop_On", Sprite("UI_Panel/GameBG/BTN_Shop"));
			// The tab bar is shared. In the shop this tab opens the item shop, and Character_Info
			// opens the skin shop.
			Assert.Equal(MenuAction.OpenItemShop, GameRun.At(P + "UI_Panel/GameBG/BTN_Character_Inventory").GetComponent<UIPanelButton>().action);
			run.Do(Tabs + "BTN_Character_Inventory");
			Assert.True(Shown("2_2_ItemShop_Panel") && !Shown("2_1_SkinShop"));
			Assert.Equal("BTN_ShopTab_Skin_Off", Sprite("UI_Panel/GameBG/BTN_Character_Info"));
			run.Do(Tabs + "BTN_Character_Info");
			Assert.True(Shown("2_1_SkinShop") && !Shown("2_2_ItemShop_Panel"));
			run.Do(Tabs + "BTN_Character");
			Assert.True(Shown("1_1_ChaInfo_Panel") && Shown("1_0_CharacterMainPanel") && !Shown("2_1_SkinShop"));
			Assert.Equal(MenuAction.OpenCharInven, GameRun.At(P + "UI_Panel/GameBG/BTN_Character_Inventory").GetComponent<UIPanelButton>().action);
			run.AssertNoException();
		}
		using (GameRun run = Menu(Navigate.Shop))
		{
			Assert.True(Shown("2_1_SkinShop") && !Shown("1_1_ChaInfo_Panel") && !Shown("1_0_CharacterMainPanel"));
			run.AssertNoException();
		}
	}

	[Fact]
	public void CharacterInfoShowsTheEquippedSkinItsBonusesSkillAndSlots()
	{
		using (GameRun run = Menu(Navigate.Character, user =>
		{
			user.iGold = 12345;
			user.AddSkin(2000002);
			user.AdjustSkinSlots();
			UserSkin skin = user.UserSkins[1];
			skin.iLevel = 3;
			skin.Slots[0].Item = Item(1000003);
			skin.Slots[1].bEnabled = true;
			user.PutOnSkin(2000002);
		}))
		{
			Assert.Equal("Hunter Wolf", Text("1_0_CharacterMainPanel/Character_Info/CharacterName"));
			Assert.Equal("3", Text("1_0_CharacterMainPanel/Character_Info/CharacterLevel"));
			// The expected text is built with the same culture, so the check holds with any group
			// separator.
			Assert.Equal(12345.ToString("N0"), Text("UI_Panel/Gold_Score/Gold_Count"));
			Assert.Equal("3", Text("UI_Panel/Rip_Score/Rip_Count"));
			// drop gold 2 and score 1, plus the level; the skill is 10 + level 3 + the knife's 20
			Assert.Equal("5%", Text("1_1_ChaInfo_Panel/Cha_Info_1/Cha_Info_ValueLabel"));
			Assert.Equal("4%", Text("1_1_ChaInfo_Panel/Cha_Info_2/Cha_Info_ValueLabel"));
			Assert.Equal("33", Text("1_1_ChaInfo_Panel/Cha_Info_3/Cha_Info_ValueLabel"));
			Assert.Equal("33% chance to beat a tough pig with one tap.", Text("1_1_ChaInfo_Panel/Cha_Info_3/Cha_Info_Label"));
			// Slot 1 shows the knife, slot 2 is open and empty, and slots 3 and 4 stay locked.
			string[] icons = { "UI_Item_OneShot", "UI_Item_None", "UI_Item_Lock", "UI_Item_Lock" };
			for (int i = 0; i < 4; i++)
				Assert.Equal(icons[i], Sprite("1_0_CharacterMainPanel/Character_Info/Slot_" + (i + 1)));
			run.AssertNoException();
		}
	}

	[Fact]
	public void LevelUpPaysTheGoldRaisesTheLevelAndSaves()
	{
		using (GameRun run = Menu(Navigate.Character))
		{
			run.Do(LevelUp);
			// 1000 starting gold less the 200 that level 2 costs leaves 800; level 3 costs 300.
			Assert.Equal(800, GameRun.User.iGold);
			Assert.Equal("2", Text("1_0_CharacterMainPanel/Character_Info/CharacterLevel"));
			Assert.Equal("300", Text("1_1_ChaInfo_Panel/BTN_SkinLevelUp/BTN_SkinLevelUP_NextLevelUPLabel"));
			Assert.Null(Message());
			run.AssertNoException();
			Assert.Equal(2, Saved(run).Level);
			Assert.Equal(800, GameRun.User.iGold);
		}
	}

	[Fact]
	public void LevelUpAtTheTopOrWithoutGoldChangesNothing()
	{
		// Level 20 is taken as the top.
		using (GameRun run = Menu(Navigate.Character, user => user.EquippedSkin.iLevel = 20))
		{
			run.Do(LevelUp);
			Assert.Equal(Str(StringId.AlreadyMaxLevel), Message());
			Assert.Equal(1000, GameRun.User.iGold);
			run.Do(Ok);
			GameRun.User.EquippedSkin.iLevel = 5;
			GameRun.User.iGold = 100;
			// 100 gold is short of the cost, so a payment is asked for and nothing changes while
			// it goes unanswered; the button must work again.
			run.Do(LevelUp, "wait 0.1");
			Assert.Equal(GameInfo.SaleItemLevelup10, GameInfo.Singleton.SMS.PayContext.iIndex);
			Assert.Equal(5, GameRun.User.Level);
			Assert.Equal(100, GameRun.User.iGold);
			Assert.True(GameRun.At(P + "1_1_ChaInfo_Panel/BTN_SkinLevelUp").GetComponent<UIPanelButton>().Enabled);
			run.AssertNoException();
		}
	}

	[Fact]
	public void SkinShopPutsOnAnOwnedSkinAndSaves()
	{
		using (GameRun run = Menu(Navigate.Shop, user =>
		{
			user.AddSkin(2000002);
			user.EquippedSkin.bEquipped = false;
			user.UpdateSkinEffect();
		}))
		{
			// With no skin on, the character's slots are hidden.
			Assert.False(GameRun.At(P + "1_0_CharacterMainPanel/Character_Info/Slot_1").activeSelf);
			Assert.Equal("BTN_Skin_Select", Sprite("2_1_SkinShop/uiSkins[1]/StateButton/StateInfo_BG"));
			run.Do(SkinButton(1));
			Assert.Equal(2000002, GameRun.User.EquippedSkin.iIndex);
			Assert.Equal("BTN_Skin_Used", Sprite("2_1_SkinShop/uiSkins[1]/StateButton/StateInfo_BG"));
			Assert.Equal("BTN_Skin_Select", Sprite("2_1_SkinShop/uiSkins[0]/StateButton/StateInfo_BG"));
			Assert.Equal("Hunter Wolf", Text("1_0_CharacterMainPanel/Character_Info/CharacterName"));
			// the slots hidden while no skin was on come back with it
			Assert.True(GameRun.At(P + "1_0_CharacterMainPanel/Character_Info/Slot_1").activeSelf);
			run.AssertNoException();
			Assert.Equal(2000002, Saved(run).EquippedSkin.iIndex);
		}
	}

	[Fact]
	public void SkinShopPagesAndAnUnpaidSkinIsNotAdded()
	{
		using (GameRun run = Menu(Navigate.Shop))
		{
			for (int i = 0; i < 6; i++)
				run.Do("click " + Skins + "/BTN_Next");
			// Six pages on, the three shown start at Storm Wolf, and the third is skin 2000007.
			Assert.Equal("Storm Wolf", Text("2_1_SkinShop/uiSkins[0]/SkinName/SkinName"));
			Assert.Equal("After 10 kills nothing can hurt you for 3 seconds.", Text("2_1_SkinShop/uiSkins[2]/SkinSkillInfo/SkinSkillInfo"));
			run.Do(SkinButton(2), "wait 0.1");
			Assert.Equal(2000007, GameInfo.Singleton.SMS.PayContext.iIndex);
			Assert.False(GameRun.User.HasSkin(2000007));
			// An unanswered payment must leave every skin button usable.
			for (int i = 0; i < 3; i++)
				Assert.True(GameRun.At(Skins + "/uiSkins[" + i + "]/StateButton").GetComponent<UIPanelButton>().Enabled);
			run.Do("click " + Skins + "/BTN_Prev");
			Assert.Equal("Wind Wolf", Text("2_1_SkinShop/uiSkins[0]/SkinName/SkinName"));
			Assert.Null(Message());
			run.AssertNoException();
		}
	}

	[Fact]
	public void ItemShopSellsTheSelectedItemForGoldAndSaves()
	{
		using (GameRun run = Menu(Navigate.Shop))
		{
			run.Do(Tabs + "BTN_Character_Inventory", "wait 0.1", SelectProduct(1));
			Assert.Equal("UI_Item_Dodge", Sprite("2_2_ItemShop_Panel/ItemWindow/Item1/UI_Item"));
			Assert.Equal(GameInfo.Singleton.GetItemInfo(1000001).sDesc, Text("2_2_ItemShop_Panel/ItemInfo/ItemInfo_label"));
			// 1000 gold less this 300 leaves the 700 checked below.
			Assert.Equal("300", Text("2_2_ItemShop_Panel/ItemInfo/BuyItem/PriceInfo_Label"));
			run.Do(Buy);
			Assert.Equal(Str(StringId.PurchaseSucceeded), Message());
			Assert.Equal(700, GameRun.User.iGold);
			Assert.Equal(1000001, GameRun.User.InvenItems[0].iIndex);
			Assert.Equal("700", Text("UI_Panel/Gold_Score/Gold_Count"));
			// past a full stack the bought item starts a stack of its own
			GameRun.User.InvenItems[0].iCount = 10;
			run.Do(Ok, Buy);
			Assert.Equal(10, GameRun.User.InvenItems[0].iCount);
			Assert.Equal(1, GameRun.User.InvenItems[1].iCount);
			run.AssertNoException();
			Assert.Equal(1000001, Saved(run).InvenItems[0].iIndex);
			Assert.Equal(1, GameRun.User.InvenItems[1].iCount);
		}
	}

	[Fact]
	public void ItemShopRefusesWithoutSelectionGoldOrRoomAndCashIsUnpaid()
	{
		using (GameRun run = Menu(Navigate.Shop))
		{
			run.Do(Tabs + "BTN_Character_Inventory", "wait 0.1", Buy);
			Assert.Equal(Str(StringId.RequireSelection), Message());
			GameRun.User.iGold = 100;
			run.Do(Ok, SelectProduct(1), Buy);
			Assert.Equal(Str(StringId.NotEnoughGold), Message());
			GameRun.User.iGold = 1000;
			// Twelve stacks of ten, cycling through five item kinds, fill every cell of the bag.
			for (int i = 0; i < 12; i++)
				GameRun.User.InvenItems.Add(Item(1000001 + i % 5, 10));
			run.Do(Ok, Buy);
			Assert.Equal(Str(StringId.NoInvenSpace), Message());
			Assert.Equal(1000, GameRun.User.iGold);
			// Product 0 is sold for money, so Buy asks for a payment and the ribs stay at the
			// starting 3.
			run.Do(Ok, SelectProduct(0));
			Assert.Equal("2", Text("2_2_ItemShop_Panel/ItemInfo/BuyItem/PriceInfo_Label"));
			run.Do(Buy, "wait 0.1");
			Assert.Equal(GameInfo.SaleItemRib5, GameInfo.Singleton.SMS.PayContext.iIndex);
			Assert.Equal(3, GameRun.User.iRib);
			Assert.True(GameRun.At(Shop + "/ItemInfo/BuyItem").GetComponent<UIPanelButton>().Enabled);
			run.AssertNoException();
		}
	}

	[Fact]
	public void InventoryEquipsByButtonAndDragAndUnequipsOnConfirm()
	{
		using (GameRun run = Menu(Navigate.Character, user =>
		{
			user.InvenItems.Add(Item(1000001));
			user.InvenItems.Add(Item(1000005));
			user.InvenItems.Add(Item(1000002));
			user.EquippedSkin.Slots[1].bEnabled = user.EquippedSkin.Slots[2].bEnabled = true;
		}))
		{
			UserSkin skin = GameRun.User.EquippedSkin;
			run.Do(Tabs + "BTN_Character_Inventory", "wait 0.1");
			// The equip button shows only on the selected cell.
			Assert.False(Shown("1_2_Cha_Inventory_Panel/Inventory_Panel/Grid/Inventory_Item1/BTN_Equip"));
			run.Do(Select(0));
			Assert.True(Shown("1_2_Cha_Inventory_Panel/Inventory_Panel/Grid/Inventory_Item1/BTN_Equip"));
			run.Do("click " + Grid + "1/BTN_Equip");
			Assert.Equal(1000001, skin.Slots[0].Item.iIndex);
			Assert.Equal("UI_Item_Dodge", Sprite("1_0_CharacterMainPanel/Character_Info/Slot_1"));
			// Taking the first item out moves the rest up, so cell 0 now holds 1000005, and so on
			// for each drag below.
			Assert.Equal(1000005, GameRun.User.InvenItems[0].iIndex);
			// This drops the item on the second slot.
			Drag(run, 0, 290, 160);
			Assert.Equal(1000005, skin.Slots[1].Item.iIndex);
			// beside the character's narrowed drop area nothing happens; on it the item goes in
			Drag(run, 0, 260, 410);
			Assert.Null(skin.Slots[2].Item);
			Drag(run, 0, 340, 410);
			Assert.Equal(1000002, skin.Slots[2].Item.iIndex);
			Assert.Empty(GameRun.User.InvenItems);
			Assert.Null(Message());
			run.Do(Slot + "1");
			// A filled slot asks before taking its item off.
			Assert.Equal("Take off Lucky Clover?", Message());
			run.Do(Ok);
			Assert.Null(skin.Slots[0].Item);
			// The taken-off item goes back to the bag.
			Assert.Equal(1000001, GameRun.User.InvenItems[0].iIndex);
			Assert.Equal("UI_Item_None", Sprite("1_0_CharacterMainPanel/Character_Info/Slot_1"));
			Assert.Null(Message());
			run.AssertNoException();
			Assert.Null(Saved(run).EquippedSkin.Slots[0].Item);
			Assert.Equal(1000005, GameRun.User.EquippedSkin.Slots[1].Item.iIndex);
		}
	}

	[Fact]
	public void EquipRefusesWithoutSkinOnALockedSlotOrATwin()
	{
		using (GameRun run = Menu(Navigate.Character, user =>
		{
			user.InvenItems.Add(Item(1000001, 10));
			user.InvenItems.Add(Item(1000005));
			user.InvenItems.Add(Item(1000002, 2));
			while (user.InvenItems.Count < 12)
				user.InvenItems.Add(Item(1000004));
			// The equipped copy of 1000001 makes the one in cell 0 a twin.
			user.EquippedSkin.Slots[0].Item = Item(1000001);
			user.UpdateItemEffect();
		}))
		{
			run.Do(Tabs + "BTN_Character_Inventory", "wait 0.1", Select(0), "click " + Grid + "1/BTN_Equip");
			Assert.Equal(Str(StringId.UniqueDuplicated), Message());
			run.Do(Ok);
			// Cell 1 is dropped on the third slot, which is still locked.
			Drag(run, 1, 390, 160);
			Assert.Equal(Str(StringId.SlotLocked), Message());
			// A refused drop keeps the bag at twelve cells.
			Assert.Equal(12, GameRun.User.InvenItems.Count);
			// a stack that stays leaves the taken-off clover no room in a full bag
			run.Do(Ok, Select(2), "click " + Grid + "3/BTN_Equip");
			Assert.Equal(Str(StringId.NoInvenSpace), Message());
			Assert.Equal(1000001, GameRun.User.EquippedSkin.Slots[0].Item.iIndex);
			Assert.Equal(2, GameRun.User.InvenItems[2].iCount);
			run.Do(Ok);
			// Taking the skin off leaves nothing to equip onto.
			GameRun.User.EquippedSkin.bEquipped = false;
			GameRun.User.UpdateSkinEffect();
			run.Do(Select(0), "click " + Grid + "1/BTN_Equip");
			Assert.Equal(Str(StringId.NoSkin), Message());
			Assert.Equal(10, GameRun.User.InvenItems[0].iCount);
			run.AssertNoException();
		}
	}

	[Fact]
	public void ALockedSlotIsUnlockedForGoldAndSaved()
	{
		using (GameRun run = Menu(Navigate.Character))
		{
			// The third slot is tapped, yet the next locked slot in order, the second, is
			// unlocked; 1000 - 300 = 700 gold.
			run.Do(Slot + "3");
			Assert.Equal("Unlock this slot for 300 gold?", Message());
			run.Do(Ok);
			Assert.True(GameRun.User.EquippedSkin.Slots[1].bEnabled);
			Assert.False(GameRun.User.EquippedSkin.Slots[2].bEnabled);
			Assert.Equal(700, GameRun.User.iGold);
			Assert.Equal("UI_Item_None", Sprite("1_0_CharacterMainPanel/Character_Info/Slot_2"));
			run.AssertNoException();
			Assert.True(Saved(run).EquippedSkin.Slots[1].bEnabled);
		}
	}

	[Fact]
	public void UnlockWithoutGoldAsksForPaymentAndReenablesTheSlots()
	{
		using (GameRun run = Menu(Navigate.Character, user => user.iGold = 100))
		{
			// 100 gold is short of the 300, so OK asks for a payment; every slot must be usable
			// again while it is unanswered.
			run.Do(Slot + "2", Ok, "wait 0.1");
			Assert.Equal(GameInfo.SaleItemUnlockSlot1, GameInfo.Singleton.SMS.PayContext.iIndex);
			Assert.False(GameRun.User.EquippedSkin.Slots[1].bEnabled);
			Assert.Equal(100, GameRun.User.iGold);
			for (int i = 1; i <= 4; i++)
				Assert.True(GameRun.At(P + "1_0_CharacterMainPanel/Character_Info/Slot_" + i).GetComponent<EquipItemBtn>().Enabled);
			run.AssertNoException();
		}
	}

	[Fact]
	public void OkOnALaterMessageDoesNotTakeOffTheSlotLastAskedAbout()
	{
		using (GameRun run = Menu(Navigate.Shop, user =>
		{
			user.EquippedSkin.Slots[0].Item = Item(1000001);
			user.UpdateItemEffect();
		}))
		{
			// Cancel on the question, then OK on the shop's messages
			run.Do(Tabs + "BTN_Character", Slot + "1",
				"click " + P + "10_MessageBox/MessageBox/BTN_Cancel", Tabs + "BTN_Shop",
				Tabs + "BTN_Character_Inventory", "wait 0.1", Buy, Ok);
			// Cancel must drop the question, so the later OKs leave the clover on.
			Assert.Equal(1000001, GameRun.User.EquippedSkin.Slots[0].Item.iIndex);
			// taken off with OK, then OK on a purchase's message
			run.Do(Tabs + "BTN_Character", Slot + "1", Ok, Tabs + "BTN_Shop", Tabs + "BTN_Character_Inventory", SelectProduct(1), Buy, Ok);
			Assert.Null(GameRun.User.EquippedSkin.Slots[0].Item);
			Assert.Single(GameRun.User.InvenItems);
			// The taken-off clover and the bought one share one stack of 2.
			Assert.Equal(2, GameRun.User.InvenItems[0].iCount);
			// an empty slot tapped asks nothing, then OK on a purchase's message
			run.Do(Tabs + "BTN_Character", Slot + "1", Tabs + "BTN_Shop", Tabs + "BTN_Character_Inventory", SelectProduct(1), Buy, Ok);
			// The empty slot asked nothing, so this OK only closes the purchase message and the
			// stack grows to 3.
			Assert.Equal(3, GameRun.User.InvenItems[0].iCount);
			Assert.False(Shown("10_MessageBox"));
			run.AssertNoException();
		}
	}
}
