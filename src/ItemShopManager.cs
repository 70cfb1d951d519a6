/*
 * Runs a shop panel. Start caches a fixed set of slot objects and hides them. UpdateShopList then
 * fills the slots from the market table and records each entry in Products under a running lookup
 * id. Selecting a slot highlights it and shows its description and price. Purchase either
 * completes a gold sale on the spot or hands off to MainMenuManager (unlock, cash, gold or rib
 * flows) with the buy button disabled, and the matching On… callback applies the result and
 * re-enables the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemShopManager : MonoBehaviour
{
	public MainMenuManager	MenuMgr;
	public AudioClip	acUnlock;
	public AudioClip	acBuyItem;

	GameObject[]	obItems;
	GameObject		uiItemInfo;
	/// <summary>
	/// Number of slot objects looked up as Item0, Item1, … in Start. UpdateShopList fills them in
	/// order, so the count of matching market entries must stay within it.
	/// </summary>
	int				iMarketItems = 13;

	/// <summary>
	/// Links a lookup id to its slot object and its market entry.
	/// </summary>
	struct Product
	{
		public int			iLookupId;
		public GameObject	obItem;
		public SSaleItem	itemInfo;
	};

	/// <summary>
	/// Both idx and iLookupId start at 0 and grow together in UpdateShopList, so a lookup id equals
	/// its slot position.
	/// </summary>
	Dictionary<int, Product>	Products = new Dictionary<int, Product>();

	/// <summary>
	/// -1 means nothing is selected. Purchase checks for it before reading Products.
	/// </summary>
	int	iCurSelect = -1;

	void Start()
	{
		// The slot array and the info panel must be cached before UpdateShopList runs, because it
		// indexes obItems directly.
		obItems = new GameObject[iMarketItems];

		Transform uiItemWindow = transform.FindChild("ItemWindow");

		uiItemInfo = transform.FindChild("ItemInfo").gameObject;
		// The description and price labels stay blank until SelectItem fills them.
		uiItemInfo.transform.FindChild("ItemInfo_label").gameObject.GetComponent<UILabel>().text = string.Empty;
		uiItemInfo.transform.FindChild("BuyItem").FindChild("PriceInfo_Label").gameObject.GetComponent<UILabel>().text = string.Empty;

		for (int i = 0; i < obItems.Length; i++)
		{
			obItems[i] = uiItemWindow.FindChild("Item" + i).gameObject;
			// Slots start hidden. Only slots that UpdateShopList fills are shown again, so unused
			// slots stay hidden.
			obItems[i].SetActive(false);
		}

		UpdateShopList();
	}

	void UpdateShopList()
	{
		int	idx = 0;
		int	iLookupId = 0;

		foreach (SSaleItem item in GameInfo.Singleton.MarketTable)
		{
			// Keeps entries with an index from 1000000 up to 1999999, plus the single index
			// 4020001. For example, 1500000 is kept and 2000000 is skipped.
			if ((item.iIndex >= 1000000 && item.iIndex < 2000000) || item.iIndex == 4020001)
			{
				Transform trItem = obItems[idx].transform;

				// The button reports this id back as iIndex in OnPanelButton.
				trItem.gameObject.GetComponent<UIPanelButton>().Index = iLookupId;

				Product prod = new Product();
				prod.iLookupId	= iLookupId;
				prod.itemInfo	= item;
				prod.obItem		= trItem.gameObject;
				// Post-increment stores the product under the current id, then advances the id for
				// the next entry.
				Products.Add(iLookupId++, prod);

				// A CashUnlockGold item that is still locked gets its icon with a "_lock" suffix.
				// OnUnlockItem restores the plain icon.
				if (item.ePriceType == EItemPriceType.CashUnlockGold && !GameInfo.Singleton.User.IsMarketItemUnlocked(prod.iLookupId))
				{
					trItem.FindChild("UI_Item").gameObject.GetComponent<UISprite>().spriteName = item.sIcon + "_lock";
				}
				else
				{
					trItem.FindChild("UI_Item").gameObject.GetComponent<UISprite>().spriteName = item.sIcon;
				}

				trItem.FindChild("Item_Count").gameObject.GetComponent<UILabel>().text = string.Empty;

				trItem.gameObject.SetActive(true);

				idx++;
			}
		}
	}

	void SelectItem(int iIndex)
	{
		// Ignores ids that have no product.
		if (!Products.ContainsKey(iIndex))
		{
			return;
		}

		/// select highlight
		if (iCurSelect != -1)
		{
			// Resets the previous slot's tint unless the same slot is selected again.
			if (Products[iCurSelect].obItem != Products[iIndex].obItem)
			{
				Products[iCurSelect].obItem.transform.FindChild("UI_Item").gameObject.GetComponent<UISprite>().color = Color.white;
			}
		}

		Products[iIndex].obItem.transform.FindChild("UI_Item").gameObject.GetComponent<UISprite>().color = new Color(0.7f, 1.0f, 0.7f);

		/// save item
		iCurSelect = iIndex;

		GameInfo	mg = GameInfo.Singleton;

		//ItemInfo
		SItemInfo	itemInfo;
		itemInfo = mg.GetItemInfo(Products[iIndex].itemInfo.iIndex);
		uiItemInfo.transform.FindChild("ItemInfo_label").gameObject.GetComponent<UILabel>().text = itemInfo.sDesc;

		//Price
		if (Products[iIndex].itemInfo.ePriceType == EItemPriceType.Gold ||
			(Products[iIndex].itemInfo.ePriceType == EItemPriceType.CashUnlockGold && GameInfo.Singleton.User.IsMarketItemUnlocked(Products[iIndex].iLookupId)))
		{
			// The gold price is shown only for Gold items and unlocked CashUnlockGold items. Every
			// other case shows iCash. "N0" adds group separators, so 12500 appears as 12,500 in
			// en-US.
			uiItemInfo.transform.FindChild("BuyItem").FindChild("PriceInfo_Label").gameObject.GetComponent<UILabel>().text = Products[iIndex].itemInfo.iGold.ToString("N0");
		}
		else
		{
			uiItemInfo.transform.FindChild("BuyItem").FindChild("PriceInfo_Label").gameObject.GetComponent<UILabel>().text = Products[iIndex].itemInfo.iCash.ToString("N0");
		}
	}

	public void OnPanelButton(MenuAction action, int iIndex)
	{
		if (action == MenuAction.SelectItem)
		{
			SelectItem(iIndex);
		}
		else if (action == MenuAction.Purchase)
		{
			// Purchase with nothing selected only shows a prompt.
			if (iCurSelect == -1)
			{
				MenuMgr.MessageBox(GameInfo.StringTable[StringId.RequireSelection], MsgBoxId.OK);
				return;
			}
		
			bool	bPurchased		= false;
			bool	bNoEmptySpace	= false;
			Product	item = Products[iCurSelect];

			// A locked item starts the unlock flow instead of a sale. The button stays disabled
			// until OnUnlockItem runs.
			if (item.itemInfo.ePriceType == EItemPriceType.CashUnlockGold && !GameInfo.Singleton.User.IsMarketItemUnlocked(item.iLookupId))
			{
				uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = false;
				MenuMgr.UnlockItem(item.iLookupId, item.itemInfo);
				return;
			}

			if (item.itemInfo.ePriceType == EItemPriceType.CashUnlockGold || item.itemInfo.ePriceType == EItemPriceType.Gold || item.itemInfo.ePriceType == EItemPriceType.CashIfNoGold)
			{
				// Short on gold: only CashIfNoGold falls back to paying cash. Gold and unlocked
				// CashUnlockGold items show NotEnoughGold.
				if (GameInfo.Singleton.User.iGold < item.itemInfo.iGold)
				{
					if (item.itemInfo.ePriceType == EItemPriceType.CashIfNoGold)
					{
						// Index 4020001 goes to the rib flow. Other items are checked for room
						// with a count of 1 before the cash flow starts, while OnBuyItemInCash
						// grants iProdCount.
						if (item.itemInfo.iIndex == 4020001)
						{
							uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = false;
							MenuMgr.BuyRib(item.iLookupId, item.itemInfo);
						}
						else
						{
							InvenItem	invenItem = new InvenItem();
							invenItem.iIndex = item.itemInfo.iIndex;
							invenItem.iCount = 1;

							if (GameInfo.Singleton.User.IsRoomInInven(invenItem))
							{
								uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = false;
								MenuMgr.BuyItemInCash(item.iLookupId, item.itemInfo);
							}
							else
							{
								MenuMgr.MessageBox(GameInfo.StringTable[StringId.NoInvenSpace], MsgBoxId.OK);
							}
						}
					}
					else
					{
						MenuMgr.MessageBox(GameInfo.StringTable[StringId.NotEnoughGold], MsgBoxId.OK);
					}
				}
				else
				{
					// With enough gold, index 4020001 adds iProdCount to iRib and deducts the gold
					// directly, without touching the inventory.
					if (item.itemInfo.iIndex == 4020001)
					{
						GameInfo.Singleton.PlayEffectSound(acBuyItem);
						GameInfo.Singleton.User.iRib += item.itemInfo.iProdCount;
						GameInfo.Singleton.User.iGold -= item.itemInfo.iGold;
						MenuMgr.UpdateUserMoney();

						bPurchased = true;					
					}
					else
					{
						InvenItem	invenItem = new InvenItem();
						invenItem.iIndex = item.itemInfo.iIndex;
						invenItem.iCount = item.itemInfo.iProdCount;
						invenItem.iDurability = GameInfo.Singleton.GetItemInfo(item.itemInfo.iIndex).iDurability;

						// Gold is deducted only after AddItemToInven returns true. Otherwise the
						// no-space message is shown below.
						if (GameInfo.Singleton.User.AddItemToInven(invenItem))
						{
							GameInfo.Singleton.PlayEffectSound(acBuyItem);
							GameInfo.Singleton.User.iGold -= item.itemInfo.iGold;
							MenuMgr.UpdateUserMoney();
							MenuMgr.UpdateCharInven();

							bPurchased = true;
						}
						else
						{
							bNoEmptySpace = true;
						}
					}
				}
			}
			else if (item.itemInfo.ePriceType == EItemPriceType.Cash)
			{
				// Cash-priced items act only for 4010001 (gold) and 4020001 (rib). Any other Cash
				// item does nothing here.
				if (item.itemInfo.iIndex == 4010001)
				{
					uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = false;
					MenuMgr.BuyGold(item.iLookupId, item.itemInfo);
				}
				else if (item.itemInfo.iIndex == 4020001)
				{
					uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = false;
					MenuMgr.BuyRib(item.iLookupId, item.itemInfo);
				}
			}

			// Only sales finished in this method save here. Delegated flows save in their
			// callbacks.
			if (bPurchased)
			{
				GameInfo.Singleton.SavePlayerInfo();
				MenuMgr.MessageBox(GameInfo.StringTable[StringId.PurchaseSucceeded], MsgBoxId.OK);
			}

			if (bNoEmptySpace)
			{
				MenuMgr.MessageBox(GameInfo.StringTable[StringId.NoInvenSpace], MsgBoxId.OK);
			}
		}
	}

	public SSaleItem	GetSaleItem(int iLookupId)
	{
		// Dictionary indexing throws KeyNotFoundException for an unknown id.
		return Products[iLookupId].itemInfo;
	}

	/// <summary>
	/// On success it records the unlock, restores the icon and shows the gold price. It also adds
	/// iProdCount of the item to the inventory, so unlocking delivers one batch.
	/// </summary>
	public void	OnUnlockItem(bool bUnlock, int iProdId)
	{
		if (bUnlock)
		{
			Product	item = Products[iProdId];

			GameInfo.Singleton.PlayEffectSound(acUnlock);
			GameInfo.Singleton.User.UnlockMarketItem(item.iLookupId);
			item.obItem.transform.FindChild("UI_Item").gameObject.GetComponent<UISprite>().spriteName = item.itemInfo.sIcon;
			uiItemInfo.transform.FindChild("BuyItem").FindChild("PriceInfo_Label").gameObject.GetComponent<UILabel>().text = item.itemInfo.iGold.ToString("N0");

			InvenItem	invenItem = new InvenItem();
			invenItem.iIndex = item.itemInfo.iIndex;
			invenItem.iCount = item.itemInfo.iProdCount;
			invenItem.iDurability = GameInfo.Singleton.GetItemInfo(item.itemInfo.iIndex).iDurability;

			GameInfo.Singleton.User.AddItemToInven(invenItem);
	
			GameInfo.Singleton.SavePlayerInfo();

			MenuMgr.UpdateUserMoney();
			MenuMgr.UpdateCharInven();
		}

		// Re-enabled whether or not the unlock went through, undoing the disable in OnPanelButton.
		uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = true;
	}

	/// <summary>
	/// Callback for BuyItemInCash. On success it grants iProdCount of the item, saves and refreshes
	/// the money and inventory displays.
	/// </summary>
	public void	OnBuyItemInCash(bool bPurchased, int iProdId)
	{
		if (bPurchased)
		{
			Product	item = Products[iProdId];

			InvenItem	invenItem = new InvenItem();
			invenItem.iIndex = item.itemInfo.iIndex;
			invenItem.iCount = item.itemInfo.iProdCount;
			invenItem.iDurability = GameInfo.Singleton.GetItemInfo(item.itemInfo.iIndex).iDurability;

			GameInfo.Singleton.User.AddItemToInven(invenItem);

			GameInfo.Singleton.PlayEffectSound(acBuyItem);

			GameInfo.Singleton.SavePlayerInfo();

			MenuMgr.UpdateUserMoney();
			MenuMgr.UpdateCharInven();
		}

		uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = true;
	}

	/// <summary>
	/// Callback for BuyGold. iProdCount of the purchased entry is added to the player's gold.
	/// </summary>
	public void	OnBuyGoldComplete(bool bPurchased, int iLookupId)
	{
		if (bPurchased)
		{
			Product	item = Products[iLookupId];

			GameInfo.Singleton.PlayEffectSound(acBuyItem);
			GameInfo.Singleton.User.iGold += item.itemInfo.iProdCount;
			MenuMgr.UpdateUserMoney();
			GameInfo.Singleton.SavePlayerInfo();
		}

		uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = true;
	}

	/// <summary>
	/// Callback for BuyRib. iProdCount of the purchased entry is added to iRib.
	/// </summary>
	public void	OnBuyRibComplete(bool bPurchased, int iLookupId)
	{
		if (bPurchased)
		{
			Product	item = Products[iLookupId];

			GameInfo.Singleton.PlayEffectSound(acBuyItem);
			GameInfo.Singleton.User.iRib += item.itemInfo.iProdCount;
			MenuMgr.UpdateUserMoney();
			GameInfo.Singleton.SavePlayerInfo();
		}

		uiItemInfo.transform.FindChild("BuyItem").GetComponent<UIPanelButton>().Enabled = true;
	}
}
