/// <summary>
/// Groups the summon, magic and state payloads under one object.
/// </summary>
public class ControlDto
{
	public SummonDto summon{get; set;}
	public MagicDto magic{get; set;}
	public StateDto state { get; set; }
}
