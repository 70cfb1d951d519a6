using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The main menu: the character panels shown, the inventory and both shops hidden until their
	/// tab opens them, the message box and the inventory's equip buttons hidden. Character and its
	/// four slots stand apart on screen, as do the inventory's item icons, for the drag of an item
	/// onto them. The buttons: the four tabs, the level-up, the slots, the inventory's cells and
	/// equip buttons, the skin shop's entries and arrows, the item shop's items and buy, and Back.
	/// </summary>
	static void MainMenu()
	{
		MainMenuManager manager = Manager<MainMenuManager>();
		GameObject panel = manager.uiCamera.transform.GetChild(0).gameObject;
		GameObject main = Child(panel, "1_0_CharacterMainPanel");
		GameObject info = Child(main, "Character_Info");
		GameObject character = Child(info, "Character");
		character.transform.localPosition = new Vector3(-300, 50, 0);
		character.transform.localScale = new Vector3(200, 300, 1);
		character.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1, 1);
		for (int i = 0; i < 4; i++)
		{
			Transform slot = Button<EquipItemBtn>(info, "Slot_" + (i + 1)).transform;
			slot.localPosition = new Vector3(-450 + 100 * i, -200, 0);
			slot.localScale = new Vector3(80, 80, 1);
		}
		PanelButton(Child(panel, "1_1_ChaInfo_Panel"), "BTN_SkinLevelUp", manager.gameObject, MenuPanel.CharInfo, MenuAction.SkinLevelUp);
		GameObject grid = Child(Child(Child(panel, "1_2_Cha_Inventory_Panel", false), "Inventory_Panel"), "Grid");
		for (int i = 0; i < 12; i++)
		{
			GameObject cell = PanelButton(grid, "Inventory_Item" + (i + 1), manager.gameObject, MenuPanel.CharInven, MenuAction.SelectItem).gameObject;
			Button<EquipItemBtn>(cell, "BTN_Equip", false);
			ItemIcon icon = Child(cell, "ItemIcon").AddComponent<ItemIcon>();
			icon.transform.localPosition = new Vector3(150 + 100 * (i % 4), 150 - 100 * (i / 4), 0);
			icon.transform.localScale = new Vector3(80, 80, 1);
			icon.MenuMgr = manager;
			icon.uiDragParent = main;
		}
		SkinShopManager skins = Child(panel, "2_1_SkinShop", false).AddComponent<SkinShopManager>();
		skins.MenuMgr = manager;
		for (int i = 0; i < skins.uiSkins.Length; i++)
		{
			skins.uiSkins[i] = Child(skins.gameObject, "uiSkins");
			PanelButton(skins.uiSkins[i], "StateButton", skins.gameObject, MenuPanel.SkinShop, MenuAction.SkinState);
		}
		PanelButton(skins.gameObject, "BTN_Prev", skins.gameObject, MenuPanel.SkinShop, MenuAction.GoToPrev);
		PanelButton(skins.gameObject, "BTN_Next", skins.gameObject, MenuPanel.SkinShop, MenuAction.GoToNext);
		ItemShopManager items = Child(panel, "2_2_ItemShop_Panel", false).AddComponent<ItemShopManager>();
		items.MenuMgr = manager;
		GameObject window = Child(items.gameObject, "ItemWindow");
		for (int i = 0; i < 13; i++)
			PanelButton(window, "Item" + i, items.gameObject, MenuPanel.ItemShop, MenuAction.SelectItem);
		PanelButton(Child(items.gameObject, "ItemInfo"), "BuyItem", items.gameObject, MenuPanel.ItemShop, MenuAction.Purchase);
		MessageBox(Child(panel, "10_MessageBox", false), manager, MsgBoxOwner.MainMenuManager);
		GameObject tabs = Child(Child(panel, "UI_Panel"), "GameBG");
		PanelButton(tabs, "BTN_Character", manager.gameObject, MenuPanel.MainMenu, MenuAction.SwitchToChar);
		PanelButton(tabs, "BTN_Shop", manager.gameObject, MenuPanel.MainMenu, MenuAction.SwitchToShop);
		PanelButton(tabs, "BTN_Character_Info", manager.gameObject, MenuPanel.MainMenu, MenuAction.OpenCharInfo);
		PanelButton(tabs, "BTN_Character_Inventory", manager.gameObject, MenuPanel.MainMenu, MenuAction.OpenCharInven);
		Button<HistoryBackBtn>(panel, "BTN_Back").Scene = SceneName.MainMenu;
	}
}
