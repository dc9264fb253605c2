/*
 * Flashes an object by setting every material on its renderers and their children to EffectColor.
 * After EffectTime seconds it sets them to BaseColor and removes this component. Attach adds the
 * component, or restarts the timer if one is already there, so repeated hits extend the flash.
 */
using UnityEngine;

public class OnHitEffect : MonoBehaviour
{
	
	public Color EffectColor = new Color (4, 4, 4);
	
	public Color BaseColor = Color.white;
	
	public float EffectTime = 0.2f;

    void Start()
    {
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer childRenderer in renderers)
        {
            // Renderer.materials returns this renderer's own material instances, so other objects
            // sharing the material keep their color.
            foreach (Material material in childRenderer.materials)
            {
                material.color = EffectColor;
            }
        }
        Invoke("Finished", EffectTime);
    }

    void Finished()
    {
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer childRenderer in renderers)
        {
            foreach (Material material in childRenderer.materials)
            {
                material.color = BaseColor;
            }
        }
        // Removes only this component, not the GameObject.
        GameObject.Destroy(this);
    }

    public void Reset()
    {
		CancelInvoke ();
        Invoke("Finished", EffectTime);
	}

    public static void Attach(GameObject obj)
    {
        if (!obj)
            return;
        OnHitEffect effect = obj.GetComponent<OnHitEffect>();
        if (effect)
        {
            effect.Reset();
        }
        else
        {
            obj.AddComponent<OnHitEffect>();
        }
    }

}
