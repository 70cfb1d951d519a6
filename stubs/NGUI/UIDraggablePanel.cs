// Stand-in for the UI toolkit's draggable panel: it really moves. Press(true) takes the pointer's
// position, Drag() moves the panel along x by the pointer's movement since the last Press or
// Drag, and MoveRelative moves it and shifts its clip range the other way. The OnPress and OnDrag
// that the toolkit sends to the pressed object are passed on to them, as the toolkit's drag
// contents do.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	protected Transform mTrans;
	protected UIPanel mPanel;
	[System.NonSerialized] Vector3 lastPointer;

	void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
	}

	public virtual void Press(bool pressed)
	{
		if (pressed)
			lastPointer = Input.mousePosition;
	}

	public virtual void Drag()
	{
		Vector3 pointer = Input.mousePosition;
		MoveRelative(new Vector3(pointer.x - lastPointer.x, 0.0f, 0.0f));
		lastPointer = pointer;
	}

	public void MoveRelative(Vector3 relative)
	{
		mTrans.localPosition += relative;
		Vector4 clip = mPanel.clipRange;
		clip.x -= relative.x;
		clip.y -= relative.y;
		mPanel.clipRange = clip;
	}

	void OnPress(bool pressed)
	{
		Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		Drag();
	}
}
