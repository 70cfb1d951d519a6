// Stand-in for the game engine's scene components: Camera (the world maps onto the 1280x720
// screen with the world origin at its centre), BoxCollider (enabled, size), AudioClip and
// AudioSource (the state of the clip and of playing; no sound is made).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1.0f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (Camera camera in Player.Live<Camera>())
					return camera;
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x + Screen.width / 2, position.y + Screen.height / 2, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x - Screen.width / 2, position.y - Screen.height / 2, position.z);
		}
	}

	public class BoxCollider : Behaviour
	{
		public Vector3 size = Vector3.one;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[System.NonSerialized] bool bPlaying;

		public bool isPlaying
		{
			get { return bPlaying; }
		}

		public void Play()
		{
			bPlaying = clip != null;
		}

		public void Stop()
		{
			bPlaying = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}
}
