/*
 * Each frame, eases this object toward p with SmoothDamp's damped motion.
 */
using UnityEngine;

public class CardMoveTo : MonoBehaviour
{
	public Vector3 p;
	private Vector3 velocity=new Vector3(0,0.5f,0);
	void Update () 
	{
		transform.position = Vector3.SmoothDamp(transform.position,p,ref velocity,3f,0.5f,0.2f); 
	}

}
