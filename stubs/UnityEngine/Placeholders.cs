// Blank placeholders for the scene content that no scene file provides: when one of the
// project's components comes alive, each of its public fields of type GameObject or of a
// stand-in type (Camera, UIRoot, UILabel, AudioClip...) that is null, and each null element of
// such an array, gets a blank object named after the field, made a child of the component's
// object. Fields of the project's own types and TextAsset fields are left to the host.
using System;
using System.Reflection;

namespace UnityEngine
{
	static class Placeholders
	{
		internal static void Fill(Component component)
		{
			Type type = component.GetType();
			if (type.Assembly == typeof(Object).Assembly)
				return;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type fieldType = field.FieldType;
				if (fieldType.IsArray && IsStandIn(fieldType.GetElementType()))
				{
					Array array = (Array)field.GetValue(component);
					if (array == null)
						continue;
					for (int i = 0; i < array.Length; i++)
					{
						if ((Object)array.GetValue(i) == null)
							array.SetValue(Make(fieldType.GetElementType(), field.Name, component), i);
					}
				}
				else if (IsStandIn(fieldType) && (Object)field.GetValue(component) == null)
				{
					field.SetValue(component, Make(fieldType, field.Name, component));
				}
			}
		}

		static bool IsStandIn(Type type)
		{
			return typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly
				&& type != typeof(TextAsset) && type != typeof(Object);
		}

		static Object Make(Type type, string name, Component owner)
		{
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			GameObject go = new GameObject(name, owner.transform);
			if (type == typeof(GameObject))
				return go;
			return go.GetComponent(type);
		}
	}
}
