/*
 * Shows the player's Gold through Global.NumEx, rewriting the label only when the value changes;
 * the -1 start forces the first draw.
 */
using UnityEngine;

public class AutoGoldShow : MonoBehaviour {

    public UILabel label_gold;
    SmartInt gold;
    void Awake()
    {
        gold = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Gold != gold)
        {
            gold = Singleton<UserInfoManager>.instance.userInfo.Gold;
            label_gold.text = Global.NumEx(gold);
        }
    }
}
