/*
 * Caches UIAtlas components by name so each atlas prefab is loaded once. It loads from an asset
 * bundle when MainMonoBehavior's ifLoaderAtlas is set and from Resources otherwise. Empty names
 * and missing prefabs return null without caching, so a later call tries the load again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasPool : Singleton<AtlasPool>
	{
    Dictionary<string, UIAtlas> atlas = new Dictionary<string, UIAtlas>();

    public UIAtlas GetAtlas(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        UIAtlas result = null;

        if (!atlas.TryGetValue(name, out result))
        {
            GameObject prefab = null;
            
            if (Window<MainMonoBehavior>.instance.ifLoaderAtlas)
            {
                // The bundle key is the name plus ".unity3d", and the GameObject inside it has the
                // bare name.
                prefab = LoaderManager.Get(name+ ".unity3d").asset.Load(name, typeof(GameObject)) as GameObject;
            }
            else
            {
                prefab = Resources.Load(name) as GameObject;
            }

            if (prefab == null)
            {
                Debug.Log(name + " is none!");
                return null;
            }
           
            result = prefab.GetComponent<UIAtlas>();
            atlas.Add(name, result);
        }

        return result;

    }
}
