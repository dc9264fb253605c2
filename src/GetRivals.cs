/*
 * A request for the "get_rivals" API call that adds no parameters.
 */
using System.Collections.Generic;
class GetRivals : ApiRequest
{
    public GetRivals() : base("get_rivals") { }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
