/*
 * Create spawns the buff_HunLuan prefab, and toRound is set to 0 on Awake.
 */
using UnityEngine;

public class HunLuanEffect : MonoBehaviour
{
    public SmartInt toRound;

    private void Awake()
    {
        toRound = 0;
    }

    public static HunLuanEffect Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("buff_HunLuan")) as GameObject;
        return go.GetComponent<HunLuanEffect>();
    }

}
