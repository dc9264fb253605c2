using UnityEngine;
using System.Collections;

/// <summary>
/// One-shot effect at a world position. A numbered effect is a row of the ParticleData table,
/// whose Name is the prefab loaded. The effect object carries this component, which removes it
/// once its time is up and then runs the finish callback.
/// </summary>
public class TexturePlay : MonoBehaviour
{
    public delegate void OnFinished();

    /// <summary>
    /// Seconds a numbered effect plays.
    /// </summary>
    const float PlayTime = 1f;

    float mTime;
    bool mLoop;
    OnFinished mOnFinished;

    public static void Play(int id, Vector3 pos)
    {
        Play(id, pos, false);
    }

    /// <summary>
    /// With loop set the effect stays until something else destroys it.
    /// </summary>
    public static void Play(int id, Vector3 pos, bool loop)
    {
        TexturePlay effect = Create(ParticleDataManager.Instance.GetNewItem(id).Name, pos, Vector3.one, PlayTime);
        if (effect != null)
        {
            effect.mLoop = loop;
        }
    }

    public static void Play(int id, Vector3 pos, OnFinished onFinished)
    {
        TexturePlay effect = Create(ParticleDataManager.Instance.GetNewItem(id).Name, pos, Vector3.one, PlayTime);
        if (effect != null)
        {
            effect.mOnFinished = onFinished;
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// path is a Resources prefab; its frames play for framesTime seconds.
    /// </summary>
    public static void Play(string path, Vector3 pos, Vector3 scale, float framesTime)
    {
        Create(path, pos, scale, framesTime);
    }

    /// <summary>
    /// A ParticleShow action: vs[1] is the ParticleData ID, played at the centre of the screen.
    /// </summary>
    public static void ParticleShowParse(ActionRunDto ard)
    {
        Play((int)ard.vs[1], Vector3.zero);
    }

    /// <summary>
    /// Returns null when the prefab cannot be loaded.
    /// </summary>
    static TexturePlay Create(string path, Vector3 pos, Vector3 scale, float time)
    {
        Object prefab = Resources.Load(path);
        if (prefab == null)
        {
            Debug.Log("TexturePlay is none," + path);
            return null;
        }
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.position = pos;
        go.transform.localScale = scale;
        TexturePlay effect = go.AddComponent<TexturePlay>();
        effect.mTime = time;
        return effect;
    }

    IEnumerator Start()
    {
        if (mLoop)
        {
            yield break;
        }
        yield return new WaitForSeconds(mTime);
        Destroy(gameObject);
        if (mOnFinished != null)
        {
            mOnFinished();
        }
    }
}
