/*
 * Copies a ScoreStoreDataTable row into properties, keeping ID and Masonry as they are.
 */
#pragma warning disable 649 // 通知没有指定对序列化而言必要的值的变量
using System.Collections.Generic;
using UnityEngine;

public class ScoreStoreData
{
    public ScoreStoreData()
    {}
    public SmartInt ID { get; set; }
    public List<Exchange> Group1 { get; set; }
    public List<Exchange> Group2 { get; set; }
    public List<Exchange> Group3 { get; set; }
    public SmartInt Masonry { get; set;}

    public void Deserialize(ScoreStoreDataTable ssdt)
    { 
        ID = ssdt.ID;
        Masonry = ssdt.Masonry;
        // Each of the three group strings goes through the same Exchange parser, so they share one
        // text format.
        Group1 = Exchange.Deserialize(ssdt.Group1);
        Group2 = Exchange.Deserialize(ssdt.Group2);
        Group3 = Exchange.Deserialize(ssdt.Group3);
    }
}
