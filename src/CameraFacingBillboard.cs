/*
 * Turns the object about its vertical axis toward the main camera, every tenth frame.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    private Camera  cameraToLookAt;
 
	void Start()
	{
		cameraToLookAt = Camera.mainCamera;
	}

    void LateUpdate() {
        if (Time.frameCount % 10 == 0) {
            Vector3 forward = cameraToLookAt.transform.position - transform.position;
            // Keeping only the height gap aims LookAt at the camera's x and z at the object's own
            // height. With the camera at (3,5,4) and the object at the origin, the target is
            // (3,0,4), so the object never tilts.
            forward.x = forward.z = 0.0f;
            transform.LookAt(cameraToLookAt.transform.position - forward);
        }
    }
}
