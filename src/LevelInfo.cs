/// <summary>
/// One opened level in MapLevelInfo.PassLevel. Num is the count that the level's Pass1 to Pass3
/// thresholds turn into stars; 0 means opened but not yet won.
/// </summary>
public class LevelInfo
{
    public SmartInt ID { get; set; }
    public SmartInt Num { get; set; }
}
