using System.Collections.Generic;

/// <summary>
/// A call to the server by name. The staff tool's names start with "/". GetParams fills the
/// parameters sent with it; every value is a string.
/// </summary>
public abstract class Request
{
    /// <summary>
    /// The name the server answers to; it goes out as "api".
    /// </summary>
    public string api { get; private set; }

    protected Request(string api)
    {
        this.api = api;
    }

    public abstract void GetParams(IDictionary<string, string> dict);
}
