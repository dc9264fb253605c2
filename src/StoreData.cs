/*
 * Turns a StoreDataTable row into a store entry, parsing its icon, consume and group strings into
 * typed objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreData
{
    public StoreData()
    {}
    public SmartInt ID{ get; set; }
    public string Name{ get; set; }
    public string Description{ get; set; }
    public SpriteInfoBase Icon{ get; set; }
    public List<Exchange> Group{ get; set; }
    public SmartInt Count{ get; set; }
    public ConsumeData Consume {get;set;}

    public void Deserialize(StoreDataTable sdt)
    {
        ID = sdt.ID;
        Name = sdt.Name;
        Description = sdt.Description;
        Icon = SpriteInfoBase.Deserialize(sdt.Icon);
        Count = sdt.Count;
        // Consume must read "id*num", so "2*100" gives ID 2 and Num 100; parts after the second
        // are ignored, and a missing or non-numeric part throws.
        string[] exchangeString = sdt.Consume.Split(new char[] {'*'});
        Consume = new ConsumeData();
        Consume.ID = Int32.Parse(exchangeString[0]);
        Consume.Num = Int32.Parse(exchangeString[1]);
        Group = Exchange.Deserialize(sdt.Group);
    }

}
