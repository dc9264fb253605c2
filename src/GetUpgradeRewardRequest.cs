/// <summary>
/// Three API requests for the upgrade reward flow, each differing only in the endpoint name passed
/// to ApiRequest and adding no parameters; DrawUpgradeRewardRequest is the one UpgradeRewardCard
/// sends for a paid draw.
/// </summary>
class GetUpgradeRewardRequest : ApiRequest
{
    public GetUpgradeRewardRequest():base("get_upgrade_reward"){}

    public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
    {
        
    }
}

class DrawUpgradeRewardRequest : ApiRequest
{
    public DrawUpgradeRewardRequest()
        : base("draw_upgrade_reward") { }

    public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
    {

    }
}

class UpgradeRewardFinishRequest : ApiRequest
{
    public UpgradeRewardFinishRequest()
        : base("upgrade_reward_finish") { }

    public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
    {

    }
}
