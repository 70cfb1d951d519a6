using UnityEngine;

public class SkipButtonHandler : MonoBehaviour
{
	// 사운드 클립
	public AudioClip acClick;

	/// <summary>
	/// The sound plays here even when sound effects are turned off in options.
	/// </summary>
	void
	OnClick ()
	{
		// 사운드 재생
		AudioSource.PlayClipAtPoint (acClick, Vector3.zero);
		// 애니메이션 재생
		animation.Play ("ANI_Pressed");
	}

	/// <summary>
	/// Called when the press animation ends; it leaves the tutorial.
	/// </summary>
	void
	OnAction ()
	{
		Application.LoadLevel ("Loading_Title");
	}
}
