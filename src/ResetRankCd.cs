/*
 * A request for the "reset_rank_cd" API call that adds no parameters.
 */
using System.Collections.Generic;

class ResetRankCd : ApiRequest
{
    public ResetRankCd() : base("reset_rank_cd") { }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
