/*
 * Shows the skin table three entries at a time and lets the player scroll, equip owned skins or
 * start a purchase. UpdateSkinList redraws the three slots from iFirstIndex and records each
 * slot's skin id and state in Elements. OnPanelButton gets slot numbers from the state buttons and
 * acts on the recorded state. A purchase goes through MenuMgr.BuySkin with every state button
 * disabled, and OnSkinPurchased records the result and re-enables them.
 */
using UnityEngine;

public class SkinShopManager : MonoBehaviour
{
    //------------------------------------------------------
    public MainMenuManager MenuMgr;
    /// <summary>
    /// Three slot roots, each needing SkinName, SkinImage, SkinSkillInfo, StateButton and Skin_BG
    /// children.
    /// </summary>
    public GameObject[] uiSkins = new GameObject[3];
    public AudioClip acBuyItem;
    public AudioClip acEquipItem;
    //------------------------------------------------------
    int iFirstIndex;
    /// <summary>
    /// Per-slot skin id and state. Every UpdateSkinList rewrites them, and OnPanelButton and
    /// OnSkinPurchased read them by slot.
    /// </summary>
    SkinElement[] Elements = new SkinElement[3];
    //------------------------------------------------------
    void Start()
    {
        iFirstIndex = 0;
        UpdateSkinList();
    }
    //------------------------------------------------------
    void UpdateSkinList()
    {
        // Counts table entries in enumeration order and draws only those inside the window. With
        // iFirstIndex 2, entries 2, 3 and 4 go to slots 0, 1 and 2, and the loop breaks at entry
        // 5.
        int iCount = -1;
        foreach (var pair in GameInfo.Singleton.SkinTable)
        {
            ++iCount;
            if (iCount >= iFirstIndex && iCount < iFirstIndex + 3)
            {
                int index = iCount - iFirstIndex;
                SSkinInfo skin = pair.Value;

                Elements[index].iIndex = skin.iIndex;

                // skin name
                uiSkins[index].transform.FindChild("SkinName").FindChild("SkinName").gameObject.GetComponent<UILabel>().text = skin.sName;

                // skin image
                uiSkins[index].transform.FindChild("SkinImage").FindChild("SkinImage").gameObject.GetComponent<UISprite>().atlas = GameInfo.Singleton.GetSkinAtlas(skin.sIcon);
                
                // skin desc
                if (skin.eSkill == ESkinSkill.None)
                {
                    // The description is a format string whose arguments depend on the skill: none
                    // for None, iPercent for the KillOneShot to KillAll enum range, iValue1 for
                    // MultipleGold, and iValue1 and iValue2 for Invincible. Any other skill leaves
                    // the label's earlier text.
                    uiSkins[index].transform.FindChild("SkinSkillInfo").FindChild("SkinSkillInfo").gameObject.GetComponent<UILabel>().text = skin.sDesc;
                }
                else if(skin.eSkill >= ESkinSkill.KillOneShot && skin.eSkill <= ESkinSkill.KillAll)
                {
                    uiSkins[index].transform.FindChild("SkinSkillInfo").FindChild("SkinSkillInfo").gameObject.GetComponent<UILabel>().text = string.Format(skin.sDesc, skin.iPercent);
                }
                else if(skin.eSkill == ESkinSkill.MultipleGold)
                {
                    uiSkins[index].transform.FindChild("SkinSkillInfo").FindChild("SkinSkillInfo").gameObject.GetComponent<UILabel>().text = string.Format(skin.sDesc, skin.iValue1);
                }
                else if(skin.eSkill == ESkinSkill.Invincible)
                {
                    uiSkins[index].transform.FindChild("SkinSkillInfo").FindChild("SkinSkillInfo").gameObject.GetComponent<UILabel>().text = string.Format(skin.sDesc, skin.iValue1, skin.iValue2);
                }

                // skin availability
                if (GameInfo.Singleton.User.HasSkin(skin.iIndex))
                {
                    // equipped
                    if (GameInfo.Singleton.User.EquippedSkin != null && GameInfo.Singleton.User.EquippedSkin.iIndex == skin.iIndex)
                    {
                        Elements[index].State = SkinState.Equipped;

                        // The button's Index is the slot, not the skin id, so OnPanelButton maps
                        // back through Elements[slot].iIndex.
                        uiSkins[index].transform.FindChild("StateButton").gameObject.GetComponent<UIPanelButton>().Index = index;
                        uiSkins[index].transform.FindChild("StateButton").FindChild("StateInfo_BG").gameObject.GetComponent<UISprite>().spriteName = "BTN_Skin_Used";

                        uiSkins[index].transform.FindChild("SkinName").FindChild("SkinName").gameObject.GetComponent<UILabel>().color = new Color(0, 1, 0, 1);
                        uiSkins[index].transform.FindChild("Skin_BG").gameObject.GetComponent<UISprite>().color = new Color(0.8f, 1f, 0.8f, 1f);
                    }
                        // not equipped
                    else
                    {
                        Elements[index].State = SkinState.Purchased;

                        uiSkins[index].transform.FindChild("StateButton").gameObject.GetComponent<UIPanelButton>().Index = index;
                        uiSkins[index].transform.FindChild("StateButton").FindChild("StateInfo_BG").gameObject.GetComponent<UISprite>().spriteName = "BTN_Skin_Select";

                        uiSkins[index].transform.FindChild("SkinName").FindChild("SkinName").gameObject.GetComponent<UILabel>().color = new Color(0, 0, 1, 1);
                        uiSkins[index].transform.FindChild("Skin_BG").gameObject.GetComponent<UISprite>().color = new Color(0.8f, 0.8f, 1f, 1f);
                    }
                }
                // not purchased
                else
                {
                    // An unowned skin gets a red name, a white background and the price sprite,
                    // and clicking it starts a purchase.
                    Elements[index].State = SkinState.NotPossess;

                    uiSkins[index].transform.FindChild("StateButton").gameObject.GetComponent<UIPanelButton>().Index = index;
                    uiSkins[index].transform.FindChild("StateButton").FindChild("StateInfo_BG").gameObject.GetComponent<UISprite>().spriteName = "BTN_Skin_Price";

                    uiSkins[index].transform.FindChild("SkinName").FindChild("SkinName").gameObject.GetComponent<UILabel>().color = new Color(1, 0, 0, 1);
                    uiSkins[index].transform.FindChild("Skin_BG").gameObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
                }
            }
            else if (iCount >= iFirstIndex + 3)
                break;
        }
    }
    //------------------------------------------------------
    public void OnPanelButton(MenuAction action, int iIndex)
    {
        if (action == MenuAction.GoToNext)
        {
            // Stops when the last slot reaches the last entry. With 5 skins, iFirstIndex tops out
            // at 2; with 3 or fewer, it never moves.
            if (iFirstIndex < GameInfo.Singleton.SkinTable.Count - 3)
            {
                iFirstIndex++;
                UpdateSkinList();
            }
        }
        else if (action == MenuAction.GoToPrev)
        {
            if (iFirstIndex > 0)
            {
                iFirstIndex--;
                UpdateSkinList();
            }
        }
        else if (action == MenuAction.SkinState)
        {
            // iIndex is the slot set on the clicked state button. An equipped skin falls through
            // with no action.
            if (Elements[iIndex].State == SkinState.NotPossess)
            {
                // All three state buttons are disabled here and are re-enabled only in
                // OnSkinPurchased.
                for(int i=0; i<3; i++)
                {
                    uiSkins[i].transform.FindChild("StateButton").GetComponent<UIPanelButton>().Enabled = false;
                }

                // 구매 요청
                SSaleItem SaleItem = GameInfo.Singleton.GetSaleItemInfo(Elements[iIndex].iIndex);
                // The sale item is looked up by skin id, but BuySkin receives the slot number.
                // OnSkinPurchased expects that same slot as iListIndex.
                MenuMgr.BuySkin(iIndex, SaleItem);
            }
            else if (Elements[iIndex].State == SkinState.Purchased)
            {
                // Equipping saves at once and redraws the slots, so colours and button sprites
                // follow the new equipped skin. It then refreshes the main menu.
                GameInfo.Singleton.PlayEffectSound(acEquipItem);

                // 적용
                GameInfo.Singleton.User.PutOnSkin(Elements[iIndex].iIndex);
                GameInfo.Singleton.SavePlayerInfo();

                UpdateSkinList();

                MenuMgr.Refresh();
            }
        }
    }
    //------------------------------------------------------
    public void OnSkinPurchased(bool bPurchased, int iListIndex)
    {
        // MessageBox를 처리한다.
        // 메세지 창을 띄워준다.
        if (bPurchased)
        {
            // On success the slot is marked, the skin added and the data saved before the redraw.
            // The redraw reads ownership from the user data.
            GameInfo.Singleton.PlayEffectSound(acBuyItem);

            Elements[iListIndex].State = SkinState.Purchased;
            GameInfo.Singleton.User.AddSkin(Elements[iListIndex].iIndex);
            GameInfo.Singleton.SavePlayerInfo();
            UpdateSkinList();

            string msg = GameInfo.StringTable[StringId.PurchaseSucceeded];
            MenuMgr.MessageBox(msg, MsgBoxId.OK);
        }

        // Runs on success and failure alike, undoing the disable made when the purchase started.
        for (int i = 0; i < 3; i++)
        {
            uiSkins[i].transform.FindChild("StateButton").GetComponent<UIPanelButton>().Enabled = true;
        }
    }
    //------------------------------------------------------
}
