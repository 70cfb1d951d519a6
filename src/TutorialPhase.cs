/*
 * Orders the tutorial's phases from game setup and countdown through four steps; members count up
 * from zero in declaration order.
 */
using UnityEngine;

public enum TutorialPhase
{
	InitGame,
	
	StartCountDown,
	WaitCountDown,
	
	Step1FocusMove,
	Step1Message1,
	Step1Message2,
	Step1EventOpen,
	Step1Message3,
	Step1Message4,
	
	Step2Standby,
	Step2FocusMove,
	Step2Message1,
	Step2Message2,
	Step2EventOpen,
	
	Step3Standby,
	Step3FocusMove,
	Step3EventOpen,
	Step3Message1,
	Step3Message2,
	Step3WaitPass,
	Step3WaitFail,
	Step3Completed,
	
	Step4Standby,
	Step4FocusMove,
	Step4Message1,
	Step4Message2,
	Step4Message3,
	Step4PlayGame,
	Step4PlayFail,
	/// <summary>
	/// Final phase, with value twenty-nine.
	/// </summary>
	Step4Completed
};
