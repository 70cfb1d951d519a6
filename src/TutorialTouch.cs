/*
 * Animates a hand hint. ShowAt places the hand at a point and picks a motion. Update then either
 * bounces the hand within 10 units of that point, or slides it left, waits half a second, and
 * snaps it back. Hide stops the motion and deactivates the object.
 */
using UnityEngine;

public enum HandMove
{
	None,
	VibUpDown,
	DragRightLeft
}

public class TutorialTouch : MonoBehaviour
{
	Vector3 Pos;
	Vector2 Speed;
	HandMove Move;

	bool bMove;
	bool bSuspend;
	float fSuspendTime;

	public void
	ShowAt (Vector3 pos, HandMove move)
	{
		Pos = pos;
		Move = move;

		transform.localPosition = Pos;
		gameObject.SetActive (true);

		if (Move == HandMove.VibUpDown) {
			Speed = new Vector2 (0f, -100.0f);	// 중심이 움직이는 정도 (손이 움직이는 정도가 아님)
			bMove = true;
		}
		else if (Move == HandMove.DragRightLeft) {
			Speed = new Vector2 (-800.0f, 0f);	// 화살표의 총 길이 내에서 이동하는 (손의) 속도
			bMove = true;
		}
	}

	public void
	Hide ()
	{
		bMove = false;
		bSuspend = false;
		fSuspendTime = 0f;

		gameObject.SetActive (false);
	}

	void
	Update ()
	{
		if (bMove) {
			if (Move == HandMove.VibUpDown) {
				Vector3 adv = new Vector3 (Speed.x * Time.deltaTime, Speed.y * Time.deltaTime, 0f);
				// When the next step would go past 10 units from the anchor, the hand moves back
				// to the anchor instead and reverses direction.
				if (Vector3.Distance (transform.localPosition + adv, Pos) > 10f) {
					adv = Pos - transform.localPosition;
					Speed.x *= -1f; Speed.y *= -1f;
				}
				transform.localPosition += adv;
			}
			else if (Move == HandMove.DragRightLeft) {
				if (!bSuspend) {
					Vector3 adv = new Vector3 (Speed.x * Time.deltaTime, 0f, 0f);
					// Once a step would reach 310 units left of Pos, the step is cut so the hand
					// lands exactly 300 units left, and the pause begins.
					if ((Pos.x - (transform.localPosition.x + adv.x)) >= 310f) {
						adv.x = (Pos.x - transform.localPosition.x) - 300f;
						bSuspend = true;
					}
					transform.localPosition += adv;
				}
				else {
					fSuspendTime += Time.deltaTime;
					if (fSuspendTime > 0.5f) {
						transform.localPosition = Pos;
						fSuspendTime = 0f;
						bSuspend = false;
					}
				}
			}
		}
	}
}
