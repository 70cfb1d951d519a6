/*
 * Drives the stage-selection screen in two layouts chosen by stageType. The Stage layout pages
 * through single stages of the current difficulty, showing clear state, stars and the pigs needed
 * to clear. The book layout pages among three books by iBook. Start scales the UI camera, finds
 * the panels and, for the Stage layout, builds the four clear-pig icons before the first
 * RefreshStages call. OnStageButton, reached through StageBtnHandler, pages or loads a scene, and
 * a paid unlock reports its result through OnChinaBookActivated.
 */
using UnityEngine;

public class StageWindowManager : MonoBehaviour 
{
	//-------------------------------------------------------------
    public UIRoot uiRoot;
	public Camera uiCamera;
    public StageType stageType;

    public GameObject uiClearPigNormal;
    public GameObject uiClearPigBoss;

    public AudioClip acUnlock;
	//-------------------------------------------------------------
    GameObject uiMsgPanel;
	GameObject uiPanel;
    GameObject uiStage;
    GameObject uiClearCount;
    /// <summary>
    /// Slots 0 to 2 hold the normal icons matching StageInfo.ClearNpc, and slot 3 holds the boss
    /// icon. They are filled only in the Stage branch of Start, so MakeClearPigsCount must not run
    /// in the book layout.
    /// </summary>
    GameObject[] uiClearPigs = new GameObject[4];

    /// <summary>
    /// Stage on screen. Play stores iStage - 1 as CurrentStage, and paging treats iStage as one
    /// above the index given to RefreshStages.
    /// </summary>
    SStageInfo StageInfo;
    /// <summary>
    /// Book 0 to 2 for the book layout; it starts at 1. The book layout draws from iBook, not from
    /// the argument of RefreshStages.
    /// </summary>
    int iBook = 1; // 책의 종류

    //-------------------------------------------------------------    
    void Start()
	{
        // The larger reference-to-screen ratio becomes the orthographic size. At 1024x768,
        // 1280/1024 = 1.25 beats 720/768 = 0.9375.
        float fWidthRatio = 1280f / Screen.width;
        float fHeightRatio = 720f / Screen.height;
        float fSize = fHeightRatio > fWidthRatio ? fHeightRatio : fWidthRatio;
        uiRoot.automatic = true;
        uiRoot.manualHeight = 720;
        uiCamera.orthographicSize = fSize;

        uiMsgPanel = uiCamera.transform.GetChild(0).FindChild("MessagePanel").gameObject;
        uiPanel = uiCamera.transform.GetChild(0).FindChild("UIPanel").gameObject;
        uiStage = uiPanel.transform.FindChild("StageInfo").gameObject;

        if (stageType == StageType.Stage)
        {
            // create clear pig count
            uiClearCount = uiStage.transform.FindChild("Piggy_Type").gameObject;
            // The Stage layout's message box offers only an OK button.
            uiMsgPanel.transform.FindChild("MessageBox").gameObject.GetComponent<MsgBox>().Id = MsgBoxId.OK;
            for (int i = 0; i < 3; i++)
            {
                // Three normal icons and one boss icon are cloned under Piggy_Type, reset to unit
                // scale after reparenting, and hidden until MakeClearPigsCount shows the ones the
                // stage needs.
                uiClearPigs[i] = Instantiate(uiClearPigNormal, Vector3.zero, Quaternion.identity) as GameObject;
                uiClearPigs[i].transform.parent = uiClearCount.transform;
                uiClearPigs[i].transform.localScale = new Vector3(1f, 1f, 1f);
                uiClearPigs[i].SetActive(false);
            }

            uiClearPigs[3] = Instantiate(uiClearPigBoss, Vector3.zero, Quaternion.identity) as GameObject;
            uiClearPigs[3].transform.parent = uiClearCount.transform;
            uiClearPigs[3].transform.localScale = new Vector3(1f, 1f, 1f);
            uiClearPigs[3].SetActive(false);
            
            // Opens on the stored CurrentStage. The book layout passes 0, which RefreshStages only
            // range-checks, so book 1 is shown first.
            RefreshStages(GameInfo.Singleton.CurrentStage);
        }
        else
        {
            RefreshStages(0);
        }
	} 
    //-------------------------------------------------------------
    void MakeClearPigsCount()
    {
        // Lays out visible icons right to left, 80 units apart, walking ClearNpc from slot 2 down
        // to 0 and placing the boss last. With only slots 0 and 2 set plus a boss, slot 2 sits at
        // x 0, slot 0 at -80 and the boss at -160.
        int iCount = 0;
        for (int i = 2; i >= 0; i--)
        {
            if (StageInfo.ClearNpc[i] != ENPCType.NT_None)
            {
                uiClearPigs[i].SetActive(true);
                uiClearPigs[i].transform.localPosition = new Vector3(-iCount * 80, 0, 0);
                // The sprite suffix is the ENPCType value plus one, and the label shows the
                // required count for that slot.
                uiClearPigs[i].transform.FindChild("UI_PiggyType_Piggy_1").gameObject.GetComponent<UISprite>().spriteName ="NPC_Type_" + ((int)StageInfo.ClearNpc[i] + 1).ToString();
                uiClearPigs[i].transform.FindChild("UI_PiggyType_Label_1").gameObject.GetComponent<UILabel>().text = StageInfo.iNpcCount[i].ToString();
                iCount++;
            }
            else
            {
                uiClearPigs[i].SetActive(false);
            }
        }

        if (StageInfo.bAppearBoss)
        {
            uiClearPigs[3].SetActive(true);
            uiClearPigs[3].transform.localPosition = new Vector3(-iCount * 80, 0, 0);
        }
        else
        {
            uiClearPigs[3].SetActive(false);
        }
    }
    //-------------------------------------------------------------
    public void RefreshStages(int iDispStage)
    {
        if (stageType == StageType.Stage)
        {
            // Normal owns indices 0 to endStage-1, and Hard owns endStage to Stages-1. With Stages
            // 24, endStage is 12, and Hard stages are labelled from 1 again, so iStage 15 shows 15
            // - 12 = 3. With an odd Stages, endStage equals Stages and every Hard index is
            // rejected.
            int endStage = (GameInfo.Singleton.Stages % 2) == 0 ? GameInfo.Singleton.Stages / 2 : (GameInfo.Singleton.Stages);
            if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Normal)
            {
                // Out-of-range requests return with the screen unchanged.
                if (iDispStage < 0 || iDispStage > endStage - 1) { return; }
            }
            else if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Hard)
            {
                if (iDispStage < endStage || iDispStage > GameInfo.Singleton.Stages - 1) { return; }
            }

            // Set stage info.
            StageInfo = GameInfo.Singleton.GetStageInfo(iDispStage);

            // Set prev button.
            if (iDispStage == 0 || iDispStage == endStage)
            {
                // Back is hidden on the first index of either difficulty range, and Next on the
                // last.
                uiPanel.transform.FindChild("BTN_Back").gameObject.SetActive(false);
            }
            else
            {
                uiPanel.transform.FindChild("BTN_Back").gameObject.SetActive(true);
            }

            // Set next button.
            if (iDispStage == endStage - 1 || iDispStage == GameInfo.Singleton.Stages - 1)
            {
                uiPanel.transform.FindChild("BTN_Next").gameObject.SetActive(false);
            }
            else
            {
                uiPanel.transform.FindChild("BTN_Next").gameObject.SetActive(true);
            }
            
            // Make stage number.                        
            uiStage.transform.FindChild("StageLabel").gameObject.GetComponent<UILabel>().text = (StageInfo.iStage > endStage ? (StageInfo.iStage - endStage) : StageInfo.iStage).ToString();

            // Play button & play history.
            if (StageInfo.Status.bEnabled)
            {
                // An enabled stage gets the Play icon, an active collider and the Play action, and
                // the lock is hidden. Otherwise the collider is turned off, so the BuyStage action
                // cannot be clicked.
                uiStage.transform.FindChild("BTN_Play").FindChild("BTN_Icon").gameObject.GetComponent<UISprite>().spriteName = "BTN_Play";
                uiStage.transform.FindChild("BTN_Play").gameObject.GetComponent<BoxCollider>().enabled = true;
                uiStage.transform.FindChild("BTN_Play").gameObject.GetComponent<StageBtnHandler>().Action = StageAction.Play;
                uiMsgPanel.transform.FindChild("BTN_Lock").gameObject.SetActive(false);

                // clear, star - 투명화 판다
                Transform playHistory = uiStage.transform.FindChild("PlayHistory");
                if (StageInfo.Status.bCleared)
                    playHistory.FindChild("ClaerLabel").gameObject.GetComponent<UISprite>().spriteName = "UI_ClearLabel_ON";
                else
                    playHistory.FindChild("ClaerLabel").gameObject.GetComponent<UISprite>().spriteName = "UI_ClearLabel_OFF";

                // A star lights while its position is below iStarCount, so a count of 2 lights
                // Star_1 and Star_2.
                for (int i = 0; i < 3; i++)
                {
                    if (i < StageInfo.Status.iStarCount)
                    {
                        playHistory.FindChild("Star_" + (i + 1)).gameObject.GetComponent<UISprite>().spriteName = "UI_Score_Star_On";
                    }
                    else
                    {
                        playHistory.FindChild("Star_" + (i + 1)).gameObject.GetComponent<UISprite>().spriteName = "UI_Score_Star_Off";
                    }
                }
            }
            else	// 일단 Buy Sign.
            {                
                uiStage.transform.FindChild("BTN_Play").FindChild("BTN_Icon").gameObject.GetComponent<UISprite>().spriteName = "BTN_BuyStage";
                uiStage.transform.FindChild("BTN_Play").gameObject.GetComponent<BoxCollider>().enabled = false;
                uiStage.transform.FindChild("BTN_Play").gameObject.GetComponent<StageBtnHandler>().Action = StageAction.BuyStage;
                uiMsgPanel.transform.FindChild("BTN_Lock").gameObject.SetActive(true);
            }

            // Make clear pig image & count
            MakeClearPigsCount();
        }
        else
        {
            // Accepts only 0 to 2, then draws everything from iBook.
            if (iDispStage < 0 || iDispStage > 2) { return; }

            if (iBook == 0) uiPanel.transform.FindChild("BTN_Back").gameObject.SetActive(false);
            else uiPanel.transform.FindChild("BTN_Back").gameObject.SetActive(true);
            
            if (iBook == 2) uiPanel.transform.FindChild("BTN_Next").gameObject.SetActive(false);
            else uiPanel.transform.FindChild("BTN_Next").gameObject.SetActive(true);

            // The background suffix is iBook + 1, giving UI_Stage_BG_1 to UI_Stage_BG_3.
            uiStage.transform.FindChild("Stage_IMG").gameObject.GetComponent<UISprite>().spriteName = "UI_Stage_BG_" + (iBook + 1);

            GameObject lockSprite = uiMsgPanel.transform.FindChild("BTN_Lock").gameObject;
            // The lock shows only on book 2 while CanEnterChina is false. It is toggled only when
            // its current state differs.
            if (iBook == 2)
            {
                if(GameInfo.Singleton.User.CanEnterChina == false && lockSprite.activeInHierarchy == false)
                {
                    lockSprite.SetActive(true);
                }
                else if(GameInfo.Singleton.User.CanEnterChina == true && lockSprite.activeInHierarchy == true)
                {
                    lockSprite.SetActive(false);
                }
            }
            else if(lockSprite.activeInHierarchy)
            {
                lockSprite.SetActive(false);
            }
        }
	}
    //-------------------------------------------------------------
    public void MessageBox(string strMsg, MsgBoxId id = MsgBoxId.OK)
	{
		GameObject uiMsgBox = uiMsgPanel.transform.FindChild("MessageBox").gameObject;

        if (strMsg != null)
        {
            // Show with belonged class
            uiMsgBox.GetComponent<MsgBox>().Id = id;
            uiMsgBox.transform.FindChild("Message_Label").gameObject.GetComponent<UILabel>().text = strMsg;
            uiMsgBox.SetActive(true);
        }
        else // MsgHandler `Hide` MessageBox and call this function with null
        {
            uiMsgBox.SetActive(false);
        }
    }
    //-------------------------------------------------------------
    public void OnStageButton(StageAction action)
    {
        // action comes from the clicked StageBtnHandler. Exit and BuyStage do nothing here.
        switch (action)
        {
            case StageAction.Exit: break;
            case StageAction.GoToPrev:
                if (stageType == StageType.Stage)
                {
                    if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Normal)
                    {
                        // Previous is index iStage - 2, so from iStage 5 (index 4) it shows index
                        // 3. Normal stops at iStage 1 and Hard at iStage 13.
                        if (StageInfo.iStage > 1) RefreshStages(StageInfo.iStage - 2);
                    }
                    else if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Hard)
                    {
                        if (StageInfo.iStage > 13) RefreshStages(StageInfo.iStage - 2);
                    }
                }
                else
                {
                    // iBook is decremented first and then passed.
                    if (iBook > 0) RefreshStages(iBook -= 1);
                }
                break;
            case StageAction.GoToNext:
                if (stageType == StageType.Stage)
                {
                    if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Normal)
                    {
                        // Next is index iStage, one past the current index. Normal stops at iStage
                        // 12 and Hard at 24, and RefreshStages still rejects indices outside its
                        // own range.
                        if (StageInfo.iStage < 12) RefreshStages(StageInfo.iStage);
                    }
                    else if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Hard)
                    {
                        if (StageInfo.iStage < 24) RefreshStages(StageInfo.iStage);
                    }
                }
                else
                {
                    if (iBook < 2) RefreshStages(iBook += 1);
                }
                break;
            case StageAction.Play:
                // The Stage layout stores the shown stage's index as CurrentStage before loading
                // the game scene. In the book layout, book 0 loads its own scene. Book 1 switches
                // to Normal, resetting CurrentStage to 0 when coming from Hard, and reloads this
                // scene.
                if (stageType == StageType.Stage)
                {
                    GameInfo.Singleton.CurrentStage = StageInfo.iStage - 1;
                    Application.LoadLevel("OTTWolf");
                }
                else if (iBook == 0) // One to one play
                {
                    Application.LoadLevel("TutorialScene_PlayGame");
                }
                else if (iBook == 1) // China book
                {
                    if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Hard)
                    {
                        GameInfo.Singleton.CurrentStage = 0;
                    }

                    GameInfo.Singleton.eGameDifficulty = EGameDifficultyMode.GDM_Normal;
                    Application.LoadLevel("Stage_Window");
                }
                else // More stage
                {
                    // Book 2 needs CanEnterChina. Without it, and only when Stages is even, the
                    // fixed sale item is checked against the day and month pay limits, and a hit
                    // shows the matching limit message. Otherwise the StageInfo button is
                    // disabled, OnChinaBookActivated is registered, and payment is tried. With an
                    // odd Stages, nothing happens.
                    if (GameInfo.Singleton.User.CanEnterChina == false)
                    {
                        if (GameInfo.Singleton.Stages % 2 == 0) // First purchase
                        {

                            SSaleItem Item = GameInfo.Singleton.GetSaleItemInfo(3020001);
                            PayLimit eLimit = GameInfo.Singleton.CheckPayLimit(Item.iCash);
                            if (eLimit == PayLimit.Day)
                            {
                                MessageBox(string.Format(GameInfo.StringTable[StringId.ExceedDayLimit], GameInfo.Singleton.PayLimitPerDay), MsgBoxId.OK);
                            }
                            else if (eLimit == PayLimit.Month)
                            {
                                MessageBox(string.Format(GameInfo.StringTable[StringId.ExceedMonthLimit], GameInfo.Singleton.PayLimitPerMonth), MsgBoxId.OK);
                            }
                            else
                            {
                                uiPanel.transform.FindChild("StageInfo").GetComponent<StageBtnHandler>().Enabled = false;
                                GameInfo.Singleton.SMSHandler = OnChinaBookActivated;
                                GameInfo.Singleton.SMS.TryPayment(Item, true, false);
                            }
                        }
                    }
                    else
                    {
                        // Once unlocked, entering Hard from Normal starts at CurrentStage 12,
                        // which is endStage when Stages is 24. Coming from Hard keeps
                        // CurrentStage.
                        if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Normal)
                        {
                            GameInfo.Singleton.CurrentStage = 12;
                        }

                        GameInfo.Singleton.eGameDifficulty = EGameDifficultyMode.GDM_Hard;
                        Application.LoadLevel("Stage_Window");
                    }
                }
                break;
            case StageAction.BuyStage: break;
        }
    }
    //-------------------------------------------------------------
    void OnChinaBookActivated(SMSReturn Return)
    {
        // Only a successful result unlocks: it plays the sound, sets and saves CanEnterChina, and
        // redraws the book so the lock hides. The StageInfo button is re-enabled whatever the
        // result, undoing the disable done before payment.
        if (Return.Result == SMSResult.Succeeded)
        {
            GameInfo.Singleton.PlayEffectSound(acUnlock);

            GameInfo.Singleton.User.CanEnterChina = true;
            
            GameInfo.Singleton.SavePlayerInfo();

            RefreshStages(iBook);
        }

        uiPanel.transform.FindChild("StageInfo").GetComponent<StageBtnHandler>().Enabled = true;
    }
    //-------------------------------------------------------------
    void OnApplicationPause(bool pauseStatus)
    {
        // Skips when the singleton or camera is gone. Only pausing, not resuming, hands the center
        // anchor to HandlePauseApplication.
        if (GameInfo.Singleton == null || uiCamera == null) { return; }

        if (pauseStatus)
        {
            GameInfo.Singleton.HandlePauseApplication(uiCamera.transform.FindChild("Anchor_Center").gameObject);
        }
    }
    //-------------------------------------------------------------
}
