/// <summary>
/// An invite reward: Reward is given once Count invited players have reached Level. The server
/// sends these rows back in get_invitereward_info.
/// </summary>
public class InviteData
{
    public SmartInt ID { get; set; }
    public SmartInt Level { get; set; }
    public SmartInt Count { get; set; }
    public PropsReward Reward { get; set; }

    /// <summary>
    /// Reward is null when the cell is blank.
    /// </summary>
    public void Deserialize(InviteDataTable idt)
    {
        ID = idt.ID;
        Level = idt.Level;
        Count = idt.Count;
        Reward = PropsReward.Deserialize(idt.Reward);
    }
}
