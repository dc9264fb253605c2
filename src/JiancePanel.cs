/*
 * Queries the server for every level that LevelDataManager returns, one level at a time in list
 * order. Each reply is appended to an on-screen list and to a text buffer, which OnClickDaoChu
 * writes to a file under the data path. Start must initialise the level data before OnClickQueren
 * runs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class JiancePanel : MonoBehaviour
{
    /// <summary>
    /// Sends one level id in the "id" parameter.
    /// </summary>
    private class LevelJianCeRequest : Request
    {
        private int mID;

        public LevelJianCeRequest(int id)
            : base("/level_jiance")
        {
            mID = id;
        }


        public override void GetParams(IDictionary<string, string> dict)
        {
            dict["id"] = mID.ToString();
        }
    }

    public UITextList label_textlist;

    public string text;

    List<string> strs = new List<string>();




    string SavedFile = "LevelJianCe.txt";

    void Start()
    {
        LevelDataManager.Instance.InitLevelDataManager();
    }

    void OnClickQueren()
    {
        List<LevelData> levels = LevelDataManager.Instance.GetAllNewItem();

        GetLevelPassData(levels, 0);
    }

    /// <summary>
    /// Sends the request for levels[index] and, when it succeeds, calls itself for the next index,
    /// so at most one request is in flight. An error shows a message and stops the chain, leaving
    /// later levels unqueried. index must be a valid position in levels.
    /// </summary>
    void GetLevelPassData(List<LevelData> levels, int index)
    {
        LevelData ld = levels[index];
        GMMainMonBehavior.instance.ExecuteRequest(
                new LevelJianCeRequest(ld.ID),
                delegate(string err, Response response)
                {
                    if (string.IsNullOrEmpty(response.error))
                    {
                        // Each line is the level id, a run of spaces, then the raw response data.
                        AppendText(ld.ID + "                   " + response.data);
                        index++;
                        if (index >= levels.Count)
                        {
                            return;
                        }

                        GetLevelPassData(levels, index);
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open(response.error);
                    }
                });
    }

    void AppendText(string str)
    {
        label_textlist.Add(str);
        // Each entry is prefixed with a line break, so the buffer starts with "\r\n" and each
        // export begins on a new line after earlier file contents.
        text = text + "\r\n" + str;
    }

    /// <summary>
    /// Writes the file under the data path, creating it or appending after earlier exports; what is
    /// written is not written again by the next export. The success message shows no matter how much
    /// text was written.
    /// </summary>
    void OnClickDaoChu()
    {
        //数据流
        StreamWriter wr = null;
        FileInfo fi = new FileInfo(Application.dataPath + "//" + SavedFile);
        if (!fi.Exists)
        {
            wr = fi.CreateText(); //创建
        }
        else
        {
            wr = fi.AppendText(); //追加
        }

        // Writes only the lines gathered since the last export, because the buffer is cleared
        // afterwards.
        wr.Write(text);
        wr.Close();
        text = "";

        Window<SystemInfoWnd>.instance.Open("Success");
    }
}
