/*
 * Create instantiates the XiXueEffect prefab from Resources and returns its component.
 */
using UnityEngine;

public class XiXueEffect : MonoBehaviour
{
    public static XiXueEffect Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("XiXueEffect")) as GameObject;
        return go.GetComponent<XiXueEffect>();
    }
}
