/// <summary>
/// Raw card row. cs, vs, rs and rs2 are ';'-separated int lists: cs is the condition a trap or
/// monster skill waits for, vs runs first, then rs and rs2. Icon is the sprite name, shared by the
/// head, small and big card atlases.
/// </summary>
public class CardDataTable
{
    public int ID;
    public string Name;
    public int Type;
    public int Star;
    public int Atk;
    public int Def;
    public int Cost;
    public SmartInt Gold;
    public SmartInt Score;
    public int Show;
    public SmartInt LastRound;
    public string Icon;
    public string TypeInfo;
    public string RaceInfo;
    public string EffectInfo;
    public string UseInfo;
    public string cs;
    public string vs;
    public string rs;
    public string rs2;
}
