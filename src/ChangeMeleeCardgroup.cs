/*
 * Calls the change_melee_cardgroup API and sends no extra parameters.
 */
using System.Collections.Generic;

class ChangeMeleeCardgroup : ApiRequest
{
    public ChangeMeleeCardgroup()
        : base("change_melee_cardgroup")
    {
    }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
