/*
 * Plays one of three sounds by index and removes its object, optionally telling the game manager
 * that the message finished.
 */
using UnityEngine;

public class cs_Message_Mama : MonoBehaviour {

	
	public AudioClip	SndMamDamage0;
	public AudioClip	SndMamDamage1;
	public AudioClip	SndMamStart;
	public MainGameManager     GameMgr;
	
	void PLAYSOUND(int snd)
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		{
			switch(snd)
			{
			// Any index other than 0, 1 or 2 plays nothing.
			case 0 :
				AudioSource.PlayClipAtPoint(SndMamDamage0, transform.position);
				break;
			case 1 :
				AudioSource.PlayClipAtPoint(SndMamDamage1, transform.position);
				break;
			case 2 :
				AudioSource.PlayClipAtPoint(SndMamStart, transform.position);
				break;
		
			}
		}
	}
	
	void Destroy_this(int mode)
	{
		if(mode == 0)
			Destroy(gameObject);
		else if(mode==1)
		{
			// Unity defers Destroy to the end of the frame, so the GameMgr call still runs. Mode
			// values other than 0 and 1 leave the object alive.
			Destroy(gameObject);
			GameMgr.OnMamaMsgCompleted();
		}
	}
}
