/*
 * A clickable tutorial message box: a click plays a sound when effects are on, then passes the
 * stored phase to ClickHandler; Message writes into the sibling Message_Label.
 */
using UnityEngine;

public class TutorialMsgBox : MonoBehaviour
{
	public delegate void	Click(TutorialPhase phase);
	
	private TutorialPhase phase;
	public Click	ClickHandler;
	public	AudioClip	acClick;
	
	public TutorialPhase Phase
	{
		get { return phase; }
		set { phase = value; }
	}
	
	public string Message
	{
		set
		{
			UILabel message = this.transform.parent.FindChild("Message_Label").gameObject.GetComponent<UILabel>();
			message.text = value;
		}
	}
	
	private void OnClick()
	{
		if (GameInfo.Singleton.Option.bEnableSoundEffect)
		{
			AudioSource.PlayClipAtPoint(acClick, this.transform.position);
		}
		
		if (ClickHandler != null)
			ClickHandler(phase);
	}
}
