/*
 * Plays a Ready then Go countdown on one sprite. Each step shows the sprite, swaps its frame,
 * resizes the transform and plays a sound if enabled. Other steps hide the sprite or destroy the
 * object.
 */
using UnityEngine;

public class cs_EF_Count : MonoBehaviour {
	
	public AudioClip	Snd_READY;
	public AudioClip	Snd_GO;
	
	void ANI_Count_Ready()
	{
		GetComponent<UISprite>().alpha = 1.0f;
		GetComponent<UISprite>().spriteName = "EF_Count_Ready";
		// Scale differs per frame (443x124 here, 304x123 for Go), so it is reset on every switch.
		transform.localScale = new Vector3(443,124,0);
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(Snd_READY, transform.position);
	}
	
	void ANI_Count_GO()
	{
		GetComponent<UISprite>().alpha = 1.0f;
		GetComponent<UISprite>().spriteName = "EF_Count_Go";
		transform.localScale = new Vector3(304,123,0);
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(Snd_GO, transform.position);
	}
	
	void ANI_Opacity_0()
	{
		GetComponent<UISprite>().alpha = 0.0f;
	}
	
	void Destroy_this()
	{
		Destroy(gameObject);
	}

}
