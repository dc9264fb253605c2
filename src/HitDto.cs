/// <summary>
/// Hit entry made of three SmartInt values; CombatDto keeps a list of these.
/// </summary>
public class HitDto
{
	public  SmartInt a{get; set;}
	public  SmartInt v{get; set;}
	public  SmartInt d{get; set;}
}
