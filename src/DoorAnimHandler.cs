/*
 * Steps a door sprite through three frames and plays a close or open sound when sound effects are
 * enabled. It invokes a callback with the door's index so a listener can tell which door finished.
 */
using UnityEngine;

public class DoorAnimHandler : MonoBehaviour {

	
	
	public delegate		void		DoorClose(int i);
	public delegate		void		DoorOpen(int i);
	
	public	DoorClose	OnDoorClosed;
	public	DoorOpen	OnDoorOpened;
	public	AudioClip acDoorOpen;
	public	AudioClip acDoorClose;
	
	int	iDoorIndex;
	public int DoorIndex
	{
		get{return iDoorIndex;}
		set{iDoorIndex = value;}
	}
	
	void Door_Ani_1 () {
		GetComponent<UISprite>().spriteName = "1_Door_1";
		
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(acDoorClose, transform.position);
		// A handler must be assigned to OnDoorClosed before this frame runs, because invoking an
		// unset delegate throws.
		OnDoorClosed(iDoorIndex);
	}
	
	void Door_Ani_2 () {
		
		GetComponent<UISprite>().spriteName = "1_Door_2";
		
		if( GameInfo.Singleton.Option.bEnableSoundEffect )
		AudioSource.PlayClipAtPoint(acDoorOpen, transform.position);
	}
	void Door_Ani_3 () {
		
		GetComponent<UISprite>().spriteName = "1_Door_3";
		
		OnDoorOpened(iDoorIndex);
	}
}
