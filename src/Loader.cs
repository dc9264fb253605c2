/*
 * Wraps a cached Unity WWW download of an asset bundle, keyed by url and version. LoadWWW must run
 * first, since asset, Load, loaded, error and progress all read m_www. Callers poll loaded; the
 * first poll that sees the download done runs OnLoaded.
 */
using UnityEngine;

public class Loader
{
    private string m_name;
    private string m_url;
    private int m_version;

    private WWW m_www;
    /// <summary>
    /// Set by OnLoaded so later polls of loaded skip it.
    /// </summary>
    private bool m_load;

    public delegate void LoadedDelegate(Loader loader);
    public LoadedDelegate loadedDelegate;

    public string name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    public string url
    {
        get { return m_url; }
        set { m_url = value; }
    }

    public int version
    {
        get { return m_version; }
        set { m_version = value; }
    }

    public void LoadWWW()
    {
        m_www = WWW.LoadFromCacheOrDownload(m_url, m_version);
    }

    protected virtual void OnLoaded()
    {
        m_load = true;

        if (loadedDelegate != null)
        {
            loadedDelegate(this);
            // Cleared after the call so the listener fires only once.
            loadedDelegate = null;
        }
    }

    public AssetBundle asset
    {
        get { return m_www.assetBundle; }
    }

    public Object Load(string path)
    {
        return asset.Load(path);
    }

    public bool loaded
    {
        get
        {
            if (!m_www.isDone) return false;

            if (!m_load)
            {
                OnLoaded();
            }

            return true;
        }
    }

    public string error
    {
        get { return m_www.error; }
    }

    public float progress
    {
        get { return m_www.isDone ? 1 : m_www.progress; }
    }
}
