/*
 * Sends the text of input_text to the server as an announcement and shows the success text or the
 * server's error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GonggaoPanel : MonoBehaviour
{
    public UIInput input_text;
    private class GonggaoRequest : Request
    {
        private string mStr;
        
        public GonggaoRequest(string str)
            : base("/fabu_gonggao")
        {
            mStr = str;
        }
        

        /// <summary>
        /// The text goes in the "str" parameter exactly as typed.
        /// </summary>
        public override void GetParams(IDictionary<string, string> dict)
        {
            dict["str"] = mStr;
        }
    }

    public string neextexttips;
    public string success;
    void OnClickQueren()
    {
        // Only empty text is refused; text of nothing but spaces is still sent.
        if (string.IsNullOrEmpty(input_text.text))
        {
            Window<SystemInfoWnd>.instance.Open(neextexttips);
            return;
        }

        GMMainMonBehavior.instance.ExecuteRequest(
                new GonggaoRequest(input_text.text),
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
