using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host program: boots the game with its saves in the folder "save" beside it, then runs the
/// commands typed on standard input, one a line, until input ends or the game quits.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Host.Boot(Path.Combine(AppContext.BaseDirectory, "save"), Console.Out);
		string line;
		while (!Player.bQuit && (line = Console.ReadLine()) != null)
			Host.Execute(line);
	}
}
