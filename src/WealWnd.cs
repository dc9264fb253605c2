/*
 * Shows a window listing WealData entries. Open first fetches draw info and stores it on the user
 * manager. It then takes the entry list from memory, else from the "wealdatas" preference, else
 * from a second request, and InitAll builds one row per entry under the grid. Clicking the window
 * plays it out and removes the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class WealWnd : Window<WealWnd>
{
    public UIGrid grid;

    List<WealData> wealdatas;

    public UILabel label_kelingqu;

    int mKelingqu = 0;
    /// <summary>
    /// The label is rewritten only when the value changes, using the label's cached text as the
    /// format with the value at {0}.
    /// </summary>
    public int kelingqu
    {
        get
        {
            return mKelingqu;
        }
        set
        {
            if (mKelingqu != value)
            {
                mKelingqu = value;
                label_kelingqu.text = string.Format(label_kelingqu.cacheText, mKelingqu);
            }
        }
    }

    public void Open()
    {
        // The label is written directly and the field bypasses the setter, so the label shows 0
        // even when the count was already 0 and the setter would have skipped it.
        label_kelingqu.text = string.Format(label_kelingqu.cacheText, 0);
        mKelingqu = 0;

        Client.ExecuteEx(new GetDrawInfoRequest(),
            delegate(string err, Response response)
            {
                // Success is decided by response.error alone; err is not read.
                if (string.IsNullOrEmpty(response.error))
                {
                    Singleton<UserInfoManager>.instance.wealInfo = response.Parse<WealInfo>();

                    if (wealdatas == null)
                    {
                        if (PlayerPrefs.HasKey("wealdatas"))
                        {
                            // The list is parsed from JSON only while this window holds none;
                            // later opens reuse the one in memory.
                            wealdatas = LitJson.JsonMapper.ToObject<List<WealData>>(PlayerPrefs.GetString("wealdatas"));
                            InitAll();
                        }
                        else
                        {
                            GetWealDatas();
                        }
                    }
                    else
                    {
                        InitAll();
                    }
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
            }
        );
    }

    void GetWealDatas()
    {
        Client.ExecuteEx(new GetWealsRequest(),
            delegate(string err, Response response)
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    wealdatas = response.Parse<List<WealData>>();
                    InitAll();
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
            });
    }

    void InitAll()
    {
        foreach (WealData wd in wealdatas)
        {
            WealItem wi = WealItem.Create(wd);
            wi.transform.parent = grid.transform;
            wi.transform.localPosition = Vector3.zero;
            wi.transform.localScale = Vector3.one;
        }
        grid.repositionNow = true;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void OnClick()
    {
        foreach (Transform t in grid.transform)
        {
            // Rows are destroyed after 0.5 seconds while the Forward tween plays; the next InitAll
            // adds fresh ones.
            GameObject.Destroy(t.gameObject, 0.5f);
        }

        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        Window<MainWnd>.instance.CloseWealButtonLight();
    }
}
