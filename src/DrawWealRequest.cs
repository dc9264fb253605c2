/*
 * Builds the "draw_weal" API request, which sends the constructor's id as the "id" parameter.
 */
using System.Collections;
using System.Collections.Generic;

	class DrawWealRequest : ApiRequest
	{
        private int mId;
        public DrawWealRequest(int id):base("draw_weal")
		{
            mId = id;
		}

		public override void  GetApiParams (IDictionary<string, string> dict)
		{
            dict["id"] = mId.ToString();
		}
	}
