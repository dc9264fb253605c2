/*
 * Spawns an effect at targetPos, shakes the camera lightly 0.1 s later and harder 0.4 s after
 * that, and destroys itself after 2 s.
 */
using UnityEngine;
using System.Collections;

public class FX_MoFaPoHuai : MonoBehaviour 
{
	public Vector3 targetPos;
	
	// Use this for initialization
	void Start () 
	{	
		StartCoroutine(FX());
		Destroy(this.gameObject, 2);
	}
	
	
	private IEnumerator FX()
	{
		Window<CombatFXManager>.instance.SpwanFX("FangRuMuDi", targetPos, 2.0f);
		
		yield return new WaitForSeconds(0.1f);
		
		CameraShaker.Instance.Shaker(0.02f);
		
		yield return new WaitForSeconds(0.4f);
		
		CameraShaker.Instance.Shaker(0.06f);
	}
}
