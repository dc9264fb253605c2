/// <summary>
/// Copies one RobotDataTable row field by field; no column is parsed or checked, so ID, the names,
/// Sex, PlayerID and InitID match the row exactly.
/// </summary>
public class RobotData
{
    public SmartInt ID { get; set; }
    public string User { get; set; }
    public string NickName { get; set; }
    public int Sex { get; set; }
    public int PlayerID { get; set; }
    public int InitID { get; set; }

    /// <summary>
    /// 数据转换
    /// </summary>
    public void Deserialize(RobotDataTable rdt)
    {
        ID = rdt.ID;
        User = rdt.User;
        NickName = rdt.NickName;
        Sex = rdt.Sex;
        PlayerID = rdt.PlayerID;
        InitID = rdt.InitID;
    }
}
