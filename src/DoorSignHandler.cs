/*
 * Drives a door sign sprite from methods invoked by name. Each ChangeImage method sets one UI_DM
 * frame on the object given through DoorSignObject. OnAnimEnd sets the final frame and, when the
 * start animation ends, reports this door's index through OnProgressComplete. DoorSignObject must
 * be set before any of these run.
 */
using UnityEngine;

public class DoorSignHandler : MonoBehaviour 
{
	//-------------------------------------------------------------	
    GameObject uiDoorSign;
	int iDoorIndex;
	//-------------------------------------------------------------
	public int DoorIndex { get { return iDoorIndex; } set { iDoorIndex = value; } }		
    public GameObject DoorSignObject { set { uiDoorSign = value; } }
	//-------------------------------------------------------------
	public GameObject GetChild(string Name)
	{
		// Throws if no direct child has this name, because FindChild then returns null before
		// .gameObject is read.
		return transform.FindChild(Name).gameObject;
	}
	//-------------------------------------------------------------	
	
	public delegate void ProgressComplete(int i);
	public ProgressComplete OnProgressComplete;	
	
	//-------------------------------------------------------------
	void OnAnimEnd(string AnimName)
	{
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_5";
		// Only the end of ANI_Door_M_Start fires the callback, so OnProgressComplete must be
		// assigned by then. Other animations only set the sprite.
		if(AnimName == "ANI_Door_M_Start")	OnProgressComplete(iDoorIndex);
	}
	//-------------------------------------------------------------

    void ChangeImage_00()
    {
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_0";
    }

    void ChangeImage_01()
    {
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_1";
    }

    void ChangeImage_02()
    {
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_2";
    }

    void ChangeImage_03()
    {
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_3";
    }

    void ChangeImage_04()
    {
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_4";
    }

    void ChangeImage_END_00()
    {
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_5";
    }
    void ChangeImage_06()
    {
        uiDoorSign.GetComponent<UISprite>().spriteName = "UI_DM_6";
    }

}
