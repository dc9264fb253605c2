/*
 * Draws an energy bar from cardGroupData.NengliangCard, which counts as full at 7. LateUpdate
 * calls setBar only when the count changes. setBar picks the tip text and max effect and scales
 * the bar sprite from its Start width. A click at 7 or more opens the score store in energy mode;
 * below 7 it toggles the tip text.
 */
using UnityEngine;

public class AutoShengQiBar : MonoBehaviour
{
    public UILabel bar_tip_label;
    public UISprite sprite_tip_di;
    public UISprite bar_spr;

    public string bar_str;
    public string bar_max_str;
    public string bar_info_str;

    public GameObject maxEffect;

    //是否显示tips
    public bool showBarTips = true;

    /// <summary>
    /// Full-size scale captured in Start; setBar changes only its x.
    /// </summary>
    Vector3 initbarScale = Vector3.zero;

    /// <summary>
    /// -1 differs from any real count, so the first valid frame draws.
    /// </summary>
    int cacheNengLiangCard = -1;

    void Start()
    {
        initbarScale = bar_spr.transform.localScale;
        bar_tip_label.enabled = showBarTips;
        sprite_tip_di.enabled = showBarTips;
    }
    void LateUpdate()
    {
        if (Singleton<UserInfoManager>.instance == null || Singleton<UserInfoManager>.instance.cardGroupData == null)
        {
            return;
        }
        if (cacheNengLiangCard != Singleton<UserInfoManager>.instance.cardGroupData.NengliangCard)
        {
            cacheNengLiangCard = Singleton<UserInfoManager>.instance.cardGroupData.NengliangCard;
            setBar();
        }
    }

    //设置能量条
    void setBar()
    {
        bar_tip_label.text = bar_info_str;
        int nengliang_exp = cacheNengLiangCard;

        Debug.Log("=============nengliang exp==============" + nengliang_exp);

        // Counts of 7 or more all show the max text and effect; the width below is clamped the
        // same way.
        if (nengliang_exp >= 7)
        {
            bar_tip_label.text = bar_max_str;//能量满了

            UIHelper.SetActive(maxEffect, true);
        }
        else
        {
            bar_tip_label.text = bar_info_str;

            UIHelper.SetActive(maxEffect, false);
        }


        int allNengLiang = 7;



        // The width is full width times count / 7, the count kept within 0 to 7. For example, a width
        // of 210 with a count of 3 gives 90. At zero the sprite is hidden instead of scaled.
        float width = initbarScale.x * Mathf.Clamp(nengliang_exp, 0, allNengLiang) / allNengLiang;

        Debug.Log("======bar==========scal==" + width);

        if (width > 0)
        {
            bar_spr.enabled = true;
            bar_spr.transform.localScale = new Vector3(width, initbarScale.y, initbarScale.z);
        }
        else
        {
            bar_spr.enabled = false;
        }
    }

    void OnClick()
    {
        Debug.Log("bar click ");

        if (Singleton<UserInfoManager>.instance.cardGroupData == null)
        {
            return;
        }

        int nengliang_exp = (int)Singleton<UserInfoManager>.instance.cardGroupData.NengliangCard;

        if (nengliang_exp >= 7)
        {
            bar_tip_label.text = bar_max_str;

            // The static flag is set before Open, so it already holds when the score store opens.
            ScoreStoreWnd.isNengliang = true;

            Window<StoreWnd>.instance.Close();

            Window<ScoreStoreWnd>.instance.Open();

        }
        else
        {
            // Below full, each click swaps the tip between bar_str and bar_info_str.
            if (bar_tip_label.text == bar_str)
            {
                bar_tip_label.text = bar_info_str;
            }
            else
            {
                bar_tip_label.text = bar_str;
            }
        }
    }
}
