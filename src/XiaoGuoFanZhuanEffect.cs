/*
 * Create instantiates the XiaoGuoFanZhuanEffect prefab from Resources and returns its component.
 */
using UnityEngine;

public class XiaoGuoFanZhuanEffect : MonoBehaviour
{
    public static XiaoGuoFanZhuanEffect Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("XiaoGuoFanZhuanEffect")) as GameObject;
        return go.GetComponent<XiaoGuoFanZhuanEffect>();
    }
}
