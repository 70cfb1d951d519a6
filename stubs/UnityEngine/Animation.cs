// Stand-in for the game engine's legacy Animation: Play, Stop, the indexer and AnimationState
// (length, speed). There is no art here: the clips are blank placeholders that the host loads
// from a clip table (name, length, whether it loops, and the animation events that the scripts
// handle); a playing clip sends its events by SendMessage as its time passes. Every Animation
// knows every clip of the table; the indexer gives null for a clip that the table lacks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		public bool bLoop;
		public List<AnimationEvent> events = new List<AnimationEvent>();
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1.0f;
		public float time;
		internal AnimationClip clip;
	}

	public class Animation : Behaviour
	{
		public static Dictionary<string, AnimationClip> Clips = new Dictionary<string, AnimationClip>();

		/// <summary>The clip that plays by itself when the object comes alive.</summary>
		public AnimationClip clip;
		public bool playAutomatically = true;

		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] AnimationState playing;
		[NonSerialized] bool bJustStarted;

		/// <summary>
		/// Reads the clip table: one clip a line, `name|length|loop|events`, loop being 0 or 1 and
		/// events `time Function [argument]` separated by ';'. An argument is a number or a text.
		/// </summary>
		public static void LoadClips(string path)
		{
			Clips.Clear();
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				string[] fields = line.Split('|');
				AnimationClip clip = new AnimationClip();
				clip.name = fields[0];
				clip.length = float.Parse(fields[1], CultureInfo.InvariantCulture);
				clip.bLoop = fields[2] == "1";
				if (fields.Length > 3)
				{
					foreach (string spec in fields[3].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						string[] parts = spec.Trim().Split(new char[] { ' ' }, 3);
						AnimationEvent evt = new AnimationEvent();
						evt.time = float.Parse(parts[0], CultureInfo.InvariantCulture);
						evt.functionName = parts[1];
						if (parts.Length > 2)
						{
							evt.stringParameter = parts[2];
							float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out evt.floatParameter);
							int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out evt.intParameter);
						}
						clip.events.Add(evt);
					}
				}
				Clips[clip.name] = clip;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					AnimationClip found;
					if (!Clips.TryGetValue(name, out found))
						return null;
					state = new AnimationState();
					state.name = name;
					state.length = found.length;
					state.clip = found;
					states[name] = state;
				}
				return state;
			}
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			// A clip that is playing goes on without rewinding.
			if (playing == state)
				return true;
			state.time = 0.0f;
			playing = state;
			bJustStarted = true;
			return true;
		}

		public void Stop()
		{
			playing = null;
		}

		public void Stop(string name)
		{
			if (playing != null && playing.name == name)
				playing = null;
		}

		void OnEnable()
		{
			if (playAutomatically && clip != null)
				Play(clip.name);
		}

		/// <summary>
		/// Moves the playing clip on and sends the events that its time passed; an event at the
		/// clip's start goes out on its first step, one at its end when it ends.
		/// </summary>
		internal void Advance(float fDelta)
		{
			AnimationState state = playing;
			if (state == null)
				return;
			float fFrom = state.time;
			bool bFromStart = bJustStarted;
			bJustStarted = false;
			state.time += fDelta * state.speed;
			foreach (AnimationEvent evt in state.clip.events)
			{
				if ((evt.time > fFrom || (bFromStart && evt.time == fFrom)) && evt.time <= state.time)
				{
					gameObject.SendMessage(evt.functionName, evt);
					if (playing != state || bDestroyed || !gameObject.activeInHierarchy)
						return;
				}
			}
			if (state.time >= state.length)
			{
				if (state.clip.bLoop && state.length > 0.0f)
				{
					state.time = 0.0f;
					bJustStarted = true;
				}
				else
				{
					playing = null;
				}
			}
		}
	}
}
