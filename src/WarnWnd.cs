/*
 * A warning popup: Open sets the text and shows the window, and the close button hides it again.
 */
using UnityEngine;



public class WarnWnd : Window<WarnWnd>
{

    public UILabel label_info;
    public void Open(string str)
    {
        label_info.text = str;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void OnClickClose() {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }
}
