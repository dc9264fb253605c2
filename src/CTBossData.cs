using System.Collections.Generic;

/// <summary>
/// A tower boss as uploaded by the GM tool: Head is the card whose head the board shows, CardGroup
/// the boss deck.
/// </summary>
public class CTBossData
{
    public SmartInt ID { get; set; }
    public SmartInt Head { get; set; }
    public SmartInt Hp { get; set; }
    public List<int> CardGroup { get; set; }

    public void Deserialize(CTBossDataTable cbdt)
    {
        ID = cbdt.ID;
        Head = cbdt.Head;
        Hp = cbdt.Hp;
        CardGroup = LevelData.DeserializeForCards(cbdt.CardGroup);
    }
}
