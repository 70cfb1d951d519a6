using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The main menu: the character panels shown, the inventory and both shops hidden until their
	/// tab opens them, the message box and the inventory's equip buttons hidden. Character and its
	/// four slots stand apart on screen, as do the inventory's item icons, for the drag of an item
	/// onto them.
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
			Transform slot = Child(info, "Slot_" + (i + 1)).transform;
			slot.localPosition = new Vector3(-450 + 100 * i, -200, 0);
			slot.localScale = new Vector3(80, 80, 1);
		}
		GameObject grid = Child(Child(Child(panel, "1_2_Cha_Inventory_Panel", false), "Inventory_Panel"), "Grid");
		for (int i = 0; i < 12; i++)
		{
			GameObject cell = Child(grid, "Inventory_Item" + (i + 1));
			Child(cell, "BTN_Equip", false);
			ItemIcon icon = Child(cell, "ItemIcon").AddComponent<ItemIcon>();
			icon.transform.localPosition = new Vector3(150 + 100 * (i % 4), 150 - 100 * (i / 4), 0);
			icon.transform.localScale = new Vector3(80, 80, 1);
			icon.MenuMgr = manager;
			icon.uiDragParent = main;
		}
		Child(panel, "2_1_SkinShop", false).AddComponent<SkinShopManager>().MenuMgr = manager;
		Child(panel, "2_2_ItemShop_Panel", false).AddComponent<ItemShopManager>().MenuMgr = manager;
		MessageBox(Child(panel, "10_MessageBox", false), manager, MsgBoxOwner.MainMenuManager);
	}
}
