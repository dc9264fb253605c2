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
            string[] strs = groupstr.Split(';');
            foreach (string str in strs)
            {
                string[] dstr = str.Split('*');
                Exchange weight = new Exchange();
                weight.I = int.Parse(dstr[0]);
                weight.N = int.Parse(dstr[1]);
                es.Add(weight);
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
