/*
 * Builds an exchange_score API request; its ids parameter holds the given ids, serialized to a
 * JSON string by LitJson.
 */
using System.Collections.Generic;
using LitJson;

internal class ExchangeScoreRequest : ApiRequest
{
    string mIDS;
    public ExchangeScoreRequest(List<SmartInt> ids)
        : base("exchange_score")
    {
        mIDS = JsonMapper.ToJson(ids);
    }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["ids"] = mIDS;
    }
}
