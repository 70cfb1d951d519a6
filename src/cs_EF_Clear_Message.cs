/*
 * Runs the end-of-stage banner for clear, fail and infinity results. Each first step plays its
 * sound if enabled, picks the background and label sprites, and hides the banner and all three
 * star groups. Later steps show the banner and stars. Stars are toggled with
 * SendMessage("Change_Opacity", alpha), which reaches any component on the star object that
 * defines that method, such as the cs_EF_Star classes.
 */
using UnityEngine;

public class cs_EF_Clear_Message : MonoBehaviour {

	
	public	GameObject	EF_Clear_BG;
	public	GameObject	EF_Clear_Label;
	public	GameObject	EF_Star_0;	// Clear 일 때 
	public	GameObject	EF_Star_1;	// 혹은 one, two(two star)
	public	GameObject	EF_Star_2;	// three(three star)
	
	public AudioClip	Snd_SUCCESS;
	public AudioClip	Snd_FAIL;
	public AudioClip	snd_GAMEOVER;
	
	void MakeOpacity(GameObject obj, float OP)
	{
		obj.GetComponent<UISprite>().alpha = OP;	
	}
	
	void Clear_00()
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(Snd_SUCCESS, transform.position);
		
		EF_Clear_BG.GetComponent<UISprite>().spriteName = "EF_END_Stage_Clear_BG";
		EF_Clear_Label.GetComponent<UISprite>().spriteName = "EF_END_Stage_Clear_Label";
		
		MakeOpacity(EF_Clear_BG   , 0.0f);
		MakeOpacity(EF_Clear_Label, 0.0f);
		EF_Star_0.SendMessage("Change_Opacity", 0.0f);
		EF_Star_1.SendMessage("Change_Opacity", 0.0f);
		EF_Star_2.SendMessage("Change_Opacity", 0.0f);
		
	}
	/// <summary>
	/// Infinity reuses the clear background but plays the game-over sound and shows the infinity
	/// label.
	/// </summary>
	void InfinityClear_00()
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(snd_GAMEOVER, transform.position);
		
		EF_Clear_BG.GetComponent<UISprite>().spriteName = "EF_END_Stage_Clear_BG";
		EF_Clear_Label.GetComponent<UISprite>().spriteName = "EF_END_Infinity_Label";
		
		MakeOpacity(EF_Clear_BG   , 0.0f);
		MakeOpacity(EF_Clear_Label, 0.0f);
		EF_Star_0.SendMessage("Change_Opacity", 0.0f);
		EF_Star_1.SendMessage("Change_Opacity", 0.0f);
		EF_Star_2.SendMessage("Change_Opacity", 0.0f);
	}
	
	void Clear_01()
	{
		MakeOpacity(EF_Clear_BG   , 1.0f);
		MakeOpacity(EF_Clear_Label, 1.0f);
	}
	
	void Clear_02()
	{
		EF_Star_0.SendMessage("Change_Opacity", 1.0f);
	}
	
	/// <summary>
	/// Clear_03 and Clear_04 each show one of EF_Star_1 and EF_Star_2 and hide the other, so after
	/// either runs only one of the two is visible.
	/// </summary>
	void Clear_03()
	{
		EF_Star_1.SendMessage("Change_Opacity", 0.0f);
		EF_Star_2.SendMessage("Change_Opacity", 1.0f);
	}
	void Clear_04()
	{
		EF_Star_1.SendMessage("Change_Opacity", 1.0f);
		EF_Star_2.SendMessage("Change_Opacity", 0.0f);
	}
	void Fail_00()
	{
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(Snd_FAIL, transform.position);
		
		EF_Clear_BG.GetComponent<UISprite>().spriteName = "EF_END_Stage_Fail_BG";
		EF_Clear_Label.GetComponent<UISprite>().spriteName = "EF_END_Stage_Fail_Label";
		
		MakeOpacity(EF_Clear_BG   , 0.0f);
		MakeOpacity(EF_Clear_Label, 0.0f);
		EF_Star_0.SendMessage("Change_Opacity", 0.0f);
		EF_Star_1.SendMessage("Change_Opacity", 0.0f);
		EF_Star_2.SendMessage("Change_Opacity", 0.0f);
	}
	/// <summary>
	/// Fail_01 leaves the stars hidden as Fail_00 set them.
	/// </summary>
	void Fail_01()
	{
		MakeOpacity(EF_Clear_BG   , 1.0f);
		MakeOpacity(EF_Clear_Label, 1.0f);
	}
}
