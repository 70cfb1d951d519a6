using UnityEngine;

/// <summary>
/// Per-creature tuning; fActTime, fActDamage and fTapDamage are parallel arrays, so keep their
/// lengths matched.
/// </summary>
public struct SNPCInfo
{
	public ENPCType		eNpcType;				// 식육 유형
	public int 			iHealth;				// 체력
	
	public int 			iActMode;			// 행동 유형
	
	public float[]		fActTime;				// 행동 유지 시간
	public float[]		fActDamage;				// 행동 유지 시간동안 받는 데미지
	public float[] 		fTapDamage;				// 탭시 데미지
	
	public int 			iFeverReduce;			// 연타 감소
	
	public int 			iScore;				 	// 점수
	public int 			iFever; 				// 피버 수치	
	public float 		fRecover;				// 회복 수치
}

/// <summary>
/// Stage definition for infinite mode; iNpcProb weights line up with sNpcInfo entries by position.
/// </summary>
public struct SInfiniteInfo 
{
	public int 				iStage;					// 스테이지 (무한 도전)
	public string 			sName;					// 이름
	
	public int 				iDoorCount; 			// 문 개수
	
	public int 				iMaxEvents;				// 이벤트 최대 개수(여러개 나타나는 식육 유형)
	public float			fEventHoldTime;			// 이벤트 동시 출현 유지시간
	
	/// <summary>
	/// Weights are relative, not percentages: weights 1 and 3 give the second creature three
	/// chances in four.
	/// </summary>
	public int[]			iNpcProb;				// 출현 식육 가중치
	public SNPCInfo[]		sNpcInfo;				// 식육 정보
	public StageStatus 		Status; 
}
