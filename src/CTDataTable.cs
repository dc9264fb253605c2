/// <summary>
/// Raw tower row. Pos is "x*y"; Route and Robe are "num*type" tiles separated by ';'; Say is
/// lines separated by ';'; CardReward is a ';'-separated list of card ids.
/// </summary>
public class CTDataTable
{
    public SmartInt ID;
    public string Name;
    public string Icon;
    public string Pos;
    public SmartInt Lv;
    public SmartInt Line;
    public string Route;
    public string Robe;
    public SmartInt ResetFee;
    public string Say;
    public string CardReward;
}
