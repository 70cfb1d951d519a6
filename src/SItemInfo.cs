using UnityEngine;

// 보상 항목 - 보유(보관)/장착(교체), 효과 적용
public struct SItemInfo 
{
	public int			iIndex;
	public string		sName;					// 이름 
	public string 		sIcon;	// 아이콘 텍스처 이름
	
	/// <summary>
	/// Item definitions are value types, so edits to a copy do not reach the stored record.
	/// </summary>
	public EItemSkill	eSkill;
	public EItemProperty eProperty; // 소모, 지속 성향
	
	public int			iMaxStack; // 중첩 개수 한도
	
	/// <summary>
	/// Reward chance table; its meaning per slot is set by the code that reads it.
	/// </summary>
	public int[]		iaPercent; 			// 아이템 보상 확률
	public float		fValue;			// 적용 값
	public int			iDurability; 		// 지속 시간
	public string 		sDesc;	// 설명 
}
