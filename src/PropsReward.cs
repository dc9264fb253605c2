public class PropsReward
{
    public int I;
    public int V;

    /// <summary>
    /// Parses "id*value", e.g. "3*50" gives I=3 and V=50. Blank input returns null rather than an
    /// empty object.
    /// </summary>
    public static PropsReward Deserialize(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            PropsReward ret = new PropsReward();
            string[] keyValues = str.Split('*');
            ret.I = int.Parse(keyValues[0]);
            ret.V = int.Parse(keyValues[1]);
            return ret;
        }
        else
        {
            return null;
        }
    }
}
