// Stand-in for the game engine's UnityEngine.Object: names, Instantiate, Destroy,
// DontDestroyOnLoad, and the engine's rule that a destroyed object equals null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string sName;
		[NonSerialized] internal bool bDestroyed;

		public virtual string name
		{
			get { return sName; }
			set { sName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.bDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		/// <summary>
		/// Only the same reference is Equal here, so a destroyed object is not Equal to null;
		/// Unity's Equals counts it as null, as == does here.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			// Components throw here; Unity also instantiates a component, copying its whole
			// object.
			if (source == null)
				throw new ArgumentException("Only GameObjects can be instantiated here.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			Player.Sync(copy);
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, parent);
			copy.bActiveSelf = source.bActiveSelf;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components)
			{
				if (component is Transform)
					continue;
				map[component] = copy.Attach(component.GetType());
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Copies what the engine would have serialized: every field of the stand-in types but
		/// their [NonSerialized] state, and the public fields of the project's types but delegates.
		/// References into the copied hierarchy point at the copies.
		/// </summary>
		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				bool bStandIn = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
						continue;
					if (!bStandIn && !field.IsPublic)
						continue;
					field.SetValue(copy, Remap(field.GetValue(source), map));
				}
			}
			if (source is Behaviour)
				((Behaviour)copy).bEnabled = ((Behaviour)source).bEnabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null) && map.ContainsKey(obj))
				return map[obj];
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (array != null)
				return array.Clone();
			return value;
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				Player.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
				go.transform.root.gameObject.bDontDestroy = true;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
