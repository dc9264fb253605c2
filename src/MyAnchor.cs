/*
 * Sets x to half of screen width minus x scale, e.g. width 1280 and scale 1024 give 128; this is
 * skipped when the width is a multiple of 1024.
 */
using UnityEngine;

public class MyAnchor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(Screen.width%1024==0){
			return;
		}
		transform.localPosition=new Vector3(-(transform.localScale.x-Screen.width)/2,
		                                    transform.localPosition.y,
		                                    transform.localPosition.z);
	}
}
