/*
 * Builds a recharge request for the tencent_android_pay API from the amount, the title and the
 * platform login values given at construction. The amount is stored as text, and GetApiParams
 * copies each value into the dictionary under the server's key names.
 */
using System.Collections.Generic;

class QQAndroidRechargeMasonryRequest : ApiRequest
{
    private string mpaynum;
    private string mtitle;
    private string mopenid;
    private string maccess_token;
    private string mpf;
    private string mpfkey;
    private string mpay_token;

    public QQAndroidRechargeMasonryRequest(int paynum, string title, string openid, string access_token, string pf, string pfkey, string pay_token) : base("tencent_android_pay")
    {
        mpaynum = paynum.ToString();
        mtitle = title;
        mopenid = openid;
        maccess_token = access_token;
        mpf = pf;
        mpfkey = pfkey;
        mpay_token = pay_token;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["paynum"] = mpaynum;
        dict["title"] = mtitle;
        dict["openid"] =  mopenid;
        // The access token is sent under the key openkey.
        dict["openkey"] = maccess_token;
        dict["pf"] = mpf;
        dict["pfkey"] = mpfkey;
        dict["paytonken"] = mpay_token;
    }
}
