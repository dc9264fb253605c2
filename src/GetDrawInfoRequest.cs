/*
 * Defines the "get_draw_info" API request, which adds no parameters.
 */
using System.Collections;
using System.Collections.Generic;

	class GetDrawInfoRequest : ApiRequest
	{
		public GetDrawInfoRequest():base("get_draw_info")
		{

		}

		public override void  GetApiParams (IDictionary<string, string> dict)
		{

		}
	}
