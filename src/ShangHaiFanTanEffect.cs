/*
 * Create instantiates the ShangHaiFanTanEffect prefab from Resources and returns its component.
 */
using UnityEngine;

public class ShangHaiFanTanEffect : MonoBehaviour
{
    public static ShangHaiFanTanEffect Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("ShangHaiFanTanEffect")) as GameObject;
        return go.GetComponent<ShangHaiFanTanEffect>();
    }
}
