/// <summary>
/// Raw particle row, copied unchanged by ParticleData.Deserialize.
/// </summary>
public class ParticleDataTable
{
    public SmartInt ID;
    public string Name;
}
