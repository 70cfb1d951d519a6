using UnityEngine;

public struct SStageInfo
{
	public int iStage;
	public string sName;
	public int iDoorCount;
	public int iMaxEvents;
	public float fEventHoldTime;
	public ENPCType[] ClearNpc;
	public int[] iNpcCount;
	public bool bAppearBoss;
	public int iFirstClearGold;
	public int iClearGold;

	public int[] iNpcProb;
	public SNPCInfo[] sNpcInfo;

	public StageStatus Status;

	public static SStageInfo Clone( SStageInfo src )
	{
		SStageInfo Dst = new SStageInfo();
		// Copies every field, so arrays and Status are still shared with src.
		Dst = src;
		// Only iNpcCount gets its own array; src.iNpcCount needs at least 3 entries.
		Dst.iNpcCount	= new int[3];
		for ( int i = 0 ; i < 3 ; i++ )
		{
			Dst.iNpcCount[i] = src.iNpcCount[i];
		}
		return Dst;
	}
}

public class StageStatus
{
	public int	iScore = 0;
	public int	iMaxCombo = 0;
	public int	iStarCount = 0;
	public bool	bEnabled = false;
	public bool bCleared = false;

	public bool bFirstTry = true;
}
