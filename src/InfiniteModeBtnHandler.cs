/*
 * Sets infinite mode and loads the "OTTWolf" scene when clicked.
 */
using UnityEngine;

public class InfiniteModeBtnHandler : MonoBehaviour {
	
	void OnClick()
	{
		// Enter infinite mode directly
		GameInfo.Singleton.eGameMode = EGameMode.GM_Infinite;
		Application.LoadLevel ("OTTWolf");
	}

}
