/*
 * Shows a click hit effect. One step plays the attack sound if sound effects are on and makes the
 * click and foot sprites visible. Later steps swap the click sprite's frame, and Opacity_0 hides
 * both sprites.
 */
using UnityEngine;

public class DamageEffect : MonoBehaviour {

	public AudioClip acPlayerAttack;
	public GameObject goClickSprite;
	public GameObject goWollfFootSprite;
	
	void EFDamage_01()
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(acPlayerAttack,transform.position);
		
		// Alphas of 0.9 and 1.0 undo the zero alpha that Opacity_0 leaves on these sprites.
		goClickSprite.GetComponent<UISprite>().alpha = 0.9f;
		goWollfFootSprite.GetComponent<UISprite>().alpha = 1.0f;
		
		goClickSprite.GetComponent<UISprite>().spriteName = "EF_Click_1";
	}
	
	void EFDamage_02()
	{
		goClickSprite.GetComponent<UISprite>().spriteName = "EF_Click_2";
	}
	
	void EFDamage_03()
	{
		goClickSprite.GetComponent<UISprite>().spriteName = "EF_Click_3";
	}
	
	void Opacity_0()
	{
		goClickSprite.GetComponent<UISprite>().alpha = 0.0f;
		goWollfFootSprite.GetComponent<UISprite>().alpha = 0.0f;
	}
}
