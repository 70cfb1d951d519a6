using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the engine's player's part: registers the build's scene list and the resources, loads the
/// first scene and runs frames; reads the typed commands (wait, click, send, load, mouse, key, show).
/// </summary>
public static class Host
{
	static TextWriter Out;

	public static string DataPath
	{
		get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
	}

	/// <summary>
	/// Starts a new run with its saves in savePath, printing to output; the first scene is loaded
	/// and its first frame has run.
	/// </summary>
	public static void Boot(string savePath, TextWriter output)
	{
		Out = output;
		Player.Reset();
		Player.Log = output;
		Player.SceneLoaded = name => Out.WriteLine("Loaded scene " + name);
		Directory.CreateDirectory(savePath);
		Application.persistentDataPath = savePath;
		Animation.LoadClips(Path.Combine(DataPath, "Clips.txt"));
		Scenes.Register();
		Application.LoadLevel("Logo");
		Player.RunFrame();
	}

	public static void Execute(string line)
	{
		string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		try
		{
			switch (words[0])
			{
			case "wait":
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "click":
				Click(words);
				break;
			case "send":
				Send(words);
				break;
			case "load":
				Load(words[1]);
				break;
			case "mouse":
				Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Player.RunFrame();
				break;
			case "show":
				if (words.Length > 1)
					Show(Resolve(words[1]), words[1]);
				else
				{
					foreach (GameObject root in Player.Roots())
						Show(root, Name(root));
				}
				break;
			default:
				Out.WriteLine("Unknown command: " + line);
				break;
			}
		}
		catch (Exception e)
		{
			Out.WriteLine("Bad command: " + line + " (" + e.Message + ")");
		}
	}

	/// <summary>Runs the frames of the given seconds of unscaled time, until the game quits.</summary>
	public static void Wait(float fSeconds)
	{
		int iFrames = (int)Math.Ceiling(fSeconds / Player.FrameTime - 1e-3);
		for (int i = 0; i < iFrames && !Player.bQuit; i++)
			Player.RunFrame();
	}

	/// <summary>
	/// load SCENE: a scene that the player loads by itself, as it loads its first one; only the
	/// activation scene, which no script loads.
	/// </summary>
	static void Load(string name)
	{
		if (name != "ActiveGame")
		{
			Out.WriteLine("Only the game loads " + name);
			return;
		}
		Application.LoadLevel(name);
		Player.RunFrame();
	}

	/// <summary>
	/// click PATH: sends OnClick to what the scene holds at PATH, unless it is hidden or its
	/// collider is off; no script or value is typed. What lives on through every scene (GameInfo)
	/// is no button.
	/// </summary>
	static void Click(string[] words)
	{
		if (words.Length > 2)
		{
			Out.WriteLine("A click takes only a PATH: " + string.Join(" ", words));
			return;
		}
		GameObject target = Resolve(words[1]);
		if (Player.Survives(target))
		{
			Out.WriteLine("Not a button of the scene: " + words[1]);
			return;
		}
		BoxCollider[] colliders = target.GetComponents<BoxCollider>();
		if (!target.activeInHierarchy || (colliders.Length > 0 && !colliders[0].enabled))
		{
			Out.WriteLine("Not clickable: " + words[1]);
			return;
		}
		target.SendMessage("OnClick");
		Player.RunFrame();
	}

	/// <summary>
	/// send PATH MESSAGE [ARG]: a message that the engine or the UI toolkit would send (an input
	/// event other than a click, the pause, or an event of a clip), never an answer of the billing
	/// plugin or a script's own call.
	/// </summary>
	static void Send(string[] words)
	{
		if (Array.IndexOf(EngineMessages, words[2]) < 0 && !IsClipEvent(words[2]))
		{
			Out.WriteLine("Not a message of the engine or the UI toolkit: " + words[2]);
			return;
		}
		Resolve(words[1]).SendMessage(words[2], words.Length > 3 ? ParseArgument(string.Join(" ", words, 3, words.Length - 3)) : null);
		Player.RunFrame();
	}

	static readonly string[] EngineMessages = { "OnPress", "OnDrag", "OnApplicationPause" };

	static bool IsClipEvent(string name)
	{
		foreach (AnimationClip clip in Animation.Clips.Values)
		{
			if (clip.events.Exists(e => e.functionName == name))
				return true;
		}
		return false;
	}

	/// <summary>
	/// A number, true or false, "x,y" for a Vector2, or else the text itself.
	/// </summary>
	static object ParseArgument(string text)
	{
		int iValue;
		float fValue;
		bool bValue;
		string[] xy = text.Split(',');
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
			return iValue;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
			return fValue;
		if (bool.TryParse(text, out bValue))
			return bValue;
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
			return new Vector2(fValue, float.Parse(xy[1], CultureInfo.InvariantCulture));
		return text;
	}

	/// <summary>
	/// The object at a '/'-separated path from a root object; a step NAME[i] is the i-th object of
	/// that name. A missing child is made blank, as the engine's FindChild does here.
	/// </summary>
	public static GameObject Resolve(string path)
	{
		string[] steps = path.Split('/');
		Transform found = null;
		for (int i = 0; i < steps.Length; i++)
		{
			string name = steps[i];
			int iIndex = 0;
			int iBracket = name.LastIndexOf('[');
			if (iBracket > 0 && name.EndsWith("]"))
			{
				iIndex = int.Parse(name.Substring(iBracket + 1, name.Length - iBracket - 2));
				name = name.Substring(0, iBracket);
			}
			Transform next = null;
			int iSeen = 0;
			foreach (Transform candidate in Children(found))
			{
				if (candidate.name == name && iSeen++ == iIndex)
				{
					next = candidate;
					break;
				}
			}
			if (next == null && found != null && iIndex == 0)
				next = found.FindChild(name);
			if (next == null)
				throw new ArgumentException("no object " + string.Join("/", steps, 0, i + 1));
			found = next;
		}
		return found.gameObject;
	}

	static Transform[] Children(Transform parent)
	{
		if (parent != null)
		{
			Transform[] children = new Transform[parent.childCount];
			for (int i = 0; i < children.Length; i++)
				children[i] = parent.GetChild(i);
			return children;
		}
		GameObject[] roots = Player.Roots();
		Transform[] transforms = new Transform[roots.Length];
		for (int i = 0; i < roots.Length; i++)
			transforms[i] = roots[i].transform;
		return transforms;
	}

	/// <summary>
	/// Prints the active objects from go down, each with its path, its labels' text, its sprites'
	/// names and the handlers that a click presses there.
	/// </summary>
	static void Show(GameObject go, string path)
	{
		if (!go.activeInHierarchy)
			return;
		string line = path;
		foreach (UILabel label in go.GetComponents<UILabel>())
			line += " label=\"" + label.text + "\"";
		foreach (UISprite sprite in go.GetComponents<UISprite>())
			line += " sprite=" + sprite.spriteName;
		foreach (Component component in go.GetComponents<Component>())
		{
			if (component.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				line += " click=" + component.GetType().Name;
		}
		Out.WriteLine(line);
		foreach (Transform child in Children(go.transform))
			Show(child.gameObject, path + "/" + Name(child.gameObject));
	}

	/// <summary>The object's name, with [i] when siblings share it.</summary>
	static string Name(GameObject go)
	{
		Transform[] siblings = Children(go.transform.parent);
		int iCount = 0, iIndex = 0;
		foreach (Transform sibling in siblings)
		{
			if (sibling.name != go.name)
				continue;
			if (sibling == go.transform)
				iIndex = iCount;
			iCount++;
		}
		return iCount > 1 ? go.name + "[" + iIndex + "]" : go.name;
	}
}
