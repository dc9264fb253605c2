/*
 * Base for windows with one live instance per type T. Awake records the component as instance,
 * then calls OnAwkae. OnDestroy calls vOnDestroy, then clears instance, so instance is null while
 * no window of T is alive.
 */
using UnityEngine;

public class Window<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T ms_instance;

    public static T instance
    {
        get { return ms_instance; }
    }

    void Awake()
    {
        ms_instance = this as T;

        OnAwkae();
    }

    void OnDestroy()
    {
        vOnDestroy();

        ms_instance = null;
    }

    public virtual void OnAwkae() { }
    public virtual void vOnDestroy() { }

    public static T Create()
    {
        // The prefab is loaded from Resources under T's full type name.
        string assetname = typeof(T).FullName;
        Object prefab = Resources.Load(assetname);
        if (prefab == null)
        {
            Debug.Log(assetname);
        }
        GameObject go = Object.Instantiate(prefab) as GameObject;
        return go.GetComponent<T>();
    }
}
