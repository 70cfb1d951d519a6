/*
 * Plays the fever sound at most once per object. isplayFEVER latches true on the first call, even
 * when sound effects are off.
 */
using UnityEngine;

public class cs_EF_FEVER : MonoBehaviour {

	
	public AudioClip	Snd_FEVER;
	public bool			isplayFEVER		 =false;
	
	void PLAYSOUND()
	{
		if(!isplayFEVER)
		{
			isplayFEVER = true;
			if( GameInfo.Singleton.Option.bEnableSoundEffect )
			AudioSource.PlayClipAtPoint(Snd_FEVER, transform.position);
		}

	}	
}
