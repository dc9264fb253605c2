using System.Collections.Generic;

/// <summary>
/// A game request. Its parameters come from GetApiParams and are sent as they are.
/// </summary>
public abstract class ApiRequest : Request
{
    protected ApiRequest(string api)
        : base(api)
    {
    }

    public override void GetParams(IDictionary<string, string> dict)
    {
        GetApiParams(dict);
    }

    public abstract void GetApiParams(IDictionary<string, string> dict);
}
