/*
 * Defines the "get_qiandao_list" API request, which adds no extra parameters.
 */
using System.Collections;
using System.Collections.Generic;

	class GetQianDaoListRequest : ApiRequest
	{
		public GetQianDaoListRequest():base("get_qiandao_list")
		{

		}

		public override void  GetApiParams (IDictionary<string, string> dict)
		{

		}
	}
