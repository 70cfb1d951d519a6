/*
 * Five stage actions, Exit at zero through BuyStage at four.
 */
using UnityEngine;

public enum StageAction
{
	Exit,
	GoToNext,
	GoToPrev,
	Play,
	BuyStage,
};
