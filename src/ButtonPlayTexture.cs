/*
 * Plays the texture animation from path at this button's position when it is pressed down, not on
 * release.
 */
using UnityEngine;

public class ButtonPlayTexture : MonoBehaviour {
	public string path;
	public float framesTime;
	public Vector3 scale;

	void OnPress(bool isPressed){
		if(isPressed){
			TexturePlay.Play(path,transform.position,scale,framesTime);
		}
	}
}
