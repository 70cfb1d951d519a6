using UnityEngine;
using System;

/// <summary>
/// 메뉴에서 어떤 버튼을 눌렸는가
/// </summary> 
[Flags]
public enum MsgBoxId : byte
{
	OK = 1,
	Cancel = 1 << 1,
}

/// <summary>
/// 메시지 박스를 띄운 관리자
/// </summary>
public enum MsgBoxOwner
{
	MainMenuManager,
	StageWindowManager,
	ModeSelectionManager,
	ScoreSceneManager,
	ActiveSceneManager,
};

/// <summary>
/// 어떤 페이지가 활성화 되어있는가 
/// </summary>
public enum MenuPanel
{
	MainMenu,
	CharInfo,
	CharInven,
	SkinShop,
	ItemShop,
	Loading,
	About
};

/// <summary>
/// Payment cap period; None means no limit applies.
/// </summary>
public enum PayLimit 
{
	None,
	Day,
	Month,
};
