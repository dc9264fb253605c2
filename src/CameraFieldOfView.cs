/*
 * Zooms a camera by changing its field of view, kept between min and max. On Android or iOS a
 * two-finger pinch drives it, and elsewhere a drag with the right mouse button held does.
 */
using UnityEngine;

public class CameraFieldOfView : MonoBehaviour {

	public Camera target;
	public float max = 60;
	public float min = 20;
	public float speed = 0.2f;
	
	void Start(){
		if(target == null)
			target = Camera.mainCamera;
	}
	
	void OnPress(bool isPressed){
		// Resetting lastDistance at each press makes the next gesture take a fresh baseline.
		lastDistance = 0;
	}
	
	Vector3 mouseDownPosition;
	
	/// <summary>
	/// Distance at the previous drag step. Zero means no baseline yet, so the first step of a
	/// gesture changes nothing.
	/// </summary>
	float lastDistance = 0;
	
	void OnDrag(Vector2 delta){
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			if(Input.touchCount > 1)
			{
				Touch touch1 = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);
				
				float distance = Vector3.Distance(touch1.position,touch2.position);
				
				if(lastDistance == 0)
					lastDistance = distance;
				
				// Growing distance gives a positive offset and a smaller field of view. With speed
				// 0.2, going from 100 to 150 pixels takes 60 down to 50.
				float offset = (distance - lastDistance) * speed;
				
				target.fieldOfView = Mathf.Clamp(target.fieldOfView - offset,min,max);
				
				lastDistance = distance;
			}
		}
		else
		{
			if(Input.GetMouseButtonDown(1))
				mouseDownPosition = Input.mousePosition;
			if(Input.GetMouseButton(1))
			{
				float distance = Vector3.Distance(mouseDownPosition,Input.mousePosition);
				
				if(lastDistance == 0)
					lastDistance = distance;
				
				float offset = (distance - lastDistance) * speed;
				
				target.fieldOfView = Mathf.Clamp(target.fieldOfView - offset,min,max);
				
				lastDistance = distance;
			}
		}
	}
}
