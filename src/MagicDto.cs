/*
 * Magic payload holding the list of CommandDto entries it carries.
 */
using System.Collections.Generic;
public class MagicDto
{
	public List<CommandDto> commands{get; set;}
}
