/*
 * Acts as the persistent main controller of the game. On Start it parses the '|' separated text
 * assets into stage, infinite, NPC, item, skin, market and string tables. It then loads the saved
 * user and options from persistent storage and applies the purchase and music flags reported by
 * the SMS payment layer. Each scene load is pushed onto a history stack and picks the background
 * music. Payments go out through SMSManager and come back through OnSMSPayReturn, which updates
 * spending totals and fires a one-shot handler. Pause and unpause drive Time.timeScale and a pause
 * message box.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;


/// <summary>
/// Game property and resource manager that is also the Main Control of the game.
/// </summary>
public class GameInfo : MonoBehaviour 
{	
	/// <summary>
	/// Each table asset is split into lines, with blank lines dropped, and each line into '|'
	/// separated columns by the matching Load method below.
	/// </summary>
	public TextAsset txtInfinite;
	public TextAsset txtStages;
	public TextAsset txtNPCs;
	public TextAsset txtInfNPCs;
	public TextAsset txtItems;
	public TextAsset txtSkins;
	public TextAsset txtMarket;
	public TextAsset txtStrings;
	public TextAsset txtTestUserInfo;
	/// <summary>
	/// Indexed by row of the skins table: row i of txtSkins takes its atlases from uiSkins[i] and
	/// uiPortraits[i], so both arrays need at least as many entries as that table has rows.
	/// </summary>
	public GameObject[] uiSkins = new GameObject[7];
	public GameObject[] uiPortraits = new GameObject[7];
	/// <summary>
	/// Index 0 plays in gameplay scenes on normal difficulty and index 2 on hard. Index 1 plays in
	/// every other scene and whenever TurnOnBgm starts music.
	/// </summary>
	public AudioClip[] acBGM = new AudioClip[3];
    
	/// <summary>
	/// These keys are matched against SSaleItem.iIndex by GetSaleItemInfo, not against the product
	/// id column.
	/// </summary>
	public const int	SaleItemUnlockSlot1 =	3000001;
	public const int	SaleItemUnlockSlot2 =	3000002;
	public const int	SaleItemUnlockSlot3 =	3000003;
	public const int	SaleItemActivateGame =	3010001;
	public const int	SaleItemUnlockChina =	3020001;
	public const int	SaleItemLevelup10 =		3030001;
	public const int	SaleItemGold =			4010001;
	public const int	SaleItemRib5 =			4020001;

	/// <summary>
	/// Assigned in Start, so it is null until this component's Start has run.
	/// </summary>
	public static GameInfo Singleton;
	
	/// <summary>
	/// Shared fallbacks returned by GetSkinInfo and GetItemInfo for indices missing from their
	/// tables.
	/// </summary>
	public static SSkinInfo SkinNull = new SSkinInfo();
	public static SItemInfo ItemNull = new SItemInfo();

	public UserInfo User;
	public ProbCalculator Prob; // 상황별 확률 얻기
	
	public EGameMode eGameMode = new EGameMode();
	public EGameDifficultyMode eGameDifficulty = new EGameDifficultyMode();
    
	int iCurrentStage;
	public int CurrentStage {
		get { return iCurrentStage; }
		set { iCurrentStage = value; }
	}
	
	int iGainedGold;
	public int GainedGold {
		get { return iGainedGold; }
		set { iGainedGold = value; }
	}
	
	public int ScoreToGold = 100;
	/// <summary>
	/// Spending caps that CheckPayLimit compares with the user's day and month totals, which grow
	/// by SSaleItem.iCash per successful payment.
	/// </summary>
	public int PayLimitPerDay = 50;
	public int PayLimitPerMonth = 300;

	bool bFirstTried;

	/// <summary>
	/// OnLevelWasLoaded pushes every loaded scene, so the top is the current scene and the entry
	/// below it is the previous one.
	/// </summary>
	Stack<SceneName> history = new Stack<SceneName>(); 
	SStageInfo lastPlayedStage;
	public SStageInfo LastPlayedStage
	{
		get { return lastPlayedStage; } 
		set { lastPlayedStage = value; } 
	}

	/// <summary>
	/// Reading pops, so every get removes the top scene, and an empty stack yields SceneName.Null;
	/// setting pushes.
	/// </summary>
	public SceneName History
	{
		get
        {
            if (history.Count > 0)
                return history.Pop();
            else
                return SceneName.Null;
        }
		set { history.Push(value); }
	}

	Navigate NavTo;
	public Navigate NavTarget
	{
		get { return NavTo; }
		set { NavTo = value; }
	}

    public SInfiniteInfo[] InfInfos;
	public SStageInfo[]  StageInfos;
	GameOption option;
	public GameOption Option { 
		get { return option; } 
	}

	public int Stages
	{
		get { return StageInfos.Length; }
	}
	
	public int InfiniteStages
	{
		get { return InfInfos.Length; }
	}

	public bool FirstTried {
		get { return bFirstTried; }
		set { bFirstTried = value; }
	}

	/// <summary>
	/// Determine if specified scene is the scene that is just moved back.
	/// </summary>
	/// <param name="scene">
	/// A <see cref="SceneName"/>
	/// </param>
	public bool JustMovedFrom(SceneName scene)
	{
		// Stack.ToArray lists entries from top to bottom, so index 0 is the current scene and
		// index 1 the scene shown before it; with fewer than two entries the answer is false.
		SceneName[] scenes = history.ToArray();
		if(scenes.Length > 1 && scenes[1] == scene)
			return true;
		else
			return false;
	}

	// 상점에 나타나는 각 아이템들, 순서대로 해금슬롯1, 해금슬롯2, 해금슬롯3, 앱활성화, 중국대륙해금, 10레벨업, 10000골드, 갈비5대
    public SSaleItem[] MarketTable;
  
	public Dictionary<int, SItemInfo> ItemTable;
	public Dictionary<int, SSkinInfo> SkinTable;
	public Dictionary<int, SPackageInfo> PackageTable;
	Dictionary<string, UIAtlas> SkinAtlas = new Dictionary<string, UIAtlas>();
	Dictionary<string, UIAtlas> Portraits = new Dictionary<string, UIAtlas>();

	public static StrTable StringTable;

	public SMSManager SMS;
	
	// SMS 연동 핸들러
	public delegate void smsHandler(SMSReturn Ret);
	/// <summary>
	/// One-shot: OnSMSPayReturn calls it once and then clears it, so it must be assigned again
	/// before each payment.
	/// </summary>
	public smsHandler SMSHandler;
	
	// 앱활성화 알림 핸들러
	public delegate void activateNotify();
	/// <summary>
	/// Raised by ActivateGame on the already-activated path and by OnActivateComplete whatever the
	/// payment result.
	/// </summary>
	public activateNotify ActivateNotify;

	GameObject msgPause;
	void Update()
	{ 
		// On Android the back key arrives as KeyCode.Escape; it goes to the platform quit call
		// rather than Application.Quit.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
		    SMS.QuitApplication();
		}
	}

	void ExitProgram(string strArg)
    {
        Application.Quit();
    }

	/// <summary>
	/// The build index is cast straight to SceneName, so the enum order has to follow the scene
	/// order in the build.
	/// </summary>
	void OnLevelWasLoaded(int level) 
	{
		SceneName scene = (SceneName)level;

		History = scene;

		if(option.bEnableBgm) {
			AudioSource source = gameObject.GetComponent<AudioSource>();

			switch(scene) {
				case SceneName.OTTWolf:
				case SceneName.TutorialScene_PlayGame:
					// If the clip that fits the current difficulty is already playing it keeps
					// going; otherwise it is stopped and restarted. Example: entering a game on
					// hard while clip 1 plays stops it and starts clip 2.
					if(source.isPlaying) {
						if( (eGameDifficulty == EGameDifficultyMode.GDM_Normal && source.clip != acBGM[0]) ||
							(eGameDifficulty == EGameDifficultyMode.GDM_Hard   && source.clip != acBGM[2]) )
							source.Stop();
						else
							break;
					}

					if(eGameDifficulty == EGameDifficultyMode.GDM_Normal)
						source.clip = acBGM[0];
					else // EGameDifficultyMode.GDM_Hard
						source.clip = acBGM[2];
					source.Play();
					break;

				case SceneName.Null:
					break;

				default:
					// Every other scene follows the same rule with clip 1, so moving between menus
					// does not restart the music.
					if(source.isPlaying) {
						if(source.clip != acBGM[1])
							source.Stop();
						else
							break;
					}
					
					source.clip = acBGM[1];
					source.Play();
					break;
			}
		}
	}

	/// <summary>
	/// Ignores the bgm option and always starts clip 1, so callers decide whether music is allowed.
	/// </summary>
	public void TurnOnBgm(bool bPlay)
	{
		AudioSource source = gameObject.GetComponent<AudioSource>();
		if(bPlay && !source.isPlaying) {
			source.clip = acBGM[1];
			source.Play();
		} else if (!bPlay && source.isPlaying) {
			source.Stop();
		}
	}

	/// <summary>
	/// Plays at the world origin through a temporary audio object, and only while sound effects are
	/// enabled in the options.
	/// </summary>
	public void PlayEffectSound(AudioClip clip)
	{
		if(option.bEnableSoundEffect) {
			AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		}
	}

	void Start()
	{
		// Created before the tables load. Its constructor fetches the Android activity, and the
		// two names given here travel with each payment request.
		SMS = new SMSManager(SMSProvider.ChinaMobile, "GameInfo", "OnSMSPayReturn");
		// Kept across scene loads so the tables, the history stack and the audio source persist.
		DontDestroyOnLoad(this.gameObject);
		Singleton = this;
		// Order matters: LoadPlayerInfo walks StageInfos, and GetSaleItemInfo below reads
		// MarketTable, and LoadGameInfo fills both.
		LoadGameInfo();
		LoadPlayerInfo();
		
		Prob = new ProbCalculator();
		
		SSaleItem saleitem = GetSaleItemInfo(SaleItemActivateGame);
		// 앱이 활성화되었는지 플래그를 체크하여 결제여부를 판단한다. 
		if(SMS.GetActivateFlag(saleitem.sPayCode.Substring(saleitem.sPayCode.Length - 3))) {
			User.CanEnterInfinite = true;
		}
		
		// 앱의 배경음악이 활성화되었는지 플래그를 체크하여 게임 옵션을 설정한다.
		if(SMS.IsMusicEnabled() == false) {
			option.bEnableBgm = false;
			option.bEnableSoundEffect = false;
		}
		
		// With no infinite stages loaded the mode is turned off, even for a user whose activation
		// flag is set.
		if(InfInfos.Length == 0 && User.CanEnterInfinite)
			User.CanEnterInfinite = false;
		
		// An odd stage count means the table is not split into normal and hard halves, and then
		// the CanEnterChina flag is cleared.
		if(StageInfos.Length % 2 != 0 && User.CanEnterChina)
			User.CanEnterChina = false;
	}
	
	void LoadGameInfo()
	{
		// The stage and infinite tables must load before the NPC tables, which write into their
		// entries.
		LoadInfiniteTable();
		LoadStageTable();
		LoadNpcTable();
		LoadInfNpcTable();
		LoadItemTable();
		LoadSkinTable();
		LoadMarketTable();
		LoadStringTable();
		
		LoadGameOption();
	}
	
	void LoadPlayerInfo()
    {
        // A save file wins over txtTestUserInfo, which seeds the user only when no save exists.
        // Both are JSON, and the file is read as UTF-16, the encoding SavePlayerInfo writes.
        FileInfo fi = new FileInfo(Application.persistentDataPath + "/usrdat.txt");
        if (fi.Exists) {
            StreamReader fs = new StreamReader(Application.persistentDataPath + "/usrdat.txt", Encoding.Unicode);
			try {
				User = UserInfo.FromJSON(fs.ReadToEnd());
			} finally {
				fs.Close();
			}
			
        } else {
			User = UserInfo.FromJSON(txtTestUserInfo.text);
        }
        
        // validate user inventory
        User.ValidateInventory();
        // adjust skin slots to skin's max level
        User.AdjustSkinSlots();
		// recalculate skin effect
		User.UpdateSkinEffect();
		// recalculate item effect
		User.UpdateItemEffect();
        
    	// for normal mode
        for (int i = 0; i < StageInfos.Length; ++i) 
        {
			// Grows the saved stage list to match the table, so stages added to the table get
			// fresh StageStatus entries.
			if (i >= User.Stages.Count) 
				User.Stages.Add(new StageStatus());
            
            // the first stages are always enabled
            if (i == 0 || i == StageInfos.Length / 2) {
				if (User.Stages[i].bEnabled == false)
					User.Stages[i].bEnabled = true;
			}
			
			// For an even count, cleared stages in the first half raise iMaxStage and those in the
			// second half raise iMaxHardStage, both as absolute indices: clearing index 12 of 20
			// makes iMaxHardStage 12. Odd counts feed only iMaxStage.
			if (StageInfos.Length % 2 == 0) 
			{
				if (i < StageInfos.Length / 2)
				{
				    if(User.Stages[i].bCleared && User.iMaxStage < i) 
						User.iMaxStage = i;
				}
				else
				{
					if(User.Stages[i].bCleared && User.iMaxHardStage < i) 
						User.iMaxHardStage = i;
				}
			}
			else
			{
				if(User.Stages[i].bCleared && User.iMaxStage < i) 
					User.iMaxStage = i;
			}
            // From here on, each table entry carries the user's saved status for that stage, which
            // EnableStage later updates.
            StageInfos[i].Status = User.Stages[i];
        }
		// Zero cost only rolls the day and month totals over if the date changed since the last
		// recorded payment.
		CheckPayLimit(0);
    }
    
    public void SavePlayerInfo()
    {
		// adjust skin slots to skin's max level
        User.AdjustSkinSlots();
		// recalculate skin effect
		User.UpdateSkinEffect();
		// recalculate item effect
		User.UpdateItemEffect();
    	
    	// Effects are recomputed first so the saved JSON matches the current inventory; the file
    	// is overwritten, not appended.
    	string json = UserInfo.ToJSON(User);
    	StreamWriter fs = new StreamWriter(Application.persistentDataPath + "/usrdat.txt", false, System.Text.Encoding.Unicode);
    	fs.Write(json);
    	fs.Close();
    }
    
	void LoadInfiniteTable()
	{
    	if(txtInfinite.text.Length > 0) {    			
    		// Columns: 0 stage, 1 name, 2 door count, 3 max events, 4 event hold time, 5 to 12
    		// eight NPC probabilities. A line with fewer columns throws.
    		string[] tokens = txtInfinite.text.Split(new char[] {'\r','\n'}, System.StringSplitOptions.RemoveEmptyEntries);
    		InfInfos = new SInfiniteInfo[tokens.Length];
    		
    		for(int i=0; i<tokens.Length; ++i) {
    			string[] temp = tokens[i].Split( new char[] { '|' }, System.StringSplitOptions.None);
    			
    			InfInfos[i].iStage = int.Parse(temp[0]);
    			InfInfos[i].sName = temp[1];
    			InfInfos[i].iDoorCount = int.Parse(temp[2]);
    			InfInfos[i].iMaxEvents = int.Parse(temp[3]);
    			InfInfos[i].fEventHoldTime = float.Parse(temp[4]);
    			
    			InfInfos[i].iNpcProb = new int[8];
    			for(int j=0; j<8; ++j)
    				InfInfos[i].iNpcProb[j] = int.Parse(temp[j+5]);
    			
    			// Infinite stages get a fresh status on every load and are not linked to saved
    			// user progress.
    			InfInfos[i].Status = new StageStatus();
    		}
    	} else {
    		// An empty asset yields an empty array, and Start then disables infinite mode.
    		InfInfos = new SInfiniteInfo[0];
    	}
	}
	
	void LoadStageTable()
	{
    	if(txtStages.text.Length > 0) {    			
    		// Columns 0 to 4 are as in the infinite table, 5 to 7 the three clear NPC names, 8 to
    		// 10 the count for each, and 11 the boss flag (0 false, anything else true). Then 12
    		// is first-clear gold, 13 clear gold, and 14 to 21 eight NPC probabilities.
    		string[] tokens = txtStages.text.Split(new char[] {'\r','\n'}, System.StringSplitOptions.RemoveEmptyEntries);
    		StageInfos = new SStageInfo[tokens.Length];
    		
    		for(int i=0; i<tokens.Length; ++i) {
    			string[] temp = tokens[i].Split( new char[] { '|' }, System.StringSplitOptions.None);
    			
    			StageInfos[i].iStage = int.Parse(temp[0]);
    			StageInfos[i].sName = temp[1];
    			StageInfos[i].iDoorCount = int.Parse(temp[2]);
    			StageInfos[i].iMaxEvents = int.Parse(temp[3]);
    			StageInfos[i].fEventHoldTime = float.Parse(temp[4]);
    			
    			//clear npc 
    			StageInfos[i].ClearNpc = new ENPCType[3];
    			for(int j=0; j<3; ++j)
    				StageInfos[i].ClearNpc[j] = NpcType(temp[j+5]);
    			
    			//npc count for each clear npc
    			StageInfos[i].iNpcCount = new int[3];
    			for(int j=0; j<3; ++j)
    				StageInfos[i].iNpcCount[j] = int.Parse(temp[j+8]);
    			
    			StageInfos[i].bAppearBoss = int.Parse(temp[11]) == 0 ? false : true;
    			StageInfos[i].iFirstClearGold = int.Parse(temp[12]);
    			StageInfos[i].iClearGold = int.Parse(temp[13]);
    			
    			StageInfos[i].iNpcProb = new int[8];
    			for(int j=0; j<8; ++j)
    				StageInfos[i].iNpcProb[j] = int.Parse(temp[j+14]);
    		}
    	} else {
    		StageInfos = new SStageInfo[0];
    	}
	}
	
	void LoadNpcTable()
	{    
		// Lines come in blocks of ten per stage, and tokens.Length / 10 blocks are read with
		// leftover lines ignored; 25 lines give two stages.
		string[] tokens = txtNPCs.text.Split( new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries );
		int stage = tokens.Length / 10;
		SNPCInfo[] info;
		for(int s = 0;s < stage;s++)
		{
			// Slots are indexed by ENPCType value, so each NPC lands at its enum position, and
			// types absent from a block keep default values.
			info = new  SNPCInfo[11];//None제외
			
			for(int i = 10*s;i < 10*(s+1);i++)
			{
				// Empty fields are dropped here, unlike in the stage table, so every column must
				// be filled. Column 0 is not read and column 1 is the NPC name.
				string[] temp = tokens[i].Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries );
			    int type = (int)NpcType(temp[1]);
				info[type].eNpcType = NpcType(temp[1]);
				info[type].iHealth = int.Parse(temp[2]);
				info[type].iActMode = 1;
				info[type].fActTime = new float[2]{float.Parse(temp[3]),float.Parse(temp[4])};
				info[type].fActDamage = new float[2]{float.Parse(temp[5]),float.Parse(temp[6])};
				info[type].fTapDamage = new float[2]{float.Parse(temp[7]),float.Parse(temp[8])};
				info[type].iFeverReduce = int.Parse(temp[9]);
				info[type].iScore = int.Parse(temp[10]);
				info[type].iFever = int.Parse(temp[11]);
				info[type].fRecover = float.Parse(temp[12]);
				
			}
			
			// Blocks beyond the number of stages are parsed and then discarded.
			if(s < StageInfos.Length)
			 StageInfos[s].sNpcInfo = info;
		}
	
	}
	
	void LoadInfNpcTable()
	{    
		// Same format and ten-line blocks as LoadNpcTable, written into InfInfos instead.
		string[] tokens = txtInfNPCs.text.Split( new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries );
		int stage = tokens.Length / 10;
		SNPCInfo[] info;
		for(int s = 0;s < stage;s++)
		{
			info = new SNPCInfo[11];//None제외
			
			for(int i = 10*s;i < 10*(s+1);i++)
			{
				string[] temp = tokens[i].Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries );
			    int type = (int)NpcType(temp[1]);
				info[type].eNpcType = NpcType(temp[1]);
				info[type].iHealth = int.Parse(temp[2]);
				info[type].iActMode = 1;
				info[type].fActTime = new float[2]{float.Parse(temp[3]),float.Parse(temp[4])};
				info[type].fActDamage = new float[2]{float.Parse(temp[5]),float.Parse(temp[6])};
				info[type].fTapDamage = new float[2]{float.Parse(temp[7]),float.Parse(temp[8])};
				info[type].iFeverReduce = int.Parse(temp[9]);
				info[type].iScore = int.Parse(temp[10]);
				info[type].iFever = int.Parse(temp[11]);
				info[type].fRecover = float.Parse(temp[12]);
				
			}
			
			if(s < InfInfos.Length)
			 InfInfos[s].sNpcInfo = info;
		}
	
	}
	
	void LoadItemTable()
	{ 
		string[] tokens = txtItems.text.Split( new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries );
		
		ItemTable = new Dictionary<int, SItemInfo>();
		
		for(int i = 0;i < tokens.Length;i++)
		{
			// Columns: 0 index, 1 name, 2 icon, 3 skill, 4 property, 5 max stack, 6 and 7 two
			// percentages, 8 value, 9 durability, 10 description. The enum columns are cast from
			// integers.
			string[] temp = tokens[i].Split(new char[] { '|' }, System.StringSplitOptions.None );
			SItemInfo info = new SItemInfo();
			
			info.iIndex = int.Parse(temp[0]);
			info.sName = temp[1];
			info.sIcon = temp[2];
			info.eSkill = (EItemSkill)int.Parse(temp[3]);
			info.eProperty = (EItemProperty)int.Parse(temp[4]);
			info.iMaxStack = int.Parse(temp[5]);
			info.iaPercent = new int[2];
			info.iaPercent[0] = int.Parse(temp[6]);
			info.iaPercent[1] = int.Parse(temp[7]);
			info.fValue = float.Parse(temp[8]);
			info.iDurability = int.Parse(temp[9]);
			info.sDesc = temp[10];
			
			// Dictionary.Add throws on a repeated index, so indices must be unique.
			ItemTable.Add(info.iIndex,info);
		}
	}
	
	void LoadSkinTable()
	{
		string[] tokens = txtSkins.text.Split( new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries );
		
		SkinTable = new Dictionary<int, SSkinInfo>();
		
		for(int i = 0;i < tokens.Length;i++)
		{
			string[] temp = tokens[i].Split(new char[] { '|' }, System.StringSplitOptions.None );
			SSkinInfo info = new SSkinInfo();
			
			info.iIndex = int.Parse(temp[0]);
			info.sName = temp[1];
			info.sIcon = temp[2];
			info.iMinLevel = int.Parse(temp[3]);
			info.iMaxLevel = int.Parse(temp[4]);
			info.eSkill = (ESkinSkill)int.Parse(temp[5]);
			info.iHealth = int.Parse(temp[6]);
			info.iNumSlots = int.Parse(temp[7]);
			info.iDropGold = int.Parse(temp[8]);
			info.iDropScore = int.Parse(temp[9]);
			info.iPercent = int.Parse(temp[10]);
			info.ePercentRule = (EVarRule)int.Parse(temp[11]);
			info.iValue1 = int.Parse(temp[12]);
			info.eValue1Rule = (EVarRule)int.Parse(temp[13]);
			info.iValue2 = int.Parse(temp[14]);
			info.eValue2Rule = (EVarRule)int.Parse(temp[15]);
			info.iLevelUpGold = int.Parse(temp[16]);
			info.eLevelUpGoldRule = (ELevelUpGoldRule)int.Parse(temp[17]);
			
			// A skin with N slots lists N-1 level/price pairs from column 18, so 3 slots read
			// columns 18-19 and 20-21. The description is always taken from the last column.
			info.iaSlotOpenLevel = new int[info.iNumSlots - 1];
			info.iaSlotOpenPrice = new int[info.iNumSlots - 1];
			
			int addr = 18;
			for(int j = 0;j < info.iNumSlots - 1;j++)
			{
				info.iaSlotOpenLevel[j] = int.Parse(temp[addr]);   
				info.iaSlotOpenPrice[j] = int.Parse(temp[addr+1]);
				addr+=2;
			}
			
			info.sDesc = temp[temp.Length-1];
			// A literal 0 in the description column means no description.
			if(info.sDesc == "0") info.sDesc = string.Empty;
			
			SkinTable.Add(info.iIndex,info);
			
			// sIcon keys both atlas lookups, so icons must be unique across rows, as indices must
			// be.
			SkinAtlas.Add(info.sIcon, uiSkins[i].GetComponent<UIAtlas>());
			Portraits.Add(info.sIcon, uiPortraits[i].GetComponent<UIAtlas>());
		}
		
		
	}
	
	void LoadGameOption()
	{
		// A missing options file gives a default GameOption. The file is read and written as
		// UTF-16 JSON, like the user file.
		FileInfo fi = new FileInfo(Application.persistentDataPath + "/opt");
		if(fi.Exists) {
			StreamReader fs = new StreamReader(Application.persistentDataPath + "/opt", Encoding.Unicode);
			option = GameOption.FromJSON(fs.ReadToEnd());
			fs.Close();
		} else {
			option = new GameOption();
		}
	}
	
	public void SaveGameOption()
	{
		string json = GameOption.ToJSON(option);
		StreamWriter fs = new StreamWriter(Application.persistentDataPath + "/opt", false, System.Text.Encoding.Unicode);
		fs.Write(json);
		fs.Close();
	}
	
	void LoadMarketTable()
	{
		// Columns: 0 product id, 1 index, 2 name, 3 icon, 4 count, 5 sale type, 6 price type, 7
		// gold, 8 cash, 9 pay code.
		string[] tokens = txtMarket.text.Split( new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries );
		MarketTable = new SSaleItem[tokens.Length];
		
		for(int i = 0;i < tokens.Length;i++)
		{
			string[] temp = tokens[i].Split(new char[] { '|' }, System.StringSplitOptions.None );
			SSaleItem info = new SSaleItem();
			
			info.iProdId = int.Parse(temp[0]);
			info.iIndex = int.Parse(temp[1]);
			info.sName = temp[2];
			info.sIcon = temp[3];
			info.iProdCount = int.Parse(temp[4]);
			info.eSaleType = (EItemSaleType)int.Parse(temp[5]);
			info.ePriceType = (EItemPriceType)int.Parse(temp[6]);
			info.iGold = int.Parse(temp[7]);
			info.iCash = int.Parse(temp[8]);
			info.sPayCode = temp[9];
			
			MarketTable[i] = info;
		}
	}
	
	void LoadStringTable()
	{
		StringTable = new StrTable(txtStrings);
	}

	/// <summary>
	/// Exact, case-sensitive matching; any other name, including a misspelling, maps to
	/// NT_FeverPiggy.
	/// </summary>
	ENPCType NpcType(string NpcName)
	{
		if(NpcName == "null")  return ENPCType.NT_None;   
		if(NpcName == "Piggy") return ENPCType.NT_Piggy;
		if(NpcName == "Undead") return ENPCType.NT_Undead; 
		if(NpcName == "Rambo") return ENPCType.NT_Rambo;  
		if(NpcName == "Kungfu") return ENPCType.NT_Kungfu;  
		if(NpcName == "Iron") return ENPCType.NT_Iron;  
		if(NpcName == "Dancer") return ENPCType.NT_Dancer;  
		if(NpcName == "Ninja") return ENPCType.NT_Ninja;  
		if(NpcName == "Star") return ENPCType.NT_Star;  
		if(NpcName == "Bonus") return ENPCType.NT_Bonus;  
		if(NpcName == "BossMama") return ENPCType.NT_Boss;  
		
		return ENPCType.NT_FeverPiggy;
	}
    
    public SStageInfo GetStageInfo(int iStage)
	{
		// Returns SStageInfo.Clone of the entry instead of the entry itself; GetInfiniteInfo
		// returns its element directly.
		return SStageInfo.Clone(StageInfos[iStage]);
	}
	
	public SInfiniteInfo GetInfiniteInfo(int iStage)
	{
		return InfInfos[iStage];
	}
	
	public void EnableStage(int iStage, bool bEnable = true)
	{
		// Out-of-range indices are ignored without error.
		if(iStage >= 0 && iStage < StageInfos.Length)
			StageInfos[iStage].Status.bEnabled = bEnable;
	}
	
	public SSkinInfo GetSkinInfo(int iIndex)
	{
		if(SkinTable.ContainsKey(iIndex))
			return SkinTable[iIndex];
		
		return SkinNull;
	}
	
	public UIAtlas GetSkinAtlas(string skin)
	{
		if(SkinAtlas.ContainsKey(skin))
			return SkinAtlas[skin];
		
		return null;
	}

	public UIAtlas GetPortrait(string skin)
	{
		if(Portraits.ContainsKey(skin))
			return Portraits[skin];

		return null;
	}
	
	public SItemInfo GetItemInfo(int iIndex)
	{
		if(ItemTable.ContainsKey(iIndex))
			return ItemTable[iIndex];
			
		return ItemNull;
	}
	
	/// <summary>
	/// Linear search by iIndex where the first match wins; a miss returns a default-constructed
	/// SSaleItem rather than null.
	/// </summary>
	public SSaleItem GetSaleItemInfo(int iIndex)
	{
	    foreach(SSaleItem item in MarketTable)
		{
		    if(item.iIndex == iIndex)
			{
				return item;
			}
		}
		
	    return new SSaleItem();
	}
	
	void OnSMSPayReturn(string strArg)
	{
		// Cleared first, before any parsing, so a new payment can be started afterwards.
		SMS.PayInProgress = false;

		// Parse `strArg` as "ppp|r" format; ppp is the Pay Code and r is the result code
		// Result: 1 (Success), 2 (Cancel), 3 (Fail)
		string[] tokens = strArg.Split(new char[] { '|' }, System.StringSplitOptions.None );
		SMSReturn Ret = new SMSReturn();
		Ret.PayName = tokens[0];
		// Subtracting one maps result code 1 to enum value 0; "001|1" gives PayName "001" and the
		// first SMSResult value.
		Ret.Result = (SMSResult)(int.Parse(tokens[1]) - 1);

		if(Ret.Result == SMSResult.Succeeded) {
		    // The cash counted is taken from the item SMSManager stored in PayContext when the
		    // payment started, not from strArg.
		    int cash = SMS.PayContext.iCash;
		    User.iDaySpent += cash;
		    User.iMonthSpent += cash;
		    // A successful pay code 001 stores the activation flag, the same key ActivateGame
		    // reads.
		    if(Ret.PayName == "001") SMS.SetActivateFlag(Ret.PayName,true);
		}
					
		if(SMSHandler != null) {
			SMSHandler(Ret);
			SMSHandler = null;
		}
	}
	
	/// <summary>
	/// Rolls the totals over by date, then checks the month before the day. With caps 300 and 50:
	/// month 290 plus cost 20 gives Month; month 100, day 40, cost 20 gives Day.
	/// </summary>
	public PayLimit CheckPayLimit(int Cost)
	{
	    if(User.PayDate != DateTime.Now.Date)
		{
		    // A change of year or month resets both totals; the same month on another day resets
		    // only the daily total.
		    if(User.PayDate.Year != DateTime.Now.Date.Year || User.PayDate.Month != DateTime.Now.Date.Month)
		    {
		        User.iMonthSpent = 0;
		        User.iDaySpent = 0;
		    }else if(User.PayDate.Day != DateTime.Now.Date.Day)
		    {
		        User.iDaySpent = 0;
		    }
		    User.PayDate = DateTime.Now.Date;
		}
	    
        if(User.iMonthSpent + Cost > PayLimitPerMonth)
        {
            return PayLimit.Month;
        }
        else if(User.iDaySpent + Cost > PayLimitPerDay)
        {
            return PayLimit.Day;
        }	
	    return PayLimit.None;
	}
	
	public void ActivateGame()
	{
	    SSaleItem pI = GetSaleItemInfo(SaleItemActivateGame);
	    // Set before the branch so that a payment result is routed to OnActivateComplete.
	    SMSHandler = OnActivateComplete;
		// Already activated: unlocks immediately without payment and loads SelectMode.
		if(SMS.GetActivateFlag("001"))
		{
			User.CanEnterInfinite = true;
			EnableStage(3,true);
			SavePlayerInfo();	
			Application.LoadLevel("SelectMode");
			if(ActivateNotify != null) ActivateNotify();
		}
		else
		{
		    // Not yet activated: starts the payment, and the unlock waits until OnSMSPayReturn
		    // calls OnActivateComplete.
		    SMS.TryPayment(pI, true);
		}
	}
	
	void OnActivateComplete(SMSReturn Return)
	{
		// Notifies whatever the outcome, then unlocks only on success.
		if(ActivateNotify != null) ActivateNotify();
		
        if(Return.Result == SMSResult.Succeeded)
        {
            Singleton.User.CanEnterInfinite = true;
            Singleton.EnableStage(3,true);
            Singleton.SavePlayerInfo();   
            
            Application.LoadLevel("SelectMode");
        }
	}

	public void HandlePauseApplication(GameObject uiObject = null)
	{	
		// Loads the PauseMessageBox prefab from Resources and parents it to uiObject, or to the
		// scene root when none is given. Time is frozen only if the prefab loaded.
		msgPause = Instantiate(Resources.Load("PauseMessageBox")) as GameObject;
		if(msgPause != null) {
			msgPause.transform.parent = uiObject != null ? uiObject.transform : null;
			msgPause.transform.localPosition = Vector3.zero;
			msgPause.transform.localScale = Vector3.one;

			Time.timeScale = 0;
		}
	}

	public void HandleUnpauseApplication(Unpause next)
	{
		if(msgPause != null) {
			msgPause.SetActive(false);
			Destroy(msgPause);
			msgPause = null;
			// Frees assets that the destroyed message box no longer references.
			Resources.UnloadUnusedAssets();
		}

		// Continue and Home restore a timescale of 1; Quit leaves it at 0 and hands off to the
		// platform quit.
		if(next == Unpause.Continue) {
			Time.timeScale = 1;
		}
		else if(next == Unpause.Home) {
			Time.timeScale = 1;
			Application.LoadLevel("Loading_Title");
		}
		else if(next == Unpause.Quit) {
			SMS.QuitApplication();
		}
	}
}
