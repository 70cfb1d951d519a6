using UnityEngine;


/// <summary>
/// Pairs a skin index with its ownership state.
/// </summary>
public struct SkinElement
{
	public int iIndex;
	public SkinState State;
}


/// <summary>
/// Only one skin is expected to be Equipped at a time.
/// </summary>
public enum SkinState
{
	Equipped, 	// 장착중
	Purchased,	// 구입, 보유중
	NotPossess,	// 미획득
};
