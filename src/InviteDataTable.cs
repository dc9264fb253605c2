/// <summary>
/// Raw invite reward row; Reward is "I*V".
/// </summary>
public class InviteDataTable
{
    public SmartInt ID;
    public SmartInt Level;
    public SmartInt Count;
    public string Reward;
}
