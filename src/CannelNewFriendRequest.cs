/*
 * Builds the cannel_new_friend API call for one player SN; FriendItem sends it when a player still
 * in the new-friends list is clicked.
 */
using System.Collections.Generic;
using System.Security.Cryptography;


    class CannelNewFriendRequest : ApiRequest
    {
        private int mSN;
        public CannelNewFriendRequest(int sn)
            : base("cannel_new_friend")
        {
            mSN = sn;
        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {
            dict["sn"] = mSN.ToString();
        }
    } 
