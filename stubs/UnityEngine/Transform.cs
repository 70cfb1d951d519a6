// Stand-in for the game engine's Transform: the hierarchy and the local and world positions.
// A world position is the sum of the local positions up the hierarchy (no rotation or scale).
// FindChild(name) and GetChild(i) make a blank child when there is none, as a placeholder for
// the scene content that no scene file provides.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform mParent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		internal void SetParentRaw(Transform parent)
		{
			if (mParent != null)
				mParent.children.Remove(this);
			else
				Player.roots.Remove(mGameObject);
			mParent = parent;
			if (mParent != null)
				mParent.children.Add(this);
			else
				Player.roots.Add(mGameObject);
		}

		/// <summary>
		/// Keeps the world position, as the engine does.
		/// </summary>
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 world = position;
				SetParentRaw(value);
				position = world;
				Player.Sync(mGameObject);
			}
		}

		public Transform root
		{
			get { return mParent == null ? this : mParent.root; }
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			while (children.Count <= index)
				new GameObject("Child" + children.Count, this);
			return children[index];
		}

		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
			{
				if (child.name == name && !child.bDestroyed)
					return child;
			}
			return new GameObject(name, this).transform;
		}

		public void RotateAroundLocal(Vector3 axis, float angle)
		{
		}
	}
}
