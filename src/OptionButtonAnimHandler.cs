/*
 * Plays open and close animations in turn, starting with open, since bIsOpen begins false.
 */
using UnityEngine;

public class OptionButtonAnimHandler : MonoBehaviour
{
	private bool bIsOpen;
	public AudioClip acClick;

	void OnClick()
	{
		if(GameInfo.Singleton.Option.bEnableSoundEffect) {
			AudioSource.PlayClipAtPoint(acClick, Vector3.zero);
		}
		if(bIsOpen == false) {
			// Open
			bIsOpen = true;
			animation.Play("ANI_Option_BTN_Open");
		} else {
			// Close
			bIsOpen = false;
			animation.Play("ANI_Option_BTN_Close");
		}
	}
}
