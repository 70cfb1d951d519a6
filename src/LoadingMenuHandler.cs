/*
 * A loading-menu button. It records its Navigate target in GameInfo, plays a click sound, and then
 * loads a scene, calls into the SMS object, or opens a panel on the "Loading_GM" manager.
 */
using UnityEngine;

public class LoadingMenuHandler : MonoBehaviour
{
	public SceneName Scene;
	public Navigate navigate;
	public AudioClip acClick;

	/// <summary>
	/// Cleared while ActivateGame is pending, so repeat clicks are ignored until OnActivateNotify
	/// sets it back.
	/// </summary>
	private bool bEnabled = true;

	void OnClick()
	{
		if(bEnabled) {
			GameInfo.Singleton.NavTarget = navigate;
			if(GameInfo.Singleton.Option.bEnableSoundEffect) {
				AudioSource.PlayClipAtPoint(acClick, Vector3.zero);
			}
			switch(navigate) {
			case Navigate.StartGame:
				// The tutorial check comes first, and infinite access comes before the stage
				// count. So a user who has finished the tutorial and can enter infinite mode
				// always goes to SelectMode.
				if(GameInfo.Singleton.User.HadRunTutorial) {
					if(GameInfo.Singleton.User.CanEnterInfinite) {
						// Can enter infinite-mode anytime
						Application.LoadLevel ("SelectMode");
					} else if(GameInfo.Singleton.User.iMaxStage >= 2) {
						// Have conquered all of the stage
						bEnabled = false;
						// Register the callback before ActivateGame, so the button can be
						// re-enabled when GameInfo reports back.
						GameInfo.Singleton.ActivateNotify = OnActivateNotify;
						GameInfo.Singleton.ActivateGame();
					} else {
						// Normal mode: Not yet conquer all stages
						GameInfo.Singleton.eGameMode = EGameMode.GM_Stage;
						Application.LoadLevel ("Stage_Window");
					}
				}
				else {
					// Haven't run tutorial -> Run tutorial first
					Application.LoadLevel ("TutorialScene_PlayGame");
				}
				break;
			case Navigate.Shop:
			case Navigate.Character:
				Application.LoadLevel ("MainMenu");
				break;
			case Navigate.Help:
				Application.LoadLevel ("Tutorial");
				break;
			case Navigate.More:
				GameInfo.Singleton.SMS.ViewMoreGames();
				break;
			case Navigate.About:
				GameObject.Find("Loading_GM").GetComponent<LoadingSceneManager>().OpenAbout();
				break;
			case Navigate.Setup:
				GameObject.Find("Loading_GM").GetComponent<LoadingSceneManager>().OpenSetup();
				break;
			case Navigate.Exit:
				GameInfo.Singleton.SMS.QuitApplication();
				break;
			}
		}
	}

	void OnActivateNotify()
	{
		bEnabled = true; // Set enable state
	}	
}
