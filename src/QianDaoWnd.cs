/*
 * A daily sign-in window. On Start it sends QianDaoCheckRequest and parses the reply into count, a
 * day number whose range 1 to 20 marks a new sign-in. After a 4 second delay it fills each slot in
 * ris as signed, today or not yet, and opens itself only for a new sign-in. Every check reply,
 * success or error, then starts the reward-mail check in RewardMailWnd. As elsewhere in these
 * windows, a Reverse tween shows the window and a Forward tween hides it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
public class QianDaoWnd:Window<QianDaoWnd>
{
    
    public QianDaoItemShow[] ris;
    public UILabel label_mon;
    public UILabel label_day;
    /// <summary>
    /// count is the day reported by the server. Any value outside 1 to 20 is stored as its absolute
    /// value.
    /// </summary>
    int count=0;
    bool isnew=false;
    void Start() {
        CheckQianDao();
        
    }
    public void Open() {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }
    IEnumerator DelayShow() {
        yield return new WaitForSeconds(4f);
        GetQianDaoList();
    }
    void CheckQianDao() {
        Client.ExecuteEx(new QianDaoCheckRequest(), (err, response) =>
        {
            if (string.IsNullOrEmpty(response.error))
            {
                if (response.data != null) {
                    UnityEngine.Debug.Log("CheckQianDao :"+response.data);
                    
                    // A value from 1 to 20 sets isnew, so GetQianDaoList opens the window. Any
                    // other value is made positive, so -5 becomes 5 and slots 1 to 4 show as
                    // signed without the window opening.
                    count = int.Parse(response.data);
                    if (count > 0 && count <= 20)
                    {
                        isnew = true;
                    }
                    else 
                    {
                        count = Math.Abs(count);
                    
                    }
                    
                    StartCoroutine(DelayShow());
                }
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            // This runs after both success and error, so the reward-mail check always follows the
            // sign-in check.
            Window<RewardMailWnd>.instance.CheckRewardMail();
        });
    }


    void GetQianDaoList() {
        // The day label shows count - 1, so count 5 shows 4, and a count of 0 shows 0.
        int today = 0;
        if (count > 0)
        {
            today = count-1;
        }
        
        label_mon.text = string.Format(label_mon.cacheText, DateTime.Now.Month.ToString());
        label_day.text = string.Format(label_day.cacheText, today.ToString());

        // items is indexed by slot, so it must hold at least ris.Length entries.
        List<QianDaoData> items = QianDaoDataManager.Instance.getMonthItem();
        for (int i = 0; i < ris.Length; i++)
        {
            ris[i].label_num.text = (i + 1).ToString();
            ris[i].Init(items[i].Reward);
            // The slot at count - 1 shows ok, earlier slots show yiqian, and later slots show
            // neither. For example, count 3 marks slots 0 and 1 as yiqian and slot 2 as ok. A
            // count of 0 marks no slot.
            if (i == count - 1)
            {
                ris[i].yiqian.SetActive(false);
                ris[i].ok.SetActive(true);
            }
            else if (i < count-1)
            {
                ris[i].ok.SetActive(false);
                ris[i].yiqian.SetActive(true);
            }
            else {
                ris[i].yiqian.SetActive(false);
                ris[i].ok.SetActive(false);
            }
        }
        if (isnew)
        {
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        }
       
    }
    /// <summary>
    /// Holds the object animated by NewQianDaoShow so that the completion callback can lower its
    /// sprite depth again.
    /// </summary>
    GameObject showObj;
    /// <summary>
    /// Starts the object at (280, -200) at triple scale, then moves and scales it back to its own
    /// values over 1 second after a 0.5 second delay. The sprite depth stays one higher during the
    /// flight.
    /// </summary>
    void NewQianDaoShow(GameObject go)
    {
        showObj = go;
        UISprite sp = go.GetComponentInChildren<UISprite>();
        
        Vector3 pos = go.transform.localPosition;
        Vector3 scale = go.transform.localScale;
        sp.depth += 1;
        go.transform.localPosition = new Vector3(280, -200, 0);
        go.transform.localScale = new Vector3(3, 3, 1);
        // iTween sends NewQianDaoShowComplete to this window's gameObject when the move ends.
        iTween.MoveTo(go, iTween.Hash("position", pos, "time", 1, "delay", 0.5f, "islocal",true,"oncomplete","NewQianDaoShowComplete","oncompletetarget",gameObject,"easetype",iTween.EaseType.linear));
        iTween.ScaleTo(go, iTween.Hash("scale", scale, "time", 1, "delay", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear));
    }
    void NewQianDaoShowComplete() {
        UISprite sp = showObj.GetComponentInChildren<UISprite>();
        sp.depth -= 1;
    }
    void OnClick() {
        Window<MainWnd>.instance.CloseQianDaoButtonLight();
        UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Forward);
    }
   
    
}
