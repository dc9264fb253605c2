/*
 * Request for the get_activity_type1 API with no parameters, plus Type1Info, a plain data holder.
 */
using System.Collections.Generic;

class GetType1Request : ApiRequest
{
    public GetType1Request():base("get_activity_type1")
    {

    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        
    }
}

public class Type1Info
{
    public int[] Reward;
    public int CD;
    public string str;
}
