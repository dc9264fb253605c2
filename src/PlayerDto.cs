using System.Collections.Generic;
public class PlayerDto
{
	public string UserName{ get; set; }//玩家名称
	public SmartInt Lv{ get; set; }//玩家等级
	public SmartInt Hp{ get; set; }//玩家血量
	public SmartInt Head{ get; set; }//头像代码
	/// <summary>
	/// Holds card ids, as opposed to the full CardDto entries in CardGroup.
	/// </summary>
	public List<SmartInt> InitHands{ get; set; }//初始手牌
	public List<CardDto> CardGroup{ get; set; }//卡牌组
}
