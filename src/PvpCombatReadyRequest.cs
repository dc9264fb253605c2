/*
 * API request for pvp_combat_ready; GetApiParams adds no parameters, so the endpoint name alone
 * identifies the call.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

internal class PvpCombatReadyRequest : ApiRequest
{

    public PvpCombatReadyRequest()
        : base("pvp_combat_ready")
    {
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
