using UnityEngine;

public static partial class Scenes
{
	static void Play()
	{
		Manager<MainGameManager>();
	}
}
