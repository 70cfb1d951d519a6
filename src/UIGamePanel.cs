/*
 * Turns NGUI's draggable panel into a horizontal pager with pages GridSpan units wide. Press marks
 * the start and end of a touch, and Drag adds up displacement in the current direction. On
 * release, the panel either settles onto its nearest page or starts a snap that Update plays out
 * frame by frame through MoveRelative until iSnapDist reaches zero. Each time the panel settles,
 * the page index is recomputed from its x position and reported through ScrollPosChanged.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class UIGamePanel : UIDraggablePanel
{
	public bool bSnapToGrid = true;
	
	public int GridSpan = 426;
	
	public bool EnableDrag = true;
	
	public delegate void scrollPosChanged( int i );
	public scrollPosChanged ScrollPosChanged;

	bool bSnapInProgress = false;
	bool bPressing = false;
	
	float fAccel = 0.0f;
	float fSnapElapsedTime = 0.0f;
	float pressTime = 0.0f, dragElapsed;
	
	Vector2 dragDisplace, dragSpeed;
	
	int iSegments = 0;
	int iCurSeg = 0;
	
	int iSnapDist = 0;
	
	public int Segments
	{
		set
		{
			iSegments = value;
		}
		get
		{
			return iSegments;
		}
	}
	
	public int CurrentSegment
	{
		get
		{
			return iCurSeg;
		}
	}
	
	public bool IsMoving
	{
		get
		{
			return bSnapInProgress;
		}
	}
	
	public override void Drag ()
	{
		if (!EnableDrag)
			return;
		
		if (!bPressing)
			return;
		
		Vector3 prevPos = mTrans.localPosition;
		base.Drag();
		
		Vector2 curdispVec = new Vector2( mTrans.localPosition.x - prevPos.x, mTrans.localPosition.y - prevPos.y );
		
		// A change of direction zeroes that axis, so only the latest run in one direction counts
		// toward the flick.
		if (Mathf.Sign( dragDisplace.x ) != Mathf.Sign( curdispVec.x ) )
			dragDisplace.x = 0.0f;
		if (Mathf.Sign( dragDisplace.y ) != Mathf.Sign( curdispVec.y ) )
			dragDisplace.y = 0.0f;
		
		//! Accumulate drag displacement.
		dragDisplace += curdispVec;
		
		//! If snap is being processed, interrupt.
		if (bSnapInProgress)
		{
			bSnapInProgress = false;
			fSnapElapsedTime = 0.0f;
		}
	}
	
	public override void Press (bool pressed)
	{
		if (!EnableDrag)
			return;
		
		base.Press (pressed);
		
		//! st pressing touch.
		if (pressed && !bPressing)
		{
			bPressing = true;
			
			//! Get timestamp.
			pressTime = Time.timeSinceLevelLoad;
			dragDisplace.x = dragDisplace.y = 0.0f;
		}
		//! end pressing touch.
		else if (!pressed && bPressing)
		{
			bPressing = false;
			
			// Under 3 units of horizontal travel counts as a tap, so the panel just settles where
			// it is.
			if (Mathf.Abs(dragDisplace.x) < 3.0f)
			{
				//! No changes occured.
				AdjustPositionError();
				// The page index is −(x / GridSpan), truncated. With GridSpan 426, x = −852 gives
				// page 2.
				iCurSeg = -( (int)(mPanel.transform.localPosition.x / GridSpan));
				
				if (ScrollPosChanged != null)
					ScrollPosChanged( iCurSeg );
				
				return;
			}
			
			//! Calc drag speed.
			dragElapsed = Time.timeSinceLevelLoad - pressTime;
			dragSpeed = new Vector2( dragDisplace.x / dragElapsed, dragDisplace.y / dragElapsed );
			
			// Page 0 and page iSegments − 3 are the ends. A flick outward past either end only
			// settles the panel in place.
			if ((iCurSeg == 0 && dragSpeed.x > 0.0f) ||
				(iCurSeg == iSegments - 3 && dragSpeed.x < 0.0f))
			{
				AdjustPositionError();
				iCurSeg = -( (int)(mPanel.transform.localPosition.x / GridSpan));
				
				if (ScrollPosChanged != null)
					ScrollPosChanged( iCurSeg );
				
				dragSpeed.x = dragSpeed.y = 0.0f;
			}
			else
			{
				//! Calc acceleration and snapping position.
				fAccel = -( dragSpeed.x * 2.0f );
				
				// Since fAccel = −2v, this equals 0.25·v. A flick at v = −2000 gives −500.
				iSnapDist = (int)(dragSpeed.x * 0.5f + fAccel * 0.125f);
				dragDisplace.x = (int)dragDisplace.x % GridSpan;
				
				if (iSnapDist == 0)
					iSnapDist = -(int)mTrans.localPosition.x % GridSpan;
				
				if (Mathf.Abs(iSnapDist) <= GridSpan)
				{
					// A flick under one page moves exactly one page in its direction. For d = −426
					// and v = −1000, fAccel = −3408 + 4000 = 592, which brakes the leftward
					// motion.
					iSnapDist = (dragSpeed.x > 0.0f) ? GridSpan : -GridSpan;
					fAccel = 8 * iSnapDist - 4 * dragSpeed.x;
				}
				else
				{
					int rem = Mathf.Abs( iSnapDist % GridSpan );
					if (rem != 0)
					{
						////! Snap to grid.
						iSnapDist += (iSnapDist > 0) ? GridSpan - rem : rem - GridSpan;
						
						int toleft = (int)(mPanel.transform.localPosition.x - dragDisplace.x);
						int maxleft = -((iSegments - 3) * GridSpan);
						
						if (toleft + iSnapDist < maxleft)
						{
							iSnapDist = maxleft - toleft;
						}
						else if (toleft + iSnapDist > 0)
						{
							iSnapDist = -toleft;
						}
						
						fAccel = 8 * iSnapDist - 4 * dragSpeed.x;
					}
				}
				
				//! Calc led snap distance.
				iSnapDist -= (int)dragDisplace.x;
				
				//! Limit minimum velocity.
				if (Mathf.Abs(dragSpeed.x) < 1500.0f)
					dragSpeed.x = Mathf.Sign(dragSpeed.x) * 1500.0f;
				
				fSnapElapsedTime = 0.0f;
				bSnapInProgress = true;
			}
		}
	}
	
	void Update()
	{
		if (bSnapInProgress)
		{
			int move;
    	
			// Within one page of the target, speed is bent by fAccel. Once the speed would
			// reverse, the panel jumps straight to the target. Farther away, speed stays constant.
			if (Mathf.Abs(iSnapDist) <= Mathf.Abs(GridSpan))
			{
				fSnapElapsedTime += Time.deltaTime;
				Vector2 curvel = dragSpeed + new Vector2(fAccel * fSnapElapsedTime, fAccel * fSnapElapsedTime);
			
				if (Mathf.Sign(curvel.x) != Mathf.Sign(dragSpeed.x))
				{
					//! dragSpeed has changed its direction; just lead it to target position. 
					move = iSnapDist;
				}
				else
				{
					//! Calculate moving speed.
					move = (int)(curvel.x * Time.deltaTime);
				}
			}
			else
			{	
				move = (int)(dragSpeed.x * Time.deltaTime);
			}
			
			if (Mathf.Abs(move) > Mathf.Abs(iSnapDist))
			{
				//! Limit max snap distance.
				move = iSnapDist;
			}
			
			MoveRelative(new Vector3(move, 0, 0));
			iSnapDist -= move;
			
			if (Mathf.Abs(iSnapDist) == 0)
			{
				//! snapping complete.
				AdjustPositionError();
				dragSpeed.x = dragSpeed.y = 0.0f;
				fSnapElapsedTime = 0.0f;
				bSnapInProgress = false;
				
				iCurSeg = -( (int)(mPanel.transform.localPosition.x / GridSpan));
				
				if (ScrollPosChanged != null)
					ScrollPosChanged( iCurSeg );
			}
		}
	}
	
	void AdjustPositionError( )
	{
		//! Final adjustment.
		int error = (int)mTrans.localPosition.x % GridSpan;
    	if (error != 0)
		{
			if (error > 0 || Mathf.Abs(error) < GridSpan / 2)
				error = -error;
			else
				error = -(GridSpan + error);
			
			MoveRelative(new Vector3(error, 0, 0));
		}	
	}
}
