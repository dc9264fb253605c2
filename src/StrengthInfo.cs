/// <summary>
/// Stamina as the server reports it: current and maximum.
/// </summary>
public class StrengthInfo
{
    public SmartInt Strength { get; set; }
    public SmartInt StrengthMax { get; set; }
}
