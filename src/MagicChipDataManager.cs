/*
 * Holds one row of chip data whose Chips column, in "a*b;c*d" form, is parsed by
 * Exchange.Deserialize into a list.
 */
using System.Collections.Generic;

public class MagicChipDataTable
{
    public SmartInt ID;
    public string Chips;
}

public class MagicChipData
{
    public SmartInt ID { get; set; }
    public List<Exchange> Chips { get; set; }
    
    public void Deserialize(MagicChipDataTable mcpt)
    {
        ID = mcpt.ID;
        Chips = Exchange.Deserialize(mcpt.Chips);
    }
}
