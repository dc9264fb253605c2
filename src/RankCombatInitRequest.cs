/*
 * A request for the "rank_combat_init" API call that sends the given int, as a string, under the
 * "sn" key.
 */
using System.Collections.Generic;
class RankCombatInitRequest : ApiRequest
{
    string mSN;

    public RankCombatInitRequest(int sn) : base("rank_combat_init")
    {
        mSN = sn.ToString();
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["sn"] = mSN;
    }
}
