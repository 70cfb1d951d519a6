/*
 * On click, plays a sound if enabled. It then resumes a paused game by setting Time.timeScale back
 * to 1, or otherwise asks GameInfo to pause using the object two parents up.
 */
using UnityEngine;

public class PlayBtnHandler : MonoBehaviour
{
	public AudioClip acClick;
	
	public GameObject oLockGame;
	
	void Start ()
	{
	}
	
	void OnClick()
	{
		if (GameInfo.Singleton.Option.bEnableSoundEffect)
			AudioSource.PlayClipAtPoint( acClick, Vector3.zero );
		if (Time.timeScale <= 0.0f)
		{
			Time.timeScale = 1.0f;
		}
		else
		{
    		GameInfo.Singleton.HandlePauseApplication(this.transform.parent.parent.gameObject);
		}
	}
}
