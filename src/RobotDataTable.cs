/// <summary>
/// Raw robot row read by CSVParser and copied into RobotData.
/// </summary>
public class RobotDataTable
{
    public SmartInt ID;
    public string User;
    public string NickName;
    public int Sex;
    public int PlayerID;
    public int InitID;
}
