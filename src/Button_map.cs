/*
 * Selects a map. Clicking the button makes it the map window's current map, resets the window's
 * star and gain totals, and initialises each level button from the map's level list, hiding any
 * buttons left over. Set must be called first to supply the map data and number.
 */
using System;
using UnityEngine;

public class Button_map : MonoBehaviour
{
    int mMapnum;
    int mLevelnum;
    MapData mMapdata;

    public UILabel label_name;
    public UISprite sprite_levelIcon;
    public UISprite sprite_lock;

    public void Set(MapData mapdata, string iconName, string mapName, int mapID)
    {
        mMapdata = mapdata;
        // The map ID is stored as the map number shown in the level labels (for example
        // "3-2").
        mMapnum = mapID;
        label_name.text = mapName;
        sprite_levelIcon.atlas = Singleton<AtlasPool>.instance.GetAtlas(mapdata.Icon.Atlas);
        sprite_levelIcon.spriteName = iconName;
        // Resizes the sprite to the chosen sprite's own pixel size.
        sprite_levelIcon.MakePixelPerfect();
    }

    public void OnClickSelected()
    {
		// Clicking the current map again does nothing, so the totals are not counted twice.
		if (!enabled || Window<MapWnd>.instance.currentMapData == mMapdata){
            return;
        }

		// Int Random.Range excludes 3, so the texture index is 0, 1 or 2.
		Window<MapWnd>.instance.SetMapTexture(UnityEngine.Random.Range(0,3));

        Window<MapWnd>.instance.currentMapData = mMapdata;
        if (Window<MapWnd>.instance != null)
        {
            // The plane is parked on this map button and hidden; a level button shows it again if
            // its level is the current MoveLevel.
            Window<MapWnd>.instance.plane.transform.position = transform.position;
            Window<MapWnd>.instance.plane.SetActive(false); 
            Window<MapWnd>.instance.label_name.text = mMapdata.Name;
            // Three stars per level button, counting buttons that will end up hidden.
            Window<MapWnd>.instance.totalStar = Window<MapWnd>.instance.button_levels.Length * 3;
            // These totals must be zero before the loop, because each level button's Init adds to
            // them.
            Window<MapWnd>.instance.curStar = 0;
            Window<MapWnd>.instance.totalGain = 0;
            Window<MapWnd>.instance.totalGainMax = 0;
            if (mMapdata.levels != null && mMapdata.levels.Count > 0)
            {
                for (int i = 0; i < Window<MapWnd>.instance.button_levels.Length; ++i)
                {
                    Button_level levelButton = Window<MapWnd>.instance.button_levels[i];
                    if (i < mMapdata.levels.Count)
                    {
                        MapLevel level = mMapdata.levels[i];
                        LevelData ld = LevelDataManager.Instance.GetNewItem(level.ID);
                        if (ld != null)
                        {
                            // The maximum counts all three gains of every level that has data,
                            // whether or not they are reached.
                            Window<MapWnd>.instance.totalGainMax += ld.Gain1 + ld.Gain2 + ld.Gain3;
                        }
                        levelButton.Init(level, mMapnum);
                    }
                    else
                    {
                        // Buttons past the map's level count are hidden; e.g. 10 buttons and 6
                        // levels hide the last 4.
                        levelButton.Init(null,0);
                    }

                }
                Window<MapWnd>.instance.label_gainmax.text = string.Format(Window<MapWnd>.instance.label_gainmax.cacheText, Window<MapWnd>.instance.totalGainMax.ToString());
            }
            else
            {
                // With no levels every button is hidden, and the gain-max label keeps its old
                // text.
                for (int i = 0; i < Window<MapWnd>.instance.button_levels.Length; ++i)
                {
                    Button_level levelButton = Window<MapWnd>.instance.button_levels[i];
                    levelButton.Init(null, 0);
                }
            }
        }
    }
}
