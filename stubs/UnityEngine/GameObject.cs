// Stand-in for the game engine's GameObject: name, activity, components, transform, messages
// by name, and GameObject.Find. Find and GetComponent<T> make blank placeholders for the scene
// content that no scene file provides: a blank root object, or a new T.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool bActiveSelf = true;
		internal bool bDontDestroy;
		Transform mTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		internal GameObject(string name, Transform parent)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			components.Add(mTransform);
			mTransform.SetParentRaw(parent);
			Player.Sync(this);
		}

		public Transform transform
		{
			get { return mTransform; }
		}

		public bool activeSelf
		{
			get { return bActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return !bDestroyed && bActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (bActiveSelf == value)
				return;
			bActiveSelf = value;
			Player.Sync(this);
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		internal Component Find(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component) && !component.bDestroyed)
					return component;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			Component found = Find(type);
			// When no component matches, one is added and returned, so this never gives null;
			// Unity returns null.
			if (found == null)
				found = AddComponent(type);
			return found;
		}

		/// <summary>The components of type T that the object has, adding none.</summary>
		public T[] GetComponents<T>() where T : Component
		{
			return components.FindAll(c => c is T && !c.bDestroyed).ConvertAll(c => (T)c).ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = Attach(type);
			Player.Sync(this);
			return component;
		}

		/// <summary>
		/// Adds the component and the ones that it requires, without waking them.
		/// </summary>
		internal Component Attach(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (Find(require.m_Type0) == null)
					Attach(require.m_Type0);
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.mGameObject = this;
			components.Add(component);
			return component;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component component in components.ToArray())
				Player.Invoke(component, methodName, value);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject root in Player.Roots())
			{
				GameObject found = FindActive(root, name);
				if (found != null)
					return found;
			}
			// No active match makes a new root object of that name; Unity returns null.
			return new GameObject(name);
		}

		static GameObject FindActive(GameObject go, string name)
		{
			if (!go.activeInHierarchy)
				return null;
			if (go.name == name)
				return go;
			foreach (Transform child in go.transform.children)
			{
				GameObject found = FindActive(child.gameObject, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
