/*
 * Plays the user damage sound when sound effects are enabled, and destroys its own object on
 * request.
 */
using UnityEngine;

public class cs_EF_User_Damage : MonoBehaviour {
	
	public AudioClip	SndUserDamage;
	
	
	void PLAYSOUND()
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(SndUserDamage, transform.position);
	}
	
	void Destroy_this()
	{
		Destroy(gameObject);
	}
	
}
