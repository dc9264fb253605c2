/*
 * Scrolls the material's main texture horizontally at 0.1 units per second.
 */
using UnityEngine;

public class MeshMoveUV : MonoBehaviour 
{
	private float scrollSpeed = 0.1f;
	void Update() 
	{
		float offset = Time.time * scrollSpeed;
		renderer.material.mainTextureOffset = new Vector2(offset, 0);
	}
}
