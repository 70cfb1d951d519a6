/*
 * A click sound plus a callback that reports this button's index to whoever set OnClickBtn. Clicks
 * do nothing while Enabled is false.
 */
using UnityEngine;

public class EquipItemBtn : MonoBehaviour
{
	public delegate void ClickBtn(int i);
	public ClickBtn OnClickBtn;
	public AudioClip acClick;
	
	private int index;
	public int Index {
		get { return index; }
		set { index = value; }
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
			// With no subscriber, the click still plays the sound but reports nothing.
			if(OnClickBtn != null) {
				OnClickBtn(index);
			}
		}
	}
}
