/*
 * Forwards Unity's Awake, Start and Update callbacks to delegates set from outside, so behaviour
 * can be attached to a GameObject without writing a new component. Each callback does nothing
 * while its delegate is null.
 */
using UnityEngine;

/// <summary>
/// 附加器
/// </summary>
public class Attacher : MonoBehaviour
{
    /// <summary>
    /// 空句柄
    /// </summary>
    public delegate void VoidHandle();

    private VoidHandle m_awake_handler = null;
    private VoidHandle m_start_handler = null;
    private VoidHandle m_update_handler = null;

    /// <summary>
    /// awake句柄
    /// </summary>
    public VoidHandle awake
    {
        get { return m_awake_handler; }
        set { m_awake_handler = value; }
    }

    /// <summary>
    /// start句柄
    /// </summary>
    public VoidHandle start
    {
        get { return m_start_handler; }
        set { m_start_handler = value; }
    }

    /// <summary>
    /// update句柄
    /// </summary>
    public VoidHandle update
    {
        get { return m_update_handler; }
        set { m_update_handler = value; }
    }

    /// <summary>
    /// Awake runs when the component is added to an active object, so a handler assigned after that
    /// is never called here.
    /// </summary>
    private void Awake()
    {
        if (m_awake_handler != null)
        {
            m_awake_handler();
        }
    }

    private void Start()
    {
        if (m_start_handler != null)
        {
            m_start_handler();
        }
    }

    private void Update()
    {
        if (m_update_handler != null)
        {
            m_update_handler();
        }
    }
}
