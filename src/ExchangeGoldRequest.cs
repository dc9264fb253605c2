/*
 * Builds an exchange_gold API request whose ids parameter carries the given ids as
 * LitJson-serialized JSON.
 */
using System.Collections.Generic;
using LitJson;

internal class ExchangeGoldRequest : ApiRequest
{
    string mIDS;
    public ExchangeGoldRequest(List<SmartInt> ids)
        : base("exchange_gold")
    {
        mIDS = JsonMapper.ToJson(ids);
    }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["ids"] = mIDS;
    }
}
