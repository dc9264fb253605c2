using System.Collections.Generic;

public class Exchange
{
    public SmartInt I;
    public SmartInt N;

    /// <summary>
    /// 反序列化
    /// </summary>
    public static List<Exchange> Deserialize(string groupstr)
    {
        List<Exchange> es = new List<Exchange>();
        if (!string.IsNullOrEmpty(groupstr))
        {
            // Null or empty text gives an empty list. A trailing ';' makes int.Parse throw on the
            // empty entry, and an entry without '*' makes parts[1] throw IndexOutOfRangeException.
            string[] strs = groupstr.Split(';');
            foreach (string str in strs)
            {
                string[] parts = str.Split('*');
                Exchange exchange = new Exchange();
                exchange.I = int.Parse(parts[0]);
                exchange.N = int.Parse(parts[1]);
                es.Add(exchange);
            }
        }
        return es;
    }

    public static List<SmartInt> GetIDs(List<Exchange> list)
    {
        List<SmartInt> ids = new List<SmartInt>();
        if (list != null)
        {
            foreach (Exchange exchange in list)
            {
                ids.Add(exchange.I);
            }
        }
        return ids;
    }
}
