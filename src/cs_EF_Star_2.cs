/*
 * Sets one alpha on twelve star sprites together, so one Change_Opacity message shows or hides the
 * whole group.
 */
using UnityEngine;

public class cs_EF_Star_2 : MonoBehaviour {

	
	public GameObject	Star_1;
	public GameObject	Star_2;
	public GameObject	Star_3;
	public GameObject	Star_4;
	public GameObject	Star_5;
	public GameObject	Star_6;
	public GameObject	Star_7;
	public GameObject	Star_8;
	public GameObject	Star_9;
	public GameObject	Star_10;
	public GameObject	Star_11;
	public GameObject	Star_12;

	/// <summary>
	/// OP passes through unclamped, and cs_EF_Clear_Message sends 0 or 1. A missing sprite throws
	/// before the remaining stars are updated.
	/// </summary>
	void Change_Opacity(float OP)
	{
		Star_1.GetComponent<UISprite>().alpha = OP;
		Star_2.GetComponent<UISprite>().alpha = OP;
		Star_3.GetComponent<UISprite>().alpha = OP;
		Star_4.GetComponent<UISprite>().alpha = OP;
		Star_5.GetComponent<UISprite>().alpha = OP;
		Star_6.GetComponent<UISprite>().alpha = OP;
		Star_7.GetComponent<UISprite>().alpha = OP;
		Star_8.GetComponent<UISprite>().alpha = OP;
		Star_9.GetComponent<UISprite>().alpha = OP;
		Star_10.GetComponent<UISprite>().alpha = OP;
		Star_11.GetComponent<UISprite>().alpha = OP;
		Star_12.GetComponent<UISprite>().alpha = OP;
		
	}
}
