using System.Collections.Generic;

/// <summary>
/// A gift code and what it gives, uploaded by the GM tool.
/// </summary>
public class CdkData
{
    public SmartInt ID { get; set; }
    public string Code { get; set; }
    public List<Exchange> Reward { get; set; }

    public void Deserialize(CdkDataTable cdt)
    {
        ID = cdt.ID;
        Code = cdt.Code;
        Reward = Exchange.Deserialize(cdt.Reward);
    }
}
