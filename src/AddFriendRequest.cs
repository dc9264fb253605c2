/*
 * Builds the add_friend API call, sending the target player's SN as the "sn" parameter in decimal
 * text.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;

    public class AddFriendRequest : ApiRequest
    {
        private int mSn;
        public AddFriendRequest(int sn)
            : base("add_friend")
        {
            mSn = sn;
        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {
            dict["sn"] = mSn.ToString();
        }

    } 
