// Stand-in for the game engine's Component, Behaviour and MonoBehaviour: the owner object,
// shortcuts to its transform and animation, enabled, and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;
		[NonSerialized] internal bool bAwoken;

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject.transform; }
		}

		public override string name
		{
			get { return mGameObject.name; }
			set { mGameObject.name = value; }
		}

		public Animation animation
		{
			get { return mGameObject.animation; }
		}

		public Camera camera
		{
			get { return mGameObject.camera; }
		}

		public T GetComponent<T>() where T : Component
		{
			// Adds a T when the object has none, as GameObject.GetComponent does here; Unity
			// returns null instead.
			return mGameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value)
		{
			mGameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		internal bool bEnabled = true;
		[NonSerialized] internal bool bEnableSent;

		public bool enabled
		{
			get { return bEnabled; }
			set
			{
				bEnabled = value;
				Player.Sync(this);
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal int iResumeFrame;
		internal double dResumeAt;
		internal bool bDone;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool bStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine();
			coroutine.routine = routine;
			coroutine.owner = this;
			Player.StartCoroutine(coroutine);
			return coroutine;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float fSeconds;

		public WaitForSeconds(float seconds)
		{
			fSeconds = seconds;
		}
	}
}
