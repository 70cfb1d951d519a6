/*
 * Identifies the game's message strings: errors, tutorial steps, purchase prompts, payment
 * messages and confirmations. Members take implicit values from zero in declaration order, so
 * inserting or reordering one changes every later value.
 */
using UnityEngine;

public enum StringId
{
	NoSkin,
	SlotLocked,
	UniqueDuplicated,
	NotEnoughGold,
	AlreadyMaxLevel,
	PurchaseSucceeded,
	RequireSelection,
	NoInvenSpace,
	NeedPayInfinite,
	
	StageEnabled,
	
	/// <summary>
	/// Tutorial messages run Tutor1 through Tutor15 in order, from value ten to twenty-four.
	/// </summary>
	Tutor1_DoorIcon,
	Tutor2_DoorIconProgress,
	Tutor3_Piggy,
	Tutor4_HowtoKill,
	
	Tutor5_AnotherPig,
	Tutor6_Drag,
	Tutor7_Zombie,
	Tutor8_DontEat,
	Tutor9_ZombieFail,
	Tutor10_ZombiePass,
	
	Tutor11_ClearCondition,
	Tutor12_LeftPigs,
	Tutor13_StartPlay,
	Tutor14_PlayFail,
	Tutor15_Complete,
	
	/// <summary>
	/// NeedPayChina follows Tutor15_Complete at value twenty-five.
	/// </summary>
	NeedPayChina,
	
	ConfirmUnequipItem,
	AskUnlockItemBuy,
	AskBuyItemInCash,
	AskUnlockItemSlot,
	AskUnlockItemSlotInCash,
	AskBuyRib,
	AskLevelUp10,
	AskBuySkin,
	
	PayMsg0,
	
	ItemBuyUnlockMsg,
	
	ItemBuyMsg,
	
	ItemSlotUnlockMsg,
	
	BuyRibMsg,
	
	LevelUp10Msg,
	
	BuySkinMsg,
	
	ActivateGameMsg,
	
	ActivateChinaMsg,
	
	SendOk,
	
	ItemBuyUnlockOk,
	
	ItemBuyOk,
	
	ItemSlotUnlockOk,
	
	BuyRibOk,
	
	LevelUp10Ok,
	
	BuySkinOk,
	
	ActivateGameOk,
	
	ActivateChinaOk,
	
	BuyGoldMsg,
	
	BuyGoldOk,
	
	PayMsg1,
	
	ExceedDayLimit,
	
	ExceedMonthLimit,
	
	AskActivateGame,
	
	AskBuyGold,
	
	AskBuyRibInShop,
	
	NeedCompleteTutorial,
	
	NeedActivateGame,
	
	NotEnoughRib,
	
	AskBuyGoldInc,
	
	BuyGoldIncMsg,
	
	BuyGoldIncOk,
};
