/*
 * Starts the selected mode on click. Stage mode opens StageBook_Window at no cost. Any other mode
 * spends one rib, saved before the game scene loads, or asks through ModeMgr when iRib is below 1.
 */
using UnityEngine;

public class ModeStarter : MonoBehaviour
{
    //------------------------------------------------------
    public ModeSelectionManager ModeMgr;
    public EGameMode Mode;
    public AudioClip acClick;
    //------------------------------------------------------
    void OnClick()
    {
        // 사운드
        if (GameInfo.Singleton.Option.bEnableSoundEffect)
            AudioSource.PlayClipAtPoint(acClick, transform.position);


        // 클릭
        // Not enough rib
        if (Mode == EGameMode.GM_Stage)
        {
            GameInfo.Singleton.eGameMode = Mode;
            Application.LoadLevel("StageBook_Window");
        }
        else if (GameInfo.Singleton.User.iRib < 1)
        {
            // ModeSelectionManager ignores this id when text is given, so the box keeps the OK and
            // Cancel buttons set in its Start.
            ModeMgr.MessageBox("Not enough rib, Would you buy rib now?", MsgBoxId.OK);
        }
        else
        {
            GameInfo.Singleton.User.iRib--;
            GameInfo.Singleton.SavePlayerInfo();
            GameInfo.Singleton.eGameMode = Mode;
			Application.LoadLevel("OTTWolf");
        }
    }
}
