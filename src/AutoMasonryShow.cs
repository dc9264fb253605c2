/*
 * Shows the player's Masonry through Global.NumEx, updating only when it changes; the -1 start
 * forces the first draw.
 */
using UnityEngine;

public class AutoMasonryShow : MonoBehaviour {

    public UILabel label_masonry;
    SmartInt masonry;
    void Awake()
    {
        masonry = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Masonry != masonry)
        {
            masonry = Singleton<UserInfoManager>.instance.userInfo.Masonry;
            label_masonry.text = Global.NumEx(masonry);
        }
    }
}
