/*
 * Holds one player's saved state (currency, progress, owned skins with item slots, inventory,
 * stage records and market unlocks) and derives combat values from the equipped skin and the items
 * in its slots. PutOnSkin and the item equip methods refresh the cached caps through
 * UpdateSkinEffect and then UpdateItemEffect, and the property getters read those caches together
 * with definitions fetched from GameInfo.Singleton. The order matters because UpdateSkinEffect
 * also zeroes the item caps. ToJSON writes the state as hand-built JSON text, and FromJSON reads
 * it back with a small tokenizer driving a context state machine. EquipSkin is not serialized, so
 * AdjustSkinSlots or UpdateSkinEffect rebuild it from the persisted bEquipped flags.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class UserInfo
{
	// numerical indexes of SkinSkills
	const int SKillOneShot = 0;
	const int SIgnoreUndead = 1;
	const int SShortenFog = 2;
	const int SKillAll = 3;
	const int SMultiplyGold = 4;
	const int SInvinceVar1 = 5;
	const int SInvinceVar2 = 6;
	/// <summary>
	/// Length of faSkinCaps; the S constants above are its slot indexes, and SInvinceVar2 is the
	/// second value used only by the Invincible skill.
	/// </summary>
	const int MaxSkinSkillVar = 7;

	// numerical index of SkinEffect from ItemSkill
	const int IDodgeDamage = 0;
	const int IIgnoreFog = 1;
	const int IKillOneShot = 2;
	const int IIncHealth = 3;
	const int IIncComboTime = 4;
	/// <summary>
	/// Length of faItemCaps; UpdateItemEffect and GetItemSkillCaps index it with an EItemSkill
	/// value minus one, so these constants must match that numbering.
	/// </summary>
	const int MaxItemSkillVar = 5;

	public string sName; // player/pet name
	/// <summary>
	/// Persisted and reloaded, but the Level property reports the equipped skin's level instead of
	/// this field.
	/// </summary>
	public int iLevel; // player level

	/// <summary>
	/// Stored in the save as a ToBinary long under the key DayDate; FromJSON accepts either DayDate
	/// or PayDate.
	/// </summary>
	public DateTime PayDate = DateTime.MinValue; // time of buying at least something from shop
	public int iGold = 0; // total amount of money to spend
	public int iRuby = 0; // dragon ruby that can be used to level-up skin immediately
	public int iRib = 0; // ammount of ribbon to spend only for revive purpose

	public int iMaxScore = 0; // maximum score can be posted on public scoreboard
	public int iMaxStage = 0; // world + stage user has ever reached
	public int iMaxHardStage = 0; // maximum stage user can access to Hardcore Stage select screen
	public int iDaySpent = 0; // today spent money
	public int iMonthSpent = 0; // cost this month

	public List<UserSkin> UserSkins = new List<UserSkin>(); // list of skins user has
	public List<InvenItem> InvenItems = new List<InvenItem>(); // list of items user has
	public List<StageStatus> Stages = new List<StageStatus>(); // records of the stages user have challenged

	/// <summary>
	/// Product id to unlock flag; a missing key reads as locked in IsMarketItemUnlocked.
	/// </summary>
	public Dictionary<int, bool> MarketStatus = new Dictionary<int, bool>(); // product bought in the market

	/// <summary>
	/// Not serialized; it is rebuilt from the bEquipped flag of a skin in UserSkins.
	/// </summary>
	private UserSkin EquipSkin; // skin currently equipped

	/// <summary>
	/// Nothing in this class assigns it after initialization, so Damage always reports 50.
	/// </summary>
	private int iDamage = 50; // default damage

	// variables below are derived and for saving interim result
	private float[] faSkinCaps = new float[MaxSkinSkillVar]; // skill caps of equipped skin
	private float[] faItemCaps = new float[MaxItemSkillVar]; // skill caps based on equpped items
	/// <summary>
	/// Copied from the equipped skin's definition by UpdateSkinEffect; the Health property adds the
	/// item health bonus on top.
	/// </summary>
	private int iHealth; // skin belonging health for maximum damage
	private int iAdditionalGold; // skin belonging bonus gold
	private int iAdditionalScore; // skin belonging bonus score
	private bool bBoughtInfinite; // infinite stage is purchased
	private bool bBoughtChina; // China stage is purchased
	private bool bRanTutorial; // has run tutorial once


	#region PROPERTIES
	/// <summary>
	/// 유저 이름
	/// </summary>
	public string Name
	{
		get { return sName; }
	}
	/// <summary>
	/// 유저의 현재 레벨
	/// </summary>
	public int Level
	{
		get
		{
			if (EquipSkin != null)
				return EquipSkin.iLevel;
			else
				return 0;
		}
	}
	/// <summary>
	/// 유저의 현재 데미지
	/// </summary>
	public int Damage
	{
		get { return iDamage; }
	}
	/// <summary>
	/// 유저의 현재 체력
	/// </summary>
	public int Health
	{
		// The item IncreaseHealth cap is a float and is truncated here, so a bonus of 12.9 adds
		// 12.
		get { return iHealth + (int)faItemCaps[IIncHealth]; }
	}
	/// <summary>
	/// 현재 장착중인 스킨에 의해 추가적으로 지급되는 금액
	/// </summary>
	public int AdditionalGold
	{
		get { return iAdditionalGold; }
	}
	/// <summary>
	/// 현재 장착중인 스킨에 의해 추가적으로 지급되는 점수
	/// </summary>
	public int AdditionalScore
	{
		get { return iAdditionalScore; }
	}
	/// <summary>
	/// 현재 장착중인 스킨의 스킬
	/// </summary>
	public ESkinSkill SkinSkill
	{
		get
		{
			// Falls back to ESkinSkill.None when no skin is equipped, so callers don't need a null
			// check.
			return (this.EquipSkin != null ?
								GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex).eSkill : ESkinSkill.None);
		}
	}
	/// <summary>
	/// 현재 장착중인 스킨 레벨업에 필요한 금액
	/// </summary>
	public int LevelUpMoney
	{
		get
		{
			if (EquipSkin == null) return 0;
	
			int iMoney = 0;
			SSkinInfo defInfo = GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex);
			// At the definition's max level the cost stays 0; SkinLevelUp checks the max level on
			// its own before it reads this.
			if (EquipSkin.iLevel < defInfo.iMaxLevel)
			{
				// IncreaseConstant charges the base times the next level: a base of 10 at level 3
				// costs 10 * 4 = 40.
				if(defInfo.eLevelUpGoldRule == ELevelUpGoldRule.IncreaseConstant)
					iMoney = defInfo.iLevelUpGold * (EquipSkin.iLevel + 1);
				else if(defInfo.eLevelUpGoldRule == ELevelUpGoldRule.IncreaseLinear)
				{
					// IncreaseLinear sums the base times each level up to the current one: a base
					// of 10 at level 3 costs 10 + 20 + 30 = 60, and at level 0 the loop never runs
					// and the cost is 0.
					for (int i = 1; i <= EquipSkin.iLevel; ++i)
						iMoney += defInfo.iLevelUpGold * i;
				}
			}

			return iMoney;
		}
	}
	/// <summary>
	/// 현재 장착중인 스킨의 스킬의 효능치
	/// </summary>
	public float SkinSkillParam
	{
		get
		{
			if (EquipSkin != null)
			{
				switch (GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex).eSkill)
				{
					case ESkinSkill.KillOneShot:
						// Only KillOneShot stacks an item bonus on top of the skin cap; the other
						// skills return the skin cap alone.
						return faSkinCaps[SKillOneShot] + faItemCaps[IKillOneShot];

					case ESkinSkill.IgnoreUndead:
						return faSkinCaps[SIgnoreUndead];

					case ESkinSkill.ShortenFog:
						return faSkinCaps[SShortenFog];

					case ESkinSkill.KillAll:
						return faSkinCaps[SKillAll];

					case ESkinSkill.MultipleGold:
						return faSkinCaps[SMultiplyGold];

					case ESkinSkill.Invincible:
						return faSkinCaps[SInvinceVar1];
				}
			}
			// Skills not listed in the switch, or no equipped skin, give 0.
			return 0;
		}
	}

	/// <summary>
	/// 현재 장착중인 스킨의 스킬의 효능치
	/// </summary>
	public float SkinSkillParam2
	{
		get
		{
			if (EquipSkin != null)
			{
				switch (GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex).eSkill)
				{
					case ESkinSkill.Invincible:
						// Only Invincible has a second parameter; it is read from the SInvinceVar2
						// slot that UpdateSkinEffect fills from iValue2.
						return faSkinCaps[SInvinceVar2];
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// 현재 장착중인 스킨의 세부 설명
	/// </summary>
	public string SkinSkillDesc
	{
		get
		{
			if (EquipSkin != null)
				return GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex).sDesc;

			return string.Empty;
		}
	}
	/// <summary>
	/// 현재 착용중인 스킨
	/// </summary>
	public UserSkin EquippedSkin
	{
		get { return EquipSkin; }
	}

	/// <summary>
	/// 무한스테이지 입장 가능여부
	/// </summary>
	public bool CanEnterInfinite
	{
		get { return this.bBoughtInfinite; }
		set { this.bBoughtInfinite = value; }
	}
	/// <summary>
	/// 중국스테이지 입장 가능여부
	/// </summary>
	public bool CanEnterChina
	{
		get { return this.bBoughtChina; }
		set { this.bBoughtChina = value; }
	}

	/// <summary>
	/// 튜토리얼 수행여부
	/// </summary>
	public bool HadRunTutorial
	{
		get { return this.bRanTutorial; }
		set { this.bRanTutorial = value; }
	}

	#endregion




	#region PUBLIC_METHODS



	/// <summary>
	/// 해당 스킨을 보유하고 있는지 확인
	/// </summary>
	/// <param name="iIndex">SkinDefinitions.cs 에 정의된 스킨고유번호</param>
	/// <returns>보유상태</returns>
	public bool HasSkin(int iIndex)
	{
		// Linear scan by definition index; UserSkins keeps at most one entry per index only
		// because AddSkin refuses duplicates.
		foreach (UserSkin mySkin in UserSkins)
		{
			if (mySkin.iIndex == iIndex)
				return true;
		}
		return false;
	}
	/// <summary>
	/// 스킨 획득
	/// </summary>
	/// <param name="iIndex">SkinDefinitions.cs 에 정의된 스킨고유번호</param>
	/// <returns>성공유무</returns>
	public bool AddSkin(int iIndex)
	{
		// Refuses a duplicate so that HasSkin, PutOnSkin and the save file see one entry per skin
		// index.
		if (this.HasSkin(iIndex))
			return false;

		UserSkin skin = new UserSkin();
		skin.iIndex = iIndex;
		// A new skin starts with one enabled, empty slot; AdjustSkinSlots later pads the list up
		// to the definition's slot count with locked slots.
		SkinSlot slot = new SkinSlot();
		slot.bEnabled = true;
		skin.Slots.Add(slot);
		this.UserSkins.Add(skin);
		return true;
	}
	/// <summary>
	/// 해당 스킨으로 교체
	/// </summary>
	/// <param name="iIndex">SkinDefinitions.cs 에 정의된 스킨고유번호</param>
	public void PutOnSkin(int iIndex)
	{
		// Walks every skin so that all non-matching skins lose bEquipped and at most one flag
		// stays set.
		foreach (UserSkin skin in this.UserSkins)
		{
			if (skin.iIndex == iIndex)
			{
				this.EquipSkin = skin;
				skin.bEquipped = true;
				// UpdateSkinEffect clears the item caps too, so UpdateItemEffect must run after it
				// to restore the bonuses of the items slotted in the new skin.
				UpdateSkinEffect();
				UpdateItemEffect();
			}
			else
			{
				if (skin.bEquipped) skin.bEquipped = false;
			}
		}
	}
	/// <summary>
	/// 유효하지 않은 스킨슬롯 엔트리 업데이트 (iIndex 초기화)
	/// </summary>
	public void AdjustSkinSlots()
	{
		foreach (UserSkin mySkin in UserSkins)
		{
			// Pads each skin's slot list up to the definition's iNumSlots with locked slots whose
			// iIndex is their position; lists that are already long enough are left as they are.
			SSkinInfo skinInfo = GameInfo.Singleton.GetSkinInfo(mySkin.iIndex);
			if (mySkin.Slots.Count < skinInfo.iNumSlots)
			{
				// increase slot list
				for (int i = mySkin.Slots.Count; i < skinInfo.iNumSlots; i++)
				{
					SkinSlot slot = new SkinSlot();
					slot.bEnabled = false;
					slot.iIndex = i;
					mySkin.Slots.Add(slot);
				}
			}
			// Slot 0 is read here, so every skin needs at least one slot after padding; a locked
			// first slot is unlocked and its item is dropped.
			if (!mySkin.Slots[0].bEnabled)
			{
				// locked slot at the first slot is deprecated
				// instead, purchased slot should be dropped for convenience
				mySkin.Slots[0].bEnabled = true;
				mySkin.Slots[0].Item = null;
			}
			// Restores EquipSkin from the saved flag but does not recompute the caps;
			// UpdateSkinEffect does that.
			if (mySkin.bEquipped)
				EquipSkin = mySkin;
		}
	}

	/// <summary>
	/// 아이템 획득
	/// </summary>
	/// <param name="index">보유아이템 리스트상 index</param>
	/// <returns>InvenItem</returns>
	public InvenItem GetInvenItem(int index)
	{
		// An out-of-range index, including any index on an empty inventory, returns null instead
		// of throwing.
		if (index >= 0 && index < InvenItems.Count)
			return InvenItems[index];

		return null;
	}

	/// <summary>
	/// 스킨레벨업
	/// </summary>
	/// <returns>성공유무</returns>
	public SkinLevelUpError SkinLevelUp(int iLevelup = 1, bool bUseGold = true)
	{
		if (this.EquipSkin == null) return SkinLevelUpError.NoEquippedSkin;
		// The gold path always raises the level by exactly one and ignores iLevelup; the price
		// comes from LevelUpMoney, which is computed at the current level before the increment.
		if (bUseGold)
		{
			// 레벨 상한에 걸리지 않았을 때만 레벨업 처리
			if (EquipSkin.iLevel < GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex).iMaxLevel)
			{
				int iLevelUpPrice = this.LevelUpMoney;
				// Gold is only deducted and the level only raised when the whole price is
				// affordable; otherwise nothing changes and nothing is saved.
				if (iGold >= iLevelUpPrice)
				{
					iGold -= iLevelUpPrice;
					this.EquipSkin.iLevel++;
					GameInfo.Singleton.SavePlayerInfo();
					return SkinLevelUpError.Success;
				}
				return SkinLevelUpError.NotEnoughMoney;
			}
		}
		else
		{
			// The free path adds iLevelup and clamps to the max: level 8, iLevelup 5 and a max of
			// 10 end at 10, and it still reports Success even when the skin was already at the
			// max.
			EquipSkin.iLevel += iLevelup;
			if (EquipSkin.iLevel > GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex).iMaxLevel)
				EquipSkin.iLevel = GameInfo.Singleton.GetSkinInfo(EquipSkin.iIndex).iMaxLevel;
			GameInfo.Singleton.SavePlayerInfo();
			return SkinLevelUpError.Success;
		}
		// Reached only on the gold path when the skin is already at its max level.
		return SkinLevelUpError.ExceedMaxLevel;
	}

	/// <summary>
	/// 스킨 스킬 내지는 스킨 정보 업데이트
	/// </summary>
	public void UpdateSkinEffect()
	{
		// Resets every cache first so that, with no equipped skin, all caps and bonuses read as
		// zero and EquipSkin stays null.
		this.EquipSkin = null;
		for (int i = 0; i < MaxSkinSkillVar; ++i) faSkinCaps[i] = 0;
		for (int i = 0; i < MaxItemSkillVar; ++i) faItemCaps[i] = 0;
		this.iAdditionalGold = this.iAdditionalScore = 0;

		foreach (UserSkin skin in this.UserSkins)
		{
			if (skin.bEquipped)
			{
				this.EquipSkin = skin;
				SSkinInfo skinInfo = GameInfo.Singleton.GetSkinInfo(skin.iIndex);
				
				//[MEMO] 유니티 Editor에서는 문자열 comparison operator가 정상적으로 동작하나
				// 빌드하여 실행했을 때 예외상황이 발생한다. 이를 enum + switch 조합으로 대체
				if ((int)ESkinSkill.KillOneShot <= (int)skinInfo.eSkill &&
					(int)skinInfo.eSkill <= (int)ESkinSkill.KillAll)
				{
					// Skills from KillOneShot through KillAll are stored at their enum value minus
					// one, so that range of the enum must line up with SKillOneShot through
					// SKillAll, the slots SkinSkillParam reads.
					faSkinCaps[(int)skinInfo.eSkill - 1] =
						CalcLevelSkillCaps(skinInfo.iPercent, skin.iLevel, skinInfo.ePercentRule);
				}
				else if (skinInfo.eSkill == ESkinSkill.MultipleGold)
				{
					// MultipleGold and Invincible use iValue1 and iValue2 with their own level
					// rules instead of iPercent.
					faSkinCaps[SMultiplyGold] =
						CalcLevelSkillCaps(skinInfo.iValue1, skin.iLevel, skinInfo.eValue1Rule);
				}
				else if (skinInfo.eSkill == ESkinSkill.Invincible)
				{
					faSkinCaps[SInvinceVar1] =
						CalcLevelSkillCaps(skinInfo.iValue1, skin.iLevel, skinInfo.eValue1Rule);
					faSkinCaps[SInvinceVar2] =
						CalcLevelSkillCaps(skinInfo.iValue2, skin.iLevel, skinInfo.eValue2Rule);
				}
				// The player name shown by Name is overwritten with the equipped skin's definition
				// name.
				this.sName = skinInfo.sName;
				this.iHealth = skinInfo.iHealth;
				// The bonuses grow by one per skin level: an iDropGold of 5 at level 3 gives 8.
				iAdditionalGold = skinInfo.iDropGold + skin.iLevel;
				iAdditionalScore = skinInfo.iDropScore + skin.iLevel;
				// Stops at the first skin flagged as equipped, so only one skin's effects are ever
				// applied.
				break;
			}
		}
	}
	/// <summary>
	/// 착용 중인 스킨에 낀 아이템에 의한 스킬 업데이트
	/// </summary>
	public void UpdateItemEffect()
	{
		// 스킨이 장착되어 있지 않았다면 아이템을 장착하지 못함
		if (this.EquipSkin == null) return;

		// 일단 아이템 스킬효과 초기화
		for (int i = 0; i < MaxItemSkillVar; ++i) faItemCaps[i] = 0;

		// 장착 중인 슬롯이 비어있지 않으면 아이템스킬에 해당 아이템 효과 추가
		foreach (SkinSlot slot in this.EquipSkin.Slots)
		{
			// Locked slots are skipped even when they still hold an item.
			if (slot.bEnabled && slot.Item != null)
			{
				// When two slotted items share a skill, the later slot overwrites the earlier
				// one's value instead of adding to it.
				SItemInfo itemInfo = GameInfo.Singleton.GetItemInfo(slot.Item.iIndex);

				// 아이템 스킬 효과
				//[MEMO]ESkinSkill과 유사한 체계(genre-based)
				if ((int)EItemSkill.DodgeDamage <= (int)itemInfo.eSkill &&
												 (int)itemInfo.eSkill <= (int)EItemSkill.KillOneShot)
					faItemCaps[(int)itemInfo.eSkill - 1] = itemInfo.iaPercent[0];
				else if (itemInfo.eSkill==EItemSkill.IncreaseHealth ||
						 itemInfo.eSkill==EItemSkill.LengthenCombo)
					faItemCaps[(int)itemInfo.eSkill - 1] = itemInfo.fValue;
			}
		}
	}

	/// <summary>
	/// 업그레이드를 거쳐야하는 스킨 캡(Caps) - 증가량 계산
	/// </summary>
	/// <param name="iDefaultVal">현재 스킬 효능치(레벨업에 따른 증가예정값이 아님)</param>
	/// <param name="iLevel">스킨 레벨</param>
	/// <param name="eLevelRule">레벨업에 따른 증감 규칙</param>
	/// <returns></returns>
	private int CalcLevelSkillCaps(int iDefaultVal, int iLevel,
								   EVarRule eLevelRule)
	{
		// Rules not listed leave the base unchanged. The 5-level rules use integer division:
		// IncreaseBy5Level at level 12 adds 12 / 5 = 2.
		switch (eLevelRule)
		{
			case EVarRule.IncreaseByLevel:
				iDefaultVal += iLevel;
				break;
			case EVarRule.DecreaseByLevel:
				iDefaultVal -= iLevel;
				break;
			case EVarRule.IncreaseBy5Level:
				iDefaultVal += iLevel / 5;
				break;
			case EVarRule.DecreaseBy5Level:
				iDefaultVal -= iLevel / 5;
				break;
		}
		return iDefaultVal;
	}

	/// <summary>
	/// 현재 스킨에 낀 아이템에 지정한 스킬이 포함됐는지 유무
	/// </summary>
	/// <param name="eSkill"></param>
	/// <returns></returns>
	public bool HasItemSkill(EItemSkill eSkill)
	{
		// Same slot walk as UpdateItemEffect: only enabled slots with an item count.
		if (EquipSkin == null)
			return false;

		foreach (SkinSlot slot in EquipSkin.Slots)
		{
			if (slot.bEnabled && slot.Item != null)
			{
				SItemInfo itemInfo = GameInfo.Singleton.GetItemInfo(slot.Item.iIndex);
				if (itemInfo.eSkill == eSkill)
					return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 아이템 스킬 구현
	/// </summary>
	/// <param name="eSkill"></param>
	/// <returns></returns>
	public float GetItemSkillCaps(EItemSkill eSkill)
	{
		// Uses the same value-minus-one index as UpdateItemEffect, so it returns whatever that
		// method last cached for the skill.
		return this.faItemCaps[(int)eSkill - 1];
	}
	/// <summary>
	/// 슬롯 내 아이템 내구성 업데이트 - 아이템스킬에 따름
	/// </summary>
	/// <param name="eSkill"></param>
	/// <param name="iDelta"></param>
	/// <returns></returns>
	public bool UpdateSlotItemDurabilityBySkill(EItemSkill eSkill, int iDelta)
	{
		// Changes durability on the first slotted item whose skill matches, whether or not its
		// slot is enabled, and returns whether such an item was found.
		if (EquipSkin == null)
			return false;

		bool bOneSlotUpdated = false;
		bool bOneSlotDestroyed = false;
		foreach (SkinSlot slot in EquipSkin.Slots)
		{
			if (slot.Item != null)
			{
				SItemInfo itemInfo = GameInfo.Singleton.GetItemInfo(slot.Item.iIndex);
				if (itemInfo.eSkill == eSkill)
				{
					if (!bOneSlotUpdated)
					{
						slot.Item.iDurability += iDelta;
						bOneSlotUpdated = true;
						// Only an exact zero destroys the item: durability 1 with iDelta -1
						// reaches 0 and the slot is emptied, and the loop goes on to look for
						// another item with the same skill.
						if (slot.Item.iDurability == 0)
						{
							slot.Item = null;
							bOneSlotDestroyed = true;
						}
						else
							break;
					}
					else
					{
						// A second item with the same skill still provides the effect, so the
						// cached cap is kept.
						bOneSlotDestroyed = false;
						break;
					}
				}
			}
		}
		// The cap is zeroed directly instead of calling UpdateItemEffect, which would also clear
		// every other skill's cap.
		if (bOneSlotDestroyed)
			this.faItemCaps[(int)eSkill - 1] = 0;
		return bOneSlotUpdated;
	}

	/// <summary>
	/// 인벤토리 아이템을 같은 스킬의 슬롯 또는 빈 슬롯에 장착
	/// </summary>
	public ItemEquipError EquipItem(int iInventory)
	{
		if (EquipSkin == null) return ItemEquipError.NoSkin;
		if (iInventory < 0 || iInventory >= InvenItems.Count)
			return ItemEquipError.InvalidArg;
		// Target choice: first an enabled slot holding a different item with the same skill
		// (replacing it), then the first empty enabled slot, then slot 0.
		int iDestSlot = -1;
		int iEmptySlot = -1;
		SItemInfo itemInfo = GameInfo.Singleton.GetItemInfo(InvenItems[iInventory].iIndex);
		for (int i = 0; i < EquipSkin.Slots.Count; ++i)
		{
			if (EquipSkin.Slots[i].bEnabled)
			{
				if (EquipSkin.Slots[i].Item == null)
				{
					if (iEmptySlot == -1)
						iEmptySlot = i;
				}
				else
				{
					SItemInfo slottedInfo = GameInfo.Singleton.GetItemInfo(EquipSkin.Slots[i].Item.iIndex);
					// A unique item already slotted anywhere fails here before the two-argument
					// overload is reached.
					if (itemInfo.iIndex == slottedInfo.iIndex &&
						itemInfo.eProperty == EItemProperty.UniqueEquip)
						return ItemEquipError.UniqueDuplicated;
					if (itemInfo.iIndex != slottedInfo.iIndex &&
						itemInfo.eSkill == slottedInfo.eSkill &&
						iDestSlot == -1)
						iDestSlot = i;
				}
			}
		}
		if (iDestSlot == -1)
			iDestSlot = iEmptySlot;
		if (iDestSlot == -1)
			iDestSlot = 0;

		// The two-argument overload repeats the full validation, so the chosen slot may still be
		// rejected, for example as SlotLocked.
		return EquipItem(iDestSlot, iInventory);
	}

	public ItemEquipError EquipItem(int iDestSlot, int iInventory)
	{
		if (EquipSkin == null)
			return ItemEquipError.NoSkin;
		if (iDestSlot < 0 || iDestSlot >= EquipSkin.Slots.Count ||
			iInventory < 0 || iInventory >= InvenItems.Count)
			return ItemEquipError.InvalidArg;
		InvenItem newInvenItem = InvenItems[iInventory];
		SItemInfo itemInfo = GameInfo.Singleton.GetItemInfo(newInvenItem.iIndex);

		// First, if one of equipped item has same type or same index, equip attempt fails
		// Of course, alreaded-slotted item has not been included
		for (int i = 0; i < EquipSkin.Slots.Count; ++i)
		{
			SkinSlot slot = EquipSkin.Slots[i];
			if (slot.bEnabled)
			{
				if (slot.Item != null)
				{
					if (slot.Item.iIndex == newInvenItem.iIndex)
					{
						if (i == iDestSlot)
							return ItemEquipError.AlreadyEquipped;
						if (itemInfo.eProperty == EItemProperty.UniqueEquip)
							return ItemEquipError.UniqueDuplicated;
					}
					else
					{
						// Reuses UniqueDuplicated for a skill clash, which keeps at most one item
						// per skill across the skin's enabled slots unless the clashing item is
						// the one being replaced.
						if (GameInfo.Singleton.GetItemInfo(slot.Item.iIndex).eSkill == itemInfo.eSkill)
						{
							if (i != iDestSlot)
								return ItemEquipError.UniqueDuplicated;
						}
					}
				}
			}
			else
			{
				if (i == iDestSlot)
					return ItemEquipError.SlotLocked;
			}
		}

		// Old item to be taken off when new item to put on
		// (move it to inventory)
		InvenItem oldInvenItem = EquipSkin.Slots[iDestSlot].Item;
		// When the new item's stack stays, a full inventory may have no room for the old item, which
		// would be lost; nothing moves then. A copy is checked, as IsRoomInInven may lower its count.
		if (oldInvenItem != null && newInvenItem.iCount > 1)
		{
			InvenItem oldCopy = new InvenItem();
			oldCopy.iIndex = oldInvenItem.iIndex;
			oldCopy.iCount = oldInvenItem.iCount;
			if (!IsRoomInInven(oldCopy)) return ItemEquipError.NoInvenSpace;
		}

		// Place the item(inven) to the slot(equip)
		InvenItem equippedItem = new InvenItem();
		equippedItem.iIndex = newInvenItem.iIndex;
		equippedItem.iCount = 1;
		equippedItem.iDurability = newInvenItem.iDurability;
		EquipSkin.Slots[iDestSlot].Item = equippedItem;

		// Remove it from the stack(inven)
		if (--(newInvenItem.iCount) == 0)
			InvenItems.RemoveAt(iInventory);
		else
			newInvenItem.iDurability = itemInfo.iDurability;

		// Place a previous item(inven) to the slot(inven)
		if (oldInvenItem != null) AddItemToInven(oldInvenItem);
		// Recomputes the item caps so that Health, SkinSkillParam and GetItemSkillCaps reflect the
		// swap.
		UpdateItemEffect();
		return ItemEquipError.Success;
	}
	/// <summary>
	/// 슬롯의 아이템을 해제하여 인벤토리로 이동
	/// </summary>
	public ItemEquipError UnequipItem(int iSlot)
	{
		if (EquipSkin == null) return ItemEquipError.NoSkin;
		if (iSlot < 0 || iSlot >= EquipSkin.Slots.Count)
			return ItemEquipError.InvalidArg;

		InvenItem invenItem = EquipSkin.Slots[iSlot].Item;
		// An empty slot is reported as InvalidArg.
		if (invenItem == null) return ItemEquipError.InvalidArg;
		// A full inventory is reported as SlotLocked, and the item stays in its slot.
		if (!AddItemToInven(invenItem)) return ItemEquipError.SlotLocked;
		EquipSkin.Slots[iSlot].Item = null;
		UpdateItemEffect();
		return ItemEquipError.Success;
	}

	public bool IsRoomInInven(InvenItem item)
	{
		// The inventory holds at most 12 entries; below that there is always room, because a new
		// entry can be appended.
		if (InvenItems.Count < 12) return true;
		for (int i = 0; i < InvenItems.Count; ++i)
		{
			if (InvenItems[i].iIndex == item.iIndex)
			{
				SItemInfo info = GameInfo.Singleton.GetItemInfo(item.iIndex);
				// With 12 entries, room exists only if an existing stack of the same index can
				// absorb the whole count.
				if (info.iMaxStack >= (InvenItems[i].iCount + item.iCount))
					return true;
				else
					item.iCount = info.iMaxStack - InvenItems[i].iCount;
			}
		}
		return false;
	}
	/// <summary>
	/// Stores the item object itself in InvenItems when it becomes a new entry, so the caller
	/// should not reuse it afterwards.
	/// </summary>
	public bool AddItemToInven(InvenItem item)
	{
		for (int i = 0; i < InvenItems.Count; ++i)
		{
			if (InvenItems[i].iIndex == item.iIndex)
			{
				SItemInfo info = GameInfo.Singleton.GetItemInfo(item.iIndex);
				if (info.iMaxStack >= (InvenItems[i].iCount + item.iCount))
				{
					// The whole count fits: merge it into the existing stack and stop.
					InvenItems[i].iCount += item.iCount;
					return true;
				}
				else if (InvenItems.Count < 12)
				{
					// Overflow with room for a new entry: top the stack up to the max and carry on
					// with the remainder; a max of 10 holding 8 plus 5 leaves a stack of 10 and
					// appends an entry of 3.
					item.iCount -= info.iMaxStack - InvenItems[i].iCount;
					InvenItems[i].iCount = info.iMaxStack;
				}
			}
		}

		// Reached when no stack absorbed the whole count; with 12 entries already present the item
		// is refused and false is returned.
		if (InvenItems.Count < 12)
		{
			InvenItems.Add(item);
			return true;
		}
		return false;
	}
	/// <summary>
	/// InvenItems 리스트에 Item index가 0인 경우 제외
	/// </summary>
	public void ValidateInventory()
	{
		int numItems = InvenItems.Count;
		// Iterates backwards so that RemoveAt does not shift entries that have not been checked
		// yet.
		for (int i = numItems - 1; i >= 0; i--)
		{
			// Entries whose definition lookup yields index 0 are dropped.
			if (GameInfo.Singleton.GetItemInfo(InvenItems[i].iIndex).iIndex == 0)
			{
				//해당 아이템을 획득하지 못한 정보 - 제거
				InvenItems.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Missing products read as locked.
	/// </summary>
	public bool IsMarketItemUnlocked(int iProdId)
	{
		if (MarketStatus.ContainsKey(iProdId))
			return MarketStatus[iProdId];
		return false;
	}

	public void UnlockMarketItem(int iProdId)
	{
		// The indexer adds the key or overwrites its value, so repeated unlocks are harmless.
		MarketStatus[iProdId] = true;
	}

	#endregion




	#region PERSISTENCE
	/// <summary>
	/// 저장을 위해 문자열로 반환
	/// </summary>
	/// <returns>JSON 형식의 사용자정보</returns>
	public static string ToJSON(UserInfo info)
	{
		// Builds the JSON by hand, so the key names here must match the keys FromJSON compares
		// against.
		StringBuilder sb = new StringBuilder("{\n\t\"UserInfo\":\n\t{\n");
		// A null name is saved as a fixed placeholder so that the string value is never written as
		// null.
		sb.Append("\t\t\"sName\":\"" + (info.sName != null ? info.sName : "John Doe") + "\",\n");
		sb.Append("\t\t\"iLevel\":" + info.iLevel.ToString() + ",\n");
		sb.Append("\t\t\"iGold\":" + info.iGold.ToString() + ",\n");
		sb.Append("\t\t\"iRuby\":" + info.iRuby.ToString() + ",\n");
		sb.Append("\t\t\"iRib\":" + info.iRib.ToString() + ",\n");
		sb.Append("\t\t\"iMaxScore\":" + info.iMaxScore.ToString() + ",\n");
		sb.Append("\t\t\"iMaxStage\":" + info.iMaxStage.ToString() + ",\n");
		sb.Append("\t\t\"iMaxHardStage\":" + info.iMaxHardStage.ToString() + ",\n");
		sb.Append("\t\t\"bBoughtInfinite\":" + (info.bBoughtInfinite ? "true" : "false") + ",\n");
		sb.Append("\t\t\"bBoughtChina\":" + (info.bBoughtChina ? "true" : "false") + ",\n");
		sb.Append("\t\t\"bRanTutorial\":" + (info.bRanTutorial ? "true" : "false") + ",\n");
		sb.Append("\t\t\"iDaySpent\":" + info.iDaySpent.ToString() + ",\n");
		sb.Append("\t\t\"iMonthSpent\":" + info.iMonthSpent.ToString() + ",\n");
		// The DateTime is stored as its ToBinary long, which FromJSON restores with
		// DateTime.FromBinary.
		sb.Append("\t\t\"DayDate\":" + info.PayDate.ToBinary().ToString() + ",\n");

		// An empty list is written as null; FromJSON treats a null value as the end of that
		// context.
		if (info.UserSkins.Count > 0)
		{
			sb.Append("\t\t\"UserSkins\":\n\t\t[\n");
			for (int i = 0; i < info.UserSkins.Count; i++)
			{
				sb.Append("\t\t\t{\n");
				sb.Append("\t\t\t\t\"iIndex\":" + info.UserSkins[i].iIndex.ToString() + ",\n");
				sb.Append("\t\t\t\t\"bEquipped\":" + (info.UserSkins[i].bEquipped ? "true" : "false") + ",\n");
				sb.Append("\t\t\t\t\"iLevel\":" + info.UserSkins[i].iLevel.ToString() + ",\n");

				if (info.UserSkins[i].Slots.Count > 0)
				{
					sb.Append("\t\t\t\t\"Slots\":\n\t\t\t\t[\n");
					for (int j = 0; j < info.UserSkins[i].Slots.Count; j++)
					{
						sb.Append("\t\t\t\t\t{\n");
						sb.Append("\t\t\t\t\t\t\"iIndex\":" + info.UserSkins[i].Slots[j].iIndex.ToString() + ",\n");
						sb.Append("\t\t\t\t\t\t\"bEnabled\":" + (info.UserSkins[i].Slots[j].bEnabled ? "true" : "false") + ",\n");

						// An empty slot writes Item as null, which FromJSON reads as a return from
						// the slot item context to the slot context.
						if (info.UserSkins[i].Slots[j].Item == null)
						{
							sb.Append("\t\t\t\t\t\t\"Item\":null\n");
						}
						else
						{
							InvenItem item = info.UserSkins[i].Slots[j].Item;
							sb.Append("\t\t\t\t\t\t\"Item\":\n\t\t\t\t\t\t{\n");
							sb.Append("\t\t\t\t\t\t\t\"iIndex\":" + item.iIndex.ToString() + ",\n");
							sb.Append("\t\t\t\t\t\t\t\"iCount\":" + item.iCount.ToString() + ",\n");
							sb.Append("\t\t\t\t\t\t\t\"iDurability\":" + item.iDurability.ToString() + "\n");
							sb.Append("\t\t\t\t\t\t}\n");
						}

						if (j == info.UserSkins[i].Slots.Count - 1)
							sb.Append("\t\t\t\t\t}\n");
						else
							sb.Append("\t\t\t\t\t},\n");
					}
					sb.Append("\t\t\t\t]\n");
				}
				else
				{
					sb.Append("\t\t\t\t\"Slots\":null\n");
				}

				if (i == info.UserSkins.Count - 1)
					sb.Append("\t\t\t}\n");
				else
					sb.Append("\t\t\t},\n");
			}
			sb.Append("\t\t],\n");
		}
		else
		{
			sb.Append("\t\t\"UserSkins\":null,\n");
		}

		if (info.InvenItems.Count > 0)
		{
			sb.Append("\t\t\"InvenItems\":\n\t\t[\n");
			for (int i = 0; i < info.InvenItems.Count; i++)
			{
				sb.Append("\t\t\t{\n");
				sb.Append("\t\t\t\t\"iIndex\":" + info.InvenItems[i].iIndex.ToString() + ",\n");
				sb.Append("\t\t\t\t\"iCount\":" + info.InvenItems[i].iCount.ToString() + ",\n");
				sb.Append("\t\t\t\t\"iDurability\":" + info.InvenItems[i].iDurability.ToString() + "\n");
				if (i == info.InvenItems.Count - 1)
					sb.Append("\t\t\t}\n");
				else
					sb.Append("\t\t\t},\n");
			}
			sb.Append("\t\t],\n");
		}
		else
		{
			sb.Append("\t\t\"InvenItems\":null,\n");
		}

		// Stages is written as an array even when empty, unlike the other lists.
		sb.Append("\t\t\"Stages\":\n\t\t[\n");
		for (int i = 0; i < info.Stages.Count; i++)
		{
			sb.Append("\t\t\t{\n");
			sb.Append("\t\t\t\t\"iScore\":" + info.Stages[i].iScore.ToString() + ",\n");
			sb.Append("\t\t\t\t\"iMaxCombo\":" + info.Stages[i].iMaxCombo.ToString() + ",\n");
			sb.Append("\t\t\t\t\"iStarCount\":" + info.Stages[i].iStarCount.ToString() + "\n");
			sb.Append("\t\t\t\t\"bEnabled\":" + (info.Stages[i].bEnabled ? "true\n" : "false\n"));
			sb.Append("\t\t\t\t\"bCleared\":" + (info.Stages[i].bCleared ? "true\n" : "false\n"));
			sb.Append("\t\t\t\t\"bFirstTry\":" + (info.Stages[i].bFirstTry ? "true\n" : "false\n"));

			if (i == info.InvenItems.Count - 1)
				sb.Append("\t\t\t}\n");
			else
				sb.Append("\t\t\t},\n");
		}
		sb.Append("\t\t],\n");

		if (info.MarketStatus.Count > 0)
		{
			sb.Append("\t\t\"MarketStatus\":\n\t\t[\n");
			// A dictionary has no index, so an enumerator is advanced once per element while the
			// counter drives the loop.
			var iterator = info.MarketStatus.GetEnumerator();
			for (int i = 0; i < info.MarketStatus.Count; ++i)
			{
				iterator.MoveNext();
				sb.Append("\t\t\t{\n");
				sb.Append("\t\t\t\t\"iProdId\":" + iterator.Current.Key.ToString() + ",\n");
				sb.Append("\t\t\t\t\"bUnlock\":" + (iterator.Current.Value ? "true" : "false") + "\n");
				if (i == info.InvenItems.Count - 1)
					sb.Append("\t\t\t}\n");
				else
					sb.Append("\t\t\t},\n");
			}
			sb.Append("\t\t]\n");
		}
		else
		{
			sb.Append("\t\t\"MarketStatus\":null\n");
		}

		sb.Append("\t}\n}");
		return sb.ToString();
	}

	/// <summary>
	/// 로드와 관련하여 문자열에서 사용자정보 반환
	/// </summary>
	/// <param name="strJSON">JSON 포멧의 저장된 사용자 정보</param>
	/// <returns>UserInfo.cs</returns>
	public static UserInfo FromJSON(string strJSON)
	{
		// Parsing runs on one loop: GetToken returns either a value or key string, or an empty
		// token with eLevel set for a brace or bracket, and eContext records which kind of object
		// the pending values belong to.
		UserInfo ret = null;
		UserSkin skin = null;
		SkinSlot slot = null;
		InvenItem item = null;
		StageStatus stage = null;
		// A struct reused for every market entry; StartObject resets it and EndObject copies it
		// into the dictionary.
		MarketProd prod = new MarketProd();

		int iPosition = 0;
		ParseLevel eLevel = ParseLevel.Stay;
		ParseContext eContext = ParseContext.Global;
		string strToken;
		// Holds the key waiting for its value; it is cleared after each value so the next string
		// is read as a key.
		string token = null;

		while (iPosition < strJSON.Length)
		{
			strToken = GetToken(ref strJSON, ref iPosition, out eLevel);

			// level tokens
			if (string.IsNullOrEmpty(strToken))
			{
				// Opening brackets carry no meaning here; the context was already switched by the
				// key before them.
				if (eLevel == ParseLevel.StartArray) continue;

				// The outermost brace arrives in Global context and is ignored; the brace after
				// the UserInfo key creates the result, and its closing brace returns it.
				if (eContext == ParseContext.UserInfo)
				{
					if (eLevel == ParseLevel.StartObject)
						ret = new UserInfo();
					else if (eLevel == ParseLevel.EndObject)
						return ret;
				}

				if(eContext == ParseContext.UserSkin)
				{
					if (eLevel == ParseLevel.StartObject)
						skin = new UserSkin();
					else if (eLevel == ParseLevel.EndObject)
					{
						ret.UserSkins.Add(skin);
						skin = null;
					}
					else if (eLevel == ParseLevel.EndArray)
						eContext = ParseContext.UserInfo;
				}
				else if (eContext == ParseContext.SkinSlot)
				{
					if (eLevel == ParseLevel.StartObject)
						slot = new SkinSlot();
					else if (eLevel == ParseLevel.EndObject)
					{
						skin.Slots.Add(slot);
						slot = null;
					}
					else if (eLevel == ParseLevel.EndArray)
						eContext = ParseContext.UserSkin;
				}
				else if (eContext == ParseContext.SlotItem)
				{
					if (eLevel == ParseLevel.StartObject)
						item = new InvenItem();
					else if (eLevel == ParseLevel.EndObject)
					{
						// A slot holds at most one item, so closing it returns straight to the
						// slot context.
						slot.Item = item;
						item = null;
						eContext = ParseContext.SkinSlot;
					}
				}
				else if (eContext == ParseContext.InvenItem)
				{
					if (eLevel == ParseLevel.StartObject)
						item = new InvenItem();
					else if (eLevel == ParseLevel.EndObject)
					{
						ret.InvenItems.Add(item);
						item = null;
					}
					else if (eLevel == ParseLevel.EndArray)
						eContext = ParseContext.UserInfo;
				}
				else if (eContext == ParseContext.StageStatus)
				{
					if (eLevel == ParseLevel.StartObject)
						stage = new StageStatus();
					else if (eLevel == ParseLevel.EndObject)
					{
						ret.Stages.Add(stage);
						stage = null;
					}
					else if (eLevel == ParseLevel.EndArray)
						eContext = ParseContext.UserInfo;
				}
				else if(eContext == ParseContext.MarketStatus)
				{
					if(eLevel == ParseLevel.StartObject)
					{
						// Clears the fields left over from the previous product.
						prod.id = 0;
						prod.bUnlock = false;
					}
					else if(eLevel == ParseLevel.EndObject)
						ret.MarketStatus[prod.id] = prod.bUnlock;
					else if(eLevel == ParseLevel.EndArray)
						eContext = ParseContext.UserInfo;
				}
			}


			// value tokens - except those that have children
			else
			{
				// it's time to check if there's nest in UserInfo
				if (string.Compare(strToken, "null", true) == 0)
				{
					if (eContext == ParseContext.UserInfo)
						return null;
					else if (eContext == ParseContext.UserSkin)
						eContext = ParseContext.UserInfo;
					else if (eContext == ParseContext.SkinSlot)
						eContext = ParseContext.UserSkin;
					else if (eContext == ParseContext.SlotItem)
						eContext = ParseContext.SkinSlot;
					else if (eContext == ParseContext.InvenItem)
						eContext = ParseContext.UserInfo;
					else if (eContext == ParseContext.StageStatus)
						eContext = ParseContext.UserInfo;
					else if (eContext == ParseContext.MarketStatus)
						eContext = ParseContext.UserInfo;
					continue;
				}
				else if (string.IsNullOrEmpty(token))
				{
					if (strToken == "UserInfo")
						eContext = ParseContext.UserInfo;
					else if (strToken == "UserSkins")
						eContext = ParseContext.UserSkin;
					else if (strToken == "Slots")
						eContext = ParseContext.SkinSlot;
					else if (strToken == "Item")
						eContext = ParseContext.SlotItem;
					else if (strToken == "InvenItems")
						eContext = ParseContext.InvenItem;
					else if (strToken == "Stages")
						eContext = ParseContext.StageStatus;
					else if(strToken == "MarketStatus")
						eContext = ParseContext.MarketStatus;
					else
						token = strToken;
					continue;
				}


				// A value is applied to the object of the current context; an unknown key is
				// ignored, and int.Parse throws FormatException on a non-numeric value.
				if (eContext == ParseContext.UserInfo)
				{
					if (token == "sName")
						ret.sName = strToken;
					else if (token == "iLevel")
						ret.iLevel = int.Parse(strToken);
					else if (token == "iGold")
						ret.iGold = int.Parse(strToken);
					else if (token == "iRuby")
						ret.iRuby = int.Parse(strToken);
					else if (token == "iRib")
						ret.iRib = int.Parse(strToken);
					else if (token == "iMaxScore")
						ret.iMaxScore = int.Parse(strToken);
					else if (token == "iMaxStage")
						ret.iMaxStage = int.Parse(strToken);
					else if (token == "iMaxHardStage")
						ret.iMaxHardStage = int.Parse(strToken);
					else if (token == "bBoughtInfinite")
						ret.bBoughtInfinite = (string.Compare(strToken, "true", true) == 0 ? true : false);
					else if (token == "bBoughtChina")
						ret.bBoughtChina = (string.Compare(strToken, "true", true) == 0 ? true : false);
					else if (token == "bRanTutorial")
						ret.bRanTutorial = (string.Compare(strToken, "true", true) == 0 ? true : false);
					else if (token == "iDaySpent")
						ret.iDaySpent = int.Parse(strToken);
					else if (token == "iMonthSpent")
						ret.iMonthSpent = int.Parse(strToken);
					else if (token == "PayDate" || token == "DayDate")
						ret.PayDate = DateTime.FromBinary(long.Parse(strToken));
					token = null;
				}

				else if (eContext == ParseContext.UserSkin)
				{
					if (token == "iIndex")
						skin.iIndex = int.Parse(strToken);
					else if (token == "bEquipped")
						skin.bEquipped = (string.Compare(strToken, "true", true) == 0 ? true : false);
					else if (token == "iLevel")
						skin.iLevel = int.Parse(strToken);
					token = null;
				}
				else if (eContext == ParseContext.SkinSlot)
				{
					if (token == "iIndex")
						slot.iIndex = int.Parse(strToken);
					else if (token == "bEnabled")
						slot.bEnabled = (string.Compare(strToken, "true", true) == 0 ? true : false);
					token = null;
				}
				else if (eContext == ParseContext.SlotItem || eContext == ParseContext.InvenItem)
				{
					if (token == "iIndex")
						item.iIndex = int.Parse(strToken);
					else if (token == "iCount")
						item.iCount = int.Parse(strToken);
					else if (token == "iDurability")
						item.iDurability = int.Parse(strToken);
					token = null;
				}
				else if (eContext == ParseContext.StageStatus)
				{
					if (token == "iScore")
						stage.iScore = int.Parse(strToken);
					else if (token == "iMaxCombo")
						stage.iMaxCombo = int.Parse(strToken);
					else if (token == "iStarCount")
						stage.iStarCount = int.Parse(strToken);
					else if (token == "bEnabled")
						stage.bEnabled = (string.Compare(strToken, "true", true) == 0 ? true : false);
					else if (token == "bCleared")
						stage.bCleared = (string.Compare(strToken, "true", true) == 0 ? true : false);
					else if (token == "bFirstTry")
						stage.bFirstTry = (string.Compare(strToken, "true", true) == 0 ? true : false);
					token = null;
				}
				else if(eContext == ParseContext.MarketStatus)
				{
					if (token == "iProdId")
						prod.id = int.Parse(strToken);
					else if (token == "bUnlock")
						prod.bUnlock = (string.Compare(strToken, "true", true) == 0 ? true : false);
					token = null;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Scratch record for one market entry while it is parsed.
	/// </summary>
	private struct MarketProd
	{
		public int id;
		public bool bUnlock;
	}
	/// <summary>
	/// Structural signal returned by GetToken; Stay means the call returned a value string or
	/// reached the end of the input.
	/// </summary>
	private enum ParseLevel {StartArray, StartObject, Stay, EndObject, EndArray}
	/// <summary>
	/// Which object the next keys and values belong to; FromJSON moves it up and down by key names,
	/// closing brackets and null values.
	/// </summary>
	private enum ParseContext {Global, UserInfo, UserSkin, SkinSlot, SlotItem, InvenItem, StageStatus, MarketStatus}

	/// <summary>
	/// Scans from index and advances it past whatever it consumes, so successive calls walk the
	/// whole text.
	/// </summary>
	private static string GetToken(ref string strJSON, ref int index, out ParseLevel eLevel)
	{
		StringBuilder sbOut = new StringBuilder();

		eLevel = ParseLevel.Stay;
		while (index < strJSON.Length)
		{
			char ch = strJSON[index++];
			// Whitespace, colon and comma only separate tokens; they end an unquoted token such as
			// a number, true or null.
			if (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n' || ch == ':' || ch == ',')
			{
				if (sbOut.Length > 0) return sbOut.ToString();
				continue;
			}
			else if (ch == '{')
			{
				eLevel = ParseLevel.StartObject;
				// A structural character returns at once as a null token, with its kind in eLevel.
				return null;
			}
			else if (ch == '[')
			{
				eLevel = ParseLevel.StartArray;
				return null;
			}
			else if (ch == '}')
			{
				eLevel = ParseLevel.EndObject;
				return null;
			}
			else if (ch == ']')
			{
				eLevel = ParseLevel.EndArray;
				return null;
			}
			else if (ch == '"')
			{
				while (true)
				{
					// A quoted string is read up to the next colon or comma, and its value is the
					// text before the last quote in that span. Example: at "sName":"Hero", the
					// first call returns sName and stops after the colon, and the next returns
					// Hero and stops after the comma.
					int iSeparator = strJSON.IndexOfAny(new char[] { ':', ',' }, index);
					string strContent = strJSON.Substring(index, iSeparator - index);
					int iQuote = strContent.LastIndexOf('"');
					if (iQuote == -1)
					{
						// No closing quote in this span means the separator belonged to the text;
						// that text is kept without the separator and the scan moves on to the
						// next span.
						sbOut.Append(strContent);
						index = iSeparator + 1;
					}
					else
					{
						sbOut.Append(strContent.Substring(0, iQuote));
						index = iSeparator + 1;
						return sbOut.ToString();
					}
				}
			}

			// Characters outside quotes, such as digits, build an unquoted token.
			sbOut.Append(ch);
		}

		// End of input returns whatever accumulated, possibly empty, with eLevel still Stay, so
		// FromJSON does nothing with it and its loop ends.
		return sbOut.ToString();
	}

	#endregion
}
