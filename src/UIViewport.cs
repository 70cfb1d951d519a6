using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it possible to dock it to either a point in space, to another camera,
/// or to an object that was rendered by a camera. For it to work with cameras or objects that were rendered by a
/// camera, you need to assign the camera to the 'Source Camera' field.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rect is in 0..1 screen fractions with the origin at the bottom left, so the
			// bottom edge comes from br.y. For example, tl (100,500) and br (300,200) on a
			// 1000x1000 screen give (0.1, 0.2, 0.2, 0.3).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Orthographic size follows the viewport height, so content keeps the same on-screen
			// scale when the dock points move.
			float size = fullSize * rect.height;

			// Assign only on change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
