using UnityEngine;

public static partial class Scenes
{
	static void SelectMode()
	{
		Manager<ModeSelectionManager>();
	}

	static void StageBook()
	{
		Manager<StageWindowManager>();
	}

	static void StageWindow()
	{
		Manager<StageWindowManager>();
	}
}
