/*
 * Shows or hides the attached sprite by setting its alpha to full or zero.
 */
using UnityEngine;

public class LifeEffect : MonoBehaviour {
	
	void Opacity_100()
	{
		GetComponent<UISprite>().alpha = 1.0f;
	}
	
	void Opacity_0()
	{
		GetComponent<UISprite>().alpha = 0.0f;
	}
}
