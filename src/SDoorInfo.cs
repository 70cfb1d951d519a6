/*
 * Bundles one door's index, state, timing, visibility, NPC type and scene object references.
 */
using UnityEngine;

public struct SDoorInfo
{
	public int iIndex;
	public EDoorState eState;
	
	public float fStateElapsed;
	public bool bInViewport;
	public ENPCType eNpcType;
	
	public GameObject DoorInst;
	public GameObject SignInst;
	public GameObject ItemInst;
	public GameObject NpcInst;
}
