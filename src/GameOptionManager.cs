/*
 * The options panel. Start finds its buttons and tags each with a panel, action and index, so that
 * UIPanelButton clicks come back into OnPanelButton. OnEnable saves the current options each time
 * the panel opens. Toggles then change GameInfo's options directly. Cancel puts the saved values
 * back, and OK saves only if something differs. Closing the panel deactivates it, so the next open
 * takes a fresh snapshot.
 */
using UnityEngine;

public class GameOptionManager : MonoBehaviour
{
	/// <summary>
	/// The three toggle sprites, found in Start. They stay null until Start has run.
	/// </summary>
	private GameObject obBgm;
	private GameObject obEfs;
	private GameObject obMsg;
	/// <summary>
	/// The option values as they were when the panel was last enabled. Cancel restores them, and OK
	/// compares against them.
	/// </summary>
	private bool bBgm;
	private bool bEfs;
	private bool bMsg;

	// Use this for initialization
	void Start ()
	{
		UIPanelButton btn = transform.FindChild("button_Cancel").GetComponent<UIPanelButton>();
		btn.Index = 0;
		btn.panel = MenuPanel.Loading;
		btn.action = MenuAction.Exit;

		// OK's action is not assigned here, so it keeps the action set on the component, while
		// index 1 sends it to the save branch of OnPanelButton.
		btn = transform.FindChild("button_OK").GetComponent<UIPanelButton>();
		btn.Index = 1;
		btn.panel = MenuPanel.Loading;

		obBgm = transform.FindChild("1_BG_Sound").FindChild("UI_OptionOn_IMG").gameObject;
		UIPanelButton btnBgm = obBgm.GetComponent<UIPanelButton>();
		btnBgm.Index = 0;
		btnBgm.panel = MenuPanel.Loading;
		btnBgm.action = MenuAction.ToggleOnOff;
		
		obEfs = transform.FindChild("2_EffectSound").FindChild("UI_OptionOn_IMG").gameObject;
		UIPanelButton btnEfs = obEfs.GetComponent<UIPanelButton>();
		btnEfs.Index = 1;
		btnEfs.panel = MenuPanel.Loading;
		btnEfs.action = MenuAction.ToggleOnOff;
		
		obMsg = transform.FindChild("3_PushMessage").FindChild("UI_OptionOn_IMG").gameObject;
		UIPanelButton btnMsg = obMsg.GetComponent<UIPanelButton>();
		btnMsg.Index = 2;
		btnMsg.panel = MenuPanel.Loading;
		btnMsg.action = MenuAction.ToggleOnOff;

		Refresh();
	}

	void OnEnable()
	{
		SaveOriginalConfigurations();
		// On the first enable Start has not found the sprites yet; its own Refresh shows them.
		if(obBgm != null) Refresh ();
	}

	void SaveOriginalConfigurations()
	{
		bBgm = GameInfo.Singleton.Option.bEnableBgm;
		bEfs = GameInfo.Singleton.Option.bEnableSoundEffect;
		bMsg = GameInfo.Singleton.Option.bEnableNotify;
	}

	/// <summary>
	/// Needs Start to have found the three sprites, or these lookups fail.
	/// </summary>
	void Refresh()
	{
		obBgm.GetComponent<UISprite>().spriteName = GameInfo.Singleton.Option.bEnableBgm ? "UI_OptionOnLabel" : "UI_OptionOffLabel";
		obEfs.GetComponent<UISprite>().spriteName = GameInfo.Singleton.Option.bEnableSoundEffect ? "UI_OptionOnLabel" : "UI_OptionOffLabel";
		obMsg.GetComponent<UISprite>().spriteName = GameInfo.Singleton.Option.bEnableNotify ? "UI_OptionOnLabel" : "UI_OptionOffLabel";
	}

	public void OnPanelButton(MenuAction action, int index)
	{
		if(action == MenuAction.Exit) {
			// Index 0 is Cancel, which drops any toggles made since the panel opened.
			if(index == 0) {
				GameInfo.Singleton.Option.bEnableBgm = bBgm;
				GameInfo.Singleton.Option.bEnableSoundEffect = bEfs;
				GameInfo.Singleton.Option.bEnableNotify = bMsg;
			}
			else {
				// Writes the options only when at least one differs from the snapshot. Either way,
				// the current BGM setting is applied below.
				if(GameInfo.Singleton.Option.bEnableBgm != bBgm || GameInfo.Singleton.Option.bEnableSoundEffect != bEfs || GameInfo.Singleton.Option.bEnableNotify != bMsg) {
					GameInfo.Singleton.SaveGameOption();
				}
				GameInfo.Singleton.TurnOnBgm(GameInfo.Singleton.Option.bEnableBgm);
			}
			gameObject.SetActive(false);
		}
		else if(action == MenuAction.ToggleOnOff) {
			// Any index other than 0 or 1 falls to the last branch and flips the notify option.
			if(index == 0) {
				GameInfo.Singleton.Option.bEnableBgm = !GameInfo.Singleton.Option.bEnableBgm;
			}
			else if(index == 1) {
				GameInfo.Singleton.Option.bEnableSoundEffect = !GameInfo.Singleton.Option.bEnableSoundEffect;
			}
			else { // index == 2
				GameInfo.Singleton.Option.bEnableNotify = !GameInfo.Singleton.Option.bEnableNotify;
			}
			Refresh ();
		}
	}
}
