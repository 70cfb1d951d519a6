/*
 * Runs the main menu screen built with NGUI. It switches between four content panels (character
 * info, character inventory, skin shop and item shop) and fills their labels and slot buttons from
 * GameInfo.Singleton.User. It also handles equipping, unequipping and purchases. Refresh redraws
 * everything, and UpdateCharMain must run before UpdateCharInfo because it caches the equipped
 * skin in fields the latter reads. One shared message box shows both errors and confirmations;
 * what happens on OK is chosen by buyContext and iSlotItem, which are set before the dialog opens.
 * Paid purchases go through GameInfo.Singleton.SMS.TryPayment, with a completion method stored in
 * SMSHandler that reports the result and clears buyContext.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour {
	public UIRoot uiRoot;
	public Camera uiCamera;

	public AudioClip acEquipItem;
	public AudioClip acUnlockSlot;

	private GameObject uiCharMainPanel;
	private GameObject uiCharInfoPanel;
	private GameObject uiCharInvenPanel;
	private GameObject uiSkinShopPanel;
	private GameObject uiItemShopPanel;
	private GameObject uiStaticPanel;
	private GameObject uiMsgPanel;
	private GameObject uiInvenGrid;

	/// <summary>
	/// Index of the highlighted inventory grid slot, or -1 when none is selected; SelectInvenItem
	/// keeps it in step with the highlight colour and the visible equip button.
	/// </summary>
	private int iInvenItem = -1;
	/// <summary>
	/// Skin slot index waiting for the user to confirm an unequip, or -1. OnClickUnequipItem sets
	/// it and the OK path of MessageBox consumes it and resets it.
	/// </summary>
	private int iSlotItem = -1;

	/// <summary>
	/// The one content panel currently shown; it stays null if Start finds none active and no
	/// navigation target picks one.
	/// </summary>
	private GameObject activePanel;

	/// <summary>
	/// Cached by UpdateCharMain on every redraw and read by UpdateCharInfo, so the two stay
	/// consistent only when called in that order.
	/// </summary>
	UserSkin EquipSkin;
	SSkinInfo EquipSkinInfo;

	private int iSkillVal;

	/// <summary>
	/// Describes the single purchase in progress. Only one can be tracked at a time, so starting
	/// another before the first completion callback runs overwrites the lookup id that callback
	/// reports.
	/// </summary>
	private struct PurchaseContext {
		public PurchaseType Type;
		/// <summary>
		/// Slot index for UnlockSlot; for shop purchases, the index handed back to the shop manager
		/// when payment completes.
		/// </summary>
		public int iLookupId;
		public SSaleItem Item;
		/// <summary>
		/// Read only on the UnlockSlot confirmation path, where Gold tries in-game gold first.
		/// </summary>
		public EItemPriceType ePrice;
	};

	private enum PurchaseType {
		None,
		LevelUp,
		UnlockSlot,
		UnlockItem,
		Item,
		Skin,
		Gold,
		Rib,
	};

	private PurchaseContext buyContext;

	// Use this for initialization
	void Start () {
		// Computes how much the 1280x720 layout must scale to fit, taking the larger ratio. For
		// example, 1280x800 gives 1.0 and 0.9, so 1.0 is used; 1920x1080 gives 0.667 for both.
		float fRatioW = 1280.0f / Screen.width;
		float fRatioH = 720.0f / Screen.height;
		float fScale = (fRatioH > fRatioW ? fRatioH : fRatioW);
		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = fScale;

		// All panels are looked up by name under the camera's first child, so renaming any of
		// these objects in the scene breaks the lookup.
		Transform uiMenuRoot = uiCamera.transform.GetChild(0);
		uiCharMainPanel = uiMenuRoot.FindChild("1_0_CharacterMainPanel").gameObject;
		uiCharInfoPanel = uiMenuRoot.FindChild("1_1_ChaInfo_Panel").gameObject;
		uiCharInvenPanel = uiMenuRoot.FindChild("1_2_Cha_Inventory_Panel").gameObject;
		uiSkinShopPanel = uiMenuRoot.FindChild("2_1_SkinShop").gameObject;
		uiItemShopPanel = uiMenuRoot.FindChild("2_2_ItemShop_Panel").gameObject;
		uiMsgPanel = uiMenuRoot.FindChild("10_MessageBox").gameObject;
		uiStaticPanel = uiMenuRoot.FindChild("UI_Panel").gameObject;
		uiInvenGrid = uiCharInvenPanel.transform.FindChild("Inventory_Panel").FindChild("Grid").gameObject;

		// Tags the dialog's two buttons with their ids once at startup so the box can report which
		// one was pressed.
		uiMsgPanel.transform.GetChild(0).FindChild("BTN_Cancel").gameObject.GetComponent<MsgBoxButton>().btnId = MsgBoxId.Cancel;
		uiMsgPanel.transform.GetChild(0).FindChild("BTN_OK").gameObject.GetComponent<MsgBoxButton>().btnId = MsgBoxId.OK;

		// Adopts whichever content panel the scene already has active, checked in this order; the
		// first match wins.
		if (uiCharInfoPanel.activeInHierarchy)
			activePanel = uiCharInfoPanel;
		else if (uiCharInvenPanel.activeInHierarchy)
			activePanel = uiCharInvenPanel;
		else if (uiSkinShopPanel.activeInHierarchy)
			activePanel = uiSkinShopPanel;
		else if (uiItemShopPanel.activeInHierarchy)
			activePanel = uiItemShopPanel;

		// A navigation target overrides the scene's choice. Character opens the info page, while
		// Shop, or arriving from the Score scene, opens the skin shop. Anything else keeps the
		// panel found above.
		if (GameInfo.Singleton.NavTarget == Navigate.Character)
		{
			if (activePanel != uiCharInfoPanel)
			{
				if (activePanel != null)
					activePanel.SetActive(false);
				activePanel = uiCharInfoPanel;
				activePanel.SetActive(true);
			}
		}
		else if (GameInfo.Singleton.NavTarget == Navigate.Shop ||
				 GameInfo.Singleton.JustMovedFrom(SceneName.Score))
		{
			if (activePanel != uiSkinShopPanel)
			{
				if (activePanel != null)
					activePanel.SetActive(false);
				activePanel = uiSkinShopPanel;
				activePanel.SetActive(true);
			}
		}

		// Fills every panel once now that activePanel is known, since UpdateTabButtons depends on
		// it.
		Refresh();
	}

	/// <summary>
	/// Redraws header, info page, inventory and tabs. The order matters because UpdateCharMain sets
	/// EquipSkin and EquipSkinInfo before UpdateCharInfo reads them.
	/// </summary>
	public void Refresh()
	{
		UpdateCharMain();
		UpdateCharInfo();
		UpdateCharInven();
		UpdateTabButtons();
	}

	/// <summary>
	/// The same two tab buttons are reused on both screens. On character pages they open info and
	/// inventory; on shop pages they open the skin and item shops, so both their art and their
	/// action are rewritten here. The character header panel is shown only on character pages. If
	/// activePanel is null, nothing changes.
	/// </summary>
	private void UpdateTabButtons()
	{
		Transform uiBtnChar = uiStaticPanel.transform.FindChild("GameBG").FindChild("BTN_Character");
		Transform uiBtnShop = uiStaticPanel.transform.FindChild("GameBG").FindChild("BTN_Shop");
		Transform uiTabInfo = uiStaticPanel.transform.FindChild("GameBG").FindChild("BTN_Character_Info");
		Transform uiTabInven = uiStaticPanel.transform.FindChild("GameBG").FindChild("BTN_Character_Inventory");

		if (activePanel == uiCharInfoPanel)
		{
			if (!uiCharMainPanel.activeInHierarchy)
				uiCharMainPanel.SetActive(true);

			uiBtnChar.gameObject.GetComponent<UISprite>().spriteName = "BTN_Cha_On";
			uiBtnShop.gameObject.GetComponent<UISprite>().spriteName = "BTN_Shop_Off";

			uiTabInfo.gameObject.GetComponent<UISprite>().spriteName = "BTN_ChaTab_Info_On";
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenCharInfo;

			uiTabInven.gameObject.GetComponent<UISprite>().spriteName = "BTN_ChaTab_Inventory_Off";
			uiTabInven.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInven.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenCharInven;
		}
		else if (activePanel == uiCharInvenPanel)
		{
			if (!uiCharMainPanel.activeInHierarchy)
				uiCharMainPanel.SetActive(true);

			uiBtnChar.gameObject.GetComponent<UISprite>().spriteName = "BTN_Cha_On";
			uiBtnShop.gameObject.GetComponent<UISprite>().spriteName = "BTN_Shop_Off";

			uiTabInfo.gameObject.GetComponent<UISprite>().spriteName = "BTN_ChaTab_Info_Off";
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenCharInfo;

			uiTabInven.gameObject.GetComponent<UISprite>().spriteName = "BTN_ChaTab_Inventory_On";
			uiTabInven.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInven.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenCharInven;
		}
		else if (activePanel == uiSkinShopPanel)
		{
			if (uiCharMainPanel.activeInHierarchy)
				uiCharMainPanel.SetActive(false);

			uiBtnChar.gameObject.GetComponent<UISprite>().spriteName = "BTN_Cha_Off";
			uiBtnShop.gameObject.GetComponent<UISprite>().spriteName = "BTN_Shop_On";

			uiTabInfo.gameObject.GetComponent<UISprite>().spriteName = "BTN_ShopTab_Skin_On";
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenSkinShop;

			uiTabInven.gameObject.GetComponent<UISprite>().spriteName = "BTN_ShopTab_Item_Off";
			uiTabInven.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInven.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenItemShop;
		}
		else if (activePanel == uiItemShopPanel)
		{
			if (uiCharMainPanel.activeInHierarchy)
				uiCharMainPanel.SetActive(false);

			uiBtnChar.gameObject.GetComponent<UISprite>().spriteName = "BTN_Cha_Off";
			uiBtnShop.gameObject.GetComponent<UISprite>().spriteName = "BTN_Shop_On";

			uiTabInfo.gameObject.GetComponent<UISprite>().spriteName = "BTN_ShopTab_Skin_Off";
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInfo.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenSkinShop;

			uiTabInven.gameObject.GetComponent<UISprite>().spriteName = "BTN_ShopTab_Item_On";
			uiTabInven.gameObject.GetComponent<UIPanelButton>().panel = MenuPanel.MainMenu;
			uiTabInven.gameObject.GetComponent<UIPanelButton>().action = MenuAction.OpenItemShop;
		}
	}

	/// <summary>
	/// Writes gold and the second currency with "N0" formatting, so 12345 shows with group
	/// separators and no decimals.
	/// </summary>
	public void UpdateUserMoney()
	{
		uiStaticPanel.transform.FindChild("Gold_Score").FindChild("Gold_Count").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.iGold.ToString("N0");
		uiStaticPanel.transform.FindChild("Rip_Score").FindChild("Rip_Count").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.iRib.ToString("N0");
	}

	/// <summary>
	/// Fills the character header and its four equip slot buttons. Each button is rewired on every
	/// call to OnClickUnequipItem with its own index, whether it ends up shown or hidden.
	/// </summary>
	private void UpdateCharMain()
	{
		if (uiCharMainPanel == null)
			return;

		GameObject uiContainer = uiCharMainPanel.transform.FindChild("Character_Info").gameObject;
		uiContainer.transform.FindChild("CharacterName").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.Name;
		uiContainer.transform.FindChild("CharacterLevel").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.Level.ToString();

		// Called here so that every path that redraws the header also refreshes the currency
		// labels, including after a gold-paid slot unlock.
		UpdateUserMoney();

		EquipSkin = GameInfo.Singleton.User.EquippedSkin;
		// With no equipped skin, all four slots are hidden and the three stat labels are reset to
		// zero. EquipSkinInfo keeps whatever value it had before.
		if (EquipSkin == null)
		{
			for (int i=0;i<4;++i)
			{
				GameObject uiSlot = uiContainer.transform.FindChild("Slot_" + (i+1).ToString()).gameObject;
				uiSlot.GetComponent<EquipItemBtn>().Index = i;
				uiSlot.GetComponent<EquipItemBtn>().OnClickBtn = OnClickUnequipItem;
				uiSlot.SetActive(false);
			}

			uiContainer.transform.FindChild("1_Point").FindChild("LabelInfo_Value").gameObject.GetComponent<UILabel>().text = "0%";
			uiContainer.transform.FindChild("2_Gold").FindChild("LabelInfo_Value").gameObject.GetComponent<UILabel>().text = "0%";
			uiContainer.transform.FindChild("3_Skill").FindChild("LabelInfo_Value").gameObject.GetComponent<UILabel>().text = "0";
		}
		else
		{
			// Looks up the static skin data once; UpdateCharInfo reuses this cached value.
			EquipSkinInfo = GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex);

			GameObject uiChar = uiContainer.transform.FindChild("Character").gameObject;
			uiChar.GetComponent<UISprite>().atlas = GameInfo.Singleton.GetSkinAtlas(EquipSkinInfo.sIcon);

			for (int i=0;i<4;++i)
			{
				GameObject uiSlot = uiContainer.transform.FindChild("Slot_" + (i+1).ToString()).gameObject;
				uiSlot.GetComponent<EquipItemBtn>().Index = i;
				uiSlot.GetComponent<EquipItemBtn>().OnClickBtn = OnClickUnequipItem;

				// A skin may have fewer than four slots. Buttons past Slots.Count are hidden, and
				// the others are shown again with the item icon, an empty marker or a lock.
				if (i < EquipSkin.Slots.Count)
				{
					uiSlot.SetActive(true);
					string spriteName;
					SkinSlot slot = EquipSkin.Slots[i];
					// An enabled slot shows the equipped item's icon or the empty marker; a
					// disabled slot shows the lock icon, and clicking it offers an unlock.
					if (slot.bEnabled)
					{
						if (slot.Item != null)
							spriteName = GameInfo.Singleton.GetItemInfo(slot.Item.iIndex).sIcon;
						else
							spriteName = "UI_Item_None";
					}
					else
					{
						spriteName = "UI_Item_Lock";
					}
					uiSlot.GetComponent<UISprite>().spriteName = spriteName;
				}
				else
				{
					uiSlot.SetActive(false);
				}
			}

			uiContainer.transform.FindChild("1_Point").FindChild("LabelInfo_Value").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.AdditionalScore + "%";
			uiContainer.transform.FindChild("2_Gold").FindChild("LabelInfo_Value").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.AdditionalGold + "%";
			uiContainer.transform.FindChild("3_Skill").FindChild("LabelInfo_Value").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.SkinSkillParam.ToString("N0");
		}
	}

	/// <summary>
	/// Fills the info page from the cached EquipSkin and EquipSkinInfo, so UpdateCharMain must have
	/// run first.
	/// </summary>
	private void UpdateCharInfo()
	{
		if (EquipSkin != null)
		{
			uiCharInfoPanel.transform.FindChild("Cha_Info_1").FindChild("Cha_Info_ValueLabel").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.AdditionalGold + "%";
			uiCharInfoPanel.transform.FindChild("Cha_Info_2").FindChild("Cha_Info_ValueLabel").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.AdditionalScore + "%";
			uiCharInfoPanel.transform.FindChild("Cha_Info_3").FindChild("Cha_Info_ValueLabel").gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.SkinSkillParam.ToString("N0");

			// Picks how to fill the skill description. None uses the text as is; any skill whose
			// enum value lies between KillOneShot and MultipleGold gets one parameter; Invincible
			// gets two. Any other value leaves the label unchanged, and moving enum members
			// changes which range they fall in.
			if (EquipSkinInfo.eSkill == ESkinSkill.None)
			{
				uiCharInfoPanel.transform.FindChild("Cha_Info_3").FindChild("Cha_Info_Label").gameObject.GetComponent<UILabel>().text = EquipSkinInfo.sDesc;
			}
			else if (ESkinSkill.KillOneShot <= EquipSkinInfo.eSkill && EquipSkinInfo.eSkill <= ESkinSkill.MultipleGold)
			{
				uiCharInfoPanel.transform.FindChild("Cha_Info_3").FindChild("Cha_Info_Label").gameObject.GetComponent<UILabel>().text = string.Format(EquipSkinInfo.sDesc, GameInfo.Singleton.User.SkinSkillParam);
			}
			else if (EquipSkinInfo.eSkill == ESkinSkill.Invincible)
			{
				uiCharInfoPanel.transform.FindChild("Cha_Info_3").FindChild("Cha_Info_Label").gameObject.GetComponent<UILabel>().text = string.Format(EquipSkinInfo.sDesc, GameInfo.Singleton.User.SkinSkillParam, GameInfo.Singleton.User.SkinSkillParam2);
			}

			// The level-up button receives the user level in both branches.
			uiCharInfoPanel.transform.FindChild("BTN_SkinLevelUp").gameObject.GetComponent<UIPanelButton>().CurrentLevel = GameInfo.Singleton.User.Level;
		}
		else
		{
			uiCharInfoPanel.transform.FindChild("Cha_Info_1").FindChild("Cha_Info_ValueLabel").gameObject.GetComponent<UILabel>().text = "0%";
			uiCharInfoPanel.transform.FindChild("Cha_Info_2").FindChild("Cha_Info_ValueLabel").gameObject.GetComponent<UILabel>().text = "0%";
			uiCharInfoPanel.transform.FindChild("Cha_Info_3").FindChild("Cha_Info_ValueLabel").gameObject.GetComponent<UILabel>().text = "0";

			uiCharInfoPanel.transform.FindChild("BTN_SkinLevelUp").gameObject.GetComponent<UIPanelButton>().CurrentLevel = GameInfo.Singleton.User.Level;
		}
	}

	/// <summary>
	/// Fills the twelve fixed grid cells named Inventory_Item1 to Inventory_Item12 from the user's
	/// inventory list. Entries past the twelfth are not shown, and cells past the list's count are
	/// hidden. Every equip button is hidden here, so a selection highlight must be restored by
	/// SelectInvenItem.
	/// </summary>
	public void UpdateCharInven()
	{
		for (int i=0;i<12;++i)
		{
			GameObject uiSlot = uiInvenGrid.transform.FindChild("Inventory_Item" + (i+1).ToString()).gameObject;
			uiSlot.GetComponent<UIPanelButton>().Index = i;

			GameObject uiEquip = uiSlot.transform.FindChild("BTN_Equip").gameObject;
			uiEquip.GetComponent<EquipItemBtn>().Index = i;
			uiEquip.GetComponent<EquipItemBtn>().OnClickBtn = OnClickEquipItem;
			if (uiEquip.activeInHierarchy)
				uiEquip.SetActive(false);

			if (i < GameInfo.Singleton.User.InvenItems.Count)
			{
				InvenItem inven = GameInfo.Singleton.User.GetInvenItem(i);
				SItemInfo iteminfo = GameInfo.Singleton.GetItemInfo(inven.iIndex);

				uiSlot.transform.FindChild("ItemIcon").GetComponent<ItemIcon>().SlotIndex = i;
				uiSlot.transform.FindChild("ItemIcon").gameObject.SetActive(true);
				uiSlot.transform.FindChild("ItemIcon").gameObject.GetComponent<UISprite>().spriteName = iteminfo.sIcon;

				uiSlot.transform.FindChild("ItemInfo").gameObject.SetActive(true);
				uiSlot.transform.FindChild("ItemInfo").gameObject.GetComponent<UILabel>().text = iteminfo.sDesc;

				uiSlot.transform.FindChild("ItemName").gameObject.SetActive(true);
				// The name label gets the item count appended; for example, a count of 3 adds "
				// x3".
				uiSlot.transform.FindChild("ItemName").gameObject.GetComponent<UILabel>().text = iteminfo.sName + " x" + inven.iCount.ToString();
			}
			else
			{
				uiSlot.transform.FindChild("ItemIcon").GetComponent<ItemIcon>().SlotIndex = i;
				uiSlot.transform.FindChild("ItemIcon").gameObject.SetActive(false);
				uiSlot.transform.FindChild("ItemInfo").gameObject.SetActive(false);
				uiSlot.transform.FindChild("ItemName").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// An iDestSlot of -1 uses the one-argument User.EquipItem overload, which is not given a slot;
	/// any other value names the target slot. On success it plays the sound, saves and calls
	/// Refresh; on failure it shows the mapped message.
	/// </summary>
	public void EquipItem(int iDestSlot, int iInventory)
	{
		ItemEquipError error = ItemEquipError.Success;

		if (iDestSlot == -1)
			error = GameInfo.Singleton.User.EquipItem(iInventory);
		else
			error = GameInfo.Singleton.User.EquipItem(iDestSlot, iInventory);

		if (error == ItemEquipError.Success)
		{
			GameInfo.Singleton.PlayEffectSound(acEquipItem);

			GameInfo.Singleton.SavePlayerInfo();
			Refresh();
		}
		else
		{
			// An error code not listed below leaves this null, and MessageBox(null) then takes its
			// close path with OK instead of showing text.
			string error_msg = null;

			switch (error)
			{
				case ItemEquipError.NoSkin:
					error_msg = GameInfo.StringTable[StringId.NoSkin];
					break;
				case ItemEquipError.SlotLocked:
					error_msg = GameInfo.StringTable[StringId.SlotLocked];
					break;
				case ItemEquipError.UniqueDuplicated:
					error_msg = GameInfo.StringTable[StringId.UniqueDuplicated];
					break;
				case ItemEquipError.NoInvenSpace:
					error_msg = GameInfo.StringTable[StringId.NoInvenSpace];
					break;
			}

			MessageBox(error_msg);
		}

		// Clears the inventory selection whatever the outcome, which hides the equip button and
		// resets iSlotItem.
		SelectInvenItem(-1);
	}

	/// <summary>
	/// Returns true unconditionally, so every branch it guards runs.
	/// </summary>
	private bool CanProceedPayment()
	{
		return true;
	}

	/// <summary>
	/// Returns true and shows the matching day or month limit message when CheckPayLimit reports
	/// that iCash would pass a limit. It also clears buyContext.Type, so a later OK on that message
	/// starts no purchase.
	/// </summary>
	private bool LimitExceeded(int iCash)
	{
		PayLimit maxlimit = GameInfo.Singleton.CheckPayLimit(iCash);
		if (maxlimit == PayLimit.Day)
		{
			buyContext.Type = PurchaseType.None;
			MessageBox(string.Format(GameInfo.StringTable[StringId.ExceedDayLimit], GameInfo.Singleton.PayLimitPerDay));
			return true;
		}
		else if (maxlimit == PayLimit.Month)
		{
			buyContext.Type = PurchaseType.None;
			MessageBox(string.Format(GameInfo.StringTable[StringId.ExceedMonthLimit], GameInfo.Singleton.PayLimitPerMonth));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Serves two roles. With a message it opens the dialog, using id to say which buttons it has;
	/// OK and Cancel can be combined as flags. With null it closes the dialog and, when id is OK,
	/// carries out the pending action. A pending purchase in buyContext comes first, then an
	/// unequip recorded in iSlotItem. Any other id cancels the pending purchase. iSlotItem is reset
	/// at the end either way.
	/// </summary>
	public void MessageBox(string strMsg, MsgBoxId id = MsgBoxId.OK)
	{
		if (strMsg != null)
		{
			uiMsgPanel.transform.GetChild(0).gameObject.GetComponent<MsgBox>().Id = id;
			uiMsgPanel.transform.GetChild(0).FindChild("Message_Label").gameObject.GetComponent<UILabel>().text = strMsg;
			uiMsgPanel.SetActive(true);
		}
		else
		{
			uiMsgPanel.SetActive(false);

			if (id == MsgBoxId.OK)
			{
				if (buyContext.Type == PurchaseType.LevelUp)
				{
					if (CanProceedPayment())
					{
						
					}
				}
				else if (buyContext.Type == PurchaseType.UnlockSlot)
				{
					if (buyContext.ePrice == EItemPriceType.Gold)
					{
						// When the user has enough gold, the slot is bought outright. Calling
						// UpdateCharMain redraws the slot and, through UpdateUserMoney, the gold
						// label.
						if (GameInfo.Singleton.User.iGold >= buyContext.Item.iGold)
						{
							GameInfo.Singleton.User.iGold -= buyContext.Item.iGold;

							GameInfo.Singleton.User.EquippedSkin.Slots[buyContext.iLookupId].bEnabled = true;

							GameInfo.Singleton.PlayEffectSound(acUnlockSlot);
							GameInfo.Singleton.SavePlayerInfo();

							UpdateCharMain();

							buyContext.Type = PurchaseType.None;
						}
						else if (CanProceedPayment())
						{
							// Without enough gold, payment falls back to the sale item's cash
							// price. All four slot buttons are disabled so no second request
							// starts before OnUnlockSlotComplete re-enables them. buyContext stays
							// set so the callback knows which slot to enable.
							if (!LimitExceeded(buyContext.Item.iCash))
							{
								// Start purchase step
								// Proceed to payment. The complete callback will update contents.
								for (int i=0;i<4;++i)
									uiCharMainPanel.transform.FindChild("Character_Info").FindChild("Slot_" + (i+1).ToString()).GetComponent<EquipItemBtn>().Enabled = false;
								GameInfo.Singleton.SMSHandler = OnUnlockSlotComplete;
								GameInfo.Singleton.SMS.TryPayment(buyContext.Item, true, true);
							}
						}
					}
					else if (buyContext.ePrice == EItemPriceType.Cash)
					{
						if (CanProceedPayment())
						{
						
						}
					}
				}
				else if (buyContext.Type == PurchaseType.UnlockItem)
				{
					if (CanProceedPayment())
					{
						
					}
				}
				else if (buyContext.Type == PurchaseType.Item)
				{
					if (CanProceedPayment())
					{
						
					}
				}
				else if (buyContext.Type == PurchaseType.Skin)
				{
					if (CanProceedPayment())
					{
						
					}
				}
				else if (buyContext.Type == PurchaseType.Gold)
				{
					if (CanProceedPayment())
					{
					}
				}
				else if (buyContext.Type == PurchaseType.Rib)
				{
					if (CanProceedPayment())
					{
					}
				}
				else if (iSlotItem != -1 && GameInfo.Singleton.User.EquippedSkin.Slots[iSlotItem].bEnabled)
				{
					ItemEquipError error = GameInfo.Singleton.User.UnequipItem(iSlotItem);
					if (error == ItemEquipError.Success)
					{
						GameInfo.Singleton.PlayEffectSound(acEquipItem);

						GameInfo.Singleton.SavePlayerInfo();
						UpdateCharMain();
						UpdateCharInfo();
						UpdateCharInven();
					}
					else
					{
						iSlotItem = -1;
						MessageBox(GameInfo.StringTable[StringId.NoInvenSpace]);
					}
				}
			}
			else
			{
				buyContext.Type = PurchaseType.None;
			}
			iSlotItem = -1;
		}
	}

	/// <summary>
	/// Entry point for panel buttons. The tab actions hide the current panel, show the target and
	/// redraw the tabs; they do nothing when the target is already shown. SwitchToChar and
	/// OpenCharInfo lead to the same page, as do SwitchToShop and OpenSkinShop.
	/// </summary>
	public void OnPanelButton(MenuPanel panel, MenuAction action, int iIndex = 0)
	{
		if (action == MenuAction.SwitchToChar || action == MenuAction.OpenCharInfo)
		{
			if (activePanel != uiCharInfoPanel)
			{
				activePanel.SetActive(false);
				activePanel = uiCharInfoPanel;
				activePanel.SetActive(true);
				UpdateTabButtons();
			}
		}
		else if (action == MenuAction.SwitchToShop || action == MenuAction.OpenSkinShop)
		{
			if (activePanel != uiSkinShopPanel)
			{
				activePanel.SetActive(false);
				activePanel = uiSkinShopPanel;
				activePanel.SetActive(true);
				UpdateTabButtons();
			}
		}
		else if (action == MenuAction.OpenCharInven)
		{
			if (activePanel != uiCharInvenPanel)
			{
				activePanel.SetActive(false);
				activePanel = uiCharInvenPanel;
				activePanel.SetActive(true);
				UpdateTabButtons();
			}
		}
		else if (action == MenuAction.OpenItemShop)
		{
			if (activePanel != uiItemShopPanel)
			{
				activePanel.SetActive(false);
				activePanel = uiItemShopPanel;
				activePanel.SetActive(true);
				UpdateTabButtons();
			}
		}
		else if (action == MenuAction.SkinLevelUp)
		{
			// Tries the regular level-up first. Only NotEnoughMoney moves on to a cash payment,
			// using a fixed sale item.
			SkinLevelUpError error = GameInfo.Singleton.User.SkinLevelUp(1, true);
			if (error == SkinLevelUpError.Success)
			{
				UpdateCharMain();
				UpdateCharInfo();
			}
			else
			{
				switch (error)
				{
					case SkinLevelUpError.NoEquippedSkin:
						MessageBox(GameInfo.StringTable[StringId.NoSkin]);
						break;
					case SkinLevelUpError.NotEnoughMoney:
						if (CanProceedPayment())
						{
							// Start purchase step
							// Proceed to payment. The complete callback will update contents.
							SSaleItem item = GameInfo.Singleton.GetSaleItemInfo(3030001);
							if (!LimitExceeded(item.iCash))
							{
								// The level-up button stays disabled until OnCashLevelUpComplete
								// turns it back on, which blocks repeated payment requests.
								uiCharInfoPanel.transform.FindChild("BTN_SkinLevelUp").GetComponent<UIPanelButton>().Enabled = false;
								GameInfo.Singleton.SMSHandler = OnCashLevelUpComplete;
								GameInfo.Singleton.SMS.TryPayment(item, true, true);
							}
						}
						break;
					case SkinLevelUpError.ExceedMaxLevel:
						MessageBox(GameInfo.StringTable[StringId.AlreadyMaxLevel]);
						break;
				}
			}
		}
		else if (action == MenuAction.SelectItem)
		{
			SelectInvenItem(iIndex);
		}
	}

	/// <summary>
	/// Acts only when the index changes, so selecting the same cell again does nothing. For
	/// example, moving from 2 to 5 resets the background and equip button of Inventory_Item3 and
	/// highlights Inventory_Item6. An index of -1, or one with no inventory item, just clears the
	/// selection.
	/// </summary>
	private void SelectInvenItem(int iIndex)
	{
		if (iInvenItem != iIndex)
		{
			Transform uiSlot;

			if (iInvenItem != -1)
			{
				uiSlot = uiInvenGrid.transform.FindChild("Inventory_Item" + (iInvenItem + 1).ToString());
				uiSlot.FindChild("Item_BG").gameObject.GetComponent<UISprite>().color = Color.white;
				uiSlot.FindChild("BTN_Equip").gameObject.SetActive(false);
			}

			if (iIndex != -1 &&
				GameInfo.Singleton.User.GetInvenItem(iIndex) != null)
			{
				uiSlot = uiInvenGrid.transform.FindChild("Inventory_Item" + (iIndex + 1).ToString());
				uiSlot.FindChild("Item_BG").gameObject.GetComponent<UISprite>().color = new Color(1.0f, 0.45f, 0.15f);
				uiSlot.FindChild("BTN_Equip").gameObject.SetActive(true);

				iInvenItem = iIndex;
			}
			else
			{
				iInvenItem = -1;
			}

			iSlotItem = -1;
		}
	}

	/// <summary>
	/// Grid equip buttons always use the automatic slot choice by passing -1 as the destination.
	/// </summary>
	private void OnClickEquipItem(int iIndex)
	{
		EquipItem(-1, iIndex);
	}

	/// <summary>
	/// Handles a click on an equip slot. A filled enabled slot asks to confirm unequipping; an
	/// enabled empty slot does nothing; a locked slot starts an unlock offer.
	/// </summary>
	private void OnClickUnequipItem(int iIndex)
	{
		if (GameInfo.Singleton.User.EquippedSkin.Slots[iIndex].bEnabled)
		{
			InvenItem it = GameInfo.Singleton.User.EquippedSkin.Slots[iIndex].Item;
			if (it != null)
			{
				// This is stored before the dialog opens, because the OK path in MessageBox reads it to
				// decide which slot to unequip. An empty slot opens no dialog and stores nothing.
				iSlotItem = iIndex;
				SItemInfo iteminfo = GameInfo.Singleton.GetItemInfo(it.iIndex);

				string ask;
				// Falls back to built-in English text when the string table entry is empty.
				if (!string.IsNullOrEmpty(GameInfo.StringTable[StringId.ConfirmUnequipItem]))
					ask = string.Format(GameInfo.StringTable[StringId.ConfirmUnequipItem], iteminfo.sName);
				else
					ask = "Do you want to take off " + iteminfo.sName;
				MessageBox(ask, MsgBoxId.OK | MsgBoxId.Cancel);
			}
		}
		else
		{
			// Scans from slot 0 upward and offers the first locked slot, not necessarily the
			// clicked one, so slots unlock in order. Slot index 1 and index 2 each have their own
			// sale item, and every other index uses the third. For example, with slots 2 and 3
			// locked, clicking slot 3 offers slot 2 at the second item's gold price.
			for (int i=0;i<4;++i)
			{
				if (!GameInfo.Singleton.User.EquippedSkin.Slots[i].bEnabled)
				{
					if (i == 1) buyContext.Item = GameInfo.Singleton.GetSaleItemInfo(3000001);
					else if (i == 2) buyContext.Item = GameInfo.Singleton.GetSaleItemInfo(3000002);
					else buyContext.Item = GameInfo.Singleton.GetSaleItemInfo(3000003);

					buyContext.Type = PurchaseType.UnlockSlot;
					buyContext.ePrice = EItemPriceType.Gold;
					buyContext.iLookupId = i;

					string ask = string.Format(GameInfo.StringTable[StringId.AskUnlockItemSlot], buyContext.Item.iGold);
					MessageBox(ask, MsgBoxId.OK | MsgBoxId.Cancel);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Records the purchase and starts a cash payment unless a pay limit is hit. In that case
	/// LimitExceeded has already shown the message and cleared the context, and no callback will
	/// run.
	/// </summary>
	public void UnlockItem(int iLookupId, SSaleItem item)
	{
		buyContext.Type = PurchaseType.UnlockItem;
		buyContext.Item = item;
		buyContext.iLookupId = iLookupId;

		if (CanProceedPayment())
		{
			if (!LimitExceeded(item.iCash))
			{
				// Start purchase step
				// Proceed to payment. The complete callback will update contents.
				GameInfo.Singleton.SMSHandler = OnUnlockItemComplete;
				// Unlike the other purchases, this one passes false as the third argument to
				// TryPayment.
				GameInfo.Singleton.SMS.TryPayment(item, true, false);
			}
		}
	}

	/// <summary>
	/// Reports the result and stored lookup id to the item shop manager, then clears the purchase
	/// so the next OK on the dialog does not repeat it.
	/// </summary>
	void OnUnlockItemComplete(SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded)
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnUnlockItem(true, buyContext.iLookupId);
		}
		else
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnUnlockItem(false, buyContext.iLookupId);
		}

		buyContext.Type = PurchaseType.None;
	}

	/// <summary>
	/// Same flow as UnlockItem, reporting back through OnBuyItemInCashComplete.
	/// </summary>
	public void BuyItemInCash(int iLookupId, SSaleItem item)
	{
		buyContext.Type = PurchaseType.Item;
		buyContext.Item = item;
		buyContext.iLookupId = iLookupId;

		if (CanProceedPayment())
		{
			if (!LimitExceeded(item.iCash))
			{
				// Proceed to payment. The complete callback will update contents.
				GameInfo.Singleton.SMSHandler = OnBuyItemInCashComplete;
				GameInfo.Singleton.SMS.TryPayment(item, true, true);
			}
		}
	}

	void OnBuyItemInCashComplete(SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded)
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnBuyItemInCash(true, buyContext.iLookupId);
		}
		else
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnBuyItemInCash(false, buyContext.iLookupId);
		}

		buyContext.Type = PurchaseType.None;
	}

	/// <summary>
	/// Unlike the other shop purchases, a blocked payment is reported to the skin shop right away
	/// as a failure. The return after TryPayment skips that report when payment really starts.
	/// </summary>
	public void BuySkin(int iListIndex, SSaleItem item)
	{
		buyContext.Type = PurchaseType.Skin;
		buyContext.Item = item;
		buyContext.iLookupId = iListIndex;

		if (CanProceedPayment())
		{
			if (!LimitExceeded(item.iCash))
			{
				// Proceed to payment. The complete callback will update contents.
				GameInfo.Singleton.SMSHandler = OnBuySkinComplete;
				GameInfo.Singleton.SMS.TryPayment(item, true, true);
				return;
			}
		}

		uiSkinShopPanel.GetComponent<SkinShopManager>().OnSkinPurchased(false, buyContext.iLookupId);
	}

	/// <summary>
	/// Records a currency purchase and starts its payment; OnBuyGoldComplete reports the result to
	/// the item shop.
	/// </summary>
	public void BuyGold(int iLookupId, SSaleItem item)
	{
		buyContext.Type = PurchaseType.Gold;
		buyContext.Item = item;
		buyContext.iLookupId = iLookupId;

		if (CanProceedPayment())
		{
			if (!LimitExceeded(item.iCash))
			{
				// Proceed to payment. The complete callback will update contents.
				GameInfo.Singleton.SMSHandler = OnBuyGoldComplete;
				GameInfo.Singleton.SMS.TryPayment(item, true, true);
			}
		}
	}

	/// <summary>
	/// Same flow as BuyGold for the second currency, finishing in OnBuyRibComplete.
	/// </summary>
	public void BuyRib(int iLookupId, SSaleItem item)
	{
		buyContext.Type = PurchaseType.Rib;
		buyContext.Item = item;
		buyContext.iLookupId = iLookupId;

		if (CanProceedPayment())
		{
			if (!LimitExceeded(item.iCash))
			{
				// Proceed to payment. The complete callback will update contents.
				GameInfo.Singleton.SMSHandler = OnBuyRibComplete;
				GameInfo.Singleton.SMS.TryPayment(item, true, true);
			}
		}
	}

	/// <summary>
	/// Passes success or failure with the stored list index to the skin shop manager, then clears
	/// the purchase.
	/// </summary>
	void OnBuySkinComplete(SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded)
		{
			uiSkinShopPanel.GetComponent<SkinShopManager>().OnSkinPurchased(true, buyContext.iLookupId);
		}
		else
		{
			uiSkinShopPanel.GetComponent<SkinShopManager>().OnSkinPurchased(false, buyContext.iLookupId);
		}

		buyContext.Type = PurchaseType.None;
	}

	void OnBuyGoldComplete(SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded)
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnBuyGoldComplete(true, buyContext.iLookupId);
		}
		else
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnBuyGoldComplete(false, buyContext.iLookupId);
		}

		buyContext.Type = PurchaseType.None;
	}

	/// <summary>
	/// Besides reporting the result, this re-enables the item shop's BuyItem button.
	/// </summary>
	void OnBuyRibComplete(SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded)
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnBuyRibComplete(true, buyContext.iLookupId);
		}
		else
		{
			uiItemShopPanel.GetComponent<ItemShopManager>().OnBuyRibComplete(false, buyContext.iLookupId);
		}

		buyContext.Type = PurchaseType.None;
		uiItemShopPanel.transform.FindChild("ItemInfo").FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = true;
	}

	/// <summary>
	/// On success, enables the slot recorded in buyContext, then saves and redraws. The four slot
	/// buttons disabled before payment are re-enabled whatever the result.
	/// </summary>
	void OnUnlockSlotComplete(SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded)
		{
			GameInfo.Singleton.User.EquippedSkin.Slots[buyContext.iLookupId].bEnabled = true;

			GameInfo.Singleton.PlayEffectSound(acUnlockSlot);
			GameInfo.Singleton.SavePlayerInfo();
			UpdateCharMain();
		}

		buyContext.Type = PurchaseType.None;

		for (int i=0;i<4;++i)
			uiCharMainPanel.transform.FindChild("Character_Info").FindChild("Slot_" + (i+1).ToString()).GetComponent<EquipItemBtn>().Enabled = true;
	}

	/// <summary>
	/// On success, levels the skin through SkinLevelUp with arguments different from the button
	/// path's (10 and false instead of 1 and true). The level-up button is re-enabled whatever the
	/// result.
	/// </summary>
	void OnCashLevelUpComplete(SMSReturn Return)
	{
		if (Return.Result == SMSResult.Succeeded)
		{
			GameInfo.Singleton.User.SkinLevelUp(10, false);
			UpdateCharMain();
			UpdateCharInfo();
		}

		buyContext.Type = PurchaseType.None;

		uiCharInfoPanel.transform.FindChild("BTN_SkinLevelUp").GetComponent<UIPanelButton>().Enabled = true;
	}

	/// <summary>
	/// Unity calls this on pause and resume. Only pausing is handled, by handing the Anchor_Center
	/// object to GameInfo; the null checks cover calls made when the singleton or camera is not
	/// available.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (GameInfo.Singleton == null || uiCamera == null)
			return;

		if (pauseStatus)
		{
			GameInfo.Singleton.HandlePauseApplication(uiCamera.transform.FindChild("Anchor_Center").gameObject);
		}
	}
}
