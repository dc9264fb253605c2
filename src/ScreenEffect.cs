/*
 * Loads a prefab by Resources name and parents it under this object at zero local position and
 * rotation.
 */
using UnityEngine;

public class ScreenEffect : MonoBehaviour
{
    public void PlayScreenEffect(string name)
    {
        GameObject go = GameObject.Instantiate(Resources.Load(name)) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
    }
}
