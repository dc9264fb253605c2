/*
 * Sends one ActionRunDto during a PVP match: the constructor turns it into JSON, and GetApiParams
 * passes that string under the dto key.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;



internal class PvpCombatSendRequest : ApiRequest
{
    string mdto;
    public PvpCombatSendRequest(ActionRunDto dto)
        : base("pvp_combat_send")
    {
        mdto = JsonMapper.ToJson(dto);
        Debug.Log("PvpCombatSendRequest : " + mdto);
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["dto"] = mdto;
    }
}
