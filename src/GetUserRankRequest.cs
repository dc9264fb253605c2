/*
 * A request for the "get_user_rank" API call that adds no parameters.
 */
using System.Collections.Generic;
class GetUserRankRequest : ApiRequest
{
    public GetUserRankRequest() : base("get_user_rank") { }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
