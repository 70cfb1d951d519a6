/*
 * Helpers that change the play button's piggy sprite, alpha and scales and start its looping
 * animation.
 */
using UnityEngine;

public class PlayButtonAnimHandler : MonoBehaviour
{
	public GameObject oPiggyImage;
	public GameObject oPlayImage;

	void AlphaFull()
	{
		oPiggyImage.GetComponent<UISprite>().alpha = 1.0f;
	}

	void PlayLoop()
	{
		// Resets both images to fixed sizes before the loop animation starts.
		oPiggyImage.transform.localScale = new Vector3(120, 135, 1);
		oPlayImage.transform.localScale = new Vector3(101, 70, 1);
		animation.Play("ANI_PlayBTNLoop");
	}

	void ChangeSprite(int iSpriteNum)
	{
		// Builds the sprite name from the number, so 3 selects "button_PlayGame_3".
		oPiggyImage.GetComponent<UISprite>().spriteName = "button_PlayGame_" + iSpriteNum;
	}
}
