/*
 * Plays a lightning strike from the acting side's head sprite to targetPos. A charge effect comes
 * first, then after 1.2 s a bolt line drawn between the two points, and 0.1 s later an impact
 * effect with a camera shake. The object destroys itself after 4 s, well after the 1.3 s sequence
 * ends.
 */
using UnityEngine;
using System.Collections;

public class FX_Lightting : MonoBehaviour 
{
	public Vector3 fromPos;
	public Vector3 targetPos;
	
	// Use this for initialization
	void Start () 
	{	
		fromPos = new Vector3(0,0,0);
		// Self picks the self hand controller's head sprite, otherwise the other controller's;
		// either way fromPos is shifted by -1 on z.
		if(Window<CombatWnd>.instance.Self)
		{
			fromPos = Window<CombatWnd>.instance.selfHandController.sprite_head.transform.position + new Vector3(0,0,-1.0f);
		}
		else
		{
			fromPos = Window<CombatWnd>.instance.otherHandController.sprite_head.transform.position + new Vector3(0,0,-1.0f);
		}
		
		
		StartCoroutine(FX());
		Destroy(this.gameObject, 4);
	}
	
	
	private IEnumerator FX()
	{
		Window<CombatFXManager>.instance.SpwanFX("Lightning_1", fromPos, 3.0f);
		
		yield return new WaitForSeconds(1.2f);
		
		GameObject bolt = Window<CombatFXManager>.instance.SpwanFX("Lightning_2", new Vector3(0,0,0), 0.2f);
		LineRenderer boltLine = bolt.GetComponent<LineRenderer>();
		// The line runs from point 0 at the target to point 1 at the source.
		boltLine.SetPosition(0, targetPos);
		boltLine.SetPosition(1, fromPos);
		
		yield return new WaitForSeconds(0.1f);
		
		Window<CombatFXManager>.instance.SpwanFX("Lightning_3", targetPos, 2.0f);
		CameraShaker.Instance.Shaker(0.04f);
	}
}
