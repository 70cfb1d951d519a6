/*
 * Starts the ANI_Idle clip on its object's legacy Animation.
 */
using UnityEngine;

public class GetPointEffectHandler : MonoBehaviour {

	void PlayIdleAnim () {
	
		animation.Play("ANI_Idle");
	}
}
