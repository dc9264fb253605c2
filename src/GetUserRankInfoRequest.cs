/*
 * A request for the "get_user_rankinfo" API call that adds no parameters.
 */
using System.Collections.Generic;
class GetUserRankInfoRequest : ApiRequest
{
    public GetUserRankInfoRequest() : base("get_user_rankinfo") { }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
