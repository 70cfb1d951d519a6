/*
 * Waits for the press animation, then loads the most recent scene taken from GameInfo's history.
 * It passes over gameplay/result scenes and this button's own Scene, and falls back to
 * "Loading_Title" when the history runs out.
 */
using UnityEngine;
using System.Collections;

public class HistoryBackBtn : MonoBehaviour
{
	public SceneName Scene;
	public AudioClip acClick;
	
	void OnClick()
	{
		// The delay stays 0 unless the object has an "ANI_Pressed" clip, in which case it is that
		// clip's length.
		float fTime = 0.0f;

		if (GameInfo.Singleton.Option.bEnableSoundEffect &&
		   acClick != null)
		{
			AudioSource.PlayClipAtPoint(acClick, Vector3.zero);
		}

		// animation
		if (gameObject.animation != null)
		{
			AnimationState ani = gameObject.animation["ANI_Pressed"];
			if (ani != null)
			{
				fTime = ani.length;
				gameObject.animation.Play("ANI_Pressed");
			}
		}

		// go back
		StartCoroutine(GoBack(fTime));		
	}

	IEnumerator GoBack(float delay)
	{
		if (delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}

		// get history
		SceneName prevScene = GameInfo.Singleton.History;
		// Reads History again for each candidate. It stops at SceneName.Null or at the first scene
		// not skipped. For example, ActiveGame followed by Null ends at Null and loads the title.
		while (prevScene != SceneName.Null)
		{
			bool bSkip;
			switch (prevScene)
			{
			case SceneName.TutorialScene_PlayGame:
			case SceneName.Score:
			case SceneName.OTTWolf:
			case SceneName.ActiveGame:
				bSkip = true;
				break;
			default:
				bSkip = (prevScene == Scene);
				break;
			}
			if (!bSkip)
			{
				break;
			}
			prevScene = GameInfo.Singleton.History;
		}	

		if (prevScene == SceneName.Null)
		{
			Application.LoadLevel("Loading_Title");
		}
		else
		{
			// The enum value's name is used directly as the level name, so the two must match.
			Application.LoadLevel(prevScene.ToString());
		}
	}
}
