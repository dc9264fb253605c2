using UnityEngine;

/// <summary>
/// Shows the head the player has, the card named by userInfo.Head. There is no request for
/// changing it, so the window only shows it.
/// </summary>
public class ChangeHeadWnd : Window<ChangeHeadWnd>
{
    public GetHeadShow headshow;

    public void Open()
    {
        headshow.InitHead(Singleton<UserInfoManager>.instance.userInfo.Head);
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void OnClickBack()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }
}
