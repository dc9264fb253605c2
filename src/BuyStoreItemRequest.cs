using System.Collections.Generic;

/// <summary>
/// Buys one store offer (StoreData ID); the reply is the list of card ids it gave.
/// </summary>
internal class BuyStoreItemRequest : ApiRequest
{
    private SmartInt mId;

    public BuyStoreItemRequest(SmartInt id) : base("buy_store_item")
    {
        mId = id;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["id"] = mId.ToString();
    }
}
