/*
 * Writes Hp into the label's cacheText, which supplies the {0} format, whenever Hp changes;
 * starting at -1 forces the first draw.
 */
using UnityEngine;

public class AutoHpShow : MonoBehaviour {

    public UILabel label_hp;

    SmartInt hp;
    void Awake()
    {
        hp = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Hp != hp)
        {
            hp = Singleton<UserInfoManager>.instance.userInfo.Hp;
            label_hp.text = string.Format(label_hp.cacheText, hp.ToString());
        }
    }
}
