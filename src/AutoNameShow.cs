/*
 * Copies the player's nickname into the label on change; mName starts null, so the first nickname
 * always draws.
 */
using UnityEngine;

public class AutoNameShow : MonoBehaviour {

    public UILabel label_name;
    string mName;
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.NickName != mName)
        {
            mName = Singleton<UserInfoManager>.instance.userInfo.NickName;
            label_name.text = mName;
        }
    }
}
