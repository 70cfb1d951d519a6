using UnityEngine;

/// <summary>
/// Pulses the black overlays and the lighting tint every frame, back and forth between 0 and the
/// change time.
/// </summary>
public class DoorLightingHandler : MonoBehaviour {

	
	public GameObject	Blackblockforbg;
	public GameObject	Blackblockforfront;
	public GameObject	EFLighting;
	
	public float fWorldTime;
	bool isadd = true;
	/// <summary>
	/// Direction flips only once fWorldTime passes a bound, so it can overshoot by one frame's
	/// deltaTime.
	/// </summary>
	void MakingBGTime(float fChangeTime)
	{
		
		// 최대 밝기에서 밝기와 어둠을 결정하는 알파값에 대한 제어 
		if( fWorldTime > fChangeTime )
			isadd = false;
		else if( fWorldTime < 0.0 )
			isadd = true;
			
		if( isadd )
			fWorldTime += Time.deltaTime;
		else
			fWorldTime -= Time.deltaTime;
		
		// At fWorldTime 50 the overlay alpha is 0.15, so the overlays never go fully dark.
		Blackblockforbg.GetComponent<UISprite>().alpha       = fWorldTime * 0.003f;
		Blackblockforfront.GetComponent<UISprite>().alpha    = fWorldTime * 0.003f;
		
		// 이펙트의 완전한 적용을 위한 컬러값 제어 
		EFLighting.GetComponent<UISprite>().color = new Color(fWorldTime*0.015f , fWorldTime*0.015f , 0.0f,1.0f);
	}

	// Update is called once per frame
	void Update () {
		// A period of 50 seconds each way; at 50 the tint's red and green are 0.75.
		MakingBGTime(50.0f);
	}
}
