/*
 * Action outcome: a list of card values together with a RewardDto.
 */
using System.Collections.Generic;
public class ResultDto
{
	public List<SmartInt> cards{get; set;}
	public RewardDto reward{get; set;}
}
