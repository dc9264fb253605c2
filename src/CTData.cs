using System.Collections.Generic;

/// <summary>
/// One climbing tower: its tile on the tower map, the board (Route tiles, then Robe tiles), the
/// boss lines and the reward cards.
/// </summary>
public class CTData
{
    public SmartInt ID { get; set; }
    public string Name { get; set; }
    public string Icon { get; set; }
    public MapLevelPos Pos { get; set; }
    public SmartInt Lv { get; set; }  //开放等级
    public SmartInt Line { get; set; }  //每列格子数
    public List<CTRoute> Route { get; set; }
    public List<CTRoute> Robe { get; set; }
    public SmartInt ResetFee { get; set; }  //重置钻石
    public string[] Say { get; set; }
    public List<SmartInt> CardReward { get; set; }

    /// <summary>
    /// Route, Robe and CardReward are never null; Say is empty for a blank cell. A missing "*"
    /// throws.
    /// </summary>
    public void Deserialize(CTDataTable cdt)
    {
        ID = cdt.ID;
        Name = cdt.Name;
        Icon = cdt.Icon;
        Pos = new MapLevelPos();
        string[] poss = cdt.Pos.Split('*');
        Pos.x = int.Parse(poss[0]);
        Pos.y = int.Parse(poss[1]);
        Lv = cdt.Lv;
        Line = cdt.Line;
        Route = DeserializeForRoute(cdt.Route);
        Robe = DeserializeForRoute(cdt.Robe);
        ResetFee = cdt.ResetFee;
        Say = string.IsNullOrEmpty(cdt.Say) ? new string[0] : cdt.Say.Split(';');
        CardReward = new List<SmartInt>();
        if (!string.IsNullOrEmpty(cdt.CardReward))
        {
            string[] ss = cdt.CardReward.Split(';');
            foreach (string str in ss)
            {
                CardReward.Add(int.Parse(str));
            }
        }
    }

    List<CTRoute> DeserializeForRoute(string routes)
    {
        List<CTRoute> list = new List<CTRoute>();
        if (!string.IsNullOrEmpty(routes))
        {
            string[] ss = routes.Split(';');
            foreach (string str in ss)
            {
                CTRoute route = new CTRoute();
                route.Deserialize(str);
                list.Add(route);
            }
        }
        return list;
    }
}
