/*
 * Plays the click sound when effects are enabled, then reports this button's btnId to the MsgBox
 * on its direct parent.
 */
using UnityEngine;

public class MsgBoxButton : MonoBehaviour 
{
    //-------------------------------------------------------------
    public MsgBoxId btnId;
    public AudioClip acClick;
    //-------------------------------------------------------------
    void OnClick() 
    {
        // 사운드
        if (GameInfo.Singleton.Option.bEnableSoundEffect)
            AudioSource.PlayClipAtPoint(acClick, transform.position);
        
        // 클릭
        transform.parent.gameObject.GetComponent<MsgBox>().OnClick(btnId);
    }
}
