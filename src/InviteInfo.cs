/// <summary>
/// The player's progress on one invite reward (InviteData ID): Count players invited so far, and
/// Over once the reward has been claimed.
/// </summary>
public class InviteInfo
{
    public SmartInt ID { get; set; }
    public SmartInt Count { get; set; }
    public bool Over { get; set; }
}
