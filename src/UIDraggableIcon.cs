/*
 * A base class for dragging an icon. A press inside the icon arms dragging, and the first drag
 * spawns a copy under uiDragParent that follows the pointer. On release the copy is destroyed and
 * the drop point goes to OnIconDragEnd. Subclasses hook Init, OnIconDragStart and OnIconDragEnd.
 */
using UnityEngine;

public class UIDraggableIcon : MonoBehaviour
{
	public GameObject uiDragParent;
	
	private Camera mCamera;
	private Rect mBound;
	private Vector3 mPos;
	private Vector3 mScale;
	private GameObject obDragInst;
	private bool bDragIcon;

	void Start()
	{
		// Requires an object named "Camera". Init is called afterwards, so subclasses can use
		// CalculateBoundInScreen.
		mCamera = GameObject.Find("Camera").GetComponent<Camera>();
		mPos = mCamera.WorldToScreenPoint(transform.position);
		mScale = transform.localScale;
		mBound = CalculateBoundInScreen(transform);
		bDragIcon = false;

		Init();
	}

	protected Rect CalculateBoundInScreen(Transform tr)
	{
		Vector3 p = mCamera.WorldToScreenPoint(tr.position);
		// Treats localScale x/y as the width and height in screen units and centres the rect on
		// the projected position.
		return new Rect(p.x - tr.localScale.x / 2f, p.y - tr.localScale.y / 2f, tr.localScale.x, tr.localScale.y);
	}

	void OnPress(bool bPressed)
	{
		// Recomputed on every press, so the bound follows the icon if it has moved.
		mBound = CalculateBoundInScreen(transform);
		Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if(bPressed) {
			if(mBound.Contains(p)) {
				bDragIcon = true;
			}
		}
		else {
			bDragIcon = false;
			// OnIconDragEnd runs only if a copy was actually created, so a press and release
			// without dragging reports nothing.
			if(obDragInst != null) {
				Destroy(obDragInst);
				obDragInst = null;
				OnIconDragEnd(p);
			}
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if(bDragIcon) {
			Vector3 p = Input.mousePosition;
			// Input.mousePosition has z = 0, so the depth passed to ScreenToWorldPoint is -1.
			p.z -= 1;

			if(obDragInst == null) {
				// The copy is a clone of this object, including this component. It is re-parented,
				// so its scale is set back to the original's.
				obDragInst = Instantiate(gameObject) as GameObject;
				obDragInst.transform.parent = uiDragParent.transform;
				obDragInst.transform.position = UICamera.currentCamera.ScreenToWorldPoint(p);
				obDragInst.transform.localScale = mScale;
				OnIconDragStart(obDragInst);
			}
			if(obDragInst != null) {
				obDragInst.transform.position = UICamera.currentCamera.ScreenToWorldPoint(p);
			}
		}
	}

	protected virtual void Init()
	{}
	
	protected virtual void OnIconDragStart(GameObject obDragIcon)
	{}
	
	protected virtual void OnIconDragEnd(Vector2 Pos)
	{}
}
