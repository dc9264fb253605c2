/*
 * Hides every child UISpriteAnimation at Start. Play reactivates and resets each one so it runs
 * from its first frame; Play needs Start to have filled the array first.
 */
using UnityEngine;

public class AutoEffectShow : MonoBehaviour {

    private UISpriteAnimation[] sprite_anims;
    void Start()
    {
       
        sprite_anims = transform.GetComponentsInChildren<UISpriteAnimation>();
        foreach (var node in sprite_anims)
        {
            node.gameObject.SetActive(false);
        }
    }

    public void Play()
    {

        foreach (var node in sprite_anims)
        {
            node.gameObject.SetActive(true);
            node.Reset();
        }
    }
}
