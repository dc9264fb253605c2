/// <summary>
/// Holds the raw recharge table row and its parsed form. RechargeData.Deserialize copies each
/// column and turns the Icon text into a SpriteInfoBase, which is null when that text is empty.
/// </summary>
public class RechargeDataTable
{
	public SmartInt ID;
	public string PID;
    public string Title;
    public string Description;
    public SmartInt Price;
    public SmartInt Masonry;
    public string Icon;
}

public class RechargeData
{
    public SmartInt ID { get; set; }
    public string PID { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public SmartInt Price { get; set; }
    public SmartInt Masonry { get; set; }
    public SpriteInfoBase Icon { get; set; }

    public void Deserialize(RechargeDataTable rdt)
    {
        ID = rdt.ID;
        PID = rdt.PID;
        Title = rdt.Title;
        Description = rdt.Description;
        Price = rdt.Price;
        Masonry = rdt.Masonry;
        Icon = SpriteInfoBase.Deserialize(rdt.Icon);
    }
}
