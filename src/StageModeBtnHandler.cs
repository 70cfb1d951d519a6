/*
 * Switches to stage mode and loads the Stage_Window scene on click.
 */
using UnityEngine;

public class StageModeBtnHandler : MonoBehaviour 
{    
    void OnClick()
    {
        GameInfo.Singleton.eGameMode = EGameMode.GM_Stage;
        Application.LoadLevel("Stage_Window"); 
    }
}
