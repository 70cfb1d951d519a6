using UnityEngine;

// 씬명 상수
public enum SceneName 
{
	/// <summary>
	/// Null is -1 so that no real scene gets it; Logo is 0 and the rest count up from there.
	/// </summary>
	Null 	= -1,
	
	Logo	= 0,
	Loading_Title,
	
	TutorialScene_PlayGame,	// 튜토리얼씬
	Tutorial,
	MainMenu,
	
	SelectMode,					// 모드 선택
	
	StageBook_Window,
	Stage_Window,				// 본게임씬(스테이지 공용)
	OTTWolf,
	
	Score,						// 점수씬
	
	ActiveGame
};
