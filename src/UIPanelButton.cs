using UnityEngine;

/// <summary>
/// A generic panel button. Clicks play a sound and route the action and index to the manager
/// component on uiParent chosen by panel.
/// </summary>
public class UIPanelButton : MonoBehaviour
{
	public GameObject uiParent;
	public MenuPanel panel;
	public MenuAction action;
	public AudioClip acClick;

	private int index;
	public int Index {
		get { return index; }
		set { index = value; }
	}
	private int iCurLevel;
	public int CurrentLevel {
		get { return iCurLevel; }
		set {
			iCurLevel = value;
			// The level is stored, but the label, if present, shows User.LevelUpMoney formatted
			// with group separators and no decimals, for example 12500 as "12,500" in an English
			// culture.
			Transform lb = transform.FindChild("BTN_SkinLevelUP_NextLevelUPLabel");
			if(lb) lb.gameObject.GetComponent<UILabel>().text = GameInfo.Singleton.User.LevelUpMoney.ToString("N0");
		}
	}
	private bool bEnabled = true;
	public bool Enabled {
		get { return bEnabled; }
		set { bEnabled = value; }
	}

	void OnClick()
	{
		if(bEnabled) {
			if(GameInfo.Singleton.Option.bEnableSoundEffect) {
				AudioSource.PlayClipAtPoint(acClick, transform.position);
			}
			if(panel == MenuPanel.About) {
				uiParent.GetComponent<LoadingSceneManager>().CloseAbout();
			} else if(panel == MenuPanel.Loading) {
				uiParent.GetComponent<GameOptionManager>().OnPanelButton(action, index);
			} else if(MenuPanel.MainMenu <= panel && panel <= MenuPanel.CharInven) {
				uiParent.GetComponent<MainMenuManager>().OnPanelButton(panel, action, index);
			} else if(panel == MenuPanel.SkinShop) {
				uiParent.GetComponent<SkinShopManager>().OnPanelButton(action, index);
			} else if(panel == MenuPanel.ItemShop) {
				uiParent.GetComponent<ItemShopManager>().OnPanelButton(action, index);
			}
		}
	}
}
