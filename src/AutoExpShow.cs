/*
 * Mirrors the player's experience into three labels and a scroll bar. It polls UserInfoManager
 * each LateUpdate and redraws only when Exp or ExpMax differ from the cached copies. At level 60
 * it shows a "max" label and a full bar instead.
 */
using UnityEngine;

public class AutoExpShow : MonoBehaviour {

    public UILabel label_exp;
    public UILabel label_mid;
    public UILabel label_expmax;
    public UIScrollBar bar_exp;
    SmartInt exp;
    SmartInt expmax;
    void Awake()
    {
        // -1 makes the first comparison differ, so the first frame draws.
        exp = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Lv == 60)
        {
            label_exp.text = string.Empty;
            label_mid.text = "[FF9D09]max[-]";
            label_mid.transform.localScale = new Vector3(30, 30, 1);

            label_expmax.text = string.Empty;
            // ExpMax over itself gives 1 for a nonzero value, filling the bar.
            bar_exp.barSize = Singleton<UserInfoManager>.instance.userInfo.ExpMax / Singleton<UserInfoManager>.instance.userInfo.ExpMax;
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Exp != exp)
        {
            exp = Singleton<UserInfoManager>.instance.userInfo.Exp;
            label_exp.text = exp.ToString();
            // The float casts avoid integer division: 30 of 120 gives 0.25.
            bar_exp.barSize = (float)exp / (float)Singleton<UserInfoManager>.instance.userInfo.ExpMax;
           
        }

        if (Singleton<UserInfoManager>.instance.userInfo.ExpMax != expmax)
        {
            expmax = Singleton<UserInfoManager>.instance.userInfo.ExpMax;
            label_expmax.text = expmax.ToString();
            bar_exp.barSize = (float)Singleton<UserInfoManager>.instance.userInfo.Exp / (float)expmax;
        }
    }
}
