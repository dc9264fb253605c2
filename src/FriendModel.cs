using System.Collections.Generic;

/// <summary>
/// Friend state; lists hold player codes.
/// </summary>
public class FriendInfo
{
    /// <summary>
    /// 所有的好友
    /// </summary>
    public List<int> list { get; set; }

    /// <summary>
    /// 好友容量
    /// </summary>
    public int max { get; set; }

    /// <summary>
    /// 上一次结算友情点时间
    /// </summary>
    public System.DateTime giftsday { get; set; }

    /// <summary>
    /// 已经结算过的赠送了友情点的好友
    /// </summary>
    public List<int> mygifts { get; set; }

    /// <summary>
    /// 赠送给别人友情点的好友
    /// </summary>
    public List<int> togifts { get; set; }

    /// <summary>
    /// 每天赠送给别人友情点的最大数
    /// </summary>
    public int togiftsmax { get; set; }

    /// <summary>
    /// 已经删除过的玩家
    /// </summary>
    public List<FriendRemove> removes { get; set; }

    /// <summary>
    /// 尚未确认的新好友
    /// </summary>
    public List<int> newfriends { get; set; }
}

/// <summary>
/// A player once removed and when.
/// </summary>
public class FriendRemove
{
    /// <summary>
    /// 好友代号
    /// </summary>
    public int sn { get; set; }

    public System.DateTime time { get; set; }
}

public class FriendItemInfo
{
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 玩家等级
    /// </summary>
    public int Lv { get; set; }

    /// <summary>
    /// 玩家头像
    /// </summary>
    public int Head { get; set; }
}

/// <summary>
/// Extended player data for list rows; Win and Count give the win rate.
/// </summary>
public class FriendItemInfoEx
{
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 玩家等级
    /// </summary>
    public int Lv { get; set; }

    /// <summary>
    /// 玩家头像
    /// </summary>
    public int Head { get; set; }

    /// <summary>
    /// 当前体力
    /// </summary>
    public int Str { get; set; }

    /// <summary>
    /// 最大体力
    /// </summary>
    public int StrMax { get; set; }

    /// <summary>
    /// 当前战斗力
    /// </summary>
    public int Cost { get; set; }

    /// <summary>
    /// 胜场
    /// </summary>
    public int Win { get; set; }

    /// <summary>
    /// 总场次
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    /// 按代号排名
    /// </summary>
    public int Rand { get; set; }
}
