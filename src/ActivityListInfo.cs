/*
 * Plain data record for one activity entry parsed from the server's reply.
 */
using UnityEngine;

public class ActivityListInfo 
{
	public int Type;

	public string Desc;

	public string[] Limit;

	public int[] Reward;

	public bool Result;


	public SpriteInfoBase Icon { set; get; }
}
