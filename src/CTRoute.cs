/// <summary>
/// One tile of a tower board. Num is the cell number, counted down the columns of CTData.Line
/// cells each; Type picks the tile art, and type 6 is a plain robe tile off the route.
/// </summary>
public class CTRoute
{
    public int Num { get; set; }
    public int Type { get; set; }

    /// <summary>
    /// Format "num*type", e.g. "7*1" gives cell 7 with tile type 1.
    /// </summary>
    public void Deserialize(string route)
    {
        string[] parts = route.Split('*');
        Num = int.Parse(parts[0]);
        Type = int.Parse(parts[1]);
    }
}
