/*
 * Names the main menu's actions and its five buttons.
 */
using UnityEngine;

/// <summary>
/// 메인 메뉴 동작 구분자
/// </summary>
public enum MenuAction
{
	/// <summary>
	/// Actions count up from Exit at zero in declaration order.
	/// </summary>
	Exit,
	
	GoToNext,
	GoToPrev,
	SwitchToChar,
	SwitchToShop,
	
	OpenCharInfo,
	OpenCharInven,
	OpenSkinShop,
	OpenItemShop,
	
	SkinLevelUp,
	SkinState,
	
	SelectItem,
	Purchase,
	ToggleOnOff,
};

public enum MenuBtn
{
	ItemShop, CharInfo, Inventory, Ranking, Option,
};
