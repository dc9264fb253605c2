/*
 * Builds the get_activity request, which adds no parameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class GetActivityRequest : ApiRequest
{
    public GetActivityRequest() : base("get_activity") { }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
