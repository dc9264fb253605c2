using UnityEngine;

/// <summary>
/// Attach this script to a camera that must be synchronized to another camera.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// The camera to sychronize properties to.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Used with 2D orthographic cameras, this is the size of the viewport used to determine the sprite size denominator.
	/// </summary>

	public float fullSize = 1f;

	/// <summary>
	/// Optional left-top corner of the viewport.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Optional right-bottom corner of the viewport.
	/// </summary>

	public Transform bottomRight;

	Camera mCam;

	void Start ()
	{
		mCam = camera;

		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives the bottom edge and v0.y - v1.y the
			// height, all as 0..1 fractions of the screen.
			Rect rect = new Rect(v0.x / Screen.width, v1.y / Screen.height,
				(v1.x - v0.x) / Screen.width, (v0.y - v1.y) / Screen.height);

			// For example, fullSize 1 with a viewport half the screen tall gives 0.5, keeping
			// world units per pixel the same as a full-screen camera.
			float orthoSize = fullSize * rect.height;

			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}

			if (mCam.orthographicSize != orthoSize)
			{
				mCam.orthographicSize = orthoSize;
			}
		}
	}
}
