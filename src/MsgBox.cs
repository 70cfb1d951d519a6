/*
 * Holds a message box's button layout and routes each press back to the screen manager that owns
 * it. That manager's MessageBox(null, id) closes the box and acts on the pressed id.
 */
using UnityEngine;

public class MsgBox : MonoBehaviour 
{
	//-------------------------------------------------------------
    public GameObject Owner;
    public MsgBoxOwner OwnerClass;
	//-------------------------------------------------------------
    MsgBoxId id;
    public MsgBoxId Id 
    {
        get { return id; }
        set 
        {
            id = value;
            // Id is a flag set. OK | Cancel shows both buttons, while OK alone hides BTN_Cancel.
            transform.FindChild("BTN_OK").gameObject.SetActive((id & MsgBoxId.OK) != 0);                    
            transform.FindChild("BTN_Cancel").gameObject.SetActive((id & MsgBoxId.Cancel) != 0);            
        }
    }
	//-------------------------------------------------------------
	public void OnClick(MsgBoxId id)
	{
		// Owner must carry the component matching OwnerClass. An OwnerClass not listed here does
		// nothing.
		switch(OwnerClass)
		{
		case MsgBoxOwner.MainMenuManager :
			Owner.GetComponent<MainMenuManager>().MessageBox(null, id);
			break;
		case MsgBoxOwner.StageWindowManager :
			Owner.GetComponent<StageWindowManager>().MessageBox(null, id);
			break;
        case MsgBoxOwner.ModeSelectionManager:
            Owner.GetComponent<ModeSelectionManager>().MessageBox(null, id);
            break;
        case MsgBoxOwner.ScoreSceneManager:
            Owner.GetComponent<ScoreSceneManager>().MessageBox(null, id);
            break;
        case MsgBoxOwner.ActiveSceneManager:
            Owner.GetComponent<ActiveSceneManager>().MessageBox(null, id);
            break;
		}
	}
}
