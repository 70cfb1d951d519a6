using UnityEngine;

/// <summary>
/// Package contents; iaItems and iaProbs are parallel, matched by index, and iItemCount gives how
/// many are used.
/// </summary>
public struct SPackageInfo 
{
	public int			iIndex;
	public string		sName;					// 이름 
	public string 		sIcon;	// 아이콘 텍스처 이름
	
	public EPackageType	eType; // 패키지 적용 유형
	
	public int			iItemCount;			// 개수
	public int[]		iaItems;			// 아이템 목록
	public int[]		iaProbs;			// 확률 배열
	
	public string		sDesc;	// 설명	
}
