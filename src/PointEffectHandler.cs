/*
 * After OnAnimEnd, flies the object toward a target along a curve, then plays the target's ANI_Get
 * clip and destroys itself.
 */
using UnityEngine;

public class PointEffectHandler : MonoBehaviour {

	
	public EEfType	EffectType;
	public  GameObject uiFlyTarget;
	Vector2 Velocity = Vector2.zero;
	Vector2 Accel = Vector2.zero;
	float	MoveElapsedTime;
	
	
	void OnAnimEnd () {
		
		
		if( uiFlyTarget != null)
		{
			Vector2		destPos;
			destPos.x	= uiFlyTarget.transform.localPosition.x - transform.localPosition.x;
			destPos.y	= uiFlyTarget.transform.localPosition.y - transform.localPosition.y;
			
			// x starts at zero speed and accelerates while y moves at constant speed. With t
			// counting at double real time, the offsets are about destPos.x·t² and destPos.y·t, so
			// both reach the target near t=1, i.e. 0.5 s.
			Accel.x = 2 * destPos.x;
			Accel.y = 0;
			Velocity.x = 0;
			Velocity.y = destPos.y;
			
			MoveElapsedTime	=	0f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Velocity stays zero until OnAnimEnd runs with a target, so nothing moves before then.
		if(Velocity.magnitude > 0f)
		{
			float	delta	=	Time.deltaTime * 2.0f;
		
			MoveElapsedTime += delta;
			
			float speedX = Velocity.x + Accel.x * MoveElapsedTime;
			Vector3 move = new Vector3(speedX* delta , Velocity.y * delta , 0);
			transform.localPosition += move;
			
			transform.RotateAroundLocal( new Vector3(0f,  0f, 1f), 1.0f);
			if( transform.localPosition.y >= uiFlyTarget.transform.localPosition.y)
			{
				uiFlyTarget.animation.Play("ANI_Get");
				
				Destroy(gameObject);
			}
		}
	}
	
	
}
