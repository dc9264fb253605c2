using System.Collections.Generic;

/// <summary>
/// Campaign progress as parsed from get_maplevel_info: the opened levels, the level the plane
/// stands on and the levels the player has not visited yet.
/// </summary>
public class MapLevelInfo
{
    /// <summary>
    /// Opened levels. A level with no record here is still locked.
    /// </summary>
    public class PassLevelInfo
    {
        public List<LevelInfo> Levels { get; set; }
    }

    public PassLevelInfo PassLevel { get; set; }

    /// <summary>
    /// Level ID where the plane stands; 0 means none.
    /// </summary>
    public int MoveLevel { get; set; }

    /// <summary>
    /// Opened level IDs not visited yet; they glow on the map and play their story once.
    /// </summary>
    public List<int> NewLevelTips { get; set; }

    /// <summary>
    /// Maps are counted in MapData order up to the last one holding an opened level, so with
    /// levels opened on maps 1 and 2 the first two maps are playable.
    /// </summary>
    public int GetPassMapCount()
    {
        int count = 0;
        if (PassLevel == null || PassLevel.Levels == null)
        {
            return count;
        }
        List<MapData> maps = MapDataManager.Instance.GetAllNewItem();
        for (int i = 0; i < maps.Count; i++)
        {
            if (maps[i].levels.Exists(ml => PassLevel.Levels.Exists(li => li.ID == ml.ID)))
            {
                count = i + 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Position in MapData order of the map holding the level; 0 when no map holds it.
    /// </summary>
    public int GetMapIndexByLevelID(int levelID)
    {
        List<MapData> maps = MapDataManager.Instance.GetAllNewItem();
        for (int i = 0; i < maps.Count; i++)
        {
            if (maps[i].levels.Exists(ml => ml.ID == levelID))
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// ID of the map holding the level; 0 when no map holds it.
    /// </summary>
    public int GetMapIDByLevelID(int levelID)
    {
        foreach (MapData map in MapDataManager.Instance.GetAllNewItem())
        {
            if (map.levels.Exists(ml => ml.ID == levelID))
            {
                return map.ID;
            }
        }
        return 0;
    }
}
