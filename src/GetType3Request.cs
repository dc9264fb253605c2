/*
 * Request for the get_activity_type3 API; it adds no parameters.
 */
using System.Collections.Generic;

class GetType3Request : ApiRequest
{
    public GetType3Request():base("get_activity_type3")
    {

    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        
    }
}
