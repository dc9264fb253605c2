/*
 * State payload holding a list of SmartInt card values.
 */
using System.Collections.Generic;
public class StateDto
{
	public List<SmartInt> cards{get; set;}
}
