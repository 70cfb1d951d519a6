using UnityEngine;
using System;

// 아이템 판매 유형 - 수량/기간/자동&수동
public struct SSaleItem 
{
	/// <summary>
	/// A sale entry; iGold or iCash applies depending on ePriceType, and sPayCode identifies the
	/// payment for cash purchases.
	/// </summary>
	public int 				iProdId;				// 상품 ID
	public int				iIndex;					// 아이템 Index
	public string			sName;					// 이름
	public string 			sIcon;	// 아이콘 텍스처 이름
	
	public int				iProdCount;		// 아이템 수량
	public EItemSaleType 	eSaleType;  // 판매 유형
	public EItemPriceType 	ePriceType; // 가격 구입 유형
	public int				iGold;				// 가격 (게임 화폐)
	public int				iCash;		// 가격 (실제 화폐)
	public string			sPayCode;				// 결제 코드
}
