/*
 * Summon payload: id s, card values, a state flag and its list of CommandDto effects.
 */
using System.Collections.Generic;
public class SummonDto
{
	public SmartInt s{get; set;}
	public List<SmartInt> cards{get; set;}
	public bool state{get; set;}
	public List<CommandDto> commands{get; set;} //效果
}
