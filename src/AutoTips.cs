/*
 * Keeps a running count in mNum, which ShowTips raises or lowers by num. The badge shows while the
 * total is above 0; otherwise it hides and the count resets to 0. The label shows the num just
 * passed, not the total: 2 then 3 makes 5 but shows "3".
 */
using UnityEngine;

public class AutoTips : MonoBehaviour {

    public UILabel label_tips;
    public UISprite sprite_tips;

    int mNum;

    void Awake()
    {
        sprite_tips.enabled = false;
        label_tips.enabled = false;
    }

    public void ShowTips(int num)
    {
        if (num <= 0)
        {
            mNum += num;
        }
        else
        {
            mNum += num;
        }
        if (mNum > 0)
        {
            sprite_tips.enabled = true;
            label_tips.enabled = true;

            label_tips.text = num.ToString();
        }
        else
        {
            sprite_tips.enabled = false;
            label_tips.enabled = false;

            mNum = 0;
        }
    }
}
