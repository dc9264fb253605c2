/*
 * Combat payload that pairs a list of HitDto entries with a list of SmartInt card values.
 */
using System.Collections.Generic;
public class CombatDto
{
	public  List<HitDto> hits { get; set; }
	public  List<SmartInt> cards { get; set; }
}
