/*
 * Makes the attached label fully opaque, and separately destroys its own object.
 */
using UnityEngine;

public class cs_EF_Plus_Point : MonoBehaviour {
	
	
	void Opacity_100()
	{
		GetComponent<UILabel>().alpha = 1.0f;
	}
	
	void Destroy_this()
	{
		Destroy(gameObject);
	}
}
