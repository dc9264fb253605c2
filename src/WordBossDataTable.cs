/*
 * Holds world boss config in two forms: WordBossDataTable keeps the raw row, and
 * WordBossData.Deserialize copies the fee, time, NPC and score values unchanged. The card group
 * string becomes a list of ints through LevelData.DeserializeForCards. The kill reward and the
 * three ranked reward strings each become an Exchange list.
 */
#pragma warning disable 649 // 通知没有指定对序列化而言必要的值的变量
using System.Collections.Generic;
using UnityEngine;

// 世界boss的配置数据
public class WordBossDataTable
{
    public int ID;
    public int JoinFee;
    public int AgainFee;
    public string Description;
    public int BeginTime;
    public int EndTime;
    public string CardGroup;
    public int NpcID;
    public int ScoreReward;
    public string KillReward;
    public string OneReward;
    public string TwoReward;
    public string ThreeReward;


}


/// <summary>
/// 世界boss的数据结构
/// </summary>
public class WordBossData
{
    public WordBossData()
    { }
    public int ID { get; set; }
    public int JoinFee { get; set; }
    public int AgainFee { get; set; }
    public string Description { get; set; }
    public int BeginTime { get; set; }
    public int EndTime { get; set; }
    public List<int> CardGroup { get; set; }
    public int NpcID { get; set; }
    public int ScoreReward { get; set; }
    public List<Exchange> KillReward { get; set; }
    public List<Exchange> OneReward { get; set; }
    public List<Exchange> TwoReward { get; set; }
    public List<Exchange> ThreeReward { get; set; }

    public void Deserialize(WordBossDataTable wbdt)
    {
        ID = wbdt.ID;
        JoinFee = wbdt.JoinFee;
        AgainFee = wbdt.AgainFee;
        Description = wbdt.Description;
        BeginTime = wbdt.BeginTime;
        EndTime = wbdt.EndTime;
        // Uses the same card parser as UserInitData, so both tables share one card list format.
        CardGroup = LevelData.DeserializeForCards(wbdt.CardGroup);
        NpcID = wbdt.NpcID;
        ScoreReward = wbdt.ScoreReward;
        // The four reward strings are parsed one after another with the same Exchange parser, so
        // they share one text format.
        KillReward = Exchange.Deserialize(wbdt.KillReward);
        OneReward = Exchange.Deserialize(wbdt.OneReward);
        TwoReward = Exchange.Deserialize(wbdt.TwoReward);
        ThreeReward = Exchange.Deserialize(wbdt.ThreeReward);
    }

}
