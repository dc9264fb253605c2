/*
 * A request for the "get_rank_all" API call that adds no parameters.
 */
using System.Collections.Generic;
class GetUserRankAllRequest : ApiRequest
{
    public GetUserRankAllRequest() : base("get_rank_all") { }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
