using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the start runs it: booted through the example's host into its own save
/// folder, driven by the start's typed commands, with what it printed kept.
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
