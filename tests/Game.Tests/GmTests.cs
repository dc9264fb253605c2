/*
 * Drives the GM scene through a Session, typing into panel inputs and clicking panel handlers by
 * name. It then checks the info label, the loading window, the websocket client, PlayerPrefs and
 * written files. Each test opens its own session with Gm, optionally over a responses file built
 * by Session.Responses. That file is deleted only after the using block has disposed the session.
 * Requests that reach the server need Login first, while the input checks and the empty
 * announcement are answered without it.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using WebSocket4Net;
using Xunit;

/// <summary>
/// The GM tool (scene "GM"): connect and log in, import a table, grant rewards, ban and unban, the
/// level check and announcements, each clicked as the scene's buttons do.
/// </summary>
public class GmTests
{
    /// <summary>
    /// A header row and two rows, tab-separated with a trailing newline. The import test expects
    /// the first row sent as JSON, with ID, Sex, PlayerID and InitID as numbers and User and
    /// NickName as strings.
    /// </summary>
    const string RobotTable = "ID\tUser\tNickName\tSex\tPlayerID\tInitID\n1\trobot1\tIron Bob\t0\t20001\t1\n2\trobot2\tTin Ann\t1\t20002\t1\n";

    /// <summary>
    /// Errors and successes both land in this one label and tests compare it exactly, so a test
    /// that waits for a second "success" clears it first.
    /// </summary>
    static string Label()
    {
        return Window<SystemInfoWnd>.instance.label_info.text;
    }

    /// <summary>
    /// True while the loading window's GameObject is active: Login waits for it to go, and the
    /// failed import expects it to stay.
    /// </summary>
    static bool Loading()
    {
        return Window<DataLoadingWnd>.instance.gameObject.activeSelf;
    }

    /// <summary>The GM scene, once its panels have started (TabelPanel has filled the inputs).</summary>
    static Session Gm(string responses = null)
    {
        Session s = new Session("GM", responses: responses);
        // Any text in input_ip is the sign that the panels have started; tests type into the
        // inputs only after this wait, so their values go on top of what the panel filled in.
        Assert.True(s.WaitFor(() => GameObject.Find("TabelPanel/input_ip").GetComponent<UIInput>().text != ""));
        return s;
    }

    /// <summary>The confirm button with the inputs as they are; the loading screen goes when the login answers.</summary>
    static void Login(Session s)
    {
        // Uses whatever the inputs hold, so a test types its changes before calling this; the
        // assert fails the test if the loading window never goes.
        s.Run("click TabelPanel OnClickQueren");
        Assert.True(s.WaitFor(() => !Loading()));
    }

    /// <summary>TabelPanel reads its tables from the Table folder beside the data folder (a built player).</summary>
    static void WriteTable(Session s, string name, string text)
    {
        // The folder is the parent of DataPath plus Table: for a DataPath of /x/Game_Data the file
        // is /x/Table/RobotData.txt. CreateDirectory does nothing when the folder already exists.
        string dir = Path.Combine(Path.GetDirectoryName(s.DataPath), "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, name + ".txt"), text);
    }


    [Fact]
    public void ConnectsLogsInAndSavesTheInputs()
    {
        using (Session s = Gm())
        {
            // Only the passwords are typed; the IP and port are the values the panel filled in,
            // and the saved port must equal the test server's port.
            s.Run("type TabelPanel/input_tablepassword t-pass", "type TabelPanel/input_robotpassword r-pass");
            Login(s);
            Assert.Equal(WebSocketState.Open, GMMainMonBehavior.instance.WSClient.state);
            // The input shows its value with an IP: prefix, while PlayerPrefs keeps the bare
            // address.
            Assert.Contains("input_ip [input: IP:127.0.0.1]", s.Run("show TabelPanel"));
            Assert.Equal("127.0.0.1", PlayerPrefs.GetString("ServerIP"));
            Assert.Equal(s.Server.Port, PlayerPrefs.GetInt("ServerPort"));
            Assert.Equal("t-pass", PlayerPrefs.GetString("TablePassWord"));
            Assert.Equal("r-pass", PlayerPrefs.GetString("RobotPassWord"));
            // A second confirm reads the inputs that now carry their prefixes.
            Login(s);
            // After the second confirm the prefix is not doubled in the input and the saved values
            // are still bare, so prefixed inputs read back to the same values.
            Assert.Equal(WebSocketState.Open, GMMainMonBehavior.instance.WSClient.state);
            Assert.Contains("input_ip [input: IP:127.0.0.1]", s.Run("show TabelPanel"));
            Assert.Equal("127.0.0.1", PlayerPrefs.GetString("ServerIP"));
            Assert.Equal(s.Server.Port, PlayerPrefs.GetInt("ServerPort"));
        }
    }

    [Fact]
    public void LoginErrorIsShownAndTheLoadingScreenGoes()
    {
        // The {user} placeholder in the canned error is filled from the request; the expected
        // label shows it filled with GM.
        string responses = Session.Responses("id_login", "{\"data\": null, \"error\": \"No staff account {user}.\"}");
        using (Session s = Gm(responses))
        {
            Login(s);
            Assert.Equal("No staff account GM.", Label());
        }
        // Deleted after the using block, so the session is disposed before its responses file
        // goes.
        File.Delete(responses);
    }

    [Fact]
    public void NonNumericPortStopsAfterTheIpIsSaved()
    {
        using (Session s = Gm())
        {
            // 20x9 is no number, so nothing connects; a fixed wait is used because there is no
            // state change to wait for.
            s.Run("type TabelPanel/input_port 20x9", "click TabelPanel OnClickQueren", "wait 0.6");
            Assert.True(Loading());
            Assert.Null(GMMainMonBehavior.instance.WSClient);
            // The IP is saved before the port is parsed, so the IP key exists but no port key
            // does.
            Assert.Equal("127.0.0.1", PlayerPrefs.GetString("ServerIP"));
            Assert.False(PlayerPrefs.HasKey("ServerPort"));
        }
    }

    [Fact]
    public void ImportsTheRobotTableAndUpdatesTheRobotsWithTheirPassword()
    {
        // The bare path answers with an error, and only the path carrying password=r-pass answers
        // with success. The success label therefore proves that the robot update sent the typed
        // robot password.
        string responses = Session.Responses("/update_robot", "{\"data\": null, \"error\": \"Wrong password.\"}",
            "/update_robot?password=r-pass", "{\"data\": null}");
        using (Session s = Gm(responses))
        {
            WriteTable(s, "RobotData", RobotTable);
            s.Run("type TabelPanel/input_robotpassword r-pass");
            Login(s);
            s.Run("click TabelPanel ImprotRobotDataTable");
            Assert.True(s.WaitFor(() => Label() == "Success!!!!!!!"));
            Assert.False(Loading());
        }
        File.Delete(responses);
    }

    [Fact]
    public void RowsGoAsJsonWithNumbersAndAnErrorStopsTheChain()
    {
        // The error echoes {tablename} and {tabledata}, so the label shows what the first import
        // request carried.
        string responses = Session.Responses("/import_table", "{\"data\": null, \"error\": \"{tablename} {tabledata}\"}");
        using (Session s = Gm(responses))
        {
            WriteTable(s, "RobotData", RobotTable);
            Login(s);
            s.Run("click TabelPanel ImprotRobotDataTable");
            Assert.True(s.WaitFor(() => Label().StartsWith("RobotData")));
            // Columns follow header order, numeric ones unquoted and text ones quoted.
            Assert.Equal("RobotData {\"ID\":1,\"User\":\"robot1\",\"NickName\":\"Iron Bob\",\"Sex\":0,\"PlayerID\":20001,\"InitID\":1}", Label());
            // The error stops the chain at the first row, so the loading window stays up.
            Assert.True(Loading());
        }
        File.Delete(responses);
    }

    [Fact]
    public void MissingFileSendsNothing()
    {
        using (Session s = Gm())
        {
            Login(s);
            // No CardData table was written, so the click sends nothing: after 0.3 seconds the
            // loading window is not shown and the label is still empty.
            s.Run("click TabelPanel ImprotCardDataTable", "wait 0.3");
            Assert.False(Loading());
            Assert.Equal("", Label());
        }
    }

    [Fact]
    public void GrantsARewardToOneAndToAll()
    {
        using (Session s = Gm())
        {
            Login(s);
            // Grants 5 of item 3 to sn 10001 under the title Gift.
            s.Run("type JiangliPanel/input_title Gift", "type JiangliPanel/input_sn 10001",
                "type JiangliPanel/input_id 3", "type JiangliPanel/input_num 5", "click JiangliPanel OnClickQueren");
            Assert.True(s.WaitFor(() => Label() == "success"));
            // Cleared so the next wait cannot pass on the first success.
            Window<SystemInfoWnd>.instance.label_info.text = "";
            // Typing with no value empties input_sn; the grant to all still succeeds without an
            // sn.
            s.Run("type JiangliPanel/input_sn", "click JiangliPanel OnClickAll");
            Assert.True(s.WaitFor(() => Label() == "success"));
        }
    }

    /// <summary>
    /// Each row leaves one input bad, and the label must name it. OnClickAll with both sn and
    /// amount set to x reports the amount. OnClickFenghao with an empty sn reports the sn. 5.5
    /// fails as the amount, so only whole numbers pass.
    /// </summary>
    [Theory]
    [InlineData("OnClickQueren", "x", "3", "5", "The sn must be a number.")]
    [InlineData("OnClickQueren", "10001", "", "5", "The item id must be a number.")]
    [InlineData("OnClickQueren", "10001", "3", "5.5", "The amount must be a number.")]
    [InlineData("OnClickAll", "x", "3", "x", "The amount must be a number.")]
    [InlineData("OnClickFenghao", "", "3", "5", "The sn must be a number.")]
    public void SnIdAndNumMustBeNumbers(string button, string sn, string id, string num, string tip)
    {
        using (Session s = Gm())
        {
            s.Run("type JiangliPanel/input_sn " + sn, "type JiangliPanel/input_id " + id,
                "type JiangliPanel/input_num " + num, "click JiangliPanel " + button);
            // Checked at once, with no wait and no login, so the validation answers on the click
            // itself.
            Assert.Equal(tip, Label());
        }
    }

    [Fact]
    public void BansAndUnbansAPlayer()
    {
        using (Session s = Gm())
        {
            Login(s);
            // Fenghao bans the typed sn; the unban that follows reuses the same input.
            s.Run("type JiangliPanel/input_sn 10001", "click JiangliPanel OnClickFenghao");
            Assert.True(s.WaitFor(() => Label() == "success"));
            // Cleared so that the unban's own success is what the next wait sees.
            Window<SystemInfoWnd>.instance.label_info.text = "";
            s.Run("click JiangliPanel OnClickJieFenghao");
            Assert.True(s.WaitFor(() => Label() == "success"));
        }
    }

    [Fact]
    public void ChecksEveryLevelInOrderAndExports()
    {
        // {id} is filled per request, so each level answers passed followed by its own ID.
        string responses = Session.Responses("/level_jiance", "{\"data\": \"passed {id}\"}");
        using (Session s = Gm(responses))
        {
            // One expected line per level in GetAllNewItem order: the ID, 19 spaces, then the
            // server's answer, e.g. 101, the padding, then passed 101.
            string[] lines = LevelDataManager.Instance.GetAllNewItem()
                .Select(l => l.ID + "                   passed " + l.ID).ToArray();
            Login(s);
            s.Run("click JiancePanel OnClickQueren");
            UILabel list = GameObject.Find("JiancePanel/label_textlist/textLabel").GetComponent<UILabel>();
            // The list joins lines with \n, and the wait passes only once every level has been
            // checked in order.
            Assert.True(s.WaitFor(() => list.text == string.Join("\n", lines)));
            s.Run("click JiancePanel OnClickDaoChu");
            Assert.Equal("Success", Label());
            // The export goes inside DataPath as LevelJianCe.txt, starting with one \r\n and
            // joining the same lines with \r\n.
            Assert.Equal("\r\n" + string.Join("\r\n", lines), File.ReadAllText(Path.Combine(s.DataPath, "LevelJianCe.txt")));
        }
        File.Delete(responses);
    }

    [Fact]
    public void AnErrorStopsTheLevelCheck()
    {
        // An array answers calls in turn: the first level check gets ok, the second gets an error
        // naming its ID.
        string responses = Session.Responses("/level_jiance", "[{\"data\": \"ok\"}, {\"data\": null, \"error\": \"Level {id} has no exit.\"}]");
        using (Session s = Gm(responses))
        {
            Login(s);
            s.Run("click JiancePanel OnClickQueren");
            // The error names 102, so 102 is the level checked after 101.
            Assert.True(s.WaitFor(() => Label() == "Level 102 has no exit."));
            // The line for 101 stays in the list after the error.
            Assert.Contains("textLabel \"101                   ok\"", s.Run("show JiancePanel"));
        }
        File.Delete(responses);
    }

    [Fact]
    public void PostsAnAnnouncement()
    {
        using (Session s = Gm())
        {
            Login(s);
            s.Run("type GonggaoPanel/input_text Maintenance at noon", "click GonggaoPanel OnClickQueren");
            Assert.True(s.WaitFor(() => Label() == "success"));
        }
    }

    [Fact]
    public void EmptyAnnouncementIsRefused()
    {
        using (Session s = Gm())
        {
            // There is no login here: an empty text is refused before anything is sent.
            s.Run("click GonggaoPanel OnClickQueren");
            Assert.Equal("Enter the announcement text.", Label());
        }
    }
}
