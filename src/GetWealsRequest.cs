/*
 * Defines the "get_weals" API request, which adds no parameters.
 */
using System.Collections;
using System.Collections.Generic;

class GetWealsRequest : ApiRequest
{
		public GetWealsRequest():base("get_weals")
		{

		}

		public override void  GetApiParams (IDictionary<string, string> dict)
		{

		}
	}
