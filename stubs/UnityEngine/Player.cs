// Stand-in for the game engine's player loop, the part that the host program drives: the build
// list of scenes and their builders, the frame (Start, Update, coroutines, animations,
// LateUpdate, then destruction and scene loading at its end), the lifecycle messages (Awake and
// OnEnable when a component comes alive, OnDisable), messages by name through reflection, and
// the blank placeholders that public fields get when their component comes alive. An exception in
// a message is printed with its stack and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>Where the engine prints: exceptions, scene loads, URLs.</summary>
		public static TextWriter Log = Console.Out;
		/// <summary>Raised after a scene is loaded, with its name.</summary>
		public static Action<string> SceneLoaded;
		/// <summary>Set by Application.Quit.</summary>
		public static bool bQuit;
		public const float FrameTime = 1.0f / 30.0f;

		internal static List<GameObject> roots = new List<GameObject>();
		internal static bool bLoading;
		static List<string> scenes = new List<string>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static List<Object> destroyQueue = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Action> nextFrame = new List<Action>();
		static string sPendingScene;
		static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		/// <summary>
		/// Appends a scene to the build list; its builder makes the scene's root objects.
		/// </summary>
		public static void AddScene(string name, Action builder)
		{
			scenes.Add(name);
			builders[name] = builder;
		}

		/// <summary>
		/// Forgets every object, scene, time and input state, for a new run in the same process.
		/// </summary>
		public static void Reset()
		{
			roots.Clear();
			scenes.Clear();
			builders.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			nextFrame.Clear();
			sPendingScene = null;
			bQuit = false;
			bLoading = false;
			Time.Reset();
			Input.Reset();
			Random.Reset();
			Resources.Reset();
			CarrierActivity.Reset();
			Application.loadedLevelName = null;
		}

		public static GameObject[] Roots()
		{
			return roots.ToArray();
		}

		/// <summary>Whether the object lives on through scene loads (DontDestroyOnLoad).</summary>
		public static bool Survives(GameObject go)
		{
			return go.transform.root.gameObject.bDontDestroy;
		}

		internal static int SceneIndex(string name)
		{
			return scenes.IndexOf(name);
		}

		internal static void RequestLoad(string name)
		{
			sPendingScene = name;
		}

		internal static void Later(Action action)
		{
			nextFrame.Add(action);
		}

		internal static void QueueDestroy(Object obj)
		{
			destroyQueue.Add(obj);
		}

		internal static void StartCoroutine(Coroutine coroutine)
		{
			coroutines.Add(coroutine);
			Step(coroutine);
		}

		/// <summary>
		/// Runs one frame of FrameTime seconds of unscaled time.
		/// </summary>
		public static void RunFrame()
		{
			Time.Advance(FrameTime);

			Action[] actions = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action action in actions)
				action();

			foreach (MonoBehaviour behaviour in LiveBehaviours())
			{
				if (!behaviour.bStarted && IsLive(behaviour))
				{
					behaviour.bStarted = true;
					Invoke(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in LiveBehaviours())
			{
				if (behaviour.bStarted && IsLive(behaviour))
					Invoke(behaviour, "Update", null);
			}
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (!coroutine.bDone && Time.frameCount >= coroutine.iResumeFrame && Time.dTime >= coroutine.dResumeAt - 1e-6)
					Step(coroutine);
			}
			coroutines.RemoveAll(c => c.bDone);
			foreach (Animation animation in Live<Animation>())
				animation.Advance(Time.deltaTime);
			foreach (MonoBehaviour behaviour in LiveBehaviours())
			{
				if (behaviour.bStarted && IsLive(behaviour))
					Invoke(behaviour, "LateUpdate", null);
			}

			EndFrame();
		}

		static void EndFrame()
		{
			Object[] doomed = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object obj in doomed)
				DestroyNow(obj);

			Input.EndFrame();

			if (sPendingScene != null)
			{
				string name = sPendingScene;
				sPendingScene = null;
				Load(name);
			}
		}

		static void Load(string name)
		{
			if (!builders.ContainsKey(name))
			{
				Log.WriteLine("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			List<GameObject> survivors = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
			{
				if (root.bDontDestroy)
					survivors.Add(root);
				else
					DestroyNow(root);
			}
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0.0f;
			bLoading = true;
			try
			{
				builders[name]();
			}
			finally
			{
				bLoading = false;
			}
			foreach (GameObject root in roots.ToArray())
				Sync(root);
			if (SceneLoaded != null)
				SceneLoaded(name);
			foreach (GameObject survivor in survivors)
				Broadcast(survivor, "OnLevelWasLoaded", SceneIndex(name));
		}

		static void Broadcast(GameObject go, string methodName, object value)
		{
			go.SendMessage(methodName, value);
			foreach (Transform child in go.transform.children.ToArray())
				Broadcast(child.gameObject, methodName, value);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.bDestroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.bActiveSelf = false;
				Sync(go);
				go.transform.SetParentRaw(null);
				roots.Remove(go);
				MarkDestroyed(go);
			}
			else
			{
				Component component = (Component)obj;
				Sleep(component);
				component.gameObject.components.Remove(component);
				component.bDestroyed = true;
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.bDestroyed = true;
			foreach (Component component in go.components)
				component.bDestroyed = true;
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		static bool IsLive(Behaviour behaviour)
		{
			return !behaviour.bDestroyed && behaviour.bEnabled && behaviour.bAwoken && behaviour.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			return Live<MonoBehaviour>();
		}

		internal static List<T> Live<T>() where T : Behaviour
		{
			List<T> found = new List<T>();
			foreach (GameObject root in roots.ToArray())
				Collect(root, found);
			return found;
		}

		static void Collect<T>(GameObject go, List<T> found) where T : Behaviour
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component component in go.components)
			{
				if (component is T && IsLive((Behaviour)component))
					found.Add((T)component);
			}
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, found);
		}

		/// <summary>
		/// Brings the lifecycle of the object's components and of its children's in line with
		/// whether they are active; while a scene is being built this waits for the builder's end.
		/// </summary>
		internal static void Sync(GameObject go)
		{
			if (bLoading || go.bDestroyed)
				return;
			bool bActive = go.activeInHierarchy;
			foreach (Component component in go.components.ToArray())
			{
				if (bActive)
					Wake(component);
				else
					Sleep(component);
			}
			foreach (Transform child in go.transform.children.ToArray())
				Sync(child.gameObject);
		}

		internal static void Sync(Behaviour behaviour)
		{
			if (bLoading || behaviour.bDestroyed)
				return;
			if (behaviour.gameObject.activeInHierarchy)
				Wake(behaviour);
			else
				Sleep(behaviour);
		}

		static void Wake(Component component)
		{
			if (component.bDestroyed)
				return;
			if (!component.bAwoken)
			{
				component.bAwoken = true;
				Placeholders.Fill(component);
				Invoke(component, "Awake", null);
			}
			Behaviour behaviour = component as Behaviour;
			if (behaviour == null)
				return;
			if (behaviour.bEnabled && !behaviour.bEnableSent)
			{
				behaviour.bEnableSent = true;
				Invoke(behaviour, "OnEnable", null);
			}
			else if (!behaviour.bEnabled)
			{
				Sleep(behaviour);
			}
		}

		static void Sleep(Component component)
		{
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null && behaviour.bEnableSent)
			{
				behaviour.bEnableSent = false;
				Invoke(behaviour, "OnDisable", null);
			}
		}

		static void Step(Coroutine coroutine)
		{
			MonoBehaviour owner = coroutine.owner;
			if (owner.bDestroyed || !owner.gameObject.activeInHierarchy)
			{
				coroutine.bDone = true;
				return;
			}
			bool bMore;
			try
			{
				bMore = coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				Log.WriteLine(e.ToString());
				bMore = false;
			}
			if (!bMore)
			{
				coroutine.bDone = true;
				return;
			}
			// `yield return null` resumes on the next frame; WaitForSeconds once its scaled time has
			// passed.
			WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.iResumeFrame = Time.frameCount + 1;
			coroutine.dResumeAt = wait != null ? Time.dTime + wait.fSeconds : 0.0;
		}

		/// <summary>
		/// Calls the named method of the component, public or not, with no argument or with
		/// value; an animation event goes to a method taking it whole or taking one of its
		/// parameters.
		/// </summary>
		internal static void Invoke(Component component, string methodName, object value)
		{
			if (component.bDestroyed)
				return;
			MethodInfo[] candidates = Methods(component.GetType(), methodName);
			// With an argument a method taking it is preferred, without one a method taking none.
			for (int pass = 0; pass < 2; pass++)
			{
				int iWanted = (value != null) == (pass == 0) ? 1 : 0;
				foreach (MethodInfo method in candidates)
				{
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length != iWanted)
						continue;
					if (iWanted == 1 && value == null && parameters[0].ParameterType.IsValueType)
						continue;
					object[] args = iWanted == 0 ? new object[0] : new object[] { Convert(value, parameters[0].ParameterType) };
					try
					{
						method.Invoke(component, args);
					}
					catch (TargetInvocationException e)
					{
						Log.WriteLine(e.InnerException.ToString());
					}
					return;
				}
			}
		}

		static object Convert(object value, Type type)
		{
			AnimationEvent evt = value as AnimationEvent;
			if (evt != null && type != typeof(AnimationEvent))
			{
				if (type == typeof(int))
					return evt.intParameter;
				if (type == typeof(float))
					return evt.floatParameter;
				return evt.stringParameter;
			}
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type == typeof(Vector3) && value is Vector2)
				return (Vector3)(Vector2)value;
			if (type.IsEnum)
				return Enum.Parse(type, value.ToString());
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static MethodInfo[] Methods(Type type, string methodName)
		{
			string key = type.FullName + "." + methodName;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name == methodName && !list.Exists(m => m.GetBaseDefinition() == method.GetBaseDefinition()))
							list.Add(method);
					}
				}
				found = list.ToArray();
				methods[key] = found;
			}
			return found;
		}
	}
}
