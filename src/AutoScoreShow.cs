/*
 * Shows MyRankInfo.Score through Global.NumEx, updating on change with -1 forcing the first draw.
 * A click on it opens the score store window.
 */
using UnityEngine;

public class AutoScoreShow : MonoBehaviour {

    public UILabel label_score;
    SmartInt score;
    void Awake()
    {
        score = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.MyRankInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.MyRankInfo.Score != score)
        {
            score = Singleton<UserInfoManager>.instance.MyRankInfo.Score;
            label_score.text = Global.NumEx(score);
        }
    }

    void OnClickOpenScoreStore()
    {
        Window<ScoreStoreWnd>.instance.Open();
    }
}
