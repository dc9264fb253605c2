/*
 * Builds admin requests from four input fields and sends them through GMMainMonBehavior. One
 * request sends a reward of id and num to the player sn, another sends it without an sn, and two
 * send title and sn to the two gm endpoints. Each handler checks only the numeric fields it needs,
 * shows the first failing field's tip and stops. Otherwise it sends the request and shows the
 * success text or the server's error. The title field is never checked and may be sent empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JiangliPanel : MonoBehaviour
{
    public UIInput input_title;
    public UIInput input_sn;
    public UIInput input_id;
    public UIInput input_num;
    public string sn_needtips;
    public string id_needtips;
    public string num_needtips;
    public string success;
    /// <summary>
    /// All four values are sent as strings under "title", "sn", "id" and "num".
    /// </summary>
    private class LevelJiangliRequest : Request
    {
        private string mTitle;
        private int mSn;
        private int mID;
        private int mNum;

        public LevelJiangliRequest(string title,int sn, int id, int num)
            : base("/fafang_jiangli")
        {
            mTitle = title;
            mSn = sn;
            mID = id;
            mNum = num;
        }


        public override void GetParams(IDictionary<string, string> dict)
        {
            dict["title"] = mTitle;
            dict["sn"] = mSn.ToString();
            dict["id"] = mID.ToString();
            dict["num"] = mNum.ToString();
        }
    }

    void OnClickQueren()
    {
        int sn;
        // Fields are checked in the order sn, id, num, and only the first bad one shows its tip.
        // int.TryParse already fails on empty text, on "12a", and on "3000000000", which overflows
        // int.
        if (string.IsNullOrEmpty(input_sn.text) || !int.TryParse(input_sn.text,out sn))
        {
            Window<SystemInfoWnd>.instance.Open(sn_needtips);
            return;
        }
        int id;
        if (string.IsNullOrEmpty(input_id.text) || !int.TryParse(input_id.text, out id))
        {
            Window<SystemInfoWnd>.instance.Open(id_needtips);
            return;
        }
        int num;
        if (string.IsNullOrEmpty(input_num.text) || !int.TryParse(input_num.text, out num))
        {
            Window<SystemInfoWnd>.instance.Open(num_needtips);
            return;
        }


        // Reached only when sn, id and num all parsed; the title is sent as typed.
        GMMainMonBehavior.instance.ExecuteRequest(
                new LevelJiangliRequest(input_title.text, sn,id,num),
                delegate(string err, Response response)
                {
                    if (string.IsNullOrEmpty(response.error))
                    {
                        Window<SystemInfoWnd>.instance.Open(success);
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open(response.error);
                    }
                });
    }


    /// <summary>
    /// Like LevelJiangliRequest but with no sn parameter, and it posts to its own endpoint.
    /// </summary>
    private class LevelJiangliAllRequest : Request
    {
        private string mTitle;
        private int mID;
        private int mNum;

        public LevelJiangliAllRequest(string title, int id, int num)
            : base("/fafangall_jiangli")
        {
            mTitle = title;
            mID = id;
            mNum = num;
        }


        public override void GetParams(IDictionary<string, string> dict)
        {
            dict["title"] = mTitle;
            dict["id"] = mID.ToString();
            dict["num"] = mNum.ToString();
        }
    }

    /// <summary>
    /// Checks id and then num; input_sn is ignored here.
    /// </summary>
    void OnClickAll()
    {
        int id;
        if (string.IsNullOrEmpty(input_id.text) || !int.TryParse(input_id.text, out id))
        {
            Window<SystemInfoWnd>.instance.Open(id_needtips);
            return;
        }
        int num;
        if (string.IsNullOrEmpty(input_num.text) || !int.TryParse(input_num.text, out num))
        {
            Window<SystemInfoWnd>.instance.Open(num_needtips);
            return;
        }

        GMMainMonBehavior.instance.ExecuteRequest(
                new LevelJiangliAllRequest(input_title.text, id, num),
                delegate(string err, Response response)
                {
                    if (string.IsNullOrEmpty(response.error))
                    {
                        Window<SystemInfoWnd>.instance.Open(success);
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open(response.error);
                    }
                });
    }

    /// <summary>
    /// Sends the title and sn to the "/gm_fenghao" endpoint.
    /// </summary>
    private class GMFengHaoiRequest : Request
    {
        private string mTitle;
        private int mSn;

        public GMFengHaoiRequest(string title, int sn)
            : base("/gm_fenghao")
        {
            mTitle = title;
            mSn = sn;
        }


        public override void GetParams(IDictionary<string, string> dict)
        {
            dict["title"] = mTitle;
            dict["sn"] = mSn.ToString();
        }
    }

    /// <summary>
    /// Only sn is checked; id and num are neither read nor sent.
    /// </summary>
    void OnClickFenghao()
    {
        int sn;
        if (string.IsNullOrEmpty(input_sn.text) || !int.TryParse(input_sn.text, out sn))
        {
            Window<SystemInfoWnd>.instance.Open(sn_needtips);
            return;
        }

        GMMainMonBehavior.instance.ExecuteRequest(
                new GMFengHaoiRequest(input_title.text, sn),
                delegate(string err, Response response)
                {
                    if (string.IsNullOrEmpty(response.error))
                    {
                        Window<SystemInfoWnd>.instance.Open(success);
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open(response.error);
                    }
                });
    }

    /// <summary>
    /// Sends the same parameters as GMFengHaoiRequest to the "/gm_jiefenghao" endpoint.
    /// </summary>
    private class GMJieFengHaoiRequest : Request
    {
        private string mTitle;
        private int mSn;

        public GMJieFengHaoiRequest(string title, int sn)
            : base("/gm_jiefenghao")
        {
            mTitle = title;
            mSn = sn;
        }


        public override void GetParams(IDictionary<string, string> dict)
        {
            dict["title"] = mTitle;
            dict["sn"] = mSn.ToString();
        }
    }

    /// <summary>
    /// Only sn is checked; id and num are neither read nor sent.
    /// </summary>
    void OnClickJieFenghao()
    {
        int sn;
        if (string.IsNullOrEmpty(input_sn.text) || !int.TryParse(input_sn.text, out sn))
        {
            Window<SystemInfoWnd>.instance.Open(sn_needtips);
            return;
        }

        GMMainMonBehavior.instance.ExecuteRequest(
                new GMJieFengHaoiRequest(input_title.text, sn),
                delegate(string err, Response response)
                {
                    if (string.IsNullOrEmpty(response.error))
                    {
                        Window<SystemInfoWnd>.instance.Open(success);
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open(response.error);
                    }
                });
    }
}
