/*
 * Shows pvpInfo.Medal as plain text, updating only when it changes; it waits while pvpInfo is
 * null.
 */
using UnityEngine;

public class AutoMedalShow : MonoBehaviour {

    public UILabel label_medal;
    SmartInt medal;
    void Awake()
    {
        medal = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.pvpInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.pvpInfo.Medal !=medal)
        {
            medal =Singleton<UserInfoManager>.instance.pvpInfo.Medal;
            label_medal.text = medal.ToString();
        }
    }
}
