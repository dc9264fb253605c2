/*
 * Locks a UI target until the player reaches the level that GameOptionData gives for ID. Awake
 * builds two tip strings from MainMonoBehavior format strings and disables the target's collider
 * and the tip objects. LateUpdate waits for user info and GameOptions and acts only when the level
 * changes. Once the level is met, it offers an unlock if no GameOption with this ID exists, or
 * enables the target if that option is open; show then stops further checks. A click asks the
 * server to unlock, or, before the level is reached, shows the tip for three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoGameOptionShow : MonoBehaviour {

    public string tips_text;
    public string passtips;
    public UILabel label_tips;
    public GameObject tips;
    public GameObject target;

    public GameObject[] otherTargets;

    public int ID;

    public bool show = false;

    /// <summary>
    /// Shared by all instances: raised when an unlock is offered, lowered after a successful
    /// unlock.
    /// </summary>
    public static int haveNew = 0;

    /// <summary>
    /// Level last evaluated; LateUpdate does nothing while Lv still equals it.
    /// </summary>
    int cachelv = 0;

    GameOption mOption;
    GameOptionData mOptionData;
    void Awake()
    {
        mOptionData = GameOptionDataManager.Instance.GetNewItem(ID);
        if (mOptionData != null)
        {
            // tips_text gets both the tip and the required level; passtips gets only the tip.
            tips_text = string.Format(Window<MainMonoBehavior>.instance.gameoptionstr, mOptionData.Tips, mOptionData.Level);
            passtips = string.Format(Window<MainMonoBehavior>.instance.gameoptionpassstr, mOptionData.Tips);
        }
        label_tips.text = tips_text;
        UIHelper.EnableCollider(target.transform, false, true);
        UIHelper.SetActive(tips, false);
        foreach (var node in otherTargets)
        {
            UIHelper.SetActive(node, false);
        }
    }

    void LateUpdate()
    {
        if (show)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return; 
        }
        else if(cachelv == Singleton<UserInfoManager>.instance.userInfo.Lv)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.GameOptions == null)
        {
            return;
        }
        if (mOptionData != null)
        {
            cachelv = Singleton<UserInfoManager>.instance.userInfo.Lv;
            if (mOptionData.Level <= Singleton<UserInfoManager>.instance.userInfo.Lv)
            {
                mOption = Singleton<UserInfoManager>.instance.GameOptions.Find(option => option.ID == ID);
                // show becomes true whenever the level is met. A found option with Open false
                // therefore leaves the UI as Awake set it.
                show = true;
                if (mOption == null)
                {
                    UIHelper.SetActive(tips, true);
                    haveNew ++;
                    label_tips.text = passtips;
                    // Reverse plays the tips tween to show them; AutoTipsCannel plays it Forward
                    // after three seconds.
                    UIHelper.TweenPlay(tips, AnimationOrTween.Direction.Reverse);
                    foreach (var node in otherTargets)
                    {
                        UIHelper.SetActive(node, true);
                    }
                }
                else if(mOption != null  && mOption.Open == true)
                {

                    UIHelper.EnableCollider(transform, false, true);
                    UIHelper.EnableCollider(target.transform, true, true);
                    UIHelper.SetActive(tips, false);
                    foreach (var node in otherTargets)
                    {
                        UIHelper.SetActive(node, false);
                    }
                }
               
            }
        }
    }

    IEnumerator AutoTipsCannel()
    {
        yield return new WaitForSeconds(3);
        UIHelper.TweenPlay(tips, AnimationOrTween.Direction.Forward);

    }

    void OnClickShowTips()
    {
        // Unlocks only when data exists, the option is not yet recorded and the level is met;
        // every other case just flashes the tip.
        if (mOptionData != null && mOption == null && mOptionData.Level <= Singleton<UserInfoManager>.instance.userInfo.Lv)
        {
            Client.ExecuteEx(new GameOptionOpen(mOptionData.ID), (err, response) =>
            {
                if (!string.IsNullOrEmpty(response.error))
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
                else
                {
                    haveNew --;
                    // Records the unlock locally, creating the list if needed, so a later Find for
                    // this ID succeeds.
                    mOption =new GameOption();
                    mOption.ID = mOptionData.ID;
                    mOption.Open = true;
                    if (Singleton<UserInfoManager>.instance.GameOptions == null)
                    {
                        Singleton<UserInfoManager>.instance.GameOptions = new List<GameOption>();
                    }
                    Singleton<UserInfoManager>.instance.GameOptions.Add(mOption);
                    UIHelper.SetActive(tips, false);
                    foreach (var node in otherTargets)
                    {
                        UIHelper.SetActive(node, false);
                    }
                    // Passes the click on so the feature opens at once after unlocking.
                    target.SendMessage("OnClick");
                    UIHelper.EnableCollider(target.transform, true, true);
                    UIHelper.EnableCollider(transform, false, true);
                    
                }
            });
        }
        else
        {
            UIHelper.SetActive(tips, true);
            UIHelper.TweenPlay(tips, AnimationOrTween.Direction.Reverse);
            StartCoroutine(AutoTipsCannel());
        }
    }
}
