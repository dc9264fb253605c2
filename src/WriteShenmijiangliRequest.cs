using System.Collections.Generic;

/// <summary>
/// Tells the server the mystery reward has been seen; no parameters.
/// </summary>
internal class WriteShenmijiangliRequest : ApiRequest
{
	public WriteShenmijiangliRequest():base("write_shenmijiangli")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
