/*
 * Sends its StageAction to StageMgr on click unless disabled. A button with an ANI_Pressed clip
 * only plays that clip, and its action then runs only through OnAction.
 */
using UnityEngine;

public class StageBtnHandler : MonoBehaviour 
{
	public StageWindowManager StageMgr;
	public StageAction Action;
    public AudioClip acClick;

    bool bEnabled = true;
    public bool Enabled
    {
        get { return bEnabled; }
        set { bEnabled = value; }
    }
	void OnClick()
	{
        if (bEnabled == false)
            return;

        // 사운드
        if (GameInfo.Singleton.Option.bEnableSoundEffect)
            AudioSource.PlayClipAtPoint(acClick, Vector3.zero);

        // 버튼 눌렸을때의 표정 모션
        if (gameObject.animation != null && gameObject.animation["ANI_Pressed"] != null)
        {
            gameObject.animation.Play("ANI_Pressed");
        }
        else
        {
            // 클릭
            StageMgr.OnStageButton(Action);
        }
	}

    /// <summary>
    /// Not called within this class. It repeats the Enabled check, so disabling the button while
    /// the clip plays blocks the action.
    /// </summary>
    void OnAction()
    {
        if (bEnabled == false)
            return;

        // 클릭
        StageMgr.OnStageButton(Action);
    }
}
