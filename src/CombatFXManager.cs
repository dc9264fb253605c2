/*
 * Spawns an effect from either a prefab reference or a Resources path at a position and destroys
 * it after the given seconds. The fields hold prefabs that other scripts pass in.
 */
using UnityEngine;

public class CombatFXManager : Window<CombatFXManager> {
	public GameObject chuPai_1;

	public GameObject chuPai_2;

	public GameObject chuPai_3;

	public GameObject ZhuaJi_1;

	public GameObject ZhuaJi_2;

	public GameObject ZhuaJi_3;

	public GameObject KaPaiDie_1;

	public GameObject KaPaiDie_2;

	public GameObject shield_1;

	public GameObject defenceHit;

	// Use this for initialization
	void Start () {
	
	}

	public GameObject SpwanFX(GameObject fx, Vector3 position , float destroyTime){
		GameObject go = Instantiate(fx) as GameObject;
		// For an unparented instance, localPosition is the same as world position.
		go.transform.localPosition = position;
		Destroy(go,destroyTime);
		return go;
	}
	public GameObject SpwanFX(string name, Vector3 position , float destroyTime){
		Object prefab = Resources.Load(name);
		// If nothing loads, logs the name and returns a new empty GameObject instead of null; that
		// object gets no destroy timer.
		if(prefab==null){
			Debug.Log("SpwanFX is node,"+name);
			return new GameObject();
		}
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.localPosition = position;
		Destroy(go,destroyTime);
		return go;
	}
}
