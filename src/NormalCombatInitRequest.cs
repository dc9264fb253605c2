/*
 * Builds the normal_combat_init API call, sending one SN as the "sn" parameter in decimal text.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;

class NormalCombatInitRequest : ApiRequest
{
    private int mSN;
    public NormalCombatInitRequest(int sn)
        : base("normal_combat_init")
    {
        mSN = sn;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["sn"] = mSN.ToString();
    }
}
