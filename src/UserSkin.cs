using System.Collections.Generic;

public class SkinSlot
{
	public int			iIndex = 0;
	public bool			bEnabled = false;
	public InvenItem	Item = null;
}

public class InvenItem
{
	public int iIndex = 0;
	public int iCount = 0;
	public int iDurability = 0;
}

public class UserSkin
{
	public int		iIndex		= 0;
	public bool		bEquipped	= false;
	public int		iLevel		= 0;
	
	/// <summary>
	/// Starts empty, never null.
	/// </summary>
	public List<SkinSlot>	Slots	= new List<SkinSlot>();
}
