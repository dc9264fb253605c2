using System.Collections.Generic;

/// <summary>
/// The player's cards and deck as parsed from get_cardgroup_data. Cards are all owned card IDs,
/// NewCards those not looked at yet, Group the deck; the deck must hold Count cards and may cost
/// at most TotalCost.
/// </summary>
public class CardGroupData
{
    public List<SmartInt> Cards { get; set; }
    public List<SmartInt> NewCards { get; set; }
    public List<SmartInt> Group { get; set; }
    public SmartInt Count { get; set; }
    public SmartInt TotalCost { get; set; }

    /// <summary>
    /// Energy cards held; seven of them buy one free card in the score store.
    /// </summary>
    public SmartInt NengliangCard { get; set; }
}
