/*
 * Sets the attached sprite's alpha or sprite name from the value passed in.
 */
using UnityEngine;

public class cs_Controlsprite : MonoBehaviour {

	
	void RemakeAlpha(float falpha)
	{
		GetComponent<UISprite>().alpha = falpha;
	}
	
	void ReloadSprite(string strname)
	{
		GetComponent<UISprite>().spriteName = strname;
	}
}
