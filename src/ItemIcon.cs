/*
 * A draggable item icon. It records the screen rectangles of the character and four slots, and on
 * drop tells MainMenuManager where the item went.
 */
using UnityEngine;

public class ItemIcon : UIDraggableIcon
{
	public MainMenuManager MenuMgr;

	private Rect mCharBound;
	private Rect[] mSlotBounds = new Rect[4];
	private int slotIndex;
	public int SlotIndex {
		get { return slotIndex; }
		set { slotIndex = value; }
	}

	/// <summary>
	/// Runs from the base Start after the camera is cached, which CalculateBoundInScreen needs.
	/// </summary>
	protected override void Init()
	{
		// Init all slots' bounds
		for(int i = 0; i < 4; i++) {
			string name = "Slot_" + (i + 1);
			mSlotBounds[i] = CalculateBoundInScreen(uiDragParent.transform.FindChild("Character_Info").FindChild(name));
		}
		mCharBound = CalculateBoundInScreen(uiDragParent.transform.FindChild("Character_Info").FindChild("Character"));

		BoxCollider collider = uiDragParent.transform.FindChild("Character_Info").FindChild("Character").gameObject.GetComponent<BoxCollider>();
		// Narrows the character rect to the collider's width fraction and keeps it centred. With
		// width 200 and size.x 0.5, w is 100, xMin moves by 50, and the rect spans 50 to 150.
		float w = mCharBound.width * collider.size.x;
		mCharBound.xMin += (mCharBound.width - w) / 2;
		mCharBound.width = w;
	}

	protected override void OnIconDragStart(GameObject obDragIcon)
	{
		obDragIcon.GetComponent<UISprite>().alpha = 0.55f;
	}

	protected override void OnIconDragEnd(Vector2 Pos)
	{
		// The character takes priority and is passed as -1. Otherwise the first slot containing
		// the drop point is used, and a drop outside all of them does nothing.
		if(mCharBound.Contains(Pos)) {
			MenuMgr.EquipItem(-1, SlotIndex);
		}
		else {
			for(int i = 0; i < 4; i++) {
				if(mSlotBounds[i].Contains(Pos)) {
					MenuMgr.EquipItem(i, SlotIndex);
					break;
				}
			}
		}
	}
}
