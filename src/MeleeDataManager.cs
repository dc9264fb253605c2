using System.Collections.Generic;

public class MeleeDataTable
{
    public SmartInt ID;
    public SmartInt JoinFee;
    public SmartInt Reward;
    public SmartInt ChangeFee;
    public SmartInt CardMax;
    public SmartInt Hp;
    public string Cards;
}

public class MeleeData
{
    public SmartInt ID { get; set; }
    public SmartInt JoinFee { get; set; }
    public SmartInt Reward { get; set; }
    public SmartInt ChangeFee { get; set; }
    public SmartInt CardMax { get; set; }
    public SmartInt Hp { get; set; }
    public List<Exchange> Cards { get; set; }

    public void Deserialize(MeleeDataTable mdt)
    {
        ID = mdt.ID;
        JoinFee = mdt.JoinFee;
        Reward = mdt.Reward;
        ChangeFee = mdt.ChangeFee;
        CardMax = mdt.CardMax;
        Hp = mdt.Hp;
        // Cards is always a list, empty when the column is null or empty. An entry missing '*'
        // throws IndexOutOfRangeException.
        Cards = new List<Exchange>();
        if (!string.IsNullOrEmpty(mdt.Cards))
        {
            string[] ds = mdt.Cards.Split(';');
            foreach (string str in ds)
            {
                string[] dstr = str.Split('*');
                Exchange exchange = new Exchange();
                exchange.I = int.Parse(dstr[0]);
                exchange.N = int.Parse(dstr[1]);
                Cards.Add(exchange);
            }
        }
    }
}
