/*
 * Plays the click sound when sound effects are on, then calls the handler assigned to onActivate,
 * if there is one.
 */
using UnityEngine;

public class ActivateBtn : MonoBehaviour
{
	public delegate void	activateHandler ();
	public activateHandler	onActivate;

	// 사운드 클립
	public AudioClip		acClick;

	void
	OnClick ()
	{
		// 사운드 재생
		if (GameInfo.Singleton.Option.bEnableSoundEffect)
			AudioSource.PlayClipAtPoint (acClick, transform.position);

		// 핸들러 호출
		if (onActivate != null)
			this.onActivate ();
	}
}
