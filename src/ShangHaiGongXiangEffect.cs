/*
 * Create instantiates the ShangHaiGongXiangEffect prefab from Resources and returns its component.
 */
using UnityEngine;

public class ShangHaiGongXiangEffect : MonoBehaviour
{
    public static ShangHaiGongXiangEffect Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("ShangHaiGongXiangEffect")) as GameObject;
        return go.GetComponent<ShangHaiGongXiangEffect>();
    }
}
