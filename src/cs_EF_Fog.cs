/*
 * Shows fog damage frames by number, building names like EF_FogDamage_3 from the int. It also
 * plays its sound if enabled and can destroy its own object.
 */
using UnityEngine;

public class cs_EF_Fog : MonoBehaviour {

	public AudioClip	acClip;

	void PlaySound()
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(acClip, transform.position);
	}
	
	void ANI_EF_Fog(int iFrame)
	{
		GetComponent<UISprite>().spriteName = "EF_FogDamage_" + iFrame.ToString();
		GetComponent<UISprite>().alpha = 1.0f;
	}
	void Opacity_100()
	{
		GetComponent<UISprite>().alpha = 1.0f;
	}
	void Destroy_this()
	{
		Destroy(gameObject);
	}
}
