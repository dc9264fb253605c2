using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Caches atlases by name. The first request loads from an asset bundle or from Resources,
/// depending on ifLoaderAtlas.
/// </summary>
public class AtlasPool : Singleton<AtlasPool>
	{
    Dictionary<string, UIAtlas> atlas = new Dictionary<string, UIAtlas>();

    public UIAtlas GetAtlas(string name)
    {
        // A null or empty name returns null without a lookup.
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        UIAtlas a = null;

        if (!atlas.TryGetValue(name, out a))
        {
            GameObject gameObject = null;
            
            if (Window<MainMonoBehavior>.instance.ifLoaderAtlas)
            {
                gameObject = LoaderManager.Get(name+ ".unity3d").asset.Load(name, typeof(GameObject)) as GameObject;
            }
            else
            {
                gameObject = Resources.Load(name) as GameObject;
            }

            // A failed load is not cached, so the next call tries again.
            if (gameObject == null)
            {
                Debug.Log(name + " is none!");
                return null;
            }
           
            a = gameObject.GetComponent<UIAtlas>();
            atlas.Add(name, a);
        }

        return a;

    }
}
