/*
 * Keeps a static registry of loaders by name, shared by every caller in the process. Set adds or
 * replaces an entry; Get returns null for unknown names.
 */
using System.Collections.Generic;

public class LoaderManager
{
    static Dictionary<string, Loader> loaderMap = new Dictionary<string, Loader>();
    public static void Set(string name, Loader loader)
    {
        if (loaderMap.ContainsKey(name))
        {
            loaderMap[name] = loader;
        }
        else
        {
            loaderMap.Add(name, loader);
        }
    }

    public static Loader Get(string name)
    {
        Loader loader;
        loaderMap.TryGetValue(name, out loader);
        return loader;
    }
}
