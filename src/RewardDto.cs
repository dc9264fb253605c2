/*
 * Reward payload: a win flag, card and stage values, and nested records that hold the item,
 * ranking and PVP reward numbers.
 */
using System.Collections.Generic;
public class RewardDto
{
	public bool win { get; set; }
	public List<SmartInt> cs{ get; set;}	// 卡牌
	public PropsRewardDto pr{ get; set;}	// 道具
	public RankRewardDto rr{ get; set;}	// 排名
	public SmartInt mc{ get; set;}	// 关卡
	public PvpRewardDto pvpr{ get; set;}	// PVP
}

public class PropsRewardDto
{
	public SmartInt exp{get; set;} // 经验
	public SmartInt gold{get; set;} //金钱
}

public class RankRewardDto
{
	public SmartInt feats{get; set;}	// 战功
	public SmartInt score{get; set;}	// 积分
}
public class PvpRewardDto
{
	/// <summary>
	/// The PVP reward carries only this Medal value.
	/// </summary>
	public SmartInt Medal{get;set;}
}
