/*
 * Runs a scripted tutorial as a phase machine: each frame Update switches on ePhase and moves it
 * forward, either directly, through the timers in ProceedStep, or through callbacks wired up in
 * Start and MakeNPC (door open/close animations, door sign progress, the message box button, and
 * NPC removal, death, scoring and damage). Start must run before any phase work because it finds
 * the UI children and fills the five-entry Doors array that every later step indexes. Steps 1 to 3
 * open doors 0, 3 and 4 with fixed NPC types and wait on messages. Step 4 hands control to
 * PlayGame, which opens random doors until the clear target is met or health runs out. Score,
 * combo, fever and health are fields shared by the NPC callbacks and the render methods.
 */
using UnityEngine;
using System.Collections;

public class TutorialSceneManager : MonoBehaviour {

	public UIRoot uiRoot;
	public Camera uiCamera;
	public GameObject uiDragPanel, uiPanel, uiEffectPanel;
	public GameObject uiStartCountDown;
	/// <summary>
	/// Created by DisplayStartCountDown during InitStage, so the StartCountDown coroutine can only
	/// run after InitStage, since it plays this instance's animation.
	/// </summary>
	private GameObject StartCountDownInst;
	public GameObject uiUserHealth, uiComboCount, uiUserScore, uiFeverBar;
	public GameObject uiScoreIcon, uiComboIcon;
	public GameObject uiScoreEffect, uiRibEffect, uiComboEffect;
	public GameObject uiClearPigNormal, uiClearPigBoss;
	/// <summary>
	/// MakeNPC indexes this array with (int)eNpcType, and the tutorial spawns only NT_Piggy and
	/// NT_Undead; the default size holds two prefabs.
	/// </summary>
	public GameObject[] NpcClass = new GameObject[2];
	/// <summary>
	/// UserDamage picks index 0 to 4 by attacking type: Undead, Iron, Kungfu, Rambo, Star. Piggy
	/// has no entry and shows no effect.
	/// </summary>
	public GameObject[] uiNPCDamage = new GameObject[5];
	public GameObject EF_Drag;

    private GameObject uiFocus, uiMsgBox, uiTouch, uiPortrait, uiClearCount;
	/// <summary>
	/// Slots 0 to 2 mirror StageInfo.ClearNpc entries, and slot 3 holds the boss icon. A slot stays
	/// null when its ClearNpc entry is NT_None, and RenderClearPigsCount skips null slots.
	/// </summary>
	private GameObject[] uiClearPigs = new GameObject[4];

	/// <summary>
	/// Written by Update, by the countdown coroutine and by the door, NPC and message box
	/// callbacks. Whichever runs last in a frame decides the next step.
	/// </summary>
	private TutorialPhase ePhase;

	/// <summary>
	/// A single life: UserDamage lowers it and clamps it at 0. Reaching 0 while in Step4PlayGame
	/// ends the play attempt, and ResetUserStatus restores it to 1.
	/// </summary>
	private int iUserHealth = 1;

	private SDoorInfo[] Doors;

	/// <summary>
	/// UpdateCameraPos stores CurrentSegment + 1, the door at the centre of the view, while the
	/// effect methods overwrite it with the raw segment to compute their x offsets. Its value
	/// therefore depends on which method wrote it last.
	/// </summary>
	private int iCenterDoor = 1;
	/// <summary>
	/// bIsFirstEvent removes the 2.5 s cooldown on the first PlayGame pass. While bEventPause is
	/// set, RunDoorEvent holds the door shut until the focus effect stops moving.
	/// </summary>
	private bool bIsFirstEvent = true, bEventPause = false;

	private SStageInfo StageInfo;
	/// <summary>
	/// Fever is kept as a fraction for the fill bar, where each fever point adds 0.01. Only the
	/// lower bound (0) is clamped.
	/// </summary>
	private int iComboCount = 0; float fFever = 0.0f;
	/// <summary>
	/// Seconds on the realtimeSinceStartup clock at the last scoring hit. It starts at 0, so the
	/// first hit is measured from application start.
	/// </summary>
	private float fLastPointTime = 0.0f;
	/// <summary>
	/// ProceedStep adds to this every frame and clears it when a step's threshold passes. It is not
	/// cleared during Step4PlayGame, so after a failed play the Step4Standby delay can end on the
	/// very next frame.
	/// </summary>
	private float fStepWaitTime = 0.0f;
	private bool bCompleted = false;
	/// <summary>
	/// Counts doors with a live event during Step4PlayGame. PlayGame raises it, OnDoorClosed lowers
	/// it, and ClearDoorEvents sets it back to 0.
	/// </summary>
	private int iCurrentEventCount = 0;

	void Start () {
		// The scale is the larger of the two reference-to-screen ratios. For example, 1024x768
		// gives 1.25 against 0.9375, so it becomes 1.25, and 1920x1080 gives 0.667 for both.
		float fwScale = 1280.0f / Screen.width;
		float fhScale = 720.0f / Screen.height;
		float fScale = (fhScale > fwScale) ? fhScale : fwScale;
		
		uiRoot.automatic = true;
		uiRoot.manualHeight = 720;
		uiCamera.orthographicSize = fScale;
		
		// Transform.FindChild returns null for a missing name, so a renamed child makes the
		// following .gameObject throw.
		uiFocus = uiEffectPanel.transform.FindChild("UIFocus").gameObject;
		uiMsgBox = uiEffectPanel.transform.FindChild("UI_Message").gameObject;
		uiTouch = uiEffectPanel.transform.FindChild("UI_Touch").gameObject;
		
		uiPortrait = uiPanel.transform.FindChild("UI_UseSkin").gameObject;
		uiClearCount = uiPanel.transform.FindChild("UI_PiggyType").gameObject;
		
		GameObject MsgButton = uiMsgBox.transform.FindChild("MessageButton").gameObject;
		// The button reports the phase it was showing (set in TutorialMessage), and OnMsgBoxButton
		// uses that phase to choose the next step.
		MsgButton.GetComponent<TutorialMsgBox>().ClickHandler += OnMsgBoxButton;
		if(uiMsgBox.activeInHierarchy) uiMsgBox.SetActive(false);
		if(uiTouch.activeInHierarchy) uiTouch.SetActive(false);

		GameObject DoorGrid = uiCamera.transform.GetChild(0).FindChild("CameraPos").FindChild("Door_Grid").gameObject;
		// Elements are never constructed before their fields are assigned, so SDoorInfo is a value
		// type. This is why MakeNPC takes the door by ref.
		Doors = new SDoorInfo[5];
		for(int i = 0 ; i < 5 ; ++i) {
			Doors[i].iIndex = i;
			Doors[i].eState = EDoorState.DS_Closed;
			
			Doors[i].DoorInst = DoorGrid.transform.FindChild("Door_S" + (i + 1).ToString()).gameObject;
			// The animation handler reports its DoorIndex back to OnDoorOpened and OnDoorClosed,
			// so index i here must match the Doors slot.
			Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject.GetComponent<DoorAnimHandler>().OnDoorOpened = new DoorAnimHandler.DoorOpen(OnDoorOpened);
			Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject.GetComponent<DoorAnimHandler>().OnDoorClosed = new DoorAnimHandler.DoorClose(OnDoorClosed);
			Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject.GetComponent<DoorAnimHandler>().DoorIndex = i;
			
			Doors[i].SignInst = uiPanel.transform.FindChild("Door_M_Group").FindChild("Door_M" + (i + 1).ToString()).gameObject;
			Doors[i].SignInst.GetComponent<DoorSignHandler>().DoorIndex = i;
			Doors[i].SignInst.GetComponent<DoorSignHandler>().DoorSignObject = Doors[i].SignInst.transform.FindChild("UI_DM").gameObject;
			// The sign handler calls OnEventProgressComplete when its progress animation ends,
			// which moves the door to DS_EventWait.
			Doors[i].SignInst.GetComponent<DoorSignHandler>().OnProgressComplete = new DoorSignHandler.ProgressComplete(OnEventProgressComplete);
			
			Doors[i].ItemInst = null;
		}
		
		// One drag segment per door. Dragging stays off until the step 2 message turns it on.
		uiDragPanel.GetComponent<UIGamePanel>().Segments = 5;
		uiDragPanel.GetComponent<UIGamePanel>().EnableDrag = false;
	}

	void Update () {

		switch (ePhase) {
			case TutorialPhase.InitGame:
				InitStage();
				break;

			case TutorialPhase.StartCountDown:
				// The phase changes to WaitCountDown in the same frame, so the coroutine starts
				// only once. WaitCountDown has no case here, so Update idles until the coroutine
				// sets Step1FocusMove.
				StartCoroutine(StartCountDown());
				ePhase = TutorialPhase.WaitCountDown;
				break;
			case TutorialPhase.Step1FocusMove:
				if(!uiFocus.GetComponent<TutorialFocus>().IsMoving) {
					TutorialMessage(TutorialPhase.Step1Message1);
				}
				break;
			// Called every frame. RunDoorEvent moves door 0 through progress, wait, focus and
			// opening, and OnDoorOpened then changes the phase.
			case TutorialPhase.Step1EventOpen:
				RunDoorEvent(0);
				break;

			case TutorialPhase.Step2Standby:
				ProceedStep();
				break;
			case TutorialPhase.Step2FocusMove:
				// Door 3 was started by ProceedStep and must have finished its sign progress
				// (OnEventProgressComplete) before the message appears.
				if(!uiFocus.GetComponent<TutorialFocus>().IsMoving && Doors[3].eState == EDoorState.DS_EventWait) {
					TutorialMessage(TutorialPhase.Step2Message1);
				}
				break;

			// The message button is hidden in this phase, so only the player's drag advances it.
			// CurrentSegment 2 puts door 3 in the centre (iCenterDoor 3, doors 2 to 4 in view).
			case TutorialPhase.Step2Message2:
				UpdateCameraPos();
				UIGamePanel dragcontrol = uiDragPanel.GetComponent<UIGamePanel>();
				if(!dragcontrol.IsMoving && dragcontrol.CurrentSegment == 2) {
					dragcontrol.EnableDrag = false;
					uiMsgBox.SetActive(false);
					// Brings back the button that TutorialMessage hid for Step2Message2.
					uiMsgBox.transform.FindChild("MessageButton").gameObject.SetActive(true);
					uiTouch.GetComponent<TutorialTouch>().Hide();
					ePhase = TutorialPhase.Step2EventOpen;
				}
				break;
			case TutorialPhase.Step2EventOpen:
				// Runs every frame of this phase, which is harmless because the object is already
				// off after the first frame.
				EF_Drag.SetActive(false);
				EF_Drag.animation.Stop("ANI_DragEF");
				RunDoorEvent(3);
				break;

			case TutorialPhase.Step3Standby:
				ProceedStep();
				break;
			case TutorialPhase.Step3FocusMove:
				// Step 3 shows no message before opening. Door 4 opens as soon as its wait state
				// and the focus are both ready.
				if(!uiFocus.GetComponent<TutorialFocus>().IsMoving && Doors[4].eState == EDoorState.DS_EventWait) {
					ePhase = TutorialPhase.Step3EventOpen;
				}
				break;
			case TutorialPhase.Step3EventOpen:
				RunDoorEvent(4);
				break;
			case TutorialPhase.Step3WaitPass:
			// Both phases go through ProceedStep, which branches on ePhase.
			case TutorialPhase.Step4Standby:
				ProceedStep();
				break;
			case TutorialPhase.Step4PlayGame:
				// Re-enabled every frame because both the failure and the completion paths turn
				// dragging off.
				uiDragPanel.GetComponent<UIGamePanel>().EnableDrag = true;
				ProceedStep();
				break;
			
			case TutorialPhase.Step4FocusMove:
				if(!uiFocus.GetComponent<TutorialFocus>().IsMoving) {
					TutorialMessage(TutorialPhase.Step4Message1);
				}
				break;
		}
	}
	
	private void InitStage() {
		// DisplayStartCountDown must come before the countdown phase because StartCountDown uses
		// its instance.
		uiFocus.GetComponent<TutorialFocus>().StandBy ();

		DisplayStartCountDown();

		StageInfo = GameInfo.Singleton.GetStageInfo(0);
		StageInfo.Status = new StageStatus();
		
		// Sets the target to 5 piggies (3 + 2). The render inside it does nothing yet because the
		// icons are only built by MakeClearPigsCount below.
		ResetClearPigsCount(2);
		StageInfo.bAppearBoss = false;
		StageInfo.iDoorCount = 5;
		
		MakeClearPigsCount();

		SSkinInfo skin = GameInfo.Singleton.GetSkinInfo(GameInfo.Singleton.User.EquippedSkin.iIndex);
		uiPortrait.GetComponent<UISprite>().atlas = GameInfo.Singleton.GetPortrait(skin.sIcon);

		RenderUserHealth();
		RenderUserScore();

		UpdateCameraPos();
		
		ePhase = TutorialPhase.StartCountDown;
	}

	/// <summary>
	/// Only slot 0 gets a target: NT_Piggy with 3 + Addition. The first call passes 2 for a target
	/// of 5. A step 4 retry passes nothing, giving 3.
	/// </summary>
	private void ResetClearPigsCount(int Addition = 0) {
		for(int i = 0 ; i < 3 ; ++i) {
			if(i == 0) {
				StageInfo.ClearNpc[i] = ENPCType.NT_Piggy;
				StageInfo.iNpcCount[i] = 3 + Addition;
			} else {
				StageInfo.ClearNpc[i] = ENPCType.NT_None;
				StageInfo.iNpcCount[i] = 0;
			}
		}
		RenderClearPigsCount ();
	}

	/// <summary>
	/// Score is set to 260 whatever was earned before, and health goes back to one life.
	/// </summary>
	private void ResetUserStatus() {
		iUserHealth = 1;
		StageInfo.Status.iScore = 260;
		RenderUserHealth();
		RenderUserScore();
	}

	private IEnumerator StartCountDown() {
		
		StartCountDownInst.animation.Play("ANI_Count");
		
		// The countdown animation gets 2 seconds before the focus moves to the first door sign.
		yield return new WaitForSeconds(2f);
		
		ePhase = TutorialPhase.Step1FocusMove;
		uiFocus.GetComponent<TutorialFocus>().StartFocusOn(new Vector3(-125, -298, 0), new Vector3(0.56f, 0.56f, 1f));
	}

	private void DisplayStartCountDown() {
		StartCountDownInst = Instantiate(uiStartCountDown, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		StartCountDownInst.transform.parent = uiEffectPanel.transform;
		StartCountDownInst.transform.localScale = new Vector3(512, 137, 1);
		StartCountDownInst.transform.localPosition = new Vector3(0, 0, -10);
	}

	private void TutorialMessage(TutorialPhase phase) {
		// The phase is set before the switch, so the message box reports this phase when clicked.
		// Phases not listed keep the previous text.
		ePhase = phase;

		TutorialMsgBox MsgBox = uiMsgBox.transform.FindChild("MessageButton").gameObject.GetComponent<TutorialMsgBox>();
		MsgBox.Phase = phase;

		switch (ePhase) {
			case TutorialPhase.Step1Message1:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor1_DoorIcon];
				break;

			case TutorialPhase.Step1Message2:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor2_DoorIconProgress];
				break;

			case TutorialPhase.Step1Message3:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor3_Piggy];
				break;

			case TutorialPhase.Step1Message4:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor4_HowtoKill];
				// Hiding the button means this step can only end by killing the NPC; RemoveNPC
				// shows the button again.
				uiMsgBox.transform.FindChild("MessageButton").gameObject.SetActive(false);
				break;

			case TutorialPhase.Step2Message1:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor5_AnotherPig];
				break;

			case TutorialPhase.Step2Message2:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor6_Drag];
				uiMsgBox.transform.FindChild("MessageButton").gameObject.SetActive(false);
				break;

			case TutorialPhase.Step3Message1:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor7_Zombie];
				break;

			case TutorialPhase.Step3Message2:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor8_DontEat];
				break;

			case TutorialPhase.Step3WaitFail:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor9_ZombieFail];
				break;

			case TutorialPhase.Step3Completed:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor10_ZombiePass];
				break;

			case TutorialPhase.Step4Message1:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor11_ClearCondition];
				break;

			case TutorialPhase.Step4Message2:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor12_LeftPigs];
				break;

			case TutorialPhase.Step4Message3:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor13_StartPlay];
				break;

			case TutorialPhase.Step4PlayFail:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor14_PlayFail];
				break;

			case TutorialPhase.Step4Completed:
				MsgBox.Message = GameInfo.StringTable[StringId.Tutor15_Complete];
				break;
		}

		if(!uiMsgBox.activeInHierarchy) uiMsgBox.SetActive(true);
	}

	void OnMsgBoxButton(TutorialPhase phase) {
		// Maps the phase that was on screen to the next step. Phases with no case ignore the
		// click.
		switch (phase) {
			case TutorialPhase.Step1Message1:
				TutorialMessage(TutorialPhase.Step1Message2);
				break;

			case TutorialPhase.Step1Message2:
				uiMsgBox.SetActive(false);
				ePhase = TutorialPhase.Step1EventOpen;
				break;

			case TutorialPhase.Step1Message3:
				TutorialMessage(TutorialPhase.Step1Message4);
				uiTouch.GetComponent<TutorialTouch>().ShowAt(new Vector3(-410, -150, 0), HandMove.VibUpDown);
                // OnDoorOpened disabled this collider, so the NPC can only be hit after the player
                // has read the message.
                Doors[0].NpcInst.GetComponent<BoxCollider>().enabled = true;
				break;

			case TutorialPhase.Step2Message1:
				TutorialMessage(TutorialPhase.Step2Message2);
				EF_Drag.SetActive(true);
				EF_Drag.animation.Play("ANI_DragEF");
				uiDragPanel.GetComponent<UIGamePanel>().EnableDrag = true;
				break;

			case TutorialPhase.Step3Message1:
				TutorialMessage(TutorialPhase.Step3Message2);
				break;

			case TutorialPhase.Step3Message2:
				uiMsgBox.SetActive(false);
				// From here the Step3WaitPass timer in ProceedStep runs 2.5 s. If the NPC dies
				// first, OnNpcDead shows the fail message; if it survives, act mode 3 is set and
				// the step passes.
				Doors[4].NpcInst.GetComponent<NPCManager>().SetActMode(2);
                Doors[4].NpcInst.GetComponent<BoxCollider>().enabled = true;
				ePhase = TutorialPhase.Step3WaitPass;
				break;

			case TutorialPhase.Step3WaitFail:
				uiMsgBox.SetActive(false);
				// Going back to Step3Standby makes ProceedStep start door 4 again after 0.5 s.
				ResetUserStatus();
				ePhase = TutorialPhase.Step3Standby;
				break;

			case TutorialPhase.Step3Completed:
				uiMsgBox.SetActive(false);
				ePhase = TutorialPhase.Step4Standby;
				break;

			case TutorialPhase.Step4Message1:
				TutorialMessage(TutorialPhase.Step4Message2);
				break;

			case TutorialPhase.Step4Message2:
				TutorialMessage(TutorialPhase.Step4Message3);
				break;

			case TutorialPhase.Step4Message3:
				uiMsgBox.SetActive(false);
				uiFocus.SetActive(false);
				ePhase = TutorialPhase.Step4PlayGame;
				break;

			case TutorialPhase.Step4PlayFail:
				uiMsgBox.SetActive(false);
				uiFocus.GetComponent<TutorialFocus>().StandBy();
				uiFocus.SetActive(true);
				// No Addition is passed, so the retry target is 3 piggies instead of the 5 set at
				// first.
				ResetClearPigsCount();
				ResetUserStatus();
				ePhase = TutorialPhase.Step4Standby;
				break;

			case TutorialPhase.Step4Completed:
				// The flag is saved before the scene loads, so the next scene reads the completed
				// tutorial. CanEnterInfinite chooses between SelectMode and stage 0 on normal
				// difficulty.
				GameInfo.Singleton.User.HadRunTutorial = true;
				GameInfo.Singleton.SavePlayerInfo();
				
				if(GameInfo.Singleton.User.CanEnterInfinite == true) Application.LoadLevel("SelectMode");
				else {
					GameInfo.Singleton.CurrentStage = 0;
					GameInfo.Singleton.eGameMode = EGameMode.GM_Stage;
					GameInfo.Singleton.eGameDifficulty = EGameDifficultyMode.GDM_Normal;
					Application.LoadLevel("Stage_Window");
				}
				break;
		}
	}

	/// <summary>
	/// Works in two passes over successive frames. A closed door starts its sign (EventProgress).
	/// Once the sign completes (EventWait), the focus is sent to the door and bEventPause is set.
	/// While paused, the method returns early until the focus stops, then picks the NPC type by
	/// phase and plays the open animation, which ends in OnDoorOpened.
	/// </summary>
	private void RunDoorEvent(int iDoor) {
		if(bEventPause) {
			if(Doors[iDoor].eState == EDoorState.DS_EventWait && !uiFocus.GetComponent<TutorialFocus>().IsMoving) {

				if(ePhase == TutorialPhase.Step1EventOpen || ePhase == TutorialPhase.Step2EventOpen) Doors[iDoor].eNpcType = ENPCType.NT_Piggy;
				else if(ePhase == TutorialPhase.Step3EventOpen) Doors[iDoor].eNpcType = ENPCType.NT_Undead;

				Doors[iDoor].eState = EDoorState.DS_EventOpening;
				Doors[iDoor].DoorInst.transform.FindChild("2_Door_Animation").gameObject.animation.Play("Ani_Door_Open");
				bEventPause = false;
			} else return;
		}

		if(Doors[iDoor].eState == EDoorState.DS_Closed) {
			Doors[iDoor].SignInst.animation.Play("ANI_Door_M_Start");
			Doors[iDoor].eState = EDoorState.DS_EventProgress;
		}
		else if(Doors[iDoor].eState == EDoorState.DS_EventWait) {
			Doors[iDoor].fStateElapsed += Time.deltaTime;
			// Only step 1 waits 0.5 s after the sign completes. When ProceedStep calls this in a
			// Standby phase, none of these branches match, so only the sign starts.
			if(ePhase == TutorialPhase.Step1EventOpen && Doors[iDoor].fStateElapsed > 0.5f) {
				// These x values (-426, 0, 426) match the effect offsets for the left, centre and
				// right doors in view.
				uiFocus.GetComponent<TutorialFocus>().StartFocusOn(new Vector3(-426, -40, 0), new Vector3(1.9f, 1.9f, 1f));
				bEventPause = true;
			} else if (ePhase == TutorialPhase.Step2EventOpen) {
				uiFocus.GetComponent<TutorialFocus>().StartFocusOn(new Vector3(0, -40, 0), new Vector3(1.9f, 1.9f, 1f));
				bEventPause = true;
			} else if (ePhase == TutorialPhase.Step3EventOpen) {
				uiFocus.GetComponent<TutorialFocus>().StartFocusOn(new Vector3(426, -40, 0), new Vector3(1.9f, 1.9f, 1f));
				bEventPause = true;
			}
		}
		else if(Doors[iDoor].eState == EDoorState.DS_EventOpen) {}
	}

	private void OnEventProgressComplete(int iDoor) {
		// Resets the timer so both the step 1 delay and the RunEvent hold time count from the
		// moment the sign finishes.
		Doors[iDoor].eState = EDoorState.DS_EventWait;
		Doors[iDoor].fStateElapsed = 0.0f;
	}

	private void OnDoorOpened(int iDoor) {
		// An NPC is spawned only for a door in DS_EventOpening. Play mode passes false for
		// bManualCtrl, while the scripted steps keep true and drive act modes themselves.
		if(Doors[iDoor].eState == EDoorState.DS_EventOpening) {
			if(ePhase == TutorialPhase.Step4PlayGame)
				MakeNPC(ref Doors[iDoor], false);
			else
				MakeNPC(ref Doors[iDoor]);
			Doors[iDoor].eState = EDoorState.DS_EventOpen;
		}

		if(ePhase == TutorialPhase.Step1EventOpen) {
            // Stops the NPC being hit until the Step1Message3 button turns the collider back on.
            Doors[iDoor].NpcInst.GetComponent<BoxCollider>().enabled = false;
			TutorialMessage(TutorialPhase.Step1Message3);
		} else if(ePhase == TutorialPhase.Step2EventOpen) {
            uiTouch.GetComponent<TutorialTouch>().ShowAt(new Vector3(0, -150, 0), HandMove.VibUpDown);
        } else if(ePhase == TutorialPhase.Step3EventOpen) {
            Doors[iDoor].NpcInst.GetComponent<BoxCollider>().enabled = false;
            TutorialMessage(TutorialPhase.Step3Message1);
		}
	}

	private void OnDoorClosed(int iDoor) {
		Doors[iDoor].fStateElapsed = 0.0f;
		Doors[iDoor].eState = EDoorState.DS_Closed;

		// Door 0 closing after the piggy is killed ends step 1, and door 3 closing ends step 2. In
		// play, closing frees a slot for PlayGame.
		if(ePhase == TutorialPhase.Step1Message4) {
			ePhase = TutorialPhase.Step2Standby;
		} else if(ePhase == TutorialPhase.Step2EventOpen) {
			ePhase = TutorialPhase.Step3Standby;
		} else if(ePhase == TutorialPhase.Step4PlayGame) {
			iCurrentEventCount--;
		}
	}

	private void MakeNPC(ref SDoorInfo Door, bool bManualCtrl = true) {
		// The door is passed by ref because Doors holds structs; without ref, NpcInst would be set
		// only on a copy. The prefab and the sNpcInfo entry are both chosen by the same type
		// index.
		Door.NpcInst = Instantiate(NpcClass[(int)Door.eNpcType], Vector3.zero, Quaternion.identity) as GameObject;
		NPCManager Manager = Door.NpcInst.GetComponent<NPCManager>();

		Door.NpcInst.transform.parent = Door.DoorInst.transform;
		Door.NpcInst.transform.localScale = new Vector3(1, 1, 1);
		Door.NpcInst.transform.localPosition = Vector3.zero;

		Manager.RemoveNPC = new NPCManager.removeNPC(RemoveNPC);
		Manager.NpcDamageEffect = new NPCManager.npcDamageEffect(NpcDamageEffect);
		Manager.OnNpcDead = new NPCManager.onNpcDead(OnNpcDead);
		
		Manager.UserPoint = new NPCManager.userPoint(UserPoint);
		Manager.UserDamage = new NPCManager.userDamage(UserDamage);
		
		Manager.ScoreEffect = new NPCManager.scoreEffect(ScoreEffect);
		Manager.RibEffect = new NPCManager.ribEffect(RibEffect);
		Manager.bManualChangeMode = bManualCtrl;

		Manager.SetNpcInfo(StageInfo.sNpcInfo[(int)Door.eNpcType], Door.iIndex);
		Manager.SetActMode(1);
	}
	
	/// <summary>
	/// The NPC calls this when it leaves. The door stays in DS_EventClosing until the close
	/// animation reports back through OnDoorClosed.
	/// </summary>
	private void RemoveNPC(int iDoor) {
		Destroy(Doors[iDoor].NpcInst);
		Doors[iDoor].NpcInst = null;
		
		if(ePhase == TutorialPhase.Step1Message4) {
			uiMsgBox.SetActive(false);
			uiMsgBox.transform.FindChild("MessageButton").gameObject.SetActive(true);
			uiTouch.GetComponent<TutorialTouch>().Hide();
		} else if (ePhase == TutorialPhase.Step2EventOpen) {
			uiTouch.GetComponent<TutorialTouch>().Hide();
		}

		Doors[iDoor].SignInst.animation.Play("ANI_Door_M_End");
		Doors[iDoor].DoorInst.transform.FindChild("2_Door_Animation").gameObject.animation.Play("Ani_Door_Closed");
		Doors[iDoor].eState = EDoorState.DS_EventClosing;
	}

	private void OnNpcDead(ENPCType eNpcType) {
		// Counts the kill toward the clear targets before anything else, so the display and the
		// completion check see the new counts.
		bool bCountClear = CheckClearNpcCount(eNpcType);
		RenderClearPigsCount();

		// In step 3 any death counts as failure because the lesson is to leave the undead alone.
		// In step 4 only meeting the full target ends play.
		if(ePhase == TutorialPhase.Step3WaitPass) {
			TutorialMessage(TutorialPhase.Step3WaitFail);
		} else if (ePhase == TutorialPhase.Step4PlayGame && bCountClear) {
			uiDragPanel.GetComponent<UIGamePanel>().EnableDrag = false;
			ClearDoorEvents();
			TutorialMessage(TutorialPhase.Step4Completed);
		}
	}

	private void ProceedStep() {
		// One shared timer serves every phase that uses this method; each branch clears it when
		// its wait ends.
		fStepWaitTime += Time.deltaTime;

		if(ePhase == TutorialPhase.Step2Standby) {
			if(fStepWaitTime > 0.5f) {
				fStepWaitTime = 0.0f;
				// Starts door 3's sign now, so it is already counting while the focus moves to it
				// in Step2FocusMove.
				RunDoorEvent(3);
				uiFocus.GetComponent<TutorialFocus>().StartFocusOn(new Vector3(116, -300, 0), new Vector3(0.56f, 0.56f, 1f));
				ePhase = TutorialPhase.Step2FocusMove;
			}
		} else if (ePhase == TutorialPhase.Step3Standby) {
			if(fStepWaitTime > 0.5f) {
				fStepWaitTime = 0.0f;
				RunDoorEvent(4);
				uiFocus.GetComponent<TutorialFocus>().StartFocusOn(new Vector3(196, -300, 0), new Vector3(0.56f, 0.56f, 1f));
				ePhase = TutorialPhase.Step3FocusMove;
			}
		} else if (ePhase == TutorialPhase.Step3WaitPass) {
			if(fStepWaitTime > 2.5f) {
				fStepWaitTime = 0.0f;
				Doors[4].NpcInst.GetComponent<NPCManager>().SetActMode(3);
				TutorialMessage(TutorialPhase.Step3Completed);
			}
		} else if (ePhase == TutorialPhase.Step4Standby) {
			if(fStepWaitTime > 0.5f) {
				fStepWaitTime = 0.0f;
				uiFocus.GetComponent<TutorialFocus>().StartFocusOn(new Vector3(527, 315, 0), new Vector3(0.5f, 0.5f, 1f));
				ePhase = TutorialPhase.Step4FocusMove;
			}
		} else if (ePhase == TutorialPhase.Step4PlayGame) {
			UpdateCameraPos();
			ProcessTime();
			RenderUserScore();
			RenderUserHealth();
			// Health is checked before PlayGame so no new doors open on the frame the attempt
			// fails.
			if(iUserHealth <= 0) {
				uiDragPanel.GetComponent<UIGamePanel>().EnableDrag = false;
				ClearDoorEvents();
				TutorialMessage(TutorialPhase.Step4PlayFail);
			} else {
				PlayGame();
			}
		}
	}

	/// <summary>
	/// Puts every door with an event back to the closed sprite and sign at once, without the close
	/// animation, then sets the event count to 0 to match the all-closed doors.
	/// </summary>
	private void ClearDoorEvents() {
		for(int i = 0 ; i < StageInfo.iDoorCount ; ++i) {
			if(Doors[i].eState != EDoorState.DS_Closed) {
				if(Doors[i].NpcInst != null) {
					Destroy(Doors[i].NpcInst);
					Doors[i].NpcInst = null;
				}
				Doors[i].DoorInst.transform.FindChild ("2_Door_Animation").gameObject.animation.Stop();
				Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject.GetComponent<UISprite>().spriteName = "1_Door_1";
				Doors[i].SignInst.animation.Stop();
				Doors[i].SignInst.transform.FindChild("UI_DM").gameObject.GetComponent<UISprite>().spriteName = "UI_DM_0";
				Doors[i].eState = EDoorState.DS_Closed;
			}
		}
		iCurrentEventCount = 0;
	}

	private void UpdateCameraPos() {
		// Marks the centre door and its two neighbours as in view. For example, segment 0 gives
		// iCenterDoor 1 and doors 0 to 2. Segment 2 gives iCenterDoor 3 and doors 2 to 4.
		iCenterDoor = uiDragPanel.GetComponent<UIGamePanel>().CurrentSegment + 1;
		for (int i = 0 ; i < StageInfo.iDoorCount ; ++i) {
			DoorSignHandler DoorSign = Doors[i].SignInst.GetComponent<DoorSignHandler>();
			if(iCenterDoor - 1 <= i && i <= iCenterDoor + 1) {
				Doors[i].bInViewport = true;
				DoorSign.GetChild("UI_DM").transform.localScale = new Vector3(65.0f, 88.0f, 1);
				DoorSign.GetChild ("UI_DMN").transform.localScale = new Vector3(35, 35, 1);
				DoorSign.GetChild ("UI_DM_BG").GetComponent<UISprite>().spriteName = "UI_DM_BG_2";
				DoorSign.GetChild ("UI_DMN").GetComponent<UISprite>().color = Color.red;
			} else {
				Doors[i].bInViewport = false;
				DoorSign.GetChild("UI_DM").transform.localScale = new Vector3(52.0f, 70.0f, 1);
				DoorSign.GetChild ("UI_DMN").transform.localScale = new Vector3(35, 35, 1);
				DoorSign.GetChild ("UI_DM_BG").GetComponent<UISprite>().spriteName = "UI_DM_BG_1";
				DoorSign.GetChild ("UI_DMN").GetComponent<UISprite>().color = Color.white;
			}
		}
	}

	private void ProcessTime() {
		// Called without a point, CheckCombo only expires a stale combo.
		CheckCombo();
		for(int i = 0 ; i < StageInfo.iDoorCount ; ++i) {
			// Closed doors gather time toward PlayGame's 2.5 s cooldown, and waiting doors gather
			// time toward the hold time checked in RunEvent.
			if(Doors[i].eState == EDoorState.DS_Closed || Doors[i].eState == EDoorState.DS_EventWait) {
				Doors[i].fStateElapsed += Time.deltaTime;
			}
		}
	}

	private void PlayGame() {
		RunEvent();
		
		// The integer Random.Range excludes its maximum. For example, iMaxEvents 3 with 1 active
		// gives 2, then 0 or 1 tries. Exactly 1 free slot always gives one try.
		int iNewEvents = StageInfo.iMaxEvents - iCurrentEventCount;
		if(iNewEvents > 1) iNewEvents = Random.Range(0, iNewEvents);
		
		for(int i = 0 ; i < iNewEvents ; ++i) {
			// A try that lands on a busy or still-cooling door is simply lost; it is not retried
			// this frame.
			int iNewDoorIndex = Random.Range(0, StageInfo.iDoorCount);
			if(Doors[iNewDoorIndex].eState == EDoorState.DS_Closed) {
				if(Doors[iNewDoorIndex].fStateElapsed >= (bIsFirstEvent ? 0.0f : 2.5f)) {
					Doors[iNewDoorIndex].SignInst.animation.Play("ANI_Door_M_Start");
					Doors[iNewDoorIndex].eState = EDoorState.DS_EventProgress;
					iCurrentEventCount++;
				}
			}
		}
		if(bIsFirstEvent) bIsFirstEvent = false;
	}

	private void RunEvent() {
		UIGamePanel DragControl = uiDragPanel.GetComponent<UIGamePanel>();
		// No door opens while the view is being dragged, so bInViewport reflects a settled
		// position.
		if(DragControl.IsMoving) return;

		for(int i = 0 ; i < StageInfo.iDoorCount ; ++i) {
			if(Doors[i].eState == EDoorState.DS_EventWait && Doors[i].NpcInst == null) {
				if(Doors[i].bInViewport) {
					Doors[i].eNpcType = SelectNpcType();
					Doors[i].eState = EDoorState.DS_EventOpening;
					Doors[i].DoorInst.transform.FindChild("2_Door_Animation").gameObject.animation.Play("Ani_Door_Open");
				} else {
					// A waiting door that is out of view starts its disappear animation within the
					// last second of fEventHoldTime.
					if(Doors[i].fStateElapsed >= StageInfo.fEventHoldTime - 1.0f) {
						Doors[i].SignInst.animation.Play("ANI_Door_M_Disappear");
					}
				}
			}
		}
	}

	private ENPCType SelectNpcType() {
		// Integer division by 100 buckets the roll. For example, 6050 gives 60 and an undead,
		// while 5999 gives 59 and a piggy.
		int iNpcPoint = GameInfo.Singleton.Prob.PickRandom () / 100;
		
		if(iNpcPoint >= 60) {
			return ENPCType.NT_Undead;
		} else {
			return ENPCType.NT_Piggy;
		}
	}

	private void MakeClearPigsCount() {
		int iClearPigCount = 0;
		// Runs from slot 2 down so the highest slot sits at x 0 and each lower one 80 units
		// further left. With only slot 0 set, the tutorial icon sits at x 0.
		for(int i = 2 ; i >= 0 ; --i) {
			if(StageInfo.ClearNpc[i] != ENPCType.NT_None) {
				uiClearPigs[i] = Instantiate(uiClearPigNormal, Vector3.zero, Quaternion.identity) as GameObject;
				uiClearPigs[i].transform.parent = uiClearCount.transform;
				uiClearPigs[i].transform.localScale = new Vector3(1, 1, 1);
				uiClearPigs[i].transform.localPosition = new Vector3(-iClearPigCount * 80, 0, 0);
				
				// The sprite name uses the type value plus one.
				uiClearPigs[i].transform.FindChild("UI_PiggyType_Piggy_1").gameObject.GetComponent<UISprite>().spriteName = "NPC_Type_" + ((int)StageInfo.ClearNpc[i] + 1).ToString();
				uiClearPigs[i].transform.FindChild ("UI_PiggyType_Label_1").gameObject.GetComponent<UILabel>().text = StageInfo.iNpcCount[i].ToString();
				iClearPigCount++;
			}
		}
		
		// The boss icon follows the last count icon, at -iClearPigCount * 80.
		if(StageInfo.bAppearBoss) {
			uiClearPigs[3] = Instantiate(uiClearPigBoss, Vector3.zero, Quaternion.identity) as GameObject;
			uiClearPigs[3].transform.parent = uiClearCount.transform;
			uiClearPigs[3].transform.localScale = new Vector3(1, 1, 1);
			uiClearPigs[3].transform.localPosition = new Vector3(-iClearPigCount * 80, 0, 0);
		}
	}

	private void RenderClearPigsCount() {
		for(int i = 0 ; i < 3 ; ++i) {
			if(uiClearPigs[i] != null) {
				uiClearPigs[i].transform.FindChild("UI_PiggyType_Label_1").gameObject.GetComponent<UILabel>().text = StageInfo.iNpcCount[i].ToString();
			}
		}
	}

	private bool CheckClearNpcCount(ENPCType eNpcType) {
		// Decrements the first positive slot whose type matches the kill. It returns true only if
		// no positive count remains. For example, [1,0,0] with a piggy kill becomes [0,0,0] and
		// returns true, while [3,0,0] becomes [2,0,0] and returns false. A kill whose type matches
		// no slot leaves every count unchanged.
		bool bClearPassed = true;
		
		for(int i = 0 ; i < 3 ; ++i) {
			if(StageInfo.iNpcCount[i] > 0) {
				if(StageInfo.ClearNpc[i] == eNpcType) {
					if(--StageInfo.iNpcCount[i] > 0) {
						bClearPassed = false;
						break;
					}
				} else {
					bClearPassed = false;
				}
			}
		}
		return bClearPassed;
	}

	private void NpcDamageEffect(int iDoor) {
		GameObject EF_NpcDamage = Doors[iDoor].DoorInst.transform.FindChild("EF_Damage").gameObject;
		EF_NpcDamage.animation.Play("ANI_EF_Damage");
	}

	private EComboPoint CheckCombo(bool bRequestByPoint = false) {
		EComboPoint cp = EComboPoint.CP_None;
		
		// Uses the real-time clock, so a change of Time.timeScale does not stretch the combo
		// window.
		float fPointTime = Time.realtimeSinceStartup - fLastPointTime;
		float fLenCombo = GameInfo.Singleton.User.GetItemSkillCaps(EItemSkill.LengthenCombo);
		
		if(bRequestByPoint) {
			// With no LengthenCombo bonus: a hit 0.8 s after the last one is Excellent, at 2 s it
			// is Normal, and at 4 s the combo resets to 0.
			if(fPointTime <= 3.0f + fLenCombo) {
				iComboCount++;
				
				if(fPointTime <= 1.0f + fLenCombo) cp = EComboPoint.CP_Excellent;
				else cp = EComboPoint.CP_Normal;
			} else {
				iComboCount = 0;
				cp = EComboPoint.CP_None;
			}
			
			if(iComboCount > StageInfo.Status.iMaxCombo) StageInfo.Status.iMaxCombo = iComboCount;
			
			// Only hits move this timestamp. The per-frame call just checks against it.
			fLastPointTime = Time.realtimeSinceStartup;
		} else if (iComboCount > 0 && fPointTime > 3.0f + fLenCombo){
			iComboCount = 0;
			cp = EComboPoint.CP_None;
		}
		
		return cp;
	}

	private void UserPoint(int iDoor, int iScore, int iFever, ENPCType eNpcType) {
		EComboPoint cp = CheckCombo (true);
		// Combo bonus uses integer division after the increment in CheckCombo. For example, with
		// base 100 and combo 4, Excellent adds 100 + 400/5 = 180 and Normal adds 100 + 400/10 =
		// 140.
		iScore += GameInfo.Singleton.User.AdditionalScore;
		if(cp == EComboPoint.CP_Excellent) StageInfo.Status.iScore += iScore + iScore * iComboCount / 5;
		else if(cp == EComboPoint.CP_Normal) StageInfo.Status.iScore += iScore + iScore * iComboCount / 10;
		else StageInfo.Status.iScore += iScore;
		
		fFever += iFever * 0.01f;
		// Bonus and boss kills, and hits that break a combo, show no combo popup.
		if(eNpcType != ENPCType.NT_Bonus && eNpcType != ENPCType.NT_Boss && cp != EComboPoint.CP_None) ComboEffect(iDoor);
		RenderUserScore();
	}
	
	private void UserDamage(int iDoor, int iFeverDec) {
		// Any damage also drops the combo to 0. Health and fever are clamped after the change so
		// neither goes negative.
		iUserHealth--;
		fFever -= iFeverDec * 0.01f;
		
		iComboCount = 0;
		
		if(iUserHealth <= 0) iUserHealth = 0;
		if(fFever < 0.0f) fFever = 0.0f;
	
		if(Doors[iDoor].eNpcType == ENPCType.NT_Undead) MakeEffectsInstance (uiNPCDamage[0], iDoor);
		else if(Doors[iDoor].eNpcType == ENPCType.NT_Iron) MakeEffectsInstance (uiNPCDamage[1], iDoor);
		else if(Doors[iDoor].eNpcType == ENPCType.NT_Kungfu) MakeEffectsInstance (uiNPCDamage[2], iDoor);
		else if(Doors[iDoor].eNpcType == ENPCType.NT_Rambo) MakeEffectsInstance (uiNPCDamage[3], iDoor);
		else if(Doors[iDoor].eNpcType == ENPCType.NT_Star) MakeEffectsInstance (uiNPCDamage[4], iDoor);
	}
	
	public void MakeEffectsInstance (GameObject uiEffect, int iDoorIndex) {
		iCenterDoor = uiDragPanel.GetComponent<UIGamePanel>().CurrentSegment;
		
		// Converts the door index to a position relative to the view. x = (door - segment - 1) *
		// 426, so door 3 at segment 2 lands at 0 and door 4 at 426.
		iDoorIndex -= iCenterDoor;
		
		GameObject UIInst = Instantiate(uiEffect, Vector3.zero, Quaternion.identity) as GameObject;
		UIInst.transform.parent = uiEffectPanel.transform;
		UIInst.transform.localScale = new Vector3(1, 1, 1);
		UIInst.transform.localPosition = new Vector3((iDoorIndex - 1) * 426, 0, -11.0f);
	}

	private void ScoreEffect(int iDoorIndex) {
		iCenterDoor = uiDragPanel.GetComponent<UIGamePanel>().CurrentSegment;
		
		iDoorIndex -= iCenterDoor;

		GameObject uiEffect = Instantiate (uiScoreEffect, Vector3.zero, Quaternion.identity) as GameObject;
		uiEffect.transform.parent = uiEffectPanel.transform;
		uiEffect.transform.localScale = new Vector3(1, 1, 1);
		uiEffect.transform.localPosition = new Vector3((iDoorIndex - 1) * 426 - 77, -30, -11.0f);
		uiEffect.GetComponent<PointEffectHandler>().uiFlyTarget = uiScoreIcon;
		// Shows the running total score, formatted with group separators, not the points of this
		// single hit.
		uiEffect.transform.FindChild("Score_Count").GetComponent<UILabel>().text = StageInfo.Status.iScore.ToString("n0");
		uiEffect.animation.Play("ANI_EF_Score");
	}

	private void RibEffect(int iDoorIndex, float fRecover) {
		iCenterDoor = uiDragPanel.GetComponent<UIGamePanel>().CurrentSegment;
		iDoorIndex -= iCenterDoor;
		
		GameObject uiEffect = Instantiate (uiRibEffect, Vector3.zero, Quaternion.identity) as GameObject;
		uiEffect.transform.parent = uiEffectPanel.transform;
		uiEffect.transform.localScale = new Vector3(1, 1, 1);

		// The integer Random.Range gives 0, 1 or 2, so the last else covers 0.
		int iPos = Random.Range(0, 3);
		if(iPos == 1) uiEffect.transform.localPosition = new Vector3((iDoorIndex - 1) * 426 -148, 76, -11.0f);
		else if(iPos == 2) uiEffect.transform.localPosition = new Vector3((iDoorIndex - 1) * 426 + 56, 59, -11.0f);
		else uiEffect.transform.localPosition = new Vector3((iDoorIndex - 1) * 426 -63, 100, -11.0f);

		// The popup flies toward the portrait, and its label shows the recovery rounded by the n0
		// format.
		uiEffect.GetComponent<PointEffectHandler>().uiFlyTarget = uiPortrait;
		uiEffect.transform.FindChild("Rip_Count").GetComponent<UILabel>().text = fRecover.ToString("n0");
		uiEffect.animation.Play("ANI_EF_Rip");
	}

	private void ComboEffect(int iDoorIndex) {
		iCenterDoor = uiDragPanel.GetComponent<UIGamePanel>().CurrentSegment;
		
		iDoorIndex -= iCenterDoor;
		
		GameObject uiEffect = Instantiate (uiComboEffect, Vector3.zero, Quaternion.identity) as GameObject;
		uiEffect.transform.parent = uiEffectPanel.transform;
		uiEffect.transform.localScale = new Vector3(1, 1, 1);

		int iPos = Random.Range(0, 3);
		if(iPos == 1) uiEffect.transform.localPosition = new Vector3((iDoorIndex - 1) * 426 + 24, -160, -11.0f);
		else if(iPos == 2) uiEffect.transform.localPosition = new Vector3((iDoorIndex - 1) * 426 - 171, -148, -11.0f);
		else uiEffect.transform.localPosition = new Vector3((iDoorIndex - 1) * 426 -58, -166, -11.0f);

		uiEffect.GetComponent<PointEffectHandler>().uiFlyTarget = uiComboIcon;
		// Shows the combo count as it stands after the hit's CheckCombo.
		uiEffect.transform.FindChild("Combo_Count").GetComponent<UILabel>().text = iComboCount.ToString();
		uiEffect.animation.Play("ANI_EF_Combo");
	}

	private void RenderUserScore() {
		uiComboCount.GetComponent<UILabel>().text = iComboCount.ToString("n0");
		uiUserScore.GetComponent<UILabel>().text = StageInfo.Status.iScore.ToString("n0");
		uiFeverBar.GetComponent<UIFilledSprite>().fillAmount = fFever;
		// The clear count is refreshed here only when the global mode is GM_Stage. OnNpcDead
		// refreshes it either way.
		if(GameInfo.Singleton.eGameMode == EGameMode.GM_Stage) RenderClearPigsCount ();
	}

	private void RenderUserHealth() {
		// Shows life icons UI_SkinLife1 to UI_SkinLife5 up to iUserHealth. With health 1, only the
		// first is visible.
		for (int i = 0 ; i < 5 ; ++i) {
			if(i < iUserHealth) {
				uiUserHealth.transform.FindChild("UI_SkinLife" + (i + 1)).gameObject.SetActive(true);
			} else {
				uiUserHealth.transform.FindChild("UI_SkinLife" + (i + 1)).gameObject.SetActive(false);
			}
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		// Returns early while the shared game info or the camera is missing, and acts only on
		// pausing, never on resuming.
		if(GameInfo.Singleton == null || uiCamera == null) return;
		if(pauseStatus) GameInfo.Singleton.HandlePauseApplication(uiCamera.transform.FindChild("Anchor_Center").gameObject);
	}
}
