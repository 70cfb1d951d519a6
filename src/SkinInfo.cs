using UnityEngine;

/// <summary>
/// Explicit values allow the code to be passed or stored as an int; keep them unchanged.
/// </summary>
public enum SkinLevelUpError
{
	Success			=	0,
	NoEquippedSkin 	= 	1,
	ExceedMaxLevel	= 	2,
	NotEnoughMoney	=	3,
};

/// <summary>
/// Skin definition; iMinLevel to iMaxLevel bounds the level that a level-up may reach.
/// </summary>
public struct SSkinInfo 
{
	public int iIndex;
	public string sName;					// 이름
	public string sIcon;					// 아이콘 텍스처 이름
	
	public int iMinLevel;					// 최소 레벨
	public int iMaxLevel;					// 최대 레벨
	
	public ESkinSkill eSkill;				// 기술 유형
	public int iHealth;						// 체력
	public int iNumSlots;					// 슬롯 개수
	public int iDropGold;					// 고기 판매 금액 
	public int iDropScore;					// 고기 획득 점수
	
	/// <summary>
	/// Each value has its own EVarRule, which decides how that value is applied per level.
	/// </summary>
	public int iPercent;						// 수치 (Percent %)
	public EVarRule ePercentRule;			// 수치 규칙	
	
	public int iValue1;						// 수치 예비 (Point)
	public EVarRule eValue1Rule;			// 수치 예비 규칙
	
	public int iValue2;						// 수치 예비 (Time)
	public EVarRule eValue2Rule;			// 수치 예비 규칙
	
	// 레벨업 관련
	public int iLevelUpGold;				// 레벨업시 필요한 골드		
	public ELevelUpGoldRule eLevelUpGoldRule;	// 레벨업 요구골드 규칙
	
	/// <summary>
	/// iaSlotOpenLevel and iaSlotOpenPrice are indexed per slot and should both have iNumSlots
	/// entries.
	/// </summary>
	public int[] iaSlotOpenLevel;			// 슬롯별 개방 레벨	
	public int[] iaSlotOpenPrice;			// 슬롯별 개방 비용
	
	public string sDesc;					// 설명
}
