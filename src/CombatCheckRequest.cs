/*
 * Sends one round of actions to the combat_check endpoint: the constructor turns the round into
 * JSON, and GetApiParams passes that string under the rounddto key.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;



internal class CombatCheckRequest : ApiRequest
{
    string mRoundDto;

    public CombatCheckRequest(OneRoundActionRunDto roundDto)
        : base("combat_check")
    {
        // The JSON is built once here, so changes made to roundDto after construction are not
        // sent.
        mRoundDto = JsonMapper.ToJson(roundDto);
        Debug.Log(mRoundDto);
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["rounddto"] = mRoundDto;
    }
}
