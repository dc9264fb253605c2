/*
 * Spawns effect prefabs at world positions with no rotation, either from the prefabs array by
 * index or from a Resources path. Awake stores the latest instance in a static field, and other
 * code reaches it through instance.
 */
using UnityEngine;

public class ParticleShow : MonoBehaviour
{
    public GameObject[] prefabs;

    private float cooldown;

    private float changeCooldown;

    private RaycastHit hit;

    private static ParticleShow mInstance = null;
    public static ParticleShow instance
    {
        get
        {
            return mInstance;
        }
    }

    private void Awake()
    {
        mInstance = this;    
    }

	public GameObject prefabTest;
	
    public void Create(int index,Vector3 pos)
    {
        GameObject.Instantiate(prefabs[index],pos,Quaternion.identity);
	}

    public void Create(string path,Vector3 pos)
    {
        GameObject.Instantiate(Resources.Load(path) , pos, Quaternion.identity);
	}
}
