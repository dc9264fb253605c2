/*
 * Defines the "qiandao_check" API request, which adds no parameters.
 */
using System.Collections;
using System.Collections.Generic;

	class QianDaoCheckRequest : ApiRequest
	{
		public QianDaoCheckRequest():base("qiandao_check")
		{

		}

		public override void  GetApiParams (IDictionary<string, string> dict)
		{

		}
	}
