/*
 * Drives one on-screen NPC. Awake caches its child UI objects and sets up either the bonus pig's
 * bouncing motion or the boss's touch guides. SetNpcInfo then supplies the NPC's data and door
 * index, which Update uses to run per-type timers. Taps arrive through OnClick, or OnClickBoss for
 * boss body parts, and lower health in NpcDamage while raising score, damage and fever events.
 * Animation events feed OnAnimEvent, OnBossAttack and OnBossAttackEnd. Effects on the rest of the
 * game go out through the public delegate fields or GameInfo.Singleton, and once bIsDead or
 * bTimedOut is set, Update reports the end and calls RemoveNPC for the NPC's door.
 */
using System;
using UnityEngine;

public class NPCManager : MonoBehaviour
{
  /// <summary>
  /// Indexed by the enum value of eNpcType for normal NPCs in OnClick; the bonus pig always uses
  /// slot 0.
  /// </summary>
  public AudioClip[] acPigDamage = new AudioClip[8];
  public AudioClip acTouch;
  /// <summary>
  /// NpcDamage checks the item flag first, then the skin flag. Either flag drops health straight to
  /// 0 instead of subtracting User.Damage.
  /// </summary>
  public bool bOneShotBySkin;
  public bool bOneShotByItem;
  /// <summary>
  /// When set, a tap kill in OnClick also calls KillAllInScreen for this NPC's door.
  /// </summary>
  public bool bKillAll;
  /// <summary>
  /// The int passed with SkillEffect is a skill number. Item 1 is a dodge, Item 2 ignores fog and
  /// Item 3 is a one-shot. Skin 1 is a one-shot, Skin 2 ignores undead and Skin 4 kills everything
  /// on screen.
  /// </summary>
  public NPCManager.skillEffect SkillEffect;
  public NPCManager.userDamage UserDamage;
  public NPCManager.userPoint UserPoint;
  public NPCManager.makeDoorFog MakeDoorFog;
  public NPCManager.removeNPC RemoveNPC;
  public NPCManager.bonusDisappearEffect BonusDisappearEffect;
  public NPCManager.onNpcDead OnNpcDead;
  public NPCManager.npcDamageEffect NpcDamageEffect;
  public NPCManager.bonusScoreEffect BonusScoreEffect;
  public NPCManager.bonusRibEffect BonusRibEffect;
  public NPCManager.bossDisappearEffect BossDisappearEffect;
  public NPCManager.killAllInScreen KillAllInScreen;
  public NPCManager.scoreEffect ScoreEffect;
  public NPCManager.ribEffect RibEffect;
  public NPCManager.takeBossDamage TakeBossDamage;
  public NPCManager.updateItemDurability UpdateItemDurability;
  /// <summary>
  /// Filled only by SetNpcInfo. This class writes iActMode and iHealth on it as the NPC changes
  /// mode or takes hits.
  /// </summary>
  private SNPCInfo NpcInfo;
  private GameObject obNpc;
  private GameObject uiNpcLifeCount;
  private GameObject uiNpcLife;
  /// <summary>
  /// Door slot passed to most delegates. Bonus and boss scoring pass -1 to UserPoint instead.
  /// </summary>
  private int iDoorIndex;
  /// <summary>
  /// Time spent in the current act mode. It is reset by SetActMode, by boss attack end and by the
  /// boss kill, which then uses it for a 0.3 s removal delay.
  /// </summary>
  private float ModeElapsedTime;
  public bool bIsDead;
  public bool bManualChangeMode;
  private Vector2 Velocity;
  private float Gravity;
  private float MovingRange;
  /// <summary>
  /// Seconds since the bonus pig was last launched. This drives the gravity term in Update.
  /// </summary>
  private float fMovingTime;
  private bool bTimedOut;
  /// <summary>
  /// The boss's idle time before its next attack, drawn from 0.8–1.3 s.
  /// </summary>
  private float fIdleTime;
  /// <summary>
  /// Set by OnBossAttack when an attack lands. From then on, hand taps in OnClickBoss can no longer
  /// counter the attack.
  /// </summary>
  private bool bHitByBoss;

  private void Awake()
  {
    // Every NPC except the boss clone has an NPC_OBJ child; AEO_ChangeFrame in OnAnimEvent swaps
    // that child's sprite.
    if (this.name != "Boss_Mam(Clone)")
      this.obNpc = this.transform.FindChild("NPC_OBJ").gameObject;
    if (this.transform.FindChild("UI_NPC_Life_Count") != null)
      this.uiNpcLifeCount = this.transform.FindChild("UI_NPC_Life_Count").gameObject;
    if (this.transform.FindChild("UI_NPC_Life") != null)
      this.uiNpcLife = this.transform.FindChild("UI_NPC_Life").gameObject;
    // Half the camera panel's clip width less 256. For a 1280-wide clip, (1280 − 256) / 2 = 512,
    // so the bonus pig bounces within x = ±512.
    this.MovingRange = (GameObject.Find("CameraPos").GetComponent<UIPanel>().clipRange.z - 256f) / 2f;
    if (this.name == "NPC_Bonus(Clone)")
    {
      this.Velocity.x = UnityEngine.Random.Range(-300f, 300f);
      this.Velocity.y = 0.0f;
      this.Gravity = -1700f;
    }
    else
    {
      // Only the boss needs further setup; other NPCs stop here.
      if (this.name != "Boss_Mam(Clone)")
        return;
      this.fIdleTime = UnityEngine.Random.Range(0.8f, 1.3f);
      GameObject obGuide = this.transform.FindChild("EF_Guide_touch_Head").gameObject;
      obGuide.GetComponent<UISprite>().alpha = 0.0f;
      obGuide.GetComponent<UISprite>().spriteName = "EF_Guide_touch";
      obGuide = this.transform.FindChild("EF_Guide_touch_Body").gameObject;
      obGuide.GetComponent<UISprite>().alpha = 0.0f;
      obGuide.GetComponent<UISprite>().spriteName = "EF_Guide_touch";
    }
  }

  private void Update()
  {
    // The fever piggy type never runs timers here, so Update never removes it.
    if (this.NpcInfo.eNpcType == ENPCType.NT_FeverPiggy)
      return;
    // The three branches are: alive and active, dead, or timed out. Only the bonus branch ever
    // sets bTimedOut.
    if (!this.bIsDead && !this.bTimedOut)
    {
      this.ModeElapsedTime += Time.deltaTime;
      if (this.NpcInfo.eNpcType == ENPCType.NT_Bonus)
      {
        // For the bonus pig, fActTime[0] is its whole lifetime on screen.
        if (this.ModeElapsedTime >= this.NpcInfo.fActTime[0])
        {
          this.bTimedOut = true;
        }
        else
        {
          this.fMovingTime += Time.deltaTime;
          // The speed flips only while the pig is heading further outward. This keeps it from
          // reversing every frame while it is still past the edge.
          if (this.transform.localPosition.x <= -this.MovingRange && this.Velocity.x < 0.0f || this.transform.localPosition.x >= this.MovingRange && this.Velocity.x > 0.0f)
            this.Velocity.x = -this.Velocity.x;
          if (this.transform.localPosition.y >= 230.0f)
            this.Velocity.y = -this.Velocity.y;
          // The vertical speed follows a simple arc. After a tap sets Velocity.y to 600, at 0.2 s
          // the speed is 600 − 1700·0.2 = 260 (rising), and at 0.5 s it is −250 (falling).
          float fSpeedY = this.Velocity.y + this.Gravity * this.fMovingTime;
          Vector3 vMove = new Vector3(this.Velocity.x * Time.deltaTime, fSpeedY * Time.deltaTime, 0.0f);
          // The position is clamped to y = 0. The pig then rests on that floor until the next tap
          // relaunches it, because the gravity term keeps growing.
          if (this.transform.localPosition.y + vMove.y < 0.0f)
            vMove.y = -this.transform.localPosition.y;
          this.transform.localPosition += vMove;
        }
      }
      else if (this.NpcInfo.eNpcType == ENPCType.NT_Boss)
      {
        // The boss attacks only from idle mode 1 after fIdleTime has passed. Random.Range(2, 4) on
        // ints returns 2 or 3, which selects the left-hand or right-hand attack.
        if (this.NpcInfo.iActMode != 1 || this.ModeElapsedTime < this.fIdleTime)
          return;
        this.NpcInfo.iActMode = UnityEngine.Random.Range(2, 4);
        this.StartBossAttack();
      }
      else
      {
        // When bManualChangeMode is set, mode changes come only from outside calls to SetActMode.
        if (this.bManualChangeMode)
          return;
        // Mode 1 moves to 2 after fActTime[0], and mode 2 moves to 3 after fActTime[1]. Each time
        // is measured from the previous change, because SetActMode zeroes the timer.
        if (this.NpcInfo.iActMode == 1 && this.ModeElapsedTime >= this.NpcInfo.fActTime[0])
          this.SetActMode(2);
        else if (this.NpcInfo.iActMode == 2 && this.ModeElapsedTime >= this.NpcInfo.fActTime[1])
          this.SetActMode(3);
      }
    }
    else if (this.bIsDead)
    {
      // A dead bonus pig plays its disappear effect, then falls through to OnNpcDead and RemoveNPC
      // below.
      if (this.NpcInfo.eNpcType == ENPCType.NT_Bonus)
      {
        if (this.BonusDisappearEffect != null)
          this.BonusDisappearEffect(this.transform.localPosition);
      }
      else if (this.NpcInfo.eNpcType == ENPCType.NT_Boss && this.ModeElapsedTime < 0.3f)
      {
        this.ModeElapsedTime += Time.deltaTime;
        return;
      }
      if (this.OnNpcDead != null)
        this.OnNpcDead(this.NpcInfo.eNpcType);
      if (this.RemoveNPC == null)
        return;
      this.RemoveNPC(this.iDoorIndex);
    }
    else
    {
      // Only the bonus pig can time out. It vanishes without calling OnNpcDead, so it yields no
      // rewards.
      if (this.NpcInfo.eNpcType != ENPCType.NT_Bonus)
        return;
      if (this.BonusDisappearEffect != null)
        this.BonusDisappearEffect(this.transform.localPosition);
      if (this.RemoveNPC == null)
        return;
      this.RemoveNPC(this.iDoorIndex);
    }
  }

  /// <summary>
  /// Update and the click handlers read NpcInfo, and only this method fills it. It also refreshes
  /// the life display for the new health.
  /// </summary>
  public void SetNpcInfo(SNPCInfo Info, int iDoor)
  {
    this.NpcInfo = Info;
    this.iDoorIndex = iDoor;
    this.UpdateNpcLifeCount();
  }

  /// <summary>
  /// Mode 1 restarts the idle animation. Mode 2 plays the action animation and applies the first
  /// attack. Mode 3 or higher applies the second attack, may fog a ninja's door, and removes the
  /// NPC. Because of the if/else shape, mode 1 also enters the final else and returns at the iMode
  /// &lt; 3 check.
  /// </summary>
  public void SetActMode(int iMode)
  {
    if (iMode == 1)
    {
      this.animation.Play("ANI_NPC_Idle");
      this.NpcInfo.iActMode = 1;
      this.ModeElapsedTime = 0.0f;
    }
    if (iMode == 2)
    {
      this.animation.Stop();
      this.animation.Play("ANI_NPC_Action");
      this.NpcInfo.iActMode = 2;
      this.ModeElapsedTime = 0.0f;
      // Only a positive fActDamage counts as an attack. UserDamage receives iFeverReduce, not that
      // value.
      if (this.NpcInfo.fActDamage[0] <= 0.0f)
        return;
      // A dodge needs the item skill and a passed probability test against its caps. On success it
      // spends one durability and the player takes no damage.
      if (GameInfo.Singleton.User.HasItemSkill(EItemSkill.DodgeDamage) && GameInfo.Singleton.Prob.Test(GameInfo.Singleton.User.GetItemSkillCaps(EItemSkill.DodgeDamage)))
      {
        if (this.SkillEffect != null)
          this.SkillEffect(ESkillType.Item, 1);
        GameInfo.Singleton.User.UpdateSlotItemDurabilityBySkill(EItemSkill.DodgeDamage, -1);
        if (this.UpdateItemDurability == null)
          return;
        this.UpdateItemDurability(EItemSkill.DodgeDamage);
      }
      else
      {
        if (this.UserDamage == null)
          return;
        this.UserDamage(this.iDoorIndex, this.NpcInfo.iFeverReduce);
      }
    }
    else
    {
      if (iMode < 3)
        return;
      if (this.NpcInfo.fActDamage[1] > 0.0f)
      {
        if (GameInfo.Singleton.User.HasItemSkill(EItemSkill.DodgeDamage) && GameInfo.Singleton.Prob.Test(GameInfo.Singleton.User.GetItemSkillCaps(EItemSkill.DodgeDamage)))
        {
          if (this.SkillEffect != null)
            this.SkillEffect(ESkillType.Item, 1);
          GameInfo.Singleton.User.UpdateSlotItemDurabilityBySkill(EItemSkill.DodgeDamage, -1);
          if (this.UpdateItemDurability != null)
            this.UpdateItemDurability(EItemSkill.DodgeDamage);
        }
        else if (this.UserDamage != null)
          this.UserDamage(this.iDoorIndex, this.NpcInfo.iFeverReduce);
      }
      // A ninja that reaches mode 3 fogs its door unless the IgnoreFog item passes its test, which
      // spends one durability.
      if (this.NpcInfo.eNpcType == ENPCType.NT_Ninja)
      {
        if (GameInfo.Singleton.User.HasItemSkill(EItemSkill.IgnoreFog) && GameInfo.Singleton.Prob.Test(GameInfo.Singleton.User.GetItemSkillCaps(EItemSkill.IgnoreFog)))
        {
          if (this.SkillEffect != null)
            this.SkillEffect(ESkillType.Item, 2);
          GameInfo.Singleton.User.UpdateSlotItemDurabilityBySkill(EItemSkill.IgnoreFog, -1);
          if (this.UpdateItemDurability != null)
            this.UpdateItemDurability(EItemSkill.IgnoreFog);
        }
        else if (this.MakeDoorFog != null)
          this.MakeDoorFog(this.iDoorIndex);
      }
      // Reaching mode 3 ends the NPC without a kill, so no score or fever is given.
      if (this.RemoveNPC == null)
        return;
      this.RemoveNPC(this.iDoorIndex);
    }
  }

  private void UpdateNpcLifeCount()
  {
    if (this.uiNpcLifeCount != null)
    {
      // Shows the taps left using integer division. For health 130 and Damage 50 this gives "x2".
      // Damage must be nonzero here.
      this.uiNpcLifeCount.GetComponent<UILabel>().text = "x" + (this.NpcInfo.iHealth / GameInfo.Singleton.User.Damage);
    }
    if (this.uiNpcLife == null)
      return;
    // Health is shown in bands of 50: 250 and above shows Life_5, and 130 shows Life_2. Anything
    // below 50, including negative health after an overshoot, shows Life_0.
    if (this.NpcInfo.iHealth >= 250)
      this.uiNpcLife.GetComponent<UISprite>().spriteName = "UI_NPC_Life_5";
    else if (this.NpcInfo.iHealth >= 200 && this.NpcInfo.iHealth < 250)
      this.uiNpcLife.GetComponent<UISprite>().spriteName = "UI_NPC_Life_4";
    else if (this.NpcInfo.iHealth >= 150 && this.NpcInfo.iHealth < 200)
      this.uiNpcLife.GetComponent<UISprite>().spriteName = "UI_NPC_Life_3";
    else if (this.NpcInfo.iHealth >= 100 && this.NpcInfo.iHealth < 150)
      this.uiNpcLife.GetComponent<UISprite>().spriteName = "UI_NPC_Life_2";
    else if (this.NpcInfo.iHealth >= 50 && this.NpcInfo.iHealth < 100)
      this.uiNpcLife.GetComponent<UISprite>().spriteName = "UI_NPC_Life_1";
    else
      this.uiNpcLife.GetComponent<UISprite>().spriteName = "UI_NPC_Life_0";
  }

  /// <summary>
  /// Plays the hit effect that matches the NPC type, then lowers health. It only sets bIsDead;
  /// callers hand out the rewards, and Update does the removal.
  /// </summary>
  private void NpcDamage(ENPCType eNpcType, EEventPart ePart = EEventPart.EP_Body)
  {
    if (eNpcType == ENPCType.NT_Boss)
      this.BossDamageEffect(ePart);
    else if (eNpcType == ENPCType.NT_Bonus)
      this.BonusDamageEffect();
    else if (this.NpcDamageEffect != null)
      this.NpcDamageEffect(this.iDoorIndex);
    // The one-shot item sets health to 0 even if the durability update returns false. In that case
    // only the skill effect and durability callback are skipped.
    if (this.bOneShotByItem)
    {
      this.NpcInfo.iHealth = 0;
      if (GameInfo.Singleton.User.UpdateSlotItemDurabilityBySkill(EItemSkill.KillOneShot, -1))
      {
        if (this.SkillEffect != null)
          this.SkillEffect(ESkillType.Item, 3);
        if (this.UpdateItemDurability != null)
          this.UpdateItemDurability(EItemSkill.KillOneShot);
      }
    }
    else if (this.bOneShotBySkin)
    {
      this.NpcInfo.iHealth = 0;
      if (this.SkillEffect != null)
        this.SkillEffect(ESkillType.Skin, 1);
    }
    else
      this.NpcInfo.iHealth -= GameInfo.Singleton.User.Damage;
    this.UpdateNpcLifeCount();
    if (this.NpcInfo.iHealth > 0)
      return;
    this.bIsDead = true;
  }

  private void BonusDamageEffect()
  {
    this.transform.FindChild("EF_Damage").gameObject.animation.Play("ANI_EF_Damage");
  }

  private void BonusPointEffect(float fRecover, int iScore)
  {
    if (fRecover != 0.0f)
    {
      GameObject obLife = this.transform.FindChild("EF_Life").gameObject;
      // The sprite name is built from the recovery rounded by "n0", so a recovery of 3 gives
      // "EF_L_P3". A zero recovery or zero score skips that label.
      obLife.GetComponent<UISprite>().spriteName = "EF_L_P" + fRecover.ToString("n0");
      obLife.animation.Play("ANI_Label_Life");
    }
    if (iScore == 0)
      return;
    GameObject pointObject = this.transform.FindChild("EF_Point").gameObject;
    pointObject.GetComponent<UISprite>().spriteName = "EF_P_" + iScore.ToString();
    pointObject.animation.Play("ANI_Label_Point");
  }

  private void BossDamageEffect(EEventPart ePart)
  {
    // Only the four listed parts have damage children; any other part plays nothing.
    switch (ePart)
    {
      case EEventPart.EP_Body:
        this.transform.FindChild("EF_Damage_Body").gameObject.animation.Play("ANI_EF_Damage");
        break;
      case EEventPart.EP_Head:
        this.transform.FindChild("EF_Damage_Head").gameObject.animation.Play("ANI_EF_Damage");
        break;
      case EEventPart.EP_LHand:
        this.transform.FindChild("EF_Damage_LHand").gameObject.animation.Play("ANI_EF_Damage");
        break;
      case EEventPart.EP_RHand:
        this.transform.FindChild("EF_Damage_RHand").gameObject.animation.Play("ANI_EF_Damage");
        break;
    }
  }

  private void BossPointEffect(float fRecover, int iScore)
  {
    if (fRecover != 0.0f)
    {
      GameObject obLife = this.transform.FindChild("EF_Life").gameObject;
      obLife.GetComponent<UISprite>().spriteName = "EF_L_P" + fRecover.ToString("n0");
      obLife.animation.Play("ANI_Label_Life");
    }
    if (iScore == 0)
      return;
    GameObject pointObject = this.transform.FindChild("EF_Point").gameObject;
    pointObject.GetComponent<UISprite>().spriteName = "EF_P_" + iScore.ToString();
    pointObject.animation.Play("ANI_Label_Point");
  }

  private void OnClick()
  {
    if (this.bIsDead)
      return;
    if (GameInfo.Singleton.Option.bEnableSoundEffect)
      AudioSource.PlayClipAtPoint(this.acTouch, this.transform.position);
    // A Kungfu NPC cannot be damaged while in mode 1. Every other type, and Kungfu in later modes,
    // takes the hit.
    if (this.NpcInfo.eNpcType != ENPCType.NT_Kungfu || this.NpcInfo.eNpcType == ENPCType.NT_Kungfu && this.NpcInfo.iActMode != 1)
      this.NpcDamage(this.NpcInfo.eNpcType);
    if (this.NpcInfo.eNpcType == ENPCType.NT_Bonus)
    {
      // Each tap relaunches the pig upward at 600 with a random sideways speed of ±600. Zeroing
      // fMovingTime restarts the gravity arc.
      this.Velocity.x = UnityEngine.Random.Range(-600f, 600f);
      this.Velocity.y = 600f;
      this.fMovingTime = 0.0f;
      if (GameInfo.Singleton.Option.bEnableSoundEffect)
        AudioSource.PlayClipAtPoint(this.acPigDamage[0], this.transform.position);
      this.animation.Play("ANI_Click");
      // Random.Range(0, 3) picks 0, 1 or 2, granting only recovery, only score or only fever. Each
      // choice passes door -1 to UserPoint.
      switch (UnityEngine.Random.Range(0, 3))
      {
        case 0:
          this.UserPoint(-1, 0, 0, this.NpcInfo.eNpcType);
          if (this.BonusRibEffect == null)
            break;
          this.BonusRibEffect(this.transform.localPosition, this.NpcInfo.fRecover);
          break;
        case 1:
          this.UserPoint(-1, this.NpcInfo.iScore, 0, this.NpcInfo.eNpcType);
          if (this.BonusScoreEffect == null)
            break;
          this.BonusScoreEffect(this.transform.localPosition);
          break;
        case 2:
          this.UserPoint(-1, 0, this.NpcInfo.iFever, this.NpcInfo.eNpcType);
          if (this.BonusScoreEffect == null)
            break;
          this.BonusScoreEffect(this.transform.localPosition);
          break;
      }
    }
    else
    {
      if (GameInfo.Singleton.Option.bEnableSoundEffect)
        AudioSource.PlayClipAtPoint(this.acPigDamage[(int) this.NpcInfo.eNpcType], this.transform.position);
      // fTapDamage is indexed by mode − 1, so a tap during mode 2 reads fTapDamage[1]. The player
      // can be hurt even by the tap that kills the NPC.
      if (this.NpcInfo.fTapDamage[this.NpcInfo.iActMode - 1] > 0.0f)
      {
        // An undead NPC deals no tap damage when the skin skill IgnoreUndead passes its
        // probability test.
        if (this.NpcInfo.eNpcType == ENPCType.NT_Undead && GameInfo.Singleton.User.SkinSkill == ESkinSkill.IgnoreUndead && GameInfo.Singleton.Prob.Test(GameInfo.Singleton.User.SkinSkillParam))
        {
          if (this.SkillEffect != null)
            this.SkillEffect(ESkillType.Skin, 2);
        }
        else if (this.UserDamage != null)
          this.UserDamage(this.iDoorIndex, this.NpcInfo.iFeverReduce);
      }
      // Rewards are given only if this tap killed the NPC; Update removes it on the next frame.
      if (!this.bIsDead)
        return;
      if (this.UserPoint != null)
        this.UserPoint(this.iDoorIndex, this.NpcInfo.iScore, this.NpcInfo.iFever, this.NpcInfo.eNpcType);
      if (this.NpcInfo.iScore > 0 && this.ScoreEffect != null)
        this.ScoreEffect(this.iDoorIndex);
      if (this.NpcInfo.fRecover > 0.0f && this.RibEffect != null)
        this.RibEffect(this.iDoorIndex, this.NpcInfo.fRecover);
      if (!this.bKillAll)
        return;
      if (this.SkillEffect != null)
        this.SkillEffect(ESkillType.Skin, 4);
      if (this.KillAllInScreen == null)
        return;
      this.KillAllInScreen(this.iDoorIndex);
    }
  }

  /// <summary>
  /// Gives the same score, fever and recovery as a tap kill, but with no sound, no player damage
  /// and no kill-all chaining. Update removes the NPC on its next frame.
  /// </summary>
  public void ForceToKill()
  {
    this.NpcInfo.iHealth = 0;
    this.bIsDead = true;
    this.UpdateNpcLifeCount();
    if (this.UserPoint != null)
      this.UserPoint(this.iDoorIndex, this.NpcInfo.iScore, this.NpcInfo.iFever, this.NpcInfo.eNpcType);
    if (this.NpcInfo.iScore > 0 && this.ScoreEffect != null)
      this.ScoreEffect(this.iDoorIndex);
    if (this.NpcInfo.fRecover <= 0.0f || this.RibEffect == null)
      return;
    this.RibEffect(this.iDoorIndex, this.NpcInfo.fRecover);
  }

  public void OnClickBoss(EEventPart ePart)
  {
    if (this.bIsDead)
      return;
    switch (ePart)
    {
      case EEventPart.EP_Body:
      case EEventPart.EP_Head:
        this.NpcDamage(this.NpcInfo.eNpcType, ePart);
        // A body or head kill rewards with door -1. Here RibEffect is called whatever the recovery
        // value is. Zeroing the timer starts the 0.3 s removal delay in Update.
        if (!this.bIsDead)
          break;
        if (this.UserPoint != null)
          this.UserPoint(-1, this.NpcInfo.iScore, this.NpcInfo.iFever, this.NpcInfo.eNpcType);
        this.BossPointEffect(this.NpcInfo.fRecover, this.NpcInfo.iScore);
        if (this.ScoreEffect != null)
          this.ScoreEffect(this.iDoorIndex);
        if (this.RibEffect != null)
          this.RibEffect(this.iDoorIndex, this.NpcInfo.fRecover);
        this.ModeElapsedTime = 0.0f;
        break;
      case EEventPart.EP_LHand:
        // A left-hand tap counters only the first attack (mode 2), and only before OnBossAttack
        // marks it as landed. The tap then sends OnBossAttackEnd down its no-damage path. The
        // right hand does the same for mode 3.
        if (this.NpcInfo.iActMode != 2 || this.bHitByBoss)
          break;
        this.BossDamageEffect(ePart);
        this.OnBossAttackEnd();
        break;
      case EEventPart.EP_RHand:
        if (this.NpcInfo.iActMode != 3 || this.bHitByBoss)
          break;
        this.BossDamageEffect(ePart);
        this.OnBossAttackEnd();
        break;
    }
  }

  private void OnAnimEvent(AnimationEvent evt)
  {
    // intParameter selects the action, and stringParameter holds "/"-separated names. With "A/B/C"
    // in mode 2, token B is used. When there are fewer tokens than the mode number, the first
    // token is used instead.
    EAnimEventOption eOption = (EAnimEventOption) evt.intParameter;
    if (this.bIsDead)
      return;
    if (eOption == EAnimEventOption.AEO_ChangeAnim)
    {
      string[] separators = new string[1]{ "/" };
      string[] tokens = evt.stringParameter.Split(separators, StringSplitOptions.RemoveEmptyEntries);
      if (tokens.Length <= 0)
        return;
      if (tokens.Length >= this.NpcInfo.iActMode)
        this.animation.Play(tokens[this.NpcInfo.iActMode - 1]);
      else
        this.animation.Play(tokens[0]);
    }
    else if (eOption == EAnimEventOption.AEO_ChangeFrame)
    {
      UISprite sprite = this.obNpc.GetComponent<UISprite>();
      string[] separators = new string[1]{ "/" };
      string[] tokens = evt.stringParameter.Split(separators, StringSplitOptions.RemoveEmptyEntries);
      if (tokens.Length <= 0)
        return;
      if (tokens.Length >= this.NpcInfo.iActMode)
        sprite.spriteName = tokens[this.NpcInfo.iActMode - 1];
      else
        sprite.spriteName = tokens[0];
    }
    else
    {
      if (eOption != EAnimEventOption.AEO_ChangeChildSprite)
        return;
      string[] separators = new string[1]{ "/" };
      string[] tokens = evt.stringParameter.Split(separators, StringSplitOptions.RemoveEmptyEntries);
      if (tokens.Length < 2)
        return;
      // Expects "child/sprite". The first token names the child transform and the second names the
      // sprite to set on it.
      this.transform.FindChild(tokens[0]).gameObject.GetComponent<UISprite>().spriteName = tokens[1];
    }
  }

  /// <summary>
  /// Clears the hit flag, hides the body guide, shows the guide on the hand that counters this
  /// attack, and plays attack 1 for mode 2 or attack 2 for mode 3.
  /// </summary>
  private void StartBossAttack()
  {
    this.bHitByBoss = false;
    this.transform.FindChild("EF_Guide_touch_Body").GetComponent<UISprite>().alpha = 0.0f;
    if (this.NpcInfo.iActMode == 2)
    {
      GameObject obGuide = this.transform.FindChild("EF_Guide_touch_LHand").gameObject;
      obGuide.GetComponent<UISprite>().alpha = 1f;
      obGuide.GetComponent<UISprite>().spriteName = "EF_Guide_touch";
      this.animation.Play("ANI_Boss_Attack1");
    }
    else
    {
      GameObject obGuide = this.transform.FindChild("EF_Guide_touch_RHand").gameObject;
      obGuide.GetComponent<UISprite>().alpha = 1f;
      obGuide.GetComponent<UISprite>().spriteName = "EF_Guide_touch";
      this.animation.Play("ANI_Boss_Attack2");
    }
  }

  /// <summary>
  /// The int argument is ignored. Only the flag matters to OnBossAttackEnd and OnClickBoss.
  /// </summary>
  private void OnBossAttack(int i)
  {
    this.bHitByBoss = true;
  }

  private void OnBossAttackEnd()
  {
    // When the attack was countered, the animation is just stopped and the player takes no damage.
    if (!this.bHitByBoss)
    {
      this.animation.Stop();
    }
    else
    {
      // Mode 2 reads fActDamage[0] and reports attack 1, while mode 3 reads fActDamage[1] and
      // reports attack 2. The label shows the damage with prefix "EF_L_M".
      float fDamage = this.NpcInfo.fActDamage[this.NpcInfo.iActMode - 2];
      if (this.TakeBossDamage != null)
        this.TakeBossDamage(this.NpcInfo.iActMode - 1);
      GameObject obLife = this.transform.FindChild("EF_Life").gameObject;
      obLife.GetComponent<UISprite>().spriteName = "EF_L_M" + fDamage.ToString("n0");
      obLife.animation.Play("ANI_Label_Life");
    }
    if (this.NpcInfo.iActMode == 2)
    {
      this.transform.FindChild("EF_Guide_touch_LHand").gameObject.GetComponent<UISprite>().alpha = 0.0f;
    }
    else
    {
      this.transform.FindChild("EF_Guide_touch_RHand").gameObject.GetComponent<UISprite>().alpha = 0.0f;
    }
    // Returns to idle with a fresh 0.8–1.3 s wait and shows the body guide again, so Update can
    // start the next attack.
    this.NpcInfo.iActMode = 1;
    this.ModeElapsedTime = 0.0f;
    this.fIdleTime = UnityEngine.Random.Range(0.8f, 1.3f);
    this.animation.Play("ANI_Boss_IDLE");
    this.bHitByBoss = false;
    this.transform.FindChild("EF_Guide_touch_Body").GetComponent<UISprite>().alpha = 1f;
  }

  public delegate void skillEffect(ESkillType skillType, int skill);

  public delegate void userDamage(int iDoor, int iFeverDec);

  /// <summary>
  /// iDoor is -1 for bonus-pig and boss rewards, and the door slot otherwise.
  /// </summary>
  public delegate void userPoint(int iDoor, int iScore, int iFever, ENPCType eNpcType);

  public delegate void makeDoorFog(int iDoor);

  public delegate void removeNPC(int iDoor);

  public delegate void bonusDisappearEffect(Vector3 Pos);

  public delegate void onNpcDead(ENPCType Type);

  public delegate void npcDamageEffect(int iDoor);

  public delegate void bonusScoreEffect(Vector3 Pos);

  public delegate void bonusRibEffect(Vector3 Pos, float fRecover);

  public delegate void bossDisappearEffect();

  public delegate void killAllInScreen(int iDoor);

  public delegate void scoreEffect(int iDoorIndex);

  public delegate void ribEffect(int iDoorIndex, float fRecover);

  /// <summary>
  /// iAttack is 1 or 2, matching the boss attack that landed.
  /// </summary>
  public delegate void takeBossDamage(int iAttack);

  public delegate void updateItemDurability(EItemSkill eSkill);
}
