/*
 * Defines three tower API requests. Each names its endpoint in the base constructor and writes its
 * fields as strings. Combat init sends a tile index, dice use sends a count, and add dice sends no
 * parameters.
 */
using System.Collections;

class CTCombatInitRequest : ApiRequest
{
	
	public CTCombatInitRequest(SmartInt index) : base("ctcombat_init")
	{
		mIndex = index;
	}
	
	public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
	{
		dict["index"] = mIndex.ToString();
	}
	
	private SmartInt mIndex;
}

class UseCDiceRequest : ApiRequest
{

	public UseCDiceRequest(SmartInt num) : base("use_cdice")
	{
		mNum = num;
	}

	public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
	{
		dict["num"] = mNum.ToString();
	}

	private SmartInt mNum;
}

class AddDiceRequest : ApiRequest
{
	
	public AddDiceRequest() : base("add_dice")
	{

	}
	
	public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
	{

	}
	

}
