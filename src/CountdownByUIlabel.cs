/*
 * Counts a time value down each frame and writes it as hh:mm:ss to the UILabel on the same object.
 * SetTime starts or restarts the count. When the count runs out, the label shows 00:00:00 and
 * voidDelegate is invoked.
 */
using UnityEngine;

/// <summary>
/// 倒计时控制（UILabel用）
/// </summary>
public class CountdownByUIlabel : MonoBehaviour
{
    public delegate void VoidDelegate();
    public VoidDelegate voidDelegate;

    /// <summary>
    /// 剩余时间
    /// </summary>
    private float mTime;
    private UILabel label;
    // Use this for initialization
    void Start()
    {
        label = GetComponent<UILabel>();
    }

    public void SetTime(float time)
    {
        mTime = time;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // A negative remaining time stops all updates, so once the count has dropped below zero,
        // later frames do nothing.
        if (mTime < 0)
        {
            return;
        }
        // Time only runs down after Start has found the label.
        if (label != null)
        {
            mTime -= Time.deltaTime;
            label.text = getTime(mTime);
        }
    }

    /// <summary>
    /// 设置
    /// </summary>
    /// 
    private string getTime(float time)
    {
        if (time <= 0)
        {
            if (voidDelegate != null)
            {
                voidDelegate();
            }
            return "00:00:00";
        }

        string content = string.Empty;

        // Example: 3725 seconds gives h = 1, m = 2 and s = 5, shown as 01:02:05; hours are not
        // wrapped at 24.
        int h = Mathf.FloorToInt(time / 3600);

        if (h / 10 >= 1)
        {
            content = content + string.Empty + h;
        }
        else
        {
            content = content + "0" + h;
        }

        int m = Mathf.FloorToInt(time / 60 % 60);

        if (m / 10 >= 1)
        {
            content = content + ":" + m;
        }
        else
        {
            content = content + ":0" + m;
        }

        int s = Mathf.FloorToInt(time % 60);

        if (s / 10 >= 1)
        {
            content = content + ":" + s;
        }
        else
        {
            content = content + ":0" + s;
        }

        return content;
    }
}
