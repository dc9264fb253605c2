/*
 * Shows the player's Magic through Global.NumEx, updating only on change; the -1 start forces the
 * first draw.
 */
using UnityEngine;

public class AutoMagicShow : MonoBehaviour {

    public UILabel label_magic;

    SmartInt magic;
    void Awake()
    {
        magic = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Magic != magic)
        {
            magic = Singleton<UserInfoManager>.instance.userInfo.Magic;
            label_magic.text = Global.NumEx(magic);
        }
    }
}
