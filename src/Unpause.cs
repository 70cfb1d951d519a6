using UnityEngine;

/// <summary>
/// Choices when leaving pause.
/// </summary>
public enum Unpause
{
	Continue,	// 계속
	Home,		// 메인메뉴
	Quit,		// 게임종료
}
