using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Shorthands for the NGUI work windows do over and over: click listeners, the open and close
/// tweens, and switching objects and colliders on and off.
/// </summary>
public class UIHelper
{
    /// <summary>
    /// Seconds FadeInPanel takes to bring a panel from clear to fully shown.
    /// </summary>
    const float FadeInTime = 0.5f;

    /// <summary>
    /// The object's UIEventListener, added on first use. Callers set its onClick or onSelect.
    /// </summary>
    public static UIEventListener Register(GameObject go)
    {
        return UIEventListener.Get(go);
    }

    /// <summary>
    /// The tutorial's listener on the object, added on first use. The tutorial destroys it after
    /// the step, so later clicks reach the object's own handlers again.
    /// </summary>
    public static UIGuideEvent GuideRegister(GameObject go)
    {
        UIGuideEvent guideEvent = go.GetComponent<UIGuideEvent>();
        if (guideEvent == null)
        {
            guideEvent = go.AddComponent<UIGuideEvent>();
        }
        return guideEvent;
    }

    /// <summary>
    /// Plays the object's tweens in Reverse, which opens a window.
    /// </summary>
    public static void TweenPlay(GameObject go)
    {
        TweenPlay(go, Direction.Reverse);
    }

    /// <summary>
    /// Plays every tween on the object (not on its children) from where it stands, in the given
    /// direction. Windows open with Reverse and close with Forward.
    /// </summary>
    public static void TweenPlay(GameObject go, Direction direction)
    {
        foreach (UITweener tween in go.GetComponents<UITweener>())
        {
            tween.Play(direction == Direction.Forward);
        }
    }

    /// <summary>
    /// Fades the object's panel in from clear. The fade is a TweenAlpha from 1 to 0 played in
    /// Reverse, so closing the window with TweenPlay(go, Forward) fades it out again.
    /// </summary>
    public static void FadeInPanel(GameObject go)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenAlpha>();
        }
        tween.from = 1f;
        tween.to = 0f;
        tween.duration = FadeInTime;
        tween.Play(false);
        tween.Reset();
    }

    /// <summary>
    /// Switches the object on or off together with all its children.
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    /// <summary>
    /// Switches the object on or off. With includeChildren every child below it is switched too;
    /// without, children keep their own state.
    /// </summary>
    public static void SetActive(GameObject go, bool state, bool includeChildren)
    {
        if (includeChildren)
        {
            go.SetActiveRecursively(state);
        }
        else
        {
            go.SetActive(state);
        }
    }

    /// <summary>
    /// Lets the object take clicks or not by switching its collider. With includeChildren the
    /// colliders of all its children, active or not, are switched too.
    /// </summary>
    public static void EnableCollider(Transform target, bool enable, bool includeChildren)
    {
        if (includeChildren)
        {
            foreach (Collider collider in target.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = enable;
            }
        }
        else if (target.collider != null)
        {
            target.collider.enabled = enable;
        }
    }
}
