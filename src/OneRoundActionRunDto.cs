/*
 * Round record; ars stays null until CombatManager.AddActionRunDto adds the first ActionRunDto.
 */
using System.Collections.Generic;
public class OneRoundActionRunDto
{
	public List<ActionRunDto> ars { get; set; }
}

public class ActionRunDto
{
	public string s { get; set; }
	public ResultDto result { get; set; }
	public List<SmartInt> vs = new List<SmartInt>();
}
