// Stand-in for the game engine's static services: Time (a fixed frame of unscaled time, scaled by
// timeScale), Input (set by the host), Screen (1280x720), Application (scene loading through the
// player, persistentDataPath set by the host, Quit, OpenURL printed), Resources (what the host
// registered), Random (seeded, upper bound exclusive for ints) and Mathf.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double dTime;
		static double dRealtime;
		static double dSinceLevel;
		static float fDelta;
		public static float timeScale = 1.0f;
		public static int frameCount;

		internal static void Reset()
		{
			dTime = dRealtime = dSinceLevel = 0.0;
			fDelta = 0.0f;
			timeScale = 1.0f;
			frameCount = 0;
		}

		internal static void Advance(float fStep)
		{
			fDelta = fStep * timeScale;
			dTime += fDelta;
			dSinceLevel += fDelta;
			dRealtime += fStep;
			frameCount++;
		}

		public static float deltaTime
		{
			get { return fDelta; }
		}

		public static float time
		{
			get { return (float)dTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)dRealtime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)dSinceLevel; }
			internal set { dSinceLevel = value; }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class Input
	{
		/// <summary>Set by the host.</summary>
		public static Vector3 mousePosition;
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		/// <summary>The key reads as pressed down until the end of the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
		}

		internal static void Reset()
		{
			keysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}
	}

	public static class Application
	{
		/// <summary>Set by the host.</summary>
		public static string persistentDataPath;

		public static string loadedLevelName { get; internal set; }

		/// <summary>The scene loads at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Player.RequestLoad(name);
		}

		public static void Quit()
		{
			Player.bQuit = true;
		}

		public static void OpenURL(string url)
		{
			Player.Log.WriteLine("OpenURL " + url);
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Called by the host for each resource that the game loads by name.</summary>
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static void UnloadUnusedAssets()
		{
		}

		internal static void Reset()
		{
			assets.Clear();
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random(0);

		internal static void Reset()
		{
			random = new System.Random(0);
		}

		public static int Range(int min, int max)
		{
			return max > min ? random.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return System.Math.Abs(f);
		}

		public static int Abs(int value)
		{
			return System.Math.Abs(value);
		}

		/// <summary>1 for zero, as the engine's.</summary>
		public static float Sign(float f)
		{
			return f >= 0.0f ? 1.0f : -1.0f;
		}
	}

	public class TextAsset : Object
	{
		string sText;

		public TextAsset(string text)
		{
			sText = text;
		}

		public string text
		{
			get { return sText; }
		}
	}
}
