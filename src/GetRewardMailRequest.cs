/*
 * Defines the "get_reward_mail" API request, which adds no extra parameters.
 */
using System.Collections;
using System.Collections.Generic;

	class GetRewardMailRequest : ApiRequest
	{
		public GetRewardMailRequest():base("get_reward_mail")
		{

		}

		public override void  GetApiParams (IDictionary<string, string> dict)
		{

		}
	}
