/// <summary>
/// Copies the ID and Name of one ParticleDataTable row.
/// </summary>
public class ParticleData
{
    public SmartInt ID { get; set; }
    public string Name { get; set; }

    public void Deserialize(ParticleDataTable pdt)
    {
        ID = pdt.ID;
        Name = pdt.Name;
    }
}
