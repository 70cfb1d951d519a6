using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host program runs it: booted through the example's host into its
/// own save folder, driven by its typed commands, with what it printed kept.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly StringWriter Output = new StringWriter();
	public readonly string SavePath;
	readonly bool bOwnFolder;

	public GameRun(string savePath = null)
	{
		bOwnFolder = savePath == null;
		SavePath = savePath ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Host.Boot(SavePath, Output);
	}

	/// <summary>Boots a new run on the same save folder, as the next start would.</summary>
	public GameRun Restart()
	{
		return new GameRun(SavePath);
	}

	public GameRun Do(params string[] lines)
	{
		foreach (string line in lines)
			Host.Execute(line);
		return this;
	}

	public static UserInfo User
	{
		get { return GameInfo.Singleton.User; }
	}

	public static string Scene
	{
		get { return Application.loadedLevelName; }
	}

	/// <summary>The object at the host's path.</summary>
	public static GameObject At(string path)
	{
		return Host.Resolve(path);
	}

	public static string Label(string path)
	{
		return At(path).GetComponent<UILabel>().text;
	}

	public static string Sprite(string path)
	{
		return At(path).GetComponent<UISprite>().spriteName;
	}

	public static bool Shown(string path)
	{
		return At(path).activeInHierarchy;
	}

	/// <summary>How many times the run printed text.</summary>
	public static int Count(GameRun run, string text)
	{
		return run.Output.ToString().Split(text).Length - 1;
	}

	/// <summary>Boots to the title, arranges a profile whose tutorial has run and presses Start.</summary>
	public static GameRun FromTitle(Action<UserInfo> profile)
	{
		GameRun run = new GameRun().Do("wait 4");
		User.HadRunTutorial = true;
		profile(User);
		return run.Do("click Loading_GM/Camera/Panel/BTN_Start", "wait 0.1");
	}

	const string Grid = "MainGameManager/Camera/Panel/CameraPos/DoorGrid";

	/// <summary>The paths of the live creatures behind the doors of the play scene.</summary>
	public static List<string> Creatures()
	{
		List<string> paths = new List<string>();
		Transform grid = At(Grid).transform;
		for (int i = 0; i < grid.childCount; i++)
		{
			Transform door = grid.GetChild(i);
			for (int j = 0; j < door.childCount; j++)
			{
				NPCManager[] npc = door.GetChild(j).gameObject.GetComponents<NPCManager>();
				if (npc.Length > 0 && !npc[0].bIsDead)
					paths.Add(Grid + "/" + door.name + "[" + i + "]/" + npc[0].name);
			}
		}
		return paths;
	}

	/// <summary>
	/// Plays: every 0.1 s taps one of the creatures whose path tap accepts (any but the undead when
	/// none is given), each in turn, until done, the play's end or the time is up.
	/// </summary>
	public static void Play(GameRun run, float fSeconds, Func<bool> done, Predicate<string> tap = null)
	{
		for (int i = 0; i < fSeconds * 10 && Scene == "OTTWolf" && !done(); i++)
		{
			List<string> paths = Creatures().FindAll(tap ?? (p => !p.EndsWith("NPC_Undead(Clone)")));
			run.Do(paths.Count > 0 ? "click " + paths[i % paths.Count] : "", "wait 0.1");
		}
	}

	public void AssertNoException()
	{
		Assert.DoesNotContain("Exception", Output.ToString());
	}

	public void Dispose()
	{
		if (bOwnFolder && Directory.Exists(SavePath))
			Directory.Delete(SavePath, true);
	}
}
