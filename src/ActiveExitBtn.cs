/*
 * On click, plays the click sound when sound effects are on and loads the Loading_Title scene.
 */
using UnityEngine;

public class ActiveExitBtn : MonoBehaviour
{
	// 사운드 클립
	public AudioClip	acClick;

	void
	OnClick ()
	{
		// 사운드 재생
		if (GameInfo.Singleton.Option.bEnableSoundEffect)
			AudioSource.PlayClipAtPoint (acClick, transform.position);

		Application.LoadLevel ("Loading_Title");
	}
}
