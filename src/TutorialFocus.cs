/*
 * Animates this object's local position and scale from a fixed start toward a target, on x and y
 * only. StartFocusOn resets the start, sets targets and per-second rates, and raises the moving
 * flag. Update then steps each frame until nothing is left to cover, and IsMoving reports whether
 * that is still going on.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TutorialFocus : MonoBehaviour
{
	private Movement Move;
	private bool bMoving;
	
	public bool IsMoving
	{
		get { return bMoving; }
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if (bMoving)
		{
			Vector3 nowSpeed = Vector3.zero;
			Vector3 nowScaleSpeed = Vector3.zero;
			
			if (Move.Pos.x != this.transform.localPosition.x)
			{
				nowSpeed.x = Move.Speed.x * Time.deltaTime;
				// Clamps the last step to the distance left so the value lands exactly on the
				// target; with 3 units left and a 4-unit step, it moves 3.
				if (Math.Abs(nowSpeed.x) > Math.Abs(Move.Pos.x - this.transform.localPosition.x))
				{
					nowSpeed.x = Move.Pos.x - this.transform.localPosition.x;
				}
			}
			if (Move.Pos.y != this.transform.localPosition.y)
			{
				nowSpeed.y = Move.Speed.y * Time.deltaTime;
				if (Math.Abs(nowSpeed.y) > Math.Abs(Move.Pos.y - this.transform.localPosition.y))
				{
					nowSpeed.y = Move.Pos.y - this.transform.localPosition.y;
				}
			}
			
			if (Move.Scale.x != this.transform.localScale.x)
			{
				nowScaleSpeed.x = Move.scaleSpeed.x * Time.deltaTime;
				if (Math.Abs(nowScaleSpeed.x) > Math.Abs(Move.Scale.x - this.transform.localScale.x))
				{
					nowScaleSpeed.x = Move.Scale.x - this.transform.localScale.x;
				}
			}
			if (Move.Scale.y != this.transform.localScale.y)
			{
				nowScaleSpeed.y = Move.scaleSpeed.y * Time.deltaTime;
				if (Math.Abs(nowScaleSpeed.y) > Math.Abs(Move.Scale.y - this.transform.localScale.y))
				{
					nowScaleSpeed.y = Move.Scale.y - this.transform.localScale.y;
				}
			}

			// Both steps are zero only once every x and y value equals its target, which is the
			// frame after the last clamped step, so the flag clears one frame late.
			if (Vector3.Magnitude(nowSpeed) == 0f && Vector3.Magnitude(nowScaleSpeed) == 0f)
			{
				bMoving = false;
			}
			else
			{
				this.transform.localPosition += nowSpeed;
				this.transform.localScale += nowScaleSpeed;
			}
		}
	}
	
	public void StandBy()
	{
		this.transform.localScale = new Vector3(9, 9, 1);
		this.transform.localPosition = new Vector3(0, 1600, 0);
	}
	
	public void StartFocusOn(Vector3 target, Vector3 scale)
	{
		this.transform.localScale = new Vector3(9, 9, 1);
		this.transform.localPosition = Vector3.zero;
		Move.Pos = target;
		Move.Scale = scale;
		// Rates equal the whole distance from the reset start, so the move takes about one second;
		// a target x of 200 gives 200 units per second, or 4 in a 0.02 s frame.
		Move.Speed = new Vector2(target.x - this.transform.localPosition.x, target.y - this.transform.localPosition.y);
		Move.scaleSpeed = new Vector2(scale.x - this.transform.localScale.x, scale.y - this.transform.localScale.y);
		bMoving = true;
	}
	
	private struct Movement
	{
		public Vector3 Pos;
		public Vector3 Scale;
		public Vector2 Speed;
		public Vector2 scaleSpeed;
	}
}
