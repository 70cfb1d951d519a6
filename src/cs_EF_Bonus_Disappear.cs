/*
 * Swaps a fog sprite's frame by name and plays the disappear sound when sound effects are enabled.
 * It can also destroy its own object.
 */
using UnityEngine;

public class cs_EF_Bonus_Disappear : MonoBehaviour {

	public	GameObject		goEF_Fog;
	public	AudioClip		SndDisappear;
	
	
	void ChangeImage(string strSpriteName)
	{
		goEF_Fog.GetComponent<UISprite>().spriteName = strSpriteName;
	}
	
	void PLAYSOUND()
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(SndDisappear, transform.position);
	}

	void Destroy_this()
	{
		Destroy(gameObject);
	}
}
