/*
 * Spawns a start effect at fromPos, then after 0.5 s a projectile that moves linearly to targetPos
 * in 0.5 s, then an impact effect there as it arrives. The object destroys itself after 5 s.
 */
using UnityEngine;
using System.Collections;

public class FX_JianXue : MonoBehaviour {
	
	public Vector3 fromPos;
	public Vector3 targetPos;
	// Use this for initialization
	void Start () 
	{	
		// Any fromPos set before Start is overwritten with the origin, so only targetPos has to be
		// set before Start runs.
		fromPos = new Vector3(0,0,0);
		StartCoroutine(FX());
		Destroy(this.gameObject, 5);
	}
	
	
	private IEnumerator FX()
	{
		Window<CombatFXManager>.instance.SpwanFX("JianXue_1", fromPos, 2.0f);
		
		yield return new WaitForSeconds(0.5f);
		
		GameObject projectile = Window<CombatFXManager>.instance.SpwanFX("JianXue_2", fromPos, 1.0f);
		iTween.MoveTo(projectile, iTween.Hash("position", targetPos, "easetype", iTween.EaseType.linear, "time", 0.5f));
		
		
		yield return new WaitForSeconds(0.5f);
		
		Window<CombatFXManager>.instance.SpwanFX("JianXue_3", targetPos, 2.0f);
	}
}
