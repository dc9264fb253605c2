using UnityEngine;

public class OnHitEffect : MonoBehaviour
{
	
	/// <summary>
	/// Components above 1 push material colour past white to give a bright hit flash.
	/// </summary>
	public Color EffectColor = new Color (4, 4, 4);
	
	public Color BaseColor = Color.white;
	
	public float EffectTime = 0.2f;

    /// <summary>
    /// Reading materials creates per-renderer copies, so the flash affects only this object.
    /// </summary>
    void Start()
    {
        Renderer[] rrs = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rr in rrs)
        {
            foreach (Material m in rr.materials)
            {
                m.color = EffectColor;
            }
        }
        Invoke("Finished", EffectTime);
    }

    void Finished()
    {
        Renderer[] rrs = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rr in rrs)
        {
            foreach (Material m in rr.materials)
            {
                m.color = BaseColor;
            }
        }
        // Removes only this component; the object stays.
        GameObject.Destroy(this);
    }

    public void Reset()
    {
		CancelInvoke ();
        Invoke("Finished", EffectTime);
	}

    /// <summary>
    /// A second hit restarts the timer on the existing flash instead of stacking another.
    /// </summary>
    public static void Attach(GameObject obj)
    {
        if (!obj)
            return;
        OnHitEffect ohe = obj.GetComponent<OnHitEffect>();
        if (ohe)
        {
            ohe.Reset();
        }
        else
        {
            obj.AddComponent<OnHitEffect>();
        }
    }

}
