// Stand-in for the game engine's bridge to Java (AndroidJavaClass, AndroidJavaObject): the one
// Java object that the game reaches, UnityPlayer.currentActivity, is the carrier activity below.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public virtual void Call(string methodName, params object[] args)
		{
			throw new NotSupportedException("No Java method " + methodName);
		}

		public virtual ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			throw new NotSupportedException("No Java method " + methodName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		string sClassName;

		public AndroidJavaClass(string className)
		{
			sClassName = className;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (sClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (FieldType)(object)CarrierActivity.Current;
			throw new NotSupportedException("No Java field " + sClassName + "." + fieldName);
		}
	}
}
