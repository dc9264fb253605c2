/*
 * Request classes for the friend API calls. One fetches the friend info with no parameters. The
 * others each send one player SN as the "sn" parameter, to fetch extended player info, remove a
 * friend, gift a friend or get gifts.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;

    public class GetFriendInfoRequest : ApiRequest
    {
        public GetFriendInfoRequest()
            : base("get_friend_info")
        {

        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {

        }
    }

    public class GetFriendItemInfoExRequest : ApiRequest
    {
        private int mSn;
        public GetFriendItemInfoExRequest(int sn)
            : base("get_frienditem_infoex")
        {
            mSn = sn;
        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {
            dict["sn"] = mSn.ToString();
        }
    }

    public class RemoveFriendRequest : ApiRequest
    {
        private int mSn;
        public RemoveFriendRequest(int sn)
            : base("remove_friend")
        {
            mSn = sn;
        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {
            dict["sn"] = mSn.ToString();
        }
    }


    public class GiftsFriendRequest : ApiRequest
    {
        private int mSn;
        public GiftsFriendRequest(int sn)
            : base("gifts_friend")
        {
            mSn = sn;
        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {
            dict["sn"] = mSn.ToString();
        }
    }

    public class GetGiftsRequest : ApiRequest
    {
        private int mSn;
        public GetGiftsRequest(int sn)
            : base("get_gifts")
        {
            mSn = sn;
        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {
            dict["sn"] = mSn.ToString();
        }
    } 
