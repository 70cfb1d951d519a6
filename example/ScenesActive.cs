using UnityEngine;

public static partial class Scenes
{
	static void ActiveGame()
	{
		Manager<ActiveSceneManager>();
	}
}
