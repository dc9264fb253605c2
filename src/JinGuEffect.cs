/*
 * Create spawns the buff_JinGu prefab, and toRound is set to 0 on Awake.
 */
using UnityEngine;

public class JinGuEffect : MonoBehaviour
{
    public SmartInt toRound;

    private void Awake()
    {
        toRound = 0;
    }

    public static JinGuEffect Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("buff_JinGu")) as GameObject;
        return go.GetComponent<JinGuEffect>();
    }

}
