/*
 * Writes "Lv." plus the player's level whenever Lv changes between LateUpdates, with -1 forcing
 * the first write.
 */
using UnityEngine;

public class AutoLevelShow : MonoBehaviour {

    public UILabel label_level;
    SmartInt level;
    void Awake()
    {
        level = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Lv != level)
        {
            level = Singleton<UserInfoManager>.instance.userInfo.Lv;
            label_level.text = "Lv." + level.ToString();
        }
    }
}
