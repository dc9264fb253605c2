/*
 * Drives one level marker on the map. A map button calls the public Init, which shows the marker
 * only when the player's pass records contain the level, then places it, lights its stars and adds
 * its stars and gains to totals on the map window. A click flies the shared plane marker to the
 * button with iTween. MovePlaneOver then records the move locally, opens the level (after an
 * optional dialogue) and reports the move to the server.
 */
using System;
using UnityEngine;

public class Button_level : MonoBehaviour
{
    /// <summary>
    /// Static, so every level button shares one flag; while it is true, OnClick on any of them
    /// returns at once.
    /// </summary>
    public static bool ifclick = false;

    /// <summary>
    /// Filled once in Awake, so Show only toggles widgets that were children at that time.
    /// </summary>
    private UIWidget[] widgets;
    public Transform star1;
    public Transform star2;
    public Transform star3;
    public UILabel label_num;
    public UISprite sprite_icon;
    public TweenRotation light;

    private LevelInfo mLi;
    private LevelData mLd;
    private MapLevel mMl;

    /// <summary>
    /// Mirrors the last Show call; OnClick ignores hidden buttons.
    /// </summary>
    private bool mShow;
    private bool isnew;
    /// <summary>
    /// The button's local position after Init, used as the plane's target both when placing and
    /// when tweening it.
    /// </summary>
    private Vector3 cacheLocalPos;

    void Awake()
    {
        widgets = GetComponentsInChildren<UIWidget>();
        Show(false);
    }

    void Show(bool show)
    {
        // Hiding also disables the collider so a hidden button gets no clicks.
        collider.enabled = show;
        mShow = show;
        foreach (UIWidget uiw in widgets)
        {
            uiw.enabled = show;
        }
    }

    public void Init(MapLevel ml, int mapnum)
    {
        mMl = ml;
       
        
        if (mMl == null)
        {
            Show(false);
            return;
        }
        // A null level, or one whose ID is not in PassLevel, leaves the button hidden; otherwise
        // the data comes from the MapWnd.levels cache, or is loaded and added to it.
        mLi = Singleton<UserInfoManager>.instance.mapLevelInfo.PassLevel.Levels.Find(info => info.ID == mMl.ID);
        if (mLi != null)
        {
            mLd = MapWnd.levels.Find(data => data.ID == mMl.ID);
            if (mLd != null)
            {

                Init(mapnum);
            }
            else
            {
                mLd = LevelDataManager.Instance.GetNewItem(mMl.ID);
                MapWnd.levels.Add(mLd);
                Init(mapnum);
            }

        }
        else
        {
            Show(false);
        }
    }

    /// <summary>
    /// Must run after the map button has reset curStar and totalGain, because it only adds to them.
    /// </summary>
    void Init(int mapnum)
    {
    
       
        Show(true);
        transform.localPosition = new Vector3(mMl.pos.x, mMl.pos.y, 0);
		// Int Random.Range excludes the upper bound, so the tilt is a whole number of degrees from
		// -10 to 9.
		transform.localRotation = Quaternion.Euler (0, 0, UnityEngine.Random.Range (-10, 10));

        cacheLocalPos = transform.localPosition;
        if (mLd.ID == Singleton<UserInfoManager>.instance.mapLevelInfo.MoveLevel)
        {
            Window<MapWnd>.instance.plane.SetActive(true);
            Window<MapWnd>.instance.plane.transform.localPosition = cacheLocalPos;
        }

        label_num.text = mapnum + "-" + mMl.Num;

        sprite_icon.spriteName = mLd.Icon.Name;
        sprite_icon.atlas = Singleton<AtlasPool>.instance.GetAtlas(mLd.Icon.Atlas);
       
        int passNum = 0;
        int passStarGain = 0;

        // Each star lights when the stored score Num reaches its threshold; e.g. Num 5 with Pass1
        // 3, Pass2 5 and Pass3 8 lights stars one and two, giving passNum 2 and a gain of Gain1 +
        // Gain2.
        if (mLi.Num >= mLd.Pass1)
        {
            passNum++;
            passStarGain += mLd.Gain1;
            star1.gameObject.SetActive(true);
        }
        else
        {
            star1.gameObject.SetActive(false);

        }

        if (mLi.Num >= mLd.Pass2)
        {
            passNum++;
            passStarGain += mLd.Gain2;
            star2.gameObject.SetActive(true);
        }
        else
        {
            star2.gameObject.SetActive(false);
        }

        if (mLi.Num >= mLd.Pass3)
        {
            passNum++;
            passStarGain += mLd.Gain3;
            star3.gameObject.SetActive(true);
        }
        else
        {
            star3.gameObject.SetActive(false);
        }

        isnew = Singleton<UserInfoManager>.instance.mapLevelInfo.NewLevelTips.Contains(mLd.ID);
        if (isnew)
        {
            light.enabled = true;

        }
        else
        {
            light.enabled = false;
        }
        Window<MapWnd>.instance.curStar += passNum;
        Window<MapWnd>.instance.totalGain += passStarGain;
        // cacheText holds the format string, so the label is rebuilt from it each time instead of
        // appended to.
        Window<MapWnd>.instance.label_mapstar.text = string.Format(Window<MapWnd>.instance.label_mapstar.cacheText, (Window<MapWnd>.instance.curStar + "/" + Window<MapWnd>.instance.totalStar));
        Window<MapWnd>.instance.label_gain.text = string.Format(Window<MapWnd>.instance.label_gain.cacheText, Window<MapWnd>.instance.totalGain);
    }

    void OnClick()
    {
        Debug.Log(name);
        if (mShow == false || ifclick == true)
        {
            return;
        }
        ifclick = true;
        if (mLd.ID == Singleton<UserInfoManager>.instance.mapLevelInfo.MoveLevel)
        {

            MovePlaneOver();
        }
        else
        {
            Window<MapWnd>.instance.plane.SetActive(true);
            // iTween calls MovePlaneOver by name on this object after the one-second linear move,
            // so renaming that method stops the level from opening.
            iTween.MoveTo(Window<MapWnd>.instance.plane, iTween.Hash("position", cacheLocalPos,
                                                                     "time", 1f,
                                                                     "islocal", true,
                                                                     "easetype", iTween.EaseType.linear,
                                                                     "oncompletetarget", gameObject,
                                                                     "oncomplete", "MovePlaneOver"));

        }
    }

    void MovePlaneOver()
    {
        // MoveLevel is changed and the level opened before the server replies; a failed request
        // only shows its error.
        Singleton<UserInfoManager>.instance.mapLevelInfo.MoveLevel = mLd.ID;
        IntoLevel();
        Client.ExecuteEx(new SetMoveLevelRequest(mLd.ID), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    void IntoLevel()
    {
        // Dialogue is shown only for a new level that has dialogue data. IDs with no SayData are
        // skipped, and the level info window opens when the dialogue window calls back.
        LevelSayData levelsaydata = LevelSayDataManager.Instance.GetNewItem(mLd.ID);
		if (isnew && levelsaydata != null) {
			SayInfo saydata = new SayInfo ();
			saydata.say1 = new System.Collections.Generic.List<SayData> ();
			saydata.say2 = new System.Collections.Generic.List<SayData> ();
			
			if (levelsaydata.Say1 != null) {
				foreach (SmartInt sid in levelsaydata.Say1) {
					SayData sd = SayDataManager.Instance.GetNewItem (sid);
					if (sd != null) {
						saydata.say1.Add (sd);
					}
				}
			}
			if (levelsaydata.Say2 != null) {
				foreach (SmartInt sid in levelsaydata.Say2) {
					SayData sd = SayDataManager.Instance.GetNewItem (sid);
					if (sd != null) {
						saydata.say2.Add (sd);
					}
				}
			}
			
			Window<SayWnd>.instance.Open (saydata, delegate{
				Window<LevelInfoWnd>.instance.Open (mLd, mLi);
			});
		} else {
			Window<LevelInfoWnd>.instance.Open (mLd, mLi);
		}

    }


}
