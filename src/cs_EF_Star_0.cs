/*
 * Sets one alpha on all twenty star sprites at once, so a single Change_Opacity message shows or
 * hides the whole group.
 */
using UnityEngine;

public class cs_EF_Star_0 : MonoBehaviour {

	
	/// <summary>
	/// All twenty fields must be assigned and carry a UISprite. A missing one throws partway,
	/// leaving earlier stars changed and later ones unchanged.
	/// </summary>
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
	public GameObject	Star_13;
	public GameObject	Star_14;
	public GameObject	Star_15;
	public GameObject	Star_16;
	public GameObject	Star_17;
	public GameObject	Star_18;
	public GameObject	Star_19;
	public GameObject	Star_20;

	/// <summary>
	/// OP is applied unclamped. The SendMessage calls in cs_EF_Clear_Message pass only 0 or 1.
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
		Star_13.GetComponent<UISprite>().alpha = OP;
		Star_14.GetComponent<UISprite>().alpha = OP;
		Star_15.GetComponent<UISprite>().alpha = OP;
		Star_16.GetComponent<UISprite>().alpha = OP;
		Star_17.GetComponent<UISprite>().alpha = OP;
		Star_18.GetComponent<UISprite>().alpha = OP;
		Star_19.GetComponent<UISprite>().alpha = OP;
		Star_20.GetComponent<UISprite>().alpha = OP;
	}
}
