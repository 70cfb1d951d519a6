/*
 * Declares the game's shared enumerations: animation event options, combo grades, door states,
 * effect kinds, body parts, difficulty and game modes, item price, sale, property and skill kinds,
 * NPC types, and level-scaling rules, plus the result codes for equipping an item.
 */
using UnityEngine;

public enum EAnimEventOption
{
	AEO_ChangeFrame,
	AEO_ChangeAnim,
	AEO_ChangeChildSprite
}

public enum EComboPoint
{
	CP_None,
	CP_Normal,
	CP_Excellent
}

public enum EDoorState
{
	DS_Closed,
	DS_EventProgress,
	DS_EventWait,
	DS_EventOpening,
	DS_EventOpen,
	DS_EventClosing
}

public enum EEfType
{
	Combo,
	Score,
	Rib
}

public enum EEventPart
{
	EP_Body,
	EP_Head,
	EP_LHand,
	EP_RHand
}

public enum EGameDifficultyMode
{
	GDM_Normal,
	GDM_Hard
}

public enum EGameMode
{
	GM_Infinite,
	GM_Stage
}

public enum EItemPriceType
{
	None,
	Invalid,
	Gold,
	Ruby,
	GoldAndRuby,
	Cash,
	CashUnlockGold,
	CashIfNoGold
}

public enum EItemProperty
{
	None,
	UniqueEquip
}

public enum EItemSaleType
{
	None,
	ItemShop,
	LevelUp,
	SkinSlot,
	GoldShop,
	RibShop,
	SkinShop,
	Unlock
}

public enum EItemSkill
{
	None,
	DodgeDamage,
	IgnoreFog,
	KillOneShot,
	IncreaseHealth,
	LengthenCombo
}

public enum ELevelUpGoldRule
{
	None,
	IncreaseConstant,
	IncreaseLinear
}

public enum ENPCType
{
	NT_Piggy,
	NT_Undead,
	NT_Rambo,
	NT_Kungfu,
	NT_Iron,
	NT_Dancer,
	NT_Ninja,
	NT_Star,
	NT_FeverPiggy,
	NT_Bonus,
	/// <summary>
	/// NT_None comes last, so it is not the zero value. A default ENPCType is NT_Piggy.
	/// </summary>
	NT_Boss,
	NT_None
}

public enum EPackageType
{
	Package,
	Lottery
}

public enum ESkillType
{
	Skin,
	Item
}

public enum ESkinSkill
{
	None,
	KillOneShot,
	IgnoreUndead,
	ShortenFog,
	KillAll,
	MultipleGold,
	Invincible
}

public enum EVarRule
{
	None,
	IncreaseByLevel,
	DecreaseByLevel,
	IncreaseBy5Level,
	DecreaseBy5Level
}

public enum ItemEquipError
{
	/// <summary>
	/// Success is the zero value, so an unset ItemEquipError reads as success.
	/// </summary>
	Success,
	InvalidArg,
	NoSkin,
	AlreadyEquipped,
	UniqueDuplicated,
	SlotLocked,
	NoInvenSpace
}
