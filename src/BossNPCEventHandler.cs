/*
 * Forwards a click to NpcMgr.OnClickBoss with this object's ePart, and skips it when no manager is
 * assigned.
 */
using UnityEngine;

public class BossNPCEventHandler : MonoBehaviour 
{
    //----------------------------------------
    public NPCManager NpcMgr;
    public EEventPart ePart;
    //----------------------------------------
    void OnClick()
    {
        if (NpcMgr != null)
            NpcMgr.OnClickBoss(ePart);
    }
    //----------------------------------------
}
