/*
 * One command with a side flag and three SmartInt card lists; MagicDto and SummonDto each hold a
 * list of these.
 */
using System.Collections.Generic;
public class CommandDto
{
	public SmartInt s{get; set;} //指令id
	public bool self{get; set;} // true：自己，false：敌人
	public List<SmartInt>aCards{ get; set; } // 影响卡牌
	public List<SmartInt>cCards{get; set; } // 被影响卡牌的数据
	public List<SmartInt>rCards{get; set; } // 来源卡牌
}
