using UnityEngine;

/// <summary>
/// It is recommended that you assign a UIViewport component to your camera if you want
/// to display it on some specific area of the screen.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Positioned from the source camera's screen projection of topLeft and bottomRight; falls back
	/// to Camera.main when unset.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	private Camera mCam;

	void Start ()
	{
		mCam = camera;

		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight's y is the bottom edge. Example: v0=(100,500),
			// v1=(300,200) on 800x600 gives rect (0.125, 0.333, 0.25, 0.5).
			Rect rect = new Rect(v0.x / Screen.width, v1.y / Screen.height,
				(v1.x - v0.x) / Screen.width, (v0.y - v1.y) / Screen.height);

			// Orthographic size follows rect height: height 0.5 with fullSize 1 gives 0.5.
			float size = fullSize * rect.height;

			// If the rect is different then reposition the camera
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
