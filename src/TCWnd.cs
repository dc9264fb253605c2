/*
 * Shows a one-click text window, with the text taken from the t1 field or passed to Open. A click
 * runs the close callback once, plays the closing tween and, when the user's Guide value is 3 or
 * 7, starts OnlyClickTipsWnd's guide.
 */
using UnityEngine;

public class TCWnd : Window<TCWnd>
{
    public delegate void OnCloseDelegate();

    OnCloseDelegate mCloseDelegate;
    public UILabel txtLabel;
	public string t1;

    public void Open(OnCloseDelegate closeDelegate)
    {
		txtLabel.text = t1;
		mCloseDelegate = closeDelegate;
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

	public void Open(OnCloseDelegate closeDelegate,string text)
	{
		txtLabel.text = text;
		mCloseDelegate = closeDelegate;
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
	}

    void Close()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClick()
    {
        // The callback is cleared so that a repeated click does not run it twice.
        if (mCloseDelegate != null)
        {
            mCloseDelegate();
            mCloseDelegate = null;
        }
        Close();
		if(Singleton<UserInfoManager>.instance.userInfo.Guide == 3)
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
		else if(Singleton<UserInfoManager>.instance.userInfo.Guide == 7)
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
    }
}
