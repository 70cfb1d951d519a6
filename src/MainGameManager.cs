/*
 * Runs one play session in Unity: Update drives a private state machine from InitGame through a
 * countdown, normal door play and bonus and boss phases to EndGame. UpdateFrame advances the
 * timers and redraws score, health and item slots on each active frame. Doors are entries of a
 * fixed SDoorInfo array whose state goes Closed, EventProgress, EventWait, EventOpening,
 * EventOpen, EventClosing and back to Closed, moved partly by PlayGame and RunEvent and partly by
 * callbacks from door, sign and NPC components. Every spawned NPC gets delegates to this manager's
 * methods, so score, combo, fever, health and door state all change here. A run ends when health
 * reaches zero or, in stage mode, when the clear targets or the boss are done; EndGame then
 * records results in GameInfo and loads the Score scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Public fields are serialized component fields holding prefabs or scene objects; each private
/// Inst field holds the one live object spawned from its matching prefab, so it can be found and
/// destroyed later.
/// </summary>
public class MainGameManager : MonoBehaviour {

    public UIRoot uiRoot;
    public Camera uiCamera;
    public GameObject uiDragCamera = null;
    
    /// <summary>
    /// Hit effect prefabs picked by NPC type in UserDamage: 0 Undead, 1 Iron, 2 Kungfu, 3 Rambo, 4
    /// Star.
    /// </summary>
    public GameObject[] uiNPCDamage = new GameObject[5];

    public GameObject uiEffectPanel;
    public GameObject uiGrayFilter;
    /// <summary>
    /// Live dim layer, created by DisplayGrayFilter(true) during the countdown and again at
    /// EndGame, and destroyed by DisplayGrayFilter(false).
    /// </summary>
    private GameObject GrayFilterInst = null;

    public GameObject uiStartCountDown;
    /// <summary>
    /// Kept so the StartCountDown coroutine can play its animation; InitStage creates it before the
    /// coroutine starts.
    /// </summary>
    private GameObject StartCountDownInst = null;

    public GameObject uiStageEndMsg;
    private GameObject StageEndMsgInst = null;
    
    public GameObject uiFeverFx;
    /// <summary>
    /// Exists only while a bonus game runs: created in InitBonusGame and destroyed in RemoveNPC
    /// when the bonus NPC is removed.
    /// </summary>
    private GameObject FeverFxInst = null;

    public GameObject uiBossMsg;
    /// <summary>
    /// Non-null while the boss announcement is up; InitBossGame uses it as a guard so the message
    /// is spawned once, and OnMamaMsgCompleted clears it.
    /// </summary>
    private GameObject BossMsgInst = null;
    

    public GameObject uiComboEffect;
    public GameObject uiRipEffect;
    public GameObject uiScoreEffect;
    public GameObject uiSkinSkillEffect;
    public GameObject uiItemSkillEffect;
    public GameObject uiBonusDisappearEffect;
    public GameObject uiBossDisappearEffect;
    public GameObject uiBossHit;
    public GameObject uiFogFx;
    
    /// <summary>
    /// Four slot widgets drawn from usedItems by RenderUserItemStatus; each index matches the skin
    /// slot index.
    /// </summary>
    public GameObject[] uiSlotItem = new GameObject[4];
    public GameObject uiComboCount;
    public GameObject uiUserScore;
    public GameObject uiFeverBar;
    public GameObject uiUserHealth;
    public GameObject uiPlayTime;

    /// <summary>
    /// Item box prefabs placed between doors; MakeDoors picks one of the four at random for each
    /// box.
    /// </summary>
    public GameObject[] uiDoorItem = new GameObject[4];
    public GameObject uiDoorSignGroup=null;
    /// <summary>
    /// Door prefabs: index 0 for normal difficulty, index 1 for any other difficulty.
    /// </summary>
    public GameObject[] uiDoor = new GameObject[2];
    public GameObject uiDraggableBG = null;
    public GameObject uiDoorGrid = null;
    public GameObject uiPanelCollider=null;
    public GameObject uiDoorSign=null;
    
    /// <summary>
    /// Indexed by the integer value of ENPCType in MakeNPC, MakeBonusNPC and MakeBossNPC, so its
    /// order must follow the enum.
    /// </summary>
    public GameObject[] NpcClass = new GameObject[11];
    
    public GameObject uiComboIcon;
    public GameObject uiRibIcon;
    public GameObject uiScoreIcon;
    
    /// <summary>
    /// Clear-target widgets: 0 to 2 mirror the StageInfo.ClearNpc slots and 3 holds the boss icon;
    /// only stage mode fills them.
    /// </summary>
    private GameObject[] uiClearPigs = new GameObject[4];
    public GameObject uiClearCount;
    public GameObject uiClearPigNormal;
    public GameObject uiClearPigBoss;
    
    /// <summary>
    /// Update switches on this. WaitCountDown and WaitEnd have no case, so nothing runs in them,
    /// not even UpdateFrame. InitBonusGame and InitBossGame still run PlayGame until every door has
    /// closed.
    /// </summary>
    private enum EGameState
    {
        InitGame,
        StartCountDown,
        WaitCountDown,
        PlayGame,
        InitBonusGame,
        BonusGame,
        InitBossGame,
        BossGame,
        EndGame,
        WaitEnd
    };

    /// <summary>
    /// Picks which end animation and label DisplayStageEndMsg shows.
    /// </summary>
    private enum EndState
    {
        StageFailed, 
        StageCleared,
        InfiniteEnd
    };
    
    /// <summary>
    /// Run-local copy of one skin slot's item, taken at stage start so the HUD can count durability
    /// down without writing to the user's data.
    /// </summary>
    private struct UsedItem
    {
        public EItemSkill eSkill;
        public int iDurability;
        public string sIcon;
    };

    // Private member variables

    private EGameState eGameState;
    /// <summary>
    /// Current stage settings. In infinite mode it is rebuilt from the infinite table at each
    /// difficulty step, with score and max combo carried over.
    /// </summary>
    private SStageInfo StageInfo;
    /// <summary>
    /// Always 12 entries, so any stage or infinite step must use 12 doors or fewer; only the first
    /// iDoorCount entries are used.
    /// </summary>
    private SDoorInfo[] Doors;
    
    private bool bIsPlayingBGM;
    
    /// <summary>
    /// Doors between starting an event and closing again. PlayGame raises it; OnDoorClosed and
    /// RunEvent timeouts lower it; CloseAllDoors zeroes it. PlayGame uses StageInfo.iMaxEvents
    /// minus this as the room left for new events.
    /// </summary>
    private int iCurrentEventCount;
    private int iCenterDoor;

    /// <summary>
    /// Elapsed seconds of infinite play, counted up in ProcessTime; stage mode sets it to 60 and
    /// nothing in this class counts it down.
    /// </summary>
    private float fPlayTime = 0.0f;
    /// <summary>
    /// Lets the very first event skip the 2.5-second closed cooldown in PlayGame.
    /// </summary>
    private bool bIsFirstEvent;
    /// <summary>
    /// True only when the stage goal was met; EndGame uses it to choose between the cleared path
    /// and the failed path.
    /// </summary>
    private bool bCleared;
    /// <summary>
    /// Last whole second of fPlayTime seen, so the per-second rules in ProcessTime fire once for
    /// each second and not on every frame.
    /// </summary>
    private int iPlayTimeInt = 0;

    private UsedItem[] usedItems = new UsedItem[4];

    /// <summary>
    /// Keeps a second bonus or boss NPC from spawning while one is alive; the make methods set
    /// these and RemoveNPC clears them.
    /// </summary>
    private bool bBonusExist;
    private bool bBossExist;

    private int iUsingItem;
    private int iUsingItemCount;

    /// <summary>
    /// Reset to zero on any hit and whenever the combo window runs out.
    /// </summary>
    private int iComboCount;
    /// <summary>
    /// Counts hits taken this run in UserDamage; EndGame turns fewer hits into more stars.
    /// </summary>
    private int iStarPoint;
    private int iUserHealth;

    /// <summary>
    /// Fever gauge from 0 to 1, used directly as the fever bar's fill amount.
    /// </summary>
    private float fFever;

    /// <summary>
    /// Read from Time.realtimeSinceStartup, so the combo window keeps running whatever
    /// Time.timeScale is.
    /// </summary>
    private float fLastPointTime;
    
    // Skin skill variable
    private int iKillCount = 0;
    /// <summary>
    /// Seconds of invincibility left. ProcessTime counts it down, and UserPoint sets it when
    /// iKillCount reaches the skin threshold; kills only add to iKillCount while this is zero or
    /// less.
    /// </summary>
    private float fInvincibleTime = 0;
    
	// Use this for initialization
	private void Start () 
    {
        // The orthographic size is the larger of the two ratios against a 1280x720 layout, so the
        // whole design area fits. At 1920x1080 both ratios are 0.667; at 1024x768 they are 1.25
        // and 0.9375, so 1.25 is used.
        float fWidthRatio = (float)1280 / Screen.width;
        float fHeightRatio = (float)720 / Screen.height;
        float fOrthoSize = fHeightRatio > fWidthRatio ? fHeightRatio : fWidthRatio;

        uiRoot.automatic = true; // 얘가 true이면 어떤 해상도에서도 일정하게 나오는 것 같음.
        uiRoot.manualHeight = 720;
        uiCamera.orthographicSize = fOrthoSize;

        // All 12 slots start closed with no spawned objects. MakeDoors later fills only the slots
        // it needs and skips any that already have a door, which lets infinite difficulty steps
        // add doors without rebuilding the rest.
        Doors = new SDoorInfo[12];
        for (int i = 0; i < 12; ++i)
        {
            Doors[i].iIndex = i;
            Doors[i].eState = EDoorState.DS_Closed;
            Doors[i].DoorInst = null;
            Doors[i].SignInst = null;
            Doors[i].ItemInst = null;
        }

        // Scroll changes on the drag panel update which doors count as on screen.
        uiDragCamera.GetComponent<UIGamePanel>().ScrollPosChanged = OnScrollPosChanged;
	}

    /// <summary>
    /// InitGame runs InitStage and draws one frame. StartCountDown launches the coroutine and moves
    /// straight to WaitCountDown so it starts only once. The bonus and boss init states also run
    /// PlayGame, because PlayGame waits for the doors to close and then calls the matching init
    /// method.
    /// </summary>
    void Update()
    {
        switch (eGameState)
        {
            case EGameState.InitGame:
                InitStage();
                UpdateFrame();
                break;

            case EGameState.StartCountDown:
                StartCoroutine(StartCountDown());
                eGameState = EGameState.WaitCountDown;
                break;

            case EGameState.PlayGame:
            case EGameState.InitBonusGame:
            case EGameState.InitBossGame:
                UpdateFrame();
                PlayGame();
                break;

            case EGameState.BonusGame:
                UpdateFrame();
                PlayBonusGame();
                break;

            case EGameState.BossGame:
                UpdateFrame();
                PlayBossGame();
                break;

            case EGameState.EndGame:
                UpdateFrame();
                EndGame();
                break;
        }
    }

    /// <summary>
    /// Copies only the fields that infinite and stage tables share; every other SStageInfo field,
    /// such as clear targets, the boss flag and gold, keeps its default value.
    /// </summary>
    private SStageInfo CastToStageInfo(SInfiniteInfo Infinite)
    {
        return new SStageInfo()
        {
            iStage        = Infinite.iStage,
            sName         = Infinite.sName,
            iDoorCount    = Infinite.iDoorCount,
            iMaxEvents    = Infinite.iMaxEvents,
            fEventHoldTime = Infinite.fEventHoldTime,
            iNpcProb = Infinite.iNpcProb,
            sNpcInfo = Infinite.sNpcInfo,
            Status = Infinite.Status
        };
    }

    /// <summary>
    /// Order matters here: MakeDoors must run before UpdateCameraPos, which reads every door's
    /// sign, and the clear-target widgets must exist before the first RenderUserScore. Infinite
    /// mode starts from infinite entry 0 with the clock at 0; stage mode loads the current stage
    /// and sets the clock to 60.
    /// </summary>
    private void InitStage()
    {
        // uiGrayFilter On
        DisplayGrayFilter(true);

        // uiStartCountDown On
        DisplayStartCountDown();

        if(GameInfo.Singleton.eGameMode == EGameMode.GM_Infinite)
        {
            fPlayTime = 0.0f;
            // Entry 0 is the starting difficulty; MoveNextDifficulty later loads entries by the
            // current iStage.
            StageInfo = CastToStageInfo(GameInfo.Singleton.GetInfiniteInfo(0));
        }
        else
        {
            fPlayTime = 60.0f;
            StageInfo = GameInfo.Singleton.GetStageInfo(GameInfo.Singleton.CurrentStage);
            // Clear-target widgets exist only in stage mode, so RenderUserScore draws them only
            // there.
            MakeClearPigsCount();
        }

        // uiDoor, uiDoorSign Init
        MakeDoors();
        // Score and max combo are zeroed on the loaded info because EndGame writes them back into
        // user and GameInfo records.
        StageInfo.Status.iScore = 0;
        StageInfo.Status.iMaxCombo = 0;
        iUserHealth = GameInfo.Singleton.User.Health;
        bIsFirstEvent = true;
        bCleared = false;
        // Starts the combo clock at stage start, so the 2-second countdown uses up part of the
        // window for the first point.
        fLastPointTime = Time.realtimeSinceStartup;
        
        GameInfo.Singleton.GainedGold = 0;

        SSkinInfo Info = GameInfo.Singleton.GetSkinInfo(
            GameInfo.Singleton.User.EquippedSkin.iIndex);
        uiRibIcon.GetComponent<UISprite>().atlas = 
            GameInfo.Singleton.GetPortrait(Info.sIcon);

        // The snapshot comes first, so the durability decrements below act on usedItems that
        // already hold slot data.
        KeepUserItemStatus();
        RenderUserHealth();

        // An item with one of these skills is spent once per run at start: the user's stored
        // durability and the HUD copy each drop by one.
        if(GameInfo.Singleton.User.HasItemSkill(EItemSkill.IncreaseHealth))
        {
            GameInfo.Singleton.User.UpdateSlotItemDurabilityBySkill(
                EItemSkill.IncreaseHealth, -1);

            UpdateUserItemDurability(EItemSkill.IncreaseHealth);
        }

        if(GameInfo.Singleton.User.HasItemSkill(EItemSkill.LengthenCombo))
        {
            GameInfo.Singleton.User.UpdateSlotItemDurabilityBySkill(
                EItemSkill.LengthenCombo, -1);

            UpdateUserItemDurability(EItemSkill.LengthenCombo);
        }
        
        // 초기 invincible 스킬 변수 초기화
        iKillCount = 0;
        fInvincibleTime = 0;

        // camera panel drag
        UpdateCameraPos();

        // start CountDown
        eGameState = EGameState.StartCountDown;
    }
    
    /// <summary>
    /// Plays the count animation, waits 2 seconds of scaled time, then removes the gray filter and
    /// starts play. Update sits in WaitCountDown meanwhile, so no timers or events advance.
    /// </summary>
    private IEnumerator StartCountDown()
    {
        StartCountDownInst.animation.Play("ANI_Count"); 
        yield return new WaitForSeconds(2.0f);

        DisplayGrayFilter(false);
        eGameState = EGameState.PlayGame;
    }
    
    /// <summary>
    /// Shows a 1280x720 dim layer just in front of the effect panel (z -10), or destroys the
    /// tracked one and clears the reference.
    /// </summary>
    private void DisplayGrayFilter(bool bDisplay)
    {
        if(bDisplay)
        {
            GrayFilterInst = Instantiate(uiGrayFilter,
                                         new Vector3(0.0f, 0.0f, 0.0f),
                                         Quaternion.identity) as GameObject;
        
            GrayFilterInst.transform.parent     = uiEffectPanel.transform;
            GrayFilterInst.transform.localScale = new Vector3(1280.0f, 720.0f, 1.0f);
            GrayFilterInst.transform.localPosition
                                                = new Vector3(0.0f, 0.0f, -10.0f);
        }
        else
        {
            Destroy(GrayFilterInst);
            GrayFilterInst = null;
        }
    }
    
    /// <summary>
    /// Sized 512x137 at the panel centre, in front of the panel at z -10.
    /// </summary>
    private void DisplayStartCountDown()
    {
        StartCountDownInst = Instantiate(uiStartCountDown, 
                                         new Vector3(0.0f, 0.0f, 0.0f), 
                                         Quaternion.identity) as GameObject;
        
        StartCountDownInst.transform.parent     = uiEffectPanel.transform;
        StartCountDownInst.transform.localScale = new Vector3(512.0f, 137.0f, 1.0f);
        StartCountDownInst.transform.localPosition 
                                                = new Vector3(0.0f, 0.0f, -10.0f);
    }

    /// <summary>
    /// Spawns the end banner at z -11, in front of the gray filter, sets its stage label and plays
    /// the animation for the given outcome.
    /// </summary>
    private void DisplayStageEndMsg(EndState State)
    {
        StageEndMsgInst = Instantiate(uiStageEndMsg,
                                      Vector3.zero,
                                      Quaternion.identity)
                                      as GameObject;

        StageEndMsgInst.transform.parent
            = uiEffectPanel.transform;
        StageEndMsgInst.transform.localScale
            = new Vector3(1.0f, 1.0f, 1.0f);
        StageEndMsgInst.transform.localPosition
            = new Vector3(0.0f, 0.0f, -11.0f);

        // When the stage count is even, the list is treated as two equal halves, and a stage in
        // the second half is shown by its place within that half: with 20 stages, stage 13 shows 3
        // and stage 7 shows 7.
        int iHalfStageCount = 
            GameInfo.Singleton.Stages % 2 == 0 ?
            GameInfo.Singleton.Stages >> 1
            :
            GameInfo.Singleton.Stages;

        int iCurrentStage =
            StageInfo.iStage <= iHalfStageCount ?
            StageInfo.iStage
            :
            StageInfo.iStage - iHalfStageCount;

        if(State == EndState.StageCleared)
        {
            StageEndMsgInst.transform.FindChild("StageLabel").GetChild(0)
                .GetComponent<UILabel>().text = iCurrentStage.ToString();

            StageEndMsgInst.animation.Play("ANI_EF_ClearMessage");
        }
        else if(State == EndState.StageFailed)
        {
            StageEndMsgInst.transform.FindChild("StageLabel").GetChild(0)
                .GetComponent<UILabel>().text = iCurrentStage.ToString();
            
            StageEndMsgInst.animation.Play("ANI_EF_FailMessage");
        }
        else if(State == EndState.InfiniteEnd)
        {
            // Infinite runs have no stage number, so the label is set to a blank space.
            StageEndMsgInst.transform.FindChild("StageLabel").GetChild(0)
                .GetComponent<UILabel>().text = " ";
             
            StageEndMsgInst.animation.Play("ANI_EF_InfinityClearMessage");
        }
    }

    /// <summary>
    /// Turns an absolute door index into a position relative to the scroll segment. Doors are 426
    /// units wide, so with segment 3, door 4 lands at x 0 and door 3 at -426.
    /// </summary>
    public void MakeEffectsInstance(GameObject uiEffect, int iDoorIndex)
    {
        iCenterDoor = uiDragCamera.GetComponent<UIGamePanel>().CurrentSegment;
        iDoorIndex -= iCenterDoor;

        GameObject EffectInst = Instantiate(uiEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent
            = uiEffectPanel.transform;
        EffectInst.transform.localScale
            = new Vector3(1.0f, 1.0f, 1.0f);
        EffectInst.transform.localPosition
            = new Vector3((iDoorIndex - 1) * 426.0f, 0.0f, -11.0f);
    }

    /// <summary>
    /// Bonus NPC effects use the NPC's own x and y instead of a door slot, and the label shows the
    /// running total score, not the points just earned.
    /// </summary>
    private void BonusScoreEffect(Vector3 BonusNPCPosition)
    {
        GameObject EffectInst = Instantiate(uiScoreEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent
            = uiEffectPanel.transform;
        EffectInst.transform.localScale
            = new Vector3( 1.0f, 1.0f, 1.0f);
        EffectInst.transform.localPosition 
            = new Vector3(BonusNPCPosition.x, BonusNPCPosition.y, -11.0f);
        EffectInst.GetComponent<PointEffectHandler>().uiFlyTarget = uiScoreIcon;
        EffectInst.transform.FindChild("Score_Count").GetComponent<UILabel>().text = StageInfo.Status.iScore.ToString("n0");
        EffectInst.animation.Play("ANI_EF_Score");
    }

    /// <summary>
    /// fRecover is shown rounded with thousands separators; the effect flies toward the skin
    /// portrait icon.
    /// </summary>
    private void BonusRibEffect(Vector3 BonusNPCPosition, float fRecover)
    {
        GameObject EffectInst = Instantiate(uiRipEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent = uiEffectPanel.transform;
        EffectInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        EffectInst.transform.localPosition 
            = new Vector3(BonusNPCPosition.x, BonusNPCPosition.y, -11.0f);
        
        EffectInst.GetComponent<PointEffectHandler>().uiFlyTarget = uiRibIcon;
        EffectInst.transform.FindChild("Rip_Count").GetComponent<UILabel>().text = fRecover.ToString("n0");
        EffectInst.animation.Play("ANI_EF_Rip");
    }

    /// <summary>
    /// Parented to the door at iCenterDoor, the slot MakeBonusNPC spawns into, and placed far in
    /// front at z -30.
    /// </summary>
    private void BonusDisappearEffect(Vector3 BonusNPCPosition)
    {
        GameObject EffectInst = Instantiate(uiBonusDisappearEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent = Doors[iCenterDoor].DoorInst.transform;
        EffectInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        EffectInst.transform.localPosition
            = new Vector3(BonusNPCPosition.x, BonusNPCPosition.y, -30.0f);
    }

    /// <summary>
    /// Fixed at the panel centre, far in front at z -30, independent of any door.
    /// </summary>
    private void BossDisappearEffect()
    {
        GameObject EffectInst = Instantiate(uiBossDisappearEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent = uiEffectPanel.transform;
        EffectInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        EffectInst.transform.localPosition = new Vector3(0.0f, 0.0f, -30.0f);
    }

    /// <summary>
    /// Shows a banner 130 units above centre. For a skin skill it uses the equipped skin's portrait
    /// atlas. Otherwise skill is compared with the skill of each enabled, filled slot item, and the
    /// first match supplies the icon; with no match the prefab's own icon stays.
    /// </summary>
    private void SkillEffect(ESkillType skillType, int skill)
    {
        GameObject EffectInst = null;
        
        // 스킨이면
        if(skillType == ESkillType.Skin)
        {
            EffectInst = Instantiate(uiSkinSkillEffect,
                                     Vector3.zero,
                                     Quaternion.identity)
                                     as GameObject;
            
            EffectInst.transform.parent = uiEffectPanel.transform;
            EffectInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            EffectInst.transform.localPosition
                = new Vector3(0.0f, 130.0f, -30.0f);

            SSkinInfo Info = GameInfo.Singleton.GetSkinInfo(
                GameInfo.Singleton.User.EquippedSkin.iIndex);

            EffectInst.transform.FindChild("UI_Character").gameObject
                .GetComponent<UISprite>().atlas = GameInfo.Singleton
                .GetPortrait(Info.sIcon);
        }
        else // 아이템이면
        {
            EffectInst = Instantiate(uiItemSkillEffect,
                                     Vector3.zero,
                                     Quaternion.identity)
                                     as GameObject;
            
            EffectInst.transform.parent = uiEffectPanel.transform;
            EffectInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            EffectInst.transform.localPosition
                = new Vector3(0.0f, 130.0f, -30.0f);

            foreach(SkinSlot _Slot in GameInfo.Singleton.User.EquippedSkin.Slots)
            {
                if(_Slot.bEnabled && _Slot.Item != null)
                {
                    SItemInfo Item = GameInfo.Singleton.GetItemInfo(_Slot.Item.iIndex);
                    if((int)Item.eSkill == skill)
                    {
                        EffectInst.transform.FindChild("UI_Item").gameObject
                            .GetComponent<UISprite>().spriteName = Item.sIcon;
                        break;
                    }
                }
            }
        }

        if(EffectInst != null)
        {
            EffectInst.animation.Play("ANI_SkinSkill_Effect");
        }
    }     
    
    /// <summary>
    /// Random.Range(0, 3) with int bounds returns 0, 1 or 2, which picks one of three offsets in
    /// the lower part of the door (0 takes the else branch). The label shows iComboCount, which
    /// CheckCombo has already raised.
    /// </summary>
    private void ComboEffect(int iDoorIndex)
    {
        iCenterDoor = uiDragCamera.GetComponent<UIGamePanel>().CurrentSegment;
        iDoorIndex -= iCenterDoor;

        GameObject EffectInst = Instantiate(uiComboEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent         = uiEffectPanel.transform;
        EffectInst.transform.localScale     = new Vector3(1.0f, 1.0f, 1.0f);

        // 이펙트 포지션 랜덤으로 설정
        int iRand = Random.Range(0, 3);
        if(iRand == 1) 
        {
            EffectInst.transform.localPosition
                = new Vector3((iDoorIndex - 1) * 426.0f + 24.0f, -160.0f, -11.0f);
        }
        else if(iRand == 2)
        {
            EffectInst.transform.localPosition
                = new Vector3((iDoorIndex - 1) * 426.0f - 171.0f, -148.0f, -11.0f);
        }
        else
        {
            EffectInst.transform.localPosition 
                = new Vector3((iDoorIndex - 1) * 426.0f - 58.0f, -166.0f, -11.0f);
        }

        EffectInst.GetComponent<PointEffectHandler>().uiFlyTarget = uiComboIcon;
        EffectInst.transform.FindChild("Combo_Count").GetComponent<UILabel>().text = iComboCount.ToString();
        EffectInst.animation.Play("ANI_EF_Combo");
    }

    /// <summary>
    /// Fixed offset left of the door centre; the label shows the total score after this point was
    /// added.
    /// </summary>
    private void ScoreEffect(int iDoorIndex)
    {
        iCenterDoor = uiDragCamera.GetComponent<UIGamePanel>().CurrentSegment;
        iDoorIndex -= iCenterDoor;

        GameObject EffectInst = Instantiate(uiScoreEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent         = uiEffectPanel.transform;
        EffectInst.transform.localScale     = new Vector3(1.0f, 1.0f, 1.0f);
        EffectInst.transform.localPosition  = new Vector3((iDoorIndex - 1) * 426.0f - 77.0f, -30.0f, -11.0f);
        
        EffectInst.GetComponent<PointEffectHandler>().uiFlyTarget  = uiScoreIcon;
        EffectInst.transform.FindChild("Score_Count").GetComponent<UILabel>().text = StageInfo.Status.iScore.ToString("n0");
        EffectInst.animation.Play("ANI_EF_Score");
    }

    /// <summary>
    /// Same three-way random placement as ComboEffect, but in the upper part of the door.
    /// </summary>
    private void RibEffect(int iDoorIndex, float fRecover)
    {
        iCenterDoor = uiDragCamera.GetComponent<UIGamePanel>().CurrentSegment;
        iDoorIndex -= iCenterDoor;

        GameObject EffectInst = Instantiate(uiRipEffect,
                                            Vector3.zero,
                                            Quaternion.identity)
                                            as GameObject;
        EffectInst.transform.parent = uiEffectPanel.transform;
        EffectInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        // 이펙트 포지션 랜덤으로 설정
        int iRand = Random.Range(0, 3);
        if (iRand == 1)
        {
            EffectInst.transform.localPosition 
                = new Vector3((iDoorIndex - 1) * 426.0f - 148.0f, 76.0f, -11.0f);
        }
        else if (iRand == 2)
        {
            EffectInst.transform.localPosition
                = new Vector3((iDoorIndex - 1) * 426.0f + 56.0f, 59.0f, -11.0f);
        }
        else
        {
            EffectInst.transform.localPosition
                = new Vector3((iDoorIndex - 1) * 426.0f - 63.0f, 100.0f, -11.0f);
        }

        EffectInst.GetComponent<PointEffectHandler>().uiFlyTarget  = uiRibIcon;
        EffectInst.transform.FindChild("Rip_Count").GetComponent<UILabel>().text = fRecover.ToString("n0");
        EffectInst.animation.Play("ANI_EF_Rip");
    }

    /// <summary>
    /// While the invincible skin timer runs, a hit only flashes the skin effect and costs nothing.
    /// Otherwise each hit costs one health, iFeverDec percent of the gauge (20 takes 0.2), the
    /// whole combo, and adds one star penalty point.
    /// </summary>
    private void UserDamage(int iDoor, int iFeverDec)
    {
        if(GameInfo.Singleton.User.SkinSkill == ESkinSkill.Invincible &&
            fInvincibleTime > 0.0f)
        {
            SkillEffect(ESkillType.Skin, (int)ESkinSkill.Invincible);
            return;
        }

        iUserHealth--;
        fFever      -= iFeverDec * 0.01f;
        iComboCount = 0;
        iStarPoint++;

        // Fail (체력 다 까였을때)
        if(iUserHealth <= 0)
        {
            // Zero health ends the run in both modes; bCleared stays false, so EndGame takes the
            // failed path on the next Update.
            iUserHealth = 0;
            eGameState = EGameState.EndGame;
        }
        
        // The fever penalty can overshoot below zero, so the gauge is clamped for the fill amount.
        if(fFever < 0.0f)
        {
            fFever = 0.0f;
        }

        // damage effect by npc type
        if(Doors[iDoor].eNpcType == ENPCType.NT_Undead)
        {
            MakeEffectsInstance(uiNPCDamage[0],iDoor);
        }
        else if(Doors[iDoor].eNpcType == ENPCType.NT_Iron)
        {
            MakeEffectsInstance(uiNPCDamage[1],iDoor);
        }
        else if(Doors[iDoor].eNpcType == ENPCType.NT_Kungfu)
        {
            MakeEffectsInstance(uiNPCDamage[2],iDoor);
        }
        else if(Doors[iDoor].eNpcType == ENPCType.NT_Rambo)
        {
            MakeEffectsInstance(uiNPCDamage[3],iDoor);
        }
        else if(Doors[iDoor].eNpcType == ENPCType.NT_Star)
        {
            MakeEffectsInstance(uiNPCDamage[4],iDoor);
        }
    }

    /// <summary>
    /// Replays the damage animation of the EF_Damage object already inside the door prefab instead
    /// of spawning a new object.
    /// </summary>
    private void NpcDamageEffect(int iDoor)
    {
        GameObject npcDamageEffect;
        npcDamageEffect
            = Doors[iDoor].DoorInst.transform.FindChild("EF_Damage").gameObject;
        npcDamageEffect.animation.Play("ANI_EF_Damage");
    }

    /// <summary>
    /// CheckCombo(true) runs first, so iComboCount already includes this point. The base score plus
    /// the user's AdditionalScore gets a combo bonus: with 100 points and combo 10, Excellent adds
    /// 100*10/5 = 200 for 300, Normal adds 100, None adds nothing. Integer division drops any
    /// remainder.
    /// </summary>
    private void UserPoint(int iDoor, int iScore, int iFever, ENPCType eNpcType)
    {
        EComboPoint Combo = CheckCombo(true);
        iScore += GameInfo.Singleton.User.AdditionalScore;

        if(Combo == EComboPoint.CP_Excellent)
        {
            StageInfo.Status.iScore += iScore + (iScore * iComboCount / 5);
        }
        else if(Combo == EComboPoint.CP_Normal)
        {
            StageInfo.Status.iScore += iScore + (iScore * iComboCount / 10);
        }
        else
        {
            StageInfo.Status.iScore += iScore;
        }

        // iFever is in percent: 25 raises the gauge by 0.25.
        fFever += iFever * 0.01f;

        // Bonus and boss kills do not cap fever, start a bonus game, show combo pops or feed the
        // invincibility counter.
        if(eNpcType != ENPCType.NT_Bonus && eNpcType != ENPCType.NT_Boss)
        {
            // A full gauge switches to InitBonusGame; PlayGame then stops starting events until
            // InitBonusGame finds every door closed.
            if(fFever >= 1.0f)
            {
                fFever = 1.0f;
                eGameState = EGameState.InitBonusGame;
            }

            if(Combo != EComboPoint.CP_None)
            {
                ComboEffect(iDoor);
            }
            
            // invincible스킬 카운트
            if(GameInfo.Singleton.User.SkinSkill == ESkinSkill.Invincible 
                && fInvincibleTime <= 0.0f)
            {
                // Kills count only while not invincible. When the count reaches SkinSkillParam,
                // say 10, it resets and SkinSkillParam2 seconds of invincibility begin.
                ++iKillCount;
                if(iKillCount >= (int)GameInfo.Singleton.User.SkinSkillParam)
                {
                    iKillCount = 0;
                    fInvincibleTime = GameInfo.Singleton.User.SkinSkillParam2;
                }
            }
        }
    }
    
    // Stage Clear NPC 카운트 함수
    private bool CheckClearNpcCount(ENPCType eNpcType)
    {
        // Lowers the one clear slot that matches eNpcType and returns true only if every slot is
        // now zero. Example: counts {2, 0, 1} for {Piggy, none, Iron}. A Piggy kill leaves {1, 0,
        // 1} and returns false; the kill that brings the last slot to zero returns true. A type
        // found in no slot changes nothing and returns true only if all slots are already zero.
        bool bIsAllCleared = true;
        
        for(int i = 0; i < 3; ++i)
        {
            if(StageInfo.iNpcCount[i] <= 0)
            {
                continue;
            }

            if(StageInfo.ClearNpc[i] == eNpcType)
            {
                if(--StageInfo.iNpcCount[i] > 0)
                {
                    bIsAllCleared = false;
                    break;
                }
            }
            else
            {
                bIsAllCleared = false;
            }
        }
        
        return bIsAllCleared;
    }

    /// <summary>
    /// Only stage mode counts clear targets, and boss deaths are handled in RemoveNPC instead. When
    /// the last target falls, a stage with a boss moves to InitBossGame; otherwise it ends cleared.
    /// </summary>
    private void OnNpcDead(ENPCType eNpcType)
    {
        if(GameInfo.Singleton.eGameMode == EGameMode.GM_Stage
            && eNpcType != ENPCType.NT_Boss
            && CheckClearNpcCount(eNpcType))
        {
            if(StageInfo.bAppearBoss)
            {
                eGameState = EGameState.InitBossGame;
            }
            else
            {
                bCleared = true;
                eGameState = EGameState.EndGame;
            }
        }
    }
    
    /// <summary>
    /// With bRequestByPoint true, the gap since the last point sets the result: within 1 second
    /// plus the LengthenCombo bonus is Excellent, within 3 seconds plus the bonus is Normal, and
    /// anything longer resets the combo. With a 0.5 bonus, a 1.2 s gap is Excellent and 3.6 s
    /// breaks the combo. Called with false from ProcessTime every frame, it only resets a stale
    /// combo and always returns None.
    /// </summary>
    private EComboPoint CheckCombo(bool bRequestByPoint = false)
    {
        EComboPoint ComboPoint = EComboPoint.CP_None;
        float fElapsed = Time.realtimeSinceStartup - fLastPointTime;
        
        float fMoreComboElapsed = GameInfo.Singleton.User
            .GetItemSkillCaps(EItemSkill.LengthenCombo);

        if(bRequestByPoint)
        {
            // 연속 시간 내에 점수 획득
            if(fElapsed <= 3.0f + fMoreComboElapsed)
            {
                iComboCount++;

                if( fElapsed <= 1.0f + fMoreComboElapsed)
                {
                    ComboPoint = EComboPoint.CP_Excellent;
                }
                else
                {
                    ComboPoint = EComboPoint.CP_Normal;
                }
            }
            // 연속 시간 안에 시간 내에 못 먹으면 콤보 끊김.
            else
            {
                iComboCount = 0;
                ComboPoint = EComboPoint.CP_None;
            }

            // 최대 콤보 갱신
            if(iComboCount > StageInfo.Status.iMaxCombo)
            {
                StageInfo.Status.iMaxCombo = iComboCount;
            }

            // 마지막 점수 획득 시간 갱신
            fLastPointTime = Time.realtimeSinceStartup;
        }
        else
        {
            // 콤보 중인 상태에서, 다른 문이 열릴 때
            if(iComboCount > 0 && fElapsed > 3.0f + fMoreComboElapsed)
            {
                iComboCount = 0;
                ComboPoint = EComboPoint.CP_None;
            }
        }

        return ComboPoint;
    }

    /// <summary>
    /// Fogs the hit door and its two neighbours. At an edge the missing neighbour is pulled back in
    /// range, so door 0 fogs doors 0 and 1, and the last door fogs itself and the door before it.
    /// The ShortenFog skin raises the animation speed by SkinSkillParam percent: 50 gives 1.5.
    /// </summary>
    private void MakeDoorFog(int iDoor)
    {
        // 가운데 문 기준 왼쪽, 오른쪽 문이 문 제일 끝일때 Index 조정 알고리즘
        int iLeftIndex = iDoor - 1;
        int iRightIndex = iDoor + 1;
        
        if(iDoor == 0)
        {
            iLeftIndex++;
        }
        else if(iDoor == StageInfo.iDoorCount - 1)
        {
            iRightIndex--;
        }

        float fFogSpeed = 1.0f;
        if(GameInfo.Singleton.User.SkinSkill == ESkinSkill.ShortenFog)
        {
            SkillEffect(ESkillType.Skin, (int)ESkinSkill.ShortenFog);
            fFogSpeed += GameInfo.Singleton.User.SkinSkillParam * 0.01f;
        }

        for (int i = iLeftIndex; i <= (iRightIndex); i++)
        {
            GameObject EffectInst = Instantiate(uiFogFx,
                                        Vector3.zero,
                                        Quaternion.identity)
                                        as GameObject;

            EffectInst.transform.parent = Doors[i].DoorInst.transform;
            EffectInst.transform.localScale =  new Vector3(400.0f, 400.0f, 1.0f);
            EffectInst.transform.localPosition 
                = new Vector3(0.0f, -241.0f, -150.0f);
            
            EffectInst.animation["ANI_EF_User_Fog_1"].speed = fFogSpeed;
            EffectInst.animation.Play("ANI_EF_User_Fog_1");
        }
        
    }

    /// <summary>
    /// Kills the two other doors that share the screen with iDoor. At an edge both come from the
    /// inner side: door 0 uses doors 1 and 2, and with 6 doors door 5 uses doors 3 and 4. Only live
    /// NPCs get the damage animation and ForceToKill; the NPC at iDoor is not touched here.
    /// </summary>
    private void KillAllInScreen(int iDoor)
    {
        int iLeftDoor;
        int iRightDoor;

        if(iDoor == 0)
        {
            iLeftDoor = 1;
            iRightDoor = 2;
        }
        else if(iDoor == StageInfo.iDoorCount - 1)
        {
            iLeftDoor = StageInfo.iDoorCount - 3;
            iRightDoor = StageInfo.iDoorCount - 2;
        }
        else
        {
            iLeftDoor = iDoor - 1;
            iRightDoor = iDoor + 1;
        }
        
        if(Doors[iLeftDoor].NpcInst != null)
        {
            if(!Doors[iLeftDoor].NpcInst.GetComponent<NPCManager>().bIsDead)
            {
                NpcDamageEffect(iLeftDoor);
                Doors[iLeftDoor].NpcInst.GetComponent<NPCManager>().ForceToKill();
            }
        }
        
        if(Doors[iRightDoor].NpcInst != null)
        {
            if(!Doors[iRightDoor].NpcInst.GetComponent<NPCManager>().bIsDead)
            {
                NpcDamageEffect(iRightDoor);
                Doors[iRightDoor].NpcInst.GetComponent<NPCManager>().ForceToKill();
            }
        }
    }

    /// <summary>
    /// Fills usedItems from the equipped skin. An enabled slot with an item copies its skill, icon
    /// and durability; an enabled empty slot shows the empty icon; a disabled slot, or no skin at
    /// all, shows the lock icon. Reads four slots, so the skin needs at least four.
    /// </summary>
    private void KeepUserItemStatus()
    {
        if(GameInfo.Singleton.User.EquippedSkin != null)
        {
            for(int i = 0; i < 4; ++i)
            {
                SkinSlot Slot = GameInfo.Singleton.User.EquippedSkin.Slots[i];
                
                if(Slot.bEnabled)
                {
                    if(Slot.Item != null)
                    {
                        SItemInfo Info = GameInfo.Singleton.GetItemInfo(Slot.Item.iIndex);
                        usedItems[i].eSkill = Info.eSkill;
                        usedItems[i].sIcon = Info.sIcon;  
                        usedItems[i].iDurability = Slot.Item.iDurability;
                    }
                    else
                    {
                        usedItems[i].eSkill = EItemSkill.None;
                        usedItems[i].sIcon = "UI_Item_None";
                        usedItems[i].iDurability = 0;
                    }
                }
                else
                {
                    usedItems[i].eSkill = EItemSkill.None;
                    usedItems[i].sIcon = "UI_Item_Lock";
                    usedItems[i].iDurability = 0;
                }
            }
        }
        else  // no equipped skin
        {
            for(int i = 0; i < 4; ++i)
            {
                usedItems[i].eSkill = EItemSkill.None;
                usedItems[i].sIcon = "UI_Item_Lock";
                usedItems[i].iDurability = 0;
            }
        }
    }

    /// <summary>
    /// Spends one use from the first slot with this skill that still has durability; slots already
    /// at zero are passed over, so a second copy of the item takes over. Only the HUD copy changes
    /// here, not the user's stored item.
    /// </summary>
    private void UpdateUserItemDurability(EItemSkill eSkill)
    {
        for(int i = 0; i < 4; ++i)
        {
            if(usedItems[i].eSkill == eSkill)
            {
                if(usedItems[i].iDurability > 0)
                {
                    --usedItems[i].iDurability;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// An empty label at zero durability leaves locked and empty slots with no count.
    /// </summary>
    private void RenderUserItemStatus()
    {
        for(int i = 0; i < 4; ++i)
        {
            uiSlotItem[i].transform.FindChild("0_P_UseItem_Object").gameObject
                .GetComponent<UISprite>().spriteName = usedItems[i].sIcon;
            
            if(usedItems[i].iDurability > 0)
            {
                uiSlotItem[i].transform.FindChild("_P_ItemCount").gameObject
                    .GetComponent<UILabel>().text = usedItems[i].iDurability.ToString();
            }
            else
            {
                uiSlotItem[i].transform.FindChild("_P_ItemCount").gameObject
                    .GetComponent<UILabel>().text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Also redraws the clear-target counts in stage mode, because CheckClearNpcCount lowers them
    /// in place.
    /// </summary>
    private void RenderUserScore()
    {
        uiComboCount.GetComponent<UILabel>().text = iComboCount.ToString("n0");
        uiUserScore.GetComponent<UILabel>().text = StageInfo.Status.iScore.ToString("n0");
        uiFeverBar.GetComponent<UIFilledSprite>().fillAmount = fFever;

        if(GameInfo.Singleton.eGameMode == EGameMode.GM_Stage)
        {
            RenderClearPigsCount();
        }
    }

    // Stage Clear Count
    private void MakeClearPigsCount()
    {
        // Walks clear slots from 2 down to 0, skips empty ones and places each icon 80 units
        // further left; the boss icon, if any, goes after them on the far left. With slots 0 and 2
        // used: slot 2 at x 0, slot 0 at -80, boss at -160. Sprite names use the enum value plus
        // one, so value 0 gives NPC_Type_1.
        int k = 0;
        for(int i = 2; i >= 0; --i)
        {
            if(StageInfo.ClearNpc[i] == ENPCType.NT_None)
            {
                continue;
            }
            
            uiClearPigs[i] = Instantiate(uiClearPigNormal,
                                         Vector3.zero,
                                         Quaternion.identity)
                                         as GameObject;
            
            uiClearPigs[i].transform.parent = uiClearCount.transform;
            uiClearPigs[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            uiClearPigs[i].transform.localPosition = new Vector3(-(k * 80.0f), 0.0f, 0.0f);

            uiClearPigs[i].transform.FindChild("UI_PiggyType_Piggy_1")
                .GetComponent<UISprite>().spriteName 
                    = "NPC_Type_" +((int)StageInfo.ClearNpc[i] + 1).ToString();            

            uiClearPigs[i].transform.FindChild("UI_PiggyType_Label_1")
                .GetComponent<UILabel>().text 
                    = StageInfo.iNpcCount[i].ToString();

            ++k;
        }

        if(StageInfo.bAppearBoss)
        {
            uiClearPigs[3] = Instantiate(uiClearPigBoss,
                                         Vector3.zero,
                                         Quaternion.identity)
                                         as GameObject;

            uiClearPigs[3].transform.parent = uiClearCount.transform;
            uiClearPigs[3].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            uiClearPigs[3].transform.localPosition = new Vector3(-(k * 80.0f), 0.0f, 0.0f);
        }
    }

    // Renew throwed pig count
    private void RenderClearPigsCount()
    {
        // Covers only slots 0 to 2; the boss icon has no counter.
        for(int i = 0; i < 3; ++i)
        {
            if(uiClearPigs[i] != null)
            {
                uiClearPigs[i].transform.FindChild("UI_PiggyType_Label_1")
                    .GetComponent<UILabel>().text = StageInfo.iNpcCount[i].ToString();
            }
        }
    }
    
    /// <summary>
    /// Any loss also breaks the combo, and health at zero or below ends the run; TakeBossDamage
    /// uses this for boss hits.
    /// </summary>
    private void UpdateUserHealth(int iDelta)
    {
        iUserHealth += iDelta;

        if(iDelta < 0)
        {
            iComboCount = 0;
        }

        if(iUserHealth <= 0)
        {
            eGameState = EGameState.EndGame;
        }
    }

    /// <summary>
    /// Shows the first iUserHealth of the five icons UI_SkinLife1 to UI_SkinLife5. Health above 5
    /// shows all five; zero or less shows none.
    /// </summary>
    private void RenderUserHealth()
    {
        for(int i = 0; i < 5; ++i)
        {
            if(i < iUserHealth)
            {
                uiUserHealth.transform.FindChild("UI_SkinLife" + (i+1))
                    .gameObject .SetActive(true);
            }
            else
            {
                uiUserHealth.transform.FindChild("UI_SkinLife" + (i+1))
                    .gameObject .SetActive(false);
            }
        }
    }

    /// <summary>
    /// Timers advance before drawing, so the HUD already shows this frame's combo reset and door
    /// timing.
    /// </summary>
    private void UpdateFrame()
    {
        // 인무한 난이도 확인
        ProcessTime();
   
        RenderUserItemStatus();
        RenderUserScore();
        RenderUserHealth();
    }

    /// <summary>
    /// Loads the infinite entry indexed by the current iStage, keeps score and max combo, and calls
    /// MakeDoors. MakeDoors creates doors only for slots that have none, so a higher door count
    /// adds doors while the existing ones and their NPCs stay. Nothing changes once iStage reaches
    /// InfiniteStages.
    /// </summary>
    private void MoveNextDifficulty()
    {
        // 다음 인무한 난이도로 변경
        if (StageInfo.iStage < GameInfo.Singleton.InfiniteStages)
        {
            SStageInfo Info = 
                CastToStageInfo(GameInfo.Singleton.GetInfiniteInfo
                (
                    StageInfo.iStage
                ));

            Info.Status.iScore = StageInfo.Status.iScore;
            Info.Status.iMaxCombo = StageInfo.Status.iMaxCombo;
            StageInfo = Info;

            MakeDoors();
        }
    }

    /// <summary>
    /// In infinite mode the bonus and boss phases return at once, freezing the clock, the combo
    /// check, the door timers and the invincibility countdown. Otherwise the clock counts up, and
    /// on each new whole second, multiples of 60 bring the boss while other multiples of 20 raise
    /// the difficulty: 20 and 40 step up, 60 brings the boss, 80 steps up again.
    /// </summary>
    private void ProcessTime()
    {
        // 인무한 진행시 시간적 요소 계산
        if (GameInfo.Singleton.eGameMode == EGameMode.GM_Infinite)
        {
            // 보너스게임, 보스게임 중에는 시간 정지
            if(eGameState == EGameState.InitBonusGame ||
               eGameState == EGameState.BonusGame ||
               eGameState == EGameState.InitBossGame ||
               eGameState == EGameState.BossGame)
            {
                return;
            }

            // 경과 시간
            fPlayTime += Time.deltaTime;

            // Acting only when the integer part changes makes each second's rules fire once,
            // however many frames fall within that second.
            if(iPlayTimeInt != (int)fPlayTime)
            {
                iPlayTimeInt = (int)fPlayTime;

                if(iPlayTimeInt > 0)
                {
                    // 1분마다 보스 등장
                    if(iPlayTimeInt % 60 == 0)
                    {
                        eGameState = EGameState.InitBossGame;
                    }
                    
                    // 20초마다 난이도 증가
                    if(iPlayTimeInt % 20 == 0
                        && eGameState != EGameState.InitBossGame)
                    {
                        MoveNextDifficulty();
                    }
                }
            }
        }
        
        // 콤보시간 체크
        CheckCombo(false);
        
        // 보너스게임, 보스게임이 아닐 때 문들 시간 체크
        if(eGameState != EGameState.BonusGame
            && eGameState != EGameState.BossGame)
        {
            // Closed doors build cooldown for PlayGame and waiting doors build hold time for
            // RunEvent; other states are timed by animations.
            for(int i = 0;i < StageInfo.iDoorCount; ++i)
            {
                if(Doors[i].eState == EDoorState.DS_Closed ||
                   Doors[i].eState == EDoorState.DS_EventWait)
                {
                    Doors[i].fStateElapsed += Time.deltaTime;
                }
            }
        }
        
        // invincible 스킬 사용
        if(GameInfo.Singleton.User.SkinSkill == ESkinSkill.Invincible &&
           fInvincibleTime > 0.0f)
        {
            fInvincibleTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Splits seconds into two-digit minutes and seconds: 125 gives 02:05, and 3600 gives 60:00.
    /// </summary>
    private string FormatTime(int iSeconds)
    {
        int iMinutes = iSeconds / 60;
        iSeconds = iSeconds % 60;

        string formattedTime = iMinutes.ToString("D2") + ":" + iSeconds.ToString("D2");
        return formattedTime;
    }

    /// <summary>
    /// Treats the door after the panel's current segment as the centre and marks it and its two
    /// neighbours as on screen, with larger, red-numbered signs; RunEvent opens only on-screen
    /// doors. With segment 2, doors 2 to 4 are on screen.
    /// </summary>
    public void UpdateCameraPos()
    {
        iCenterDoor = uiDragCamera.GetComponent<UIGamePanel>().CurrentSegment + 1;

        for (int i = 0; i < StageInfo.iDoorCount; i++)
        {
            DoorSignHandler signHandler;
            signHandler = Doors[i].SignInst.GetComponent<DoorSignHandler>();

            if (iCenterDoor -1 <= i && i <= iCenterDoor + 1)
            {
                Doors[i].bInViewport = true;
                signHandler.GetChild("UI_DM").transform.localScale = new Vector3(65.0f, 88.0f, 1.0f);
                signHandler.GetChild("UI_DMN").transform.localScale = new Vector3(35.0f, 35.0f, 1.0f);
                signHandler.GetChild("UI_DM_BG").GetComponent<UISprite>().spriteName = "UI_DM_BG_2";
                signHandler.GetChild("UI_DMN").GetComponent<UISprite>().color = Color.red;
                Doors[i].SignInst.transform.localPosition = new Vector3(i * 70.0f, -358.0f, 0.0f); 
            }
            else
            {
                Doors[i].bInViewport = false;
                signHandler.GetChild("UI_DM").transform.localScale = new Vector3(52.0f, 70.0f, 1.0f);
                signHandler.GetChild("UI_DMN").transform.localScale = new Vector3(35.0f, 35.0f, 1.0f);
                signHandler.GetChild("UI_DM_BG").GetComponent<UISprite>().spriteName = "UI_DM_BG_1";
                signHandler.GetChild("UI_DMN").GetComponent<UISprite>().color = Color.white;
                Doors[i].SignInst.transform.localPosition = new Vector3(i * 70.0f, -358.0f, 0.0f); 
            }
        }


    }


    /// <summary>
    /// Creates door, sign and item-box objects for slots that have none yet, then sizes the drag
    /// panel to the door count. Doors sit 426 units apart and signs 70 apart; the sign group is
    /// shifted left by 30 per door plus 30.
    /// </summary>
    private void MakeDoors()
    {
        uiDoorSignGroup.transform.localPosition = new Vector3(0 - (StageInfo.iDoorCount * 30.0f + 30.0f), 0.0f, 0.0f);
        for(int i = 0; i<StageInfo.iDoorCount; ++i)
        {
            
            // Item boxes sit at x i*426-213, halfway between door i-1 and door i, giving count-1
            // boxes; the first is at -213, left of door 0.
            if (i < StageInfo.iDoorCount -1)
            {
                // 문과 문 사이 아이템 박스 생성
                if (Doors[i].ItemInst == null)
                {
                    int rand;
                    rand = UnityEngine.Random.Range(0, 4);
                    Doors[i].ItemInst = Instantiate(uiDoorItem[rand],
                                                  Vector3.zero,
                                                  Quaternion.identity)
                                                  as GameObject;

                    Doors[i].ItemInst.transform.parent = uiDraggableBG.transform;
                    Doors[i].ItemInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    Doors[i].ItemInst.transform.localPosition 
                        = new Vector3(i * 426.0f - 213, 0.0f, 0.0f);
                }
            }
            
            // The sign is created together with the door and only when the door is missing, so
            // SignInst and DoorInst always exist as a pair.
            if (Doors[i].DoorInst == null)
            {
                Doors[i].SignInst = Instantiate(uiDoorSign,
                                              Vector3.zero,
                                              Quaternion.identity)
                                              as GameObject;

                if (GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Normal)
                {
                     Doors[i].DoorInst = Instantiate(uiDoor[0],
                                                Vector3.zero,
                                               Quaternion.identity)
                                               as GameObject;
                }
                else
                {
                    Doors[i].DoorInst = Instantiate(uiDoor[1],
                                                Vector3.zero,
                                               Quaternion.identity)
                                               as GameObject;
                }



                // The door's animation child reports open and close with its index, which drives
                // OnDoorOpened and OnDoorClosed.
                Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject
                                    .GetComponent<DoorAnimHandler>().OnDoorClosed += OnDoorClosed;
                Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject
                                    .GetComponent<DoorAnimHandler>().OnDoorOpened += OnDoorOpened;
                Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject
                                    .GetComponent<DoorAnimHandler>().DoorIndex = i;
                Doors[i].DoorInst.transform.FindChild("3_Door_Number").gameObject
                                    .GetComponent<UISprite>().spriteName = "DN_"+(i+1);

                Doors[i].DoorInst.transform.parent = uiDoorGrid.transform;
                
                Doors[i].DoorInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                Doors[i].DoorInst.transform.localPosition
                    = new Vector3(i * 426.0f, 0.0f, 0.0f);

                // The sign reports the end of its progress animation to OnEventProgressComplete,
                // which moves the door into EventWait.
                Doors[i].SignInst.GetComponent<DoorSignHandler>().
                    OnProgressComplete += OnEventProgressComplete;
                Doors[i].SignInst.GetComponent<DoorSignHandler>()
                                    .DoorIndex = i;
                Doors[i].SignInst.GetComponent<DoorSignHandler>()
                                    .DoorSignObject = Doors[i].SignInst.transform.FindChild("UI_DM").gameObject;
                Doors[i].SignInst.transform.FindChild("UI_DMN").GetComponent<UISprite>().spriteName = "UI_DMN_"+ (i + 1);





                Doors[i].SignInst.transform.parent = uiDoorSignGroup.transform;

                Doors[i].SignInst.transform.localScale 
                    = new Vector3(1.0f, 1.0f, 1.0f);
                Doors[i].SignInst.transform.localPosition 
                    = new Vector3((i * 70.0f), -358.0f, 0.0f);

                Doors[i].SignInst.transform.FindChild("UI_DM").transform.localScale
                    = new Vector3(70.0f, 70.0f, 1.0f);
                Doors[i].SignInst.transform.FindChild("UI_DMN").transform.localScale
                    = new Vector3(35.0f, 35.0f, 1.0f);

                // Door start with same lighting time
                if (i > 0)
                {
                    // Door 0 is created in the first pass of the loop, so its lighting clock
                    // exists to copy from.
                    Doors[i].DoorInst.GetComponent<DoorLightingHandler>().fWorldTime
                        = Doors[0].DoorInst.GetComponent<DoorLightingHandler>().fWorldTime;
                }
            }
        }

        // apply segment count to drag camera
        uiDragCamera.GetComponent<UIGamePanel>().Segments = StageInfo.iDoorCount;
        // The collider spans every door at 426 each, and its x keeps the left edge at -640, the
        // left edge of the 1280-wide layout: 5 doors give width 2130 centred at 425.
        uiPanelCollider.transform.localScale = new Vector3(StageInfo.iDoorCount * 426.0f, 720.0f, 1.0f);

        uiPanelCollider.transform.localPosition = new Vector3(StageInfo.iDoorCount * 213.0f - 640.0f, 0.0f, 0.0f);
        
        
        
    }

    /// <summary>
    /// Handles waiting doors first. Outside the init phases it then makes a random number of
    /// attempts to start new events within the room left under iMaxEvents: room 3 gives
    /// Random.Range(0, 3), so 0 to 2 attempts, while room 1 gives exactly one. Each attempt picks a
    /// random door, so repeated picks can waste attempts.
    /// </summary>
    private void PlayGame()
    {
        RunEvent();
        
        if(eGameState != EGameState.InitBonusGame 
            && eGameState != EGameState.InitBossGame)
        {
            int iCount = StageInfo.iMaxEvents - iCurrentEventCount;
            
            if(iCount > 1)
            {
                iCount = Random.Range(0, iCount);
            }
            
            for(int i = 0; i < iCount; ++i)
            {                
                int iRand = Random.Range(0, StageInfo.iDoorCount);

                // Only closed doors start an event, so a door already started this frame, now in
                // EventProgress, is skipped.
                if(Doors[iRand].eState == EDoorState.DS_Closed)
                {                    
                    if(Doors[iRand].fStateElapsed >= (bIsFirstEvent ? 0.0f : 2.5f))
                    {
                        Doors[iRand].SignInst.animation.Play("ANI_Door_M_Start");
                        Doors[iRand].eState = EDoorState.DS_EventProgress;
                        ++iCurrentEventCount;
                    }
                }
            }
            
            if(bIsFirstEvent)
            {
                bIsFirstEvent = false;
            }
        }
        else if(eGameState == EGameState.InitBonusGame)
        {
            // The init methods return until every door is closed, so this branch repeats each
            // frame while RunEvent and the NPCs drain the open doors.
            InitBonusGame();
        }
        else
        {
            InitBossGame();
        }
    }
    
    /// <summary>
    /// Nothing opens while the panel is scrolling. A waiting door with no NPC opens if it is on
    /// screen and picks its NPC type now. Off screen, its sign fades during the last second of
    /// fEventHoldTime, then the door closes without an NPC and frees an event slot. Entering a
    /// bonus or boss phase closes off-screen waiting doors at once.
    /// </summary>
    private void RunEvent()
    {
        if(uiDragCamera.GetComponent<UIGamePanel>().IsMoving)
        {
            return;
        }
        
        for(int i = 0; i < StageInfo.iDoorCount; ++i)
        {
            if(Doors[i].eState == EDoorState.DS_EventWait)
            {
                if(Doors[i].NpcInst == null)
                {
                    if(Doors[i].bInViewport)
                    {
                        Doors[i].eNpcType = SelectNpcType();
                        Doors[i].eState = EDoorState.DS_EventOpening;
                        Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject
                            .animation.Play("Ani_Door_Open");
                    }
                    else
                    {
                        if(eGameState != EGameState.InitBonusGame && 
                           eGameState != EGameState.InitBossGame &&
                           Doors[i].fStateElapsed >= StageInfo.fEventHoldTime - 1)
                        {
                            Doors[i].SignInst.animation.Play("ANI_Door_M_Disappear");
                        }

                        if(eGameState == EGameState.InitBonusGame ||
                           eGameState == EGameState.InitBossGame ||
                           Doors[i].fStateElapsed >= StageInfo.fEventHoldTime)
                        {
                            // Stopping the sign and resetting its sprite undoes the progress
                            // display before the door goes back to closed.
                            Doors[i].SignInst.animation.Stop();
                            Doors[i].SignInst.transform.FindChild("UI_DM").gameObject.GetComponent<UISprite>().spriteName
                                        = "UI_DM_0";
                        
                            Doors[i].eState = EDoorState.DS_Closed;
                            Doors[i].fStateElapsed = 0.0f;

                            --iCurrentEventCount;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the types from Star to Undead, lowering a threshold from 100 by each type's weight and
    /// returning the first type whose band holds the roll; whatever is left is a plain Piggy. With
    /// Star 10 and Ninja 20, a roll above 90 is Star and 71 to 90 is Ninja.
    /// </summary>
    private ENPCType SelectNpcType()
    {
        int iRand = GameInfo.Singleton.Prob.PickRandom() / 100;
        int iDiceMax = 100;

        // 별돼지
        iDiceMax -= StageInfo.iNpcProb[(int)ENPCType.NT_Star];
        
        if(iRand > iDiceMax)
        {
            return ENPCType.NT_Star;
        }

        // 카타나돼지
        iDiceMax -= StageInfo.iNpcProb[(int)ENPCType.NT_Ninja];
        
        if(iRand > iDiceMax)
        {
            return ENPCType.NT_Ninja;
        }
        
        // 무희돼지
        iDiceMax -= StageInfo.iNpcProb[(int)ENPCType.NT_Dancer];
        
        if(iRand > iDiceMax)
        {
            return ENPCType.NT_Dancer;
        }
        
        // 철가면돼지
        iDiceMax -= StageInfo.iNpcProb[(int)ENPCType.NT_Iron];
        
        if(iRand > iDiceMax)
        {
            return ENPCType.NT_Iron;
        }
        
        // 쿵푸돼지
        iDiceMax -= StageInfo.iNpcProb[(int)ENPCType.NT_Kungfu];
        
        if(iRand > iDiceMax)
        {
            return ENPCType.NT_Kungfu;
        }
        
        // 람보돼지
        iDiceMax -= StageInfo.iNpcProb[(int)ENPCType.NT_Rambo];
        
        if(iRand > iDiceMax)
        {
            return ENPCType.NT_Rambo;
        }
        
        // 좀비돼지
        iDiceMax -= StageInfo.iNpcProb[(int)ENPCType.NT_Undead];
        
        if(iRand > iDiceMax)
        {
            return ENPCType.NT_Undead;
        }
        
        // 일반 돼지
        return ENPCType.NT_Piggy;
    }

    // Making NPC
    private void MakeNPC(ref SDoorInfo Door)
    {
        // Door is passed by ref so NpcInst is written into the Doors array element itself, not
        // into a copy of the struct.
        Door.NpcInst = Instantiate(NpcClass[(int)Door.eNpcType],
                                   Vector3.zero,
                                   Quaternion.identity)
                                   as GameObject;
        
        NPCManager Npc = Door.NpcInst.GetComponent<NPCManager>();

        Door.NpcInst.transform.parent = Door.DoorInst.transform;
        Door.NpcInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Door.NpcInst.transform.localPosition = Vector3.zero;
        
        // Every NPC gets the same callback set, so all its effects on score, health, doors and
        // clear counts run through this manager.
        Npc.SkillEffect = SkillEffect;
        Npc.UserDamage = UserDamage;
        Npc.UserPoint = UserPoint;
        Npc.BonusDisappearEffect = BonusDisappearEffect;
        Npc.BonusRibEffect = BonusRibEffect;
        Npc.BonusScoreEffect = BonusScoreEffect;
        Npc.BossDisappearEffect = BossDisappearEffect;
        Npc.KillAllInScreen = KillAllInScreen;
        Npc.MakeDoorFog = MakeDoorFog;
        Npc.NpcDamageEffect = NpcDamageEffect;
        Npc.OnNpcDead = OnNpcDead;
        Npc.RemoveNPC = RemoveNPC;
        Npc.RibEffect = RibEffect;
        Npc.ScoreEffect = ScoreEffect;
        Npc.TakeBossDamage = TakeBossDamage;
        Npc.UpdateItemDurability = UpdateUserItemDurability;
        Npc.SetNpcInfo(StageInfo.sNpcInfo[(int)Door.eNpcType], Door.iIndex);

        // KillOneShot 스킬 적용 ( 아이템 우선 체크 )
        if(GameInfo.Singleton.User.HasItemSkill(EItemSkill.KillOneShot)
            && (int)Door.eNpcType >= (int)ENPCType.NT_Rambo
            && (int)Door.eNpcType <= (int)ENPCType.NT_Star
            && GameInfo.Singleton.Prob.Test(
                GameInfo.Singleton.User.GetItemSkillCaps(EItemSkill.KillOneShot)))
        {
            // The item chance is tested first. The skin chance is tried only if the item is
            // absent, the type is out of range or the item roll fails. Both apply only to types
            // whose enum value lies from NT_Rambo to NT_Star inclusive.
            Npc.bOneShotByItem = true;
        }
        else if(GameInfo.Singleton.User.SkinSkill == ESkinSkill.KillOneShot
            && (int)Door.eNpcType >= (int)ENPCType.NT_Rambo
            && (int)Door.eNpcType <= (int)ENPCType.NT_Star
            && GameInfo.Singleton.Prob.Test
                (GameInfo.Singleton.User.SkinSkillParam))
        {
            Npc.bOneShotBySkin = true;
        }
        
        // KillAllNpc 스킬 적용
        if(Door.eNpcType != ENPCType.NT_Undead 
            && GameInfo.Singleton.User.SkinSkill == ESkinSkill.KillAll)
        {
            // KillAll is never rolled for Undead NPCs.
            if(GameInfo.Singleton.Prob.Test(GameInfo.Singleton.User.SkinSkillParam))
            {
                Npc.bKillAll = true;
            }
        }

        // 첫번째 게임시 도트 이펙트
        if(StageInfo.iStage == 1)
        {
            GameObject EffectInst
                = Door.NpcInst.transform.FindChild("EF_Guide_touch").gameObject;

            EffectInst.GetComponent<UISprite>().alpha = 1.0f;
            
            // Instantiated objects take the prefab name plus (Clone), so this matches the Undead
            // prefab and gives it the don't-touch guide.
            if(Door.NpcInst.name == "NPC_Undead(Clone)")
            {
                EffectInst.GetComponent<UISprite>().spriteName = "EF_Guide_Donttouch";
            }
            else
            {
                EffectInst.GetComponent<UISprite>().spriteName = "EF_Guide_touch";
            }
        }
        
        // Activated only after every flag above is set.
        Npc.SetActMode(1);
    }

    // Systematically Remove NPC Object
    private void RemoveNPC(int iDoor)
    {
        // Normal NPCs start the door-closing sequence. Bonus and boss NPCs, which never opened a
        // door, end their phase instead.
        Destroy(Doors[iDoor].NpcInst);
        Doors[iDoor].NpcInst = null;

        if(Doors[iDoor].eNpcType == ENPCType.NT_Bonus)
        {
            Destroy(FeverFxInst);
            FeverFxInst = null;
            uiDragCamera.GetComponent<UIGamePanel>().EnableDrag = true;
            eGameState = EGameState.PlayGame;
            bBonusExist = false;
            
            // The bonus NPC also counts toward clear targets, with the same outcome as in
            // OnNpcDead.
            if(GameInfo.Singleton.eGameMode == EGameMode.GM_Stage &&
                CheckClearNpcCount(ENPCType.NT_Bonus))
            {
                if(StageInfo.bAppearBoss)
                {
                    eGameState = EGameState.InitBossGame;
                }
                else
                {
                    bCleared = true;
                    eGameState = EGameState.EndGame;
                }
            }
        }
        else if(Doors[iDoor].eNpcType == ENPCType.NT_Boss)
        { 
            // Removing the boss sends infinite mode back to normal play and clears a stage-mode
            // run.
            if(GameInfo.Singleton.eGameMode == EGameMode.GM_Infinite)
            {
                BossDisappearEffect();
                uiDragCamera.GetComponent<UIGamePanel>().EnableDrag = true;
                eGameState = EGameState.PlayGame;
            }
            else
            {
                bCleared = true;
                eGameState = EGameState.EndGame;
            }
            bBossExist = false;
        }
        else
        {
            // OnDoorClosed fires when the close animation reports back, resetting the door and
            // freeing its event slot.
            Doors[iDoor].SignInst.animation.Play("ANI_Door_M_End");
            Doors[iDoor].DoorInst.transform.FindChild("2_Door_Animation").gameObject
                        .animation.Play("Ani_Door_Closed");
            Doors[iDoor].eState = EDoorState.DS_EventClosing;
        }
    }

    /// <summary>
    /// Returns each frame until every door is closed. It then empties the fever gauge, locks
    /// scrolling, refreshes the on-screen flags and shows the fever effect before entering
    /// BonusGame.
    /// </summary>
    private void InitBonusGame()
    {
        for(int i = 0;i < StageInfo.iDoorCount;++i)
        {
            if(Doors[i].eState != EDoorState.DS_Closed)
            {
                return;
            }
        }
        
        fFever = 0.0f;
        uiDragCamera.GetComponent<UIGamePanel>().EnableDrag = false;
        
        UpdateCameraPos();
        
        FeverFxInst = Instantiate(uiFeverFx,
                                  Vector3.zero,
                                  Quaternion.identity)
                                  as GameObject;

        FeverFxInst.transform.parent = uiEffectPanel.transform;
        FeverFxInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        FeverFxInst.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        
        eGameState = EGameState.BonusGame;
    }

    /// <summary>
    /// One bonus NPC at a time, at iCenterDoor; when it is removed the state is already back to
    /// PlayGame, so no new one spawns.
    /// </summary>
    private void PlayBonusGame()
    {
        if(!bBonusExist && Doors[iCenterDoor].NpcInst == null)
        {
            MakeBonusNPC();
        }
    }

    /// <summary>
    /// Same wiring as MakeNPC, but with the fixed bonus type and no door opening; the door's state
    /// is left as it was.
    /// </summary>
    private void MakeBonusNPC()
    {
        Doors[iCenterDoor].eNpcType = ENPCType.NT_Bonus;
        Doors[iCenterDoor].NpcInst = Instantiate(NpcClass[(int)ENPCType.NT_Bonus],
                                                 Vector3.zero,
                                                 Quaternion.identity)
                                                 as GameObject;
        NPCManager Npc = Doors[iCenterDoor].NpcInst.GetComponent<NPCManager>();
        
        Doors[iCenterDoor].NpcInst.transform.parent = Doors[iCenterDoor].DoorInst.transform;
        Doors[iCenterDoor].NpcInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Doors[iCenterDoor].NpcInst.transform.localPosition = Vector3.zero;
        
        Npc.SkillEffect = SkillEffect;
        Npc.UserDamage = UserDamage;
        Npc.UserPoint = UserPoint;
        Npc.BonusDisappearEffect = BonusDisappearEffect;
        Npc.BonusRibEffect = BonusRibEffect;
        Npc.BonusScoreEffect = BonusScoreEffect;
        Npc.BossDisappearEffect = BossDisappearEffect;
        Npc.KillAllInScreen = KillAllInScreen;
        Npc.MakeDoorFog = MakeDoorFog;
        Npc.NpcDamageEffect = NpcDamageEffect;
        Npc.OnNpcDead = OnNpcDead;
        Npc.RemoveNPC = RemoveNPC;
        Npc.RibEffect = RibEffect;
        Npc.ScoreEffect = ScoreEffect;
        Npc.TakeBossDamage = TakeBossDamage;
        Npc.UpdateItemDurability = UpdateUserItemDurability;
        Npc.SetNpcInfo(StageInfo.sNpcInfo[(int)Doors[iCenterDoor].eNpcType], iCenterDoor);
        
        // 첫번째 게임시 도트 이펙트
        if(StageInfo.iStage == 1)
        {
            GameObject EffectInst
                = Doors[iCenterDoor].NpcInst.transform.FindChild("EF_Guide_touch").gameObject;
            EffectInst.GetComponent<UISprite>().alpha = 1.0f;
            EffectInst.GetComponent<UISprite>().spriteName = "EF_Guide_touch";
        }

        Doors[iCenterDoor].NpcInst.animation.Play("ANI_Walk");

        bBonusExist = true;
    }

    /// <summary>
    /// Like InitBonusGame, it waits for every door to close. The boss message is spawned once, and
    /// the state changes only when OnMamaMsgCompleted is called.
    /// </summary>
    private void InitBossGame()
    {
        for(int i = 0;i < StageInfo.iDoorCount;++i)
        {
            if(Doors[i].eState != EDoorState.DS_Closed)
            {
                return;
            }
        }
        
        if(BossMsgInst == null)
        {
            uiDragCamera.GetComponent<UIGamePanel>().EnableDrag = false;
            UpdateCameraPos();
            
            BossMsgInst = Instantiate(uiBossMsg, Vector3.zero, Quaternion.identity)
                                     as GameObject;
            
            BossMsgInst.GetComponent<cs_Message_Mama>().GameMgr = this;
            BossMsgInst.transform.parent = uiEffectPanel.transform;
            BossMsgInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            BossMsgInst.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        }
    }

    /// <summary>
    /// Spawns the boss once at iCenterDoor; bBossExist blocks any repeat until RemoveNPC clears it.
    /// </summary>
    private void PlayBossGame()
    {
        if(!bBossExist && Doors[iCenterDoor].NpcInst == null)
        {
            MakeBossNPC();
        }
    }

    /// <summary>
    /// Same callback wiring as MakeNPC with the boss type; each of the four body parts is also
    /// given this NPCManager, so every part refers to the same boss.
    /// </summary>
    private void MakeBossNPC()
    {
        Doors[iCenterDoor].eNpcType = ENPCType.NT_Boss;
        Doors[iCenterDoor].NpcInst = Instantiate(NpcClass[(int)ENPCType.NT_Boss],
                                                 Vector3.zero,
                                                 Quaternion.identity)
                                                 as GameObject;
        
        Doors[iCenterDoor].NpcInst.transform.parent = Doors[iCenterDoor].DoorInst.transform;
        Doors[iCenterDoor].NpcInst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Doors[iCenterDoor].NpcInst.transform.localPosition = Vector3.zero;
        
        NPCManager Npc = Doors[iCenterDoor].NpcInst.GetComponent<NPCManager>();

        Npc.SkillEffect = SkillEffect;
        Npc.UserDamage = UserDamage;
        Npc.UserPoint = UserPoint;
        Npc.BonusDisappearEffect = BonusDisappearEffect;
        Npc.BonusRibEffect = BonusRibEffect;
        Npc.BonusScoreEffect = BonusScoreEffect;
        Npc.BossDisappearEffect = BossDisappearEffect;
        Npc.KillAllInScreen = KillAllInScreen;
        Npc.MakeDoorFog = MakeDoorFog;
        Npc.NpcDamageEffect = NpcDamageEffect;
        Npc.OnNpcDead = OnNpcDead;
        Npc.RemoveNPC = RemoveNPC;
        Npc.RibEffect = RibEffect;
        Npc.ScoreEffect = ScoreEffect;
        Npc.TakeBossDamage = TakeBossDamage;
        Npc.UpdateItemDurability = UpdateUserItemDurability;
        Npc.SetNpcInfo(StageInfo.sNpcInfo[(int)Doors[iCenterDoor].eNpcType], iCenterDoor);
        
        Doors[iCenterDoor].NpcInst.transform.FindChild("Boss_Mam_Body").gameObject
            .GetComponent<BossNPCEventHandler>().NpcMgr = Npc;
        Doors[iCenterDoor].NpcInst.transform.FindChild("Boss_Mam_Head").gameObject
            .GetComponent<BossNPCEventHandler>().NpcMgr = Npc;
        Doors[iCenterDoor].NpcInst.transform.FindChild("Boss_Mam_LHand").gameObject
            .GetComponent<BossNPCEventHandler>().NpcMgr = Npc;
        Doors[iCenterDoor].NpcInst.transform.FindChild("Boss_Mam_RHand").gameObject
            .GetComponent<BossNPCEventHandler>().NpcMgr = Npc;

        Doors[iCenterDoor].NpcInst.animation.Play("ANI_Boss_IDLE");

        bBossExist = true;
    }

    /// <summary>
    /// Costs one health and the combo through UpdateUserHealth, then shows a hit banner whose
    /// sprite depends on iAttack: 1 gives EF_Boss_1 and any other value gives EF_Boss_2.
    /// </summary>
    private void TakeBossDamage(int iAttack)
    {
        // 주인공이 보스에게 데미지 받음
        UpdateUserHealth(-1);

        // Instantiate UI
        GameObject goBossHit = Instantiate(uiBossHit, Vector3.zero, Quaternion.identity) as GameObject;
        goBossHit.GetComponent<cs_Message_Mama>().GameMgr = this;
        goBossHit.transform.parent = uiEffectPanel.transform;
        goBossHit.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        goBossHit.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        
        if (iAttack == 1)
            goBossHit.GetComponent<UISprite>().spriteName = "EF_Boss_1";
        else
            goBossHit.GetComponent<UISprite>().spriteName = "EF_Boss_2";
        
        goBossHit.animation.Play("ANI_Boss_Attack_EF");
    }

    /// <summary>
    /// Acts only on doors in EventOpening; it spawns the NPC type chosen in RunEvent and marks the
    /// door open.
    /// </summary>
    public void OnDoorOpened(int iDoorIndex)
    {
        if(Doors[iDoorIndex].eState != EDoorState.DS_EventOpening)
        {
            return;
        }
        
        MakeNPC(ref Doors[iDoorIndex]);

        Doors[iDoorIndex].eState = EDoorState.DS_EventOpen;
    }

    /// <summary>
    /// Ends a door's event: the door restarts its closed cooldown and one event slot is freed.
    /// </summary>
    public void OnDoorClosed(int iDoorIndex)
    {
        Doors[iDoorIndex].fStateElapsed = 0.0f;
        Doors[iDoorIndex].eState = EDoorState.DS_Closed;
        --iCurrentEventCount;
    }

    /// <summary>
    /// Starts the hold timer that RunEvent compares with fEventHoldTime.
    /// </summary>
    public void OnEventProgressComplete(int iDoorIndex)
    {
        Doors[iDoorIndex].eState = EDoorState.DS_EventWait;
        Doors[iDoorIndex].fStateElapsed = 0.0f;
    }

    /// <summary>
    /// Clearing the reference lets a later InitBossGame show the message again.
    /// </summary>
    public void OnMamaMsgCompleted()
    {
        BossMsgInst = null;
        eGameState = EGameState.BossGame;
    }

    /// <summary>
    /// Same per-door sign update as UpdateCameraPos, using the position reported by the drag panel.
    /// </summary>
    void OnScrollPosChanged(int iPos)
    {
        iCenterDoor = iPos + 1;

        for (int i = 0; i < StageInfo.iDoorCount; i++)
        {
            DoorSignHandler signHandler;
            signHandler = Doors[i].SignInst.GetComponent<DoorSignHandler>();

            if (iCenterDoor - 1 <= i && i <= iCenterDoor + 1)
            {
                Doors[i].bInViewport = true;
                signHandler.GetChild("UI_DM").transform.localScale = new Vector3(65.0f, 88.0f, 1.0f);
                signHandler.GetChild("UI_DMN").transform.localScale = new Vector3(35.0f, 35.0f, 1.0f);
                signHandler.GetChild("UI_DM_BG").GetComponent<UISprite>().spriteName = "UI_DM_BG_2";
                signHandler.GetChild("UI_DMN").GetComponent<UISprite>().color = Color.red;
                Doors[i].SignInst.transform.localPosition = new Vector3(i * 70.0f, -358.0f, 0.0f);
            }
            else
            {
                Doors[i].bInViewport = false;
                signHandler.GetChild("UI_DM").transform.localScale = new Vector3(52.0f, 70.0f, 1.0f);
                signHandler.GetChild("UI_DMN").transform.localScale = new Vector3(35.0f, 35.0f, 1.0f);
                signHandler.GetChild("UI_DM_BG").GetComponent<UISprite>().spriteName = "UI_DM_BG_1";
                signHandler.GetChild("UI_DMN").GetComponent<UISprite>().color = Color.white;
                Doors[i].SignInst.transform.localPosition = new Vector3(i * 70.0f, -358.0f, 0.0f);
            }
        }
    }
                                                
    // Stop All Event, Remove All NPCs
    private void CloseAllDoors()
    {
        // Forces every active door shut at once: destroys its NPC, stops the door and sign
        // animations, and resets their sprites and state. The event count is zeroed here rather
        // than through OnDoorClosed.
        for(int i = 0; i < StageInfo.iDoorCount; ++i)
        {
            if(Doors[i].eState != EDoorState.DS_Closed)
            {
                if(Doors[i].NpcInst != null)
                {
                    Destroy(Doors[i].NpcInst);
                    Doors[i].NpcInst = null;
                }

                Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject.animation.Stop();
                Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject
                    .GetComponent<UISprite>().spriteName = "1_Door_1";

                Doors[i].SignInst.animation.Stop();
                Doors[i].SignInst.transform.FindChild("UI_DM").gameObject.GetComponent<UISprite>().spriteName
                          = "UI_DM_0";

                Doors[i].eState = EDoorState.DS_Closed;
            }
        }
        
        iCurrentEventCount = 0;
    }
    
    /// <summary>
    /// Stage mode pays the first-clear or repeat reward; infinite mode pays score divided by
    /// ScoreToGold. MultipleGold then multiplies by SkinSkillParam, and AdditionalGold adds a
    /// percentage: score 12345 with ScoreToGold 100 gives 123, and AdditionalGold 10 adds 12 for
    /// 135. This must run before EndGame clears bFirstTry.
    /// </summary>
    private int CalculateGainedGold()
    {
        int gold = 0;
        
        if(GameInfo.Singleton.eGameMode == EGameMode.GM_Stage)
        {
            if(StageInfo.Status.bFirstTry)
            {
                gold = StageInfo.iFirstClearGold;
            }
            else
            {
                gold = StageInfo.iClearGold;
            }
        }
        else
        {
            gold = StageInfo.Status.iScore / GameInfo.Singleton.ScoreToGold;
        }
        
        if(GameInfo.Singleton.User.SkinSkill == ESkinSkill.MultipleGold)
        {    
            gold = (int)(gold * GameInfo.Singleton.User.SkinSkillParam);
        }
        
        gold += (int)(gold * GameInfo.Singleton.User.AdditionalGold * 0.01f);

        return gold;
    }

    /// <summary>
    /// Runs once: it switches to WaitEnd, which Update ignores, and the Score scene loads two
    /// seconds later. Doors are closed and the gray filter is shown first, so nothing keeps playing
    /// under the result message.
    /// </summary>
    private void EndGame()
    {
        CloseAllDoors();
        DisplayGrayFilter(true);
        
        // find max score
        if(StageInfo.Status.iScore > GameInfo.Singleton.User.iMaxScore)
        {
            // The best score rises in memory in both modes; only stage mode saves player info
            // below.
            GameInfo.Singleton.User.iMaxScore = StageInfo.Status.iScore;
        }
        
        if(GameInfo.Singleton.eGameMode == EGameMode.GM_Infinite)
        {
            DisplayStageEndMsg(EndState.InfiniteEnd);
            GameInfo.Singleton.GainedGold = CalculateGainedGold();
        }
        else
        {
            DisplayStageEndMsg(bCleared ? EndState.StageCleared : EndState.StageFailed);
            
            if(bCleared)
            {
                // 인무한 열어주기
                if(GameInfo.Singleton.User.CanEnterInfinite 
                    || StageInfo.iStage < 3)
                {
                    GameInfo.Singleton.EnableStage(StageInfo.iStage, true);
                }
                
                // 별 카운트
                if(iStarPoint > 5 && StageInfo.Status.iStarCount < 1)
                {
                    // Fewer hits earn more stars: more than 5 hits earns 1, 4 or 5 hits earns 2,
                    // and 3 or fewer earns 3. A stored count is never lowered.
                    StageInfo.Status.iStarCount = 1;
                }
                else if( iStarPoint > 3 && iStarPoint <= 5
                    && StageInfo.Status.iStarCount < 2)
                {
                    StageInfo.Status.iStarCount = 2;
                }
                else if( iStarPoint <= 3 && StageInfo.Status.iStarCount < 3)
                {
                    StageInfo.Status.iStarCount = 3;
                }
                
                // 골드 평가
                GameInfo.Singleton.GainedGold = CalculateGainedGold();

                // 클리어한 스테이지 저장
                if(GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Normal
                    && GameInfo.Singleton.User.iMaxStage < StageInfo.iStage - 1)
                {
                    // iMaxStage stores iStage - 1 and only ever rises, tracked separately for
                    // normal and hard difficulty.
                    GameInfo.Singleton.User.iMaxStage = StageInfo.iStage - 1;
                }
                else if(GameInfo.Singleton.eGameDifficulty == EGameDifficultyMode.GDM_Hard
                    && GameInfo.Singleton.User.iMaxHardStage < StageInfo.iStage - 1)
                {
                    GameInfo.Singleton.User.iMaxHardStage = StageInfo.iStage - 1;
                }
                
                StageInfo.Status.bCleared = true;

                // 처음 깬 경우 바깥에 파일 업데이트
                if(StageInfo.Status.bFirstTry)
                {
                    // FirstTried records whether this clear was the first one; bFirstTry is
                    // cleared only after the gold was computed from it.
                    GameInfo.Singleton.FirstTried = true;
                    StageInfo.Status.bFirstTry = false;
                }
                else
                {
                    GameInfo.Singleton.FirstTried = false;
                }
            }
            else
            {
                GameInfo.Singleton.GainedGold = 0;
            }

            // Only stage runs are saved here.
            GameInfo.Singleton.SavePlayerInfo();
        }
        
        // Last played stage
        GameInfo.Singleton.LastPlayedStage = StageInfo;
        
        // 씬 전환
        eGameState = EGameState.WaitEnd;
        StartCoroutine(WaitAndGo());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the scene change waits for as long as Time.timeScale is
    /// zero.
    /// </summary>
    private IEnumerator WaitAndGo()
    {
        yield return new WaitForSeconds(2.0f);
        Application.LoadLevel("Score");
    }
    
    /// <summary>
    /// On pause, hands the centre anchor to GameInfo; skipped if GameInfo or the camera is gone.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if(GameInfo.Singleton == null || uiCamera == null)
        {
            return;
        }
        
        if(pauseStatus)
        {
            GameInfo.Singleton
                .HandlePauseApplication(uiCamera.transform.FindChild("Anchor_Center").gameObject);
        }
    }
}
