/*
 * Drives the game's start-up through a Session with its own server (s.Server) and checks what the
 * UI and the static sign-in state show at each step. The steps are boot to the Login scene,
 * sign-in through the SDK answer or a typed local name, role creation for an account with no
 * nickname, entering the Main hub, the refresh after the server comes back, and the server's kick
 * and maintenance pushes. The constructor clears the statics so every test starts as a fresh
 * process would. The helpers run in a fixed order: SignedIn or CreatingRole first, then EnterHub,
 * then the scenario's clicks or pushes. Session.Responses overrides one request's answer, and a
 * JSON array of answers is served one per request, as the sign-in error test relies on.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: boot, SDK and local sign-in, role creation, entering the hub, the
/// refresh after a reconnect, the server's kick and maintenance pushes, the play-time check.
/// </summary>
public class StartTests
{
    /// <summary>The sign-in state lives in statics; a fresh process starts with none.</summary>
    public StartTests()
    {
        // These singletons and statics outlive a test in the same process, so all five are reset
        // here; otherwise a later test would start already signed in.
        Singleton<UserInfoManager>.instance.loginData = null;
        Singleton<UserInfoManager>.instance.userInfo = null;
        Singleton<UserInfoManager>.instance.cacheUserInfo = null;
        Global.loginSuccess = false;
        MainWnd.isLogin = false;
    }


    /// <summary>
    /// Reads the shared SystemInfoWnd notice, which tests compare to the exact message the game or
    /// the server gives.
    /// </summary>
    static string Info()
    {
        return Window<SystemInfoWnd>.instance.label_info.text;
    }

    /// <summary>A window closed by its tween has its panel faded out.</summary>
    static bool Shown(MonoBehaviour wnd)
    {
        // Any alpha above zero counts, so a window still fading counts as shown; TowerTests uses a
        // stricter 0.99.
        return wnd.GetComponent<UIPanel>().alpha > 0f;
    }

    /// <summary>
    /// GameObject.Find returns null for a path not in the scene, so callers read labels only after
    /// the Main scene and AutoGoldShow are confirmed.
    /// </summary>
    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    static bool InLogin(Session s)
    {
        // Returns WaitFor's result instead of asserting, so each caller wraps it in Assert.True;
        // both the scene name and the window must hold in the same poll.
        return s.WaitFor(() => Application.loadedLevelName == "Login" && Window<LoginWnd>.instance != null);
    }

    static void SignedIn(Session s, string name)
    {
        // Matches the exact label text, so the same helper waits for a renamed sign-in such as
        // "abcde12345".
        Assert.True(s.WaitFor(() => Window<LoginWnd>.instance != null && Window<LoginWnd>.instance.label_user.text == name));
    }

    /// <summary>Signed in with no nickname: role creation opens half a second later.</summary>
    static void CreatingRole(Session s)
    {
        Assert.True(s.WaitFor(() => Singleton<UserInfoManager>.instance.loginData != null));
        // One second, twice the half-second delay, gives the window's tween time before its alpha
        // is read.
        s.Run("wait 1");
        Assert.True(Shown(Window<CreateRoleWnd>.instance));
    }

    /// <summary>Start, then the hub's name, level and gold labels once filled.</summary>
    static string EnterHub(Session s)
    {
        // The loading screen covers the button until it has faded out.
        Assert.True(s.WaitFor(() => !Window<LoadingWnd>.instance.panel1.enabled));
        // The click goes in only once the login loading panel is off; the test then takes
        // AutoGoldShow's presence as the sign that the hub's HUD exists.
        s.Run("click LoginWnd/button_start");
        Assert.True(s.WaitFor(() => Application.loadedLevelName == "Main" && GameObject.Find("AutoGoldShow") != null));
        // Main has its own loading screen, which must fade before the labels are read.
        Assert.True(s.WaitFor(() => !Window<LoadingWnd>.instance.panel1.enabled));
        return Hud(s);
    }

    static string Hud(Session s)
    {
        // The labels are filled a moment after their objects appear; the result reads
        // "name|Lv.N|gold", with gold in thousands form, e.g. "player1|Lv.20|5,000".
        s.Run("wait 0.1");
        return Text("AutoNameShow/label_name") + "|" + Text("AutoLevelShow/label_level") + "|" + Text("AutoGoldShow/label_gold");
    }

    [Fact]
    public void BootReachesLoginThroughTheSdkAndTheServer()
    {
        using (Session s = new Session())
        {
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Login"));
            // With no responses given, the default sign-in puts the account name player1 on the
            // label.
            Assert.True(s.WaitFor(() => Window<LoginWnd>.instance != null && Window<LoginWnd>.instance.label_user.text == "player1"));
        }
    }

    /// <summary>With the download on, a file whose download failed is fetched again before the game starts.</summary>
    [Fact]
    public void AFailedDownloadIsFetchedAgainBeforeTheGameStarts()
    {
        using (Session s = new Session())
        {
            // The trailing slash matters because every path below is built by plain concatenation.
            string dir = Path.Combine(s.Root, "files") + "/";
            Directory.CreateDirectory(dir + "android");
            // The list names two bundles but only a.unity3d exists, so the first pass completes
            // one of two files (50%) and b.unity3d fails.
            File.WriteAllText(dir + "android/filelist.txt", "{\"filelist\": [{\"file\": \"a.unity3d\", \"version\": 1}, {\"file\": \"b.unity3d\", \"version\": 1}]}");
            File.WriteAllText(dir + "android/a.unity3d", "");
            // Both fields are set before the loader's Start is clicked, so the loader reads from
            // dir.
            Window<MainMonoBehavior>.instance.ifLoader = true;
            Window<MainMonoBehavior>.instance.loaderPath = dir;
            s.Run("click HeaderLoader Start");
            Assert.True(s.WaitFor(() => Window<HeaderLoader>.instance.label_progress.text == "50%"));
            // The missing file is created only after the 50% mark; the retry must then clear
            // b.unity3d's error and reach the login scene.
            File.WriteAllText(dir + "android/b.unity3d", "");
            Assert.True(s.WaitFor(() => LoaderManager.Get("b.unity3d").error == null));
            Assert.True(InLogin(s));
        }
    }

    [Fact]
    public void SdkSignInShowsTheNicknameAndTheSex()
    {
        // The id_login answer's {user} is filled with the account, so loginData.user stays player1
        // while the label shows the nickname.
        using (Session s = new Session(responses: Session.Responses("id_login", "{\"data\": {\"user\": \"{user}\", \"sn\": 10001, \"nickname\": \"Ann\", \"sex\": \"1\"}}")))
        {
            SignedIn(s, "Ann");
            Assert.True(Shown(Window<LoginWnd>.instance));
            // Sex "1" gives sex == false with the girl's light on; the default "0" gives true, as
            // the next test checks.
            Assert.False(Window<RoleSelectWnd>.instance.sex);
            Assert.True(Window<RoleSelectWnd>.instance.sprite_light_gril.enabled);
            Assert.False(Window<RoleSelectWnd>.instance.sprite_light_man.enabled);
            Assert.Equal("player1", Singleton<UserInfoManager>.instance.loginData.user);
        }
    }

    /// <summary>After a sign-in the sex buttons take no click; the signed-in sex stays for Start.</summary>
    [Fact]
    public void TheSexButtonsRefuseAClickAfterSignIn()
    {
        using (Session s = new Session())
        {
            SignedIn(s, "player1");
            // Run returns the refusal text instead of clicking, and sex keeps the true set by
            // player1's sign-in.
            Assert.StartsWith("click refused", s.Run("click RoleSelectWnd/button_selectgirl"));
            Assert.True(Window<RoleSelectWnd>.instance.sex);
        }
    }

    [Fact]
    public void AnAccountWithNoNicknameGoesToRoleCreation()
    {
        // The account newplayer signs in with an empty nickname, which leads to role creation;
        // LoginWnd is hidden and its user label left empty.
        using (Session s = new Session(account: "newplayer"))
        {
            CreatingRole(s);
            Assert.False(Shown(Window<LoginWnd>.instance));
            Assert.Equal("", Window<LoginWnd>.instance.label_user.text);
        }
    }

    [Fact]
    public void ASignInErrorShowsTheMessageAndOkSignsInAgain()
    {
        // The first answer carries an error with null data and the second succeeds, so signing in
        // again after OK gets the second.
        string answers = "[{\"data\": null, \"error\": \"The server is full.\"}, {\"data\": {\"user\": \"{user}\", \"sn\": 10001, \"nickname\": \"{user}\", \"sex\": \"0\"}}]";
        using (Session s = new Session(responses: Session.Responses("id_login", answers)))
        {
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Login" && Info() == "The server is full."));
            // An error answer must leave loginData unset.
            Assert.Null(Singleton<UserInfoManager>.instance.loginData);
            s.Run("click SystemInfoWnd OnClickSure");
            SignedIn(s, "player1");
        }
    }

    [Fact]
    public void LocalSignInKeepsTheName()
    {
        using (Session s = new Session())
        {
            SignedIn(s, "player1");
            // Change account hides LoginWnd and shows NormalLoginWnd after a half-second tween.
            s.Run("click LoginWnd/button_changeAccount", "wait 0.5");
            Assert.True(Shown(Window<NormalLoginWnd>.instance));
            Assert.False(Shown(Window<LoginWnd>.instance));
            s.Run("type NormalLoginWnd/input_name abcde12345", "click NormalLoginWnd/button_login");
            SignedIn(s, "abcde12345");
            // The typed name is stored under PlayerPrefs "LoginName", becomes the signed-in name,
            // and the hub shows it with Lv.20 and 5,000 gold.
            Assert.Equal("abcde12345", PlayerPrefs.GetString("LoginName"));
            Assert.True(Shown(Window<LoginWnd>.instance));
            Assert.Equal("abcde12345|Lv.20|5,000", EnterHub(s));
        }
    }

    /// <summary>
    /// Cases: empty, an underscore, and eleven characters; each gets the same message, no stored
    /// name and no sign-in.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("ab_1")]
    [InlineData("abcdefghijk")]
    public void ANameNotOfOneToTenLettersOrDigitsIsRefused(string name)
    {
        using (Session s = new Session())
        {
            SignedIn(s, "player1");
            s.Run("click LoginWnd/button_changeAccount", "type NormalLoginWnd/input_name " + name, "click NormalLoginWnd/button_login", "wait 0.5");
            Assert.Equal("Names are letters and digits only.", Info());
            Assert.Equal("", PlayerPrefs.GetString("LoginName"));
            Assert.Null(Singleton<UserInfoManager>.instance.loginData);
        }
    }

    [Fact]
    public void CreateRoleWithARandomNameThenEnterTheHub()
    {
        using (Session s = new Session(account: "newplayer"))
        {
            CreatingRole(s);
            // The girl button gives sex "1"; the invite is typed as text and read back as the int
            // 10001.
            s.Run("click CreateRoleWnd OnClickRandomName", "click RoleSelectWnd/button_selectgirl", "type CreateRoleWnd/input_invite 10001");
            string name = Window<CreateRoleWnd>.instance.input_name.text;
            // RandomName.txt is tab-separated with a header row; a random name joins one row's
            // column 1 with some row's column 2, possibly another row's, so every pair is tried.
            string[][] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "RandomName.txt")).Skip(1).Select(l => l.Split('\t')).ToArray();
            Assert.Contains(rows, a => rows.Any(b => a[1] + b[2] == name));
            s.Run("click CreateRoleWnd OnClickCreate");
            SignedIn(s, name);
            Assert.True(s.WaitFor(() => !Shown(Window<CreateRoleWnd>.instance)));
            // The girl choice gives sex "1", as in the SDK sign-in test.
            Assert.Equal("1", Singleton<UserInfoManager>.instance.loginData.sex);
            Assert.Equal(10001, Window<CreateRoleWnd>.instance.invite);
            // A new role enters the hub at Lv.1 with 1,000 gold.
            Assert.Equal(name + "|Lv.1|1,000", EnterHub(s));
        }
    }

    /// <summary>
    /// Each name draws its own message, while the nickname stays empty and role creation stays
    /// open.
    /// </summary>
    [Theory]
    [InlineData("myadmin", "That name holds a forbidden word.")]
    [InlineData("abcdefghijklm", "That name is too long.")]
    [InlineData("taken", "That name is already taken.")]
    public void ARefusedNameKeepsRoleCreationOpen(string name, string message)
    {
        using (Session s = new Session(account: "newplayer"))
        {
            CreatingRole(s);
            s.Run("type CreateRoleWnd/input_name " + name, "click CreateRoleWnd OnClickCreate");
            Assert.True(s.WaitFor(() => Info() == message));
            Assert.Equal("", Singleton<UserInfoManager>.instance.loginData.nickname);
            Assert.True(Shown(Window<CreateRoleWnd>.instance));
        }
    }

    /// <summary>An empty name is not sent; a refused long name does not block the next try.</summary>
    [Fact]
    public void AnEmptyNameIsRefusedAndALongOneDoesNotBlock()
    {
        using (Session s = new Session(account: "newplayer"))
        {
            CreatingRole(s);
            // An empty name sends nothing: after a second the sign-in data still belong to
            // newplayer.
            s.Run("click CreateRoleWnd OnClickCreate", "wait 1");
            Assert.Equal("newplayer", Singleton<UserInfoManager>.instance.loginData.user);
            // The valid name follows the refused long one with no wait between, and must still
            // sign in.
            s.Run("type CreateRoleWnd/input_name abcdefghijklm", "click CreateRoleWnd OnClickCreate",
                "type CreateRoleWnd/input_name Ann", "click CreateRoleWnd OnClickCreate");
            SignedIn(s, "Ann");
        }
    }

    [Fact]
    public void StartEntersTheHubWithTheUserInfoOnTheHud()
    {
        using (Session s = new Session())
        {
            SignedIn(s, "player1");
            Assert.Equal("player1|Lv.20|5,000", EnterHub(s));
            Assert.True(Global.loginSuccess);
            // SN comes from the user-info answer and is cast to int for the comparison.
            Assert.Equal(10001, (int)Singleton<UserInfoManager>.instance.userInfo.SN);
        }
    }

    /// <summary>
    /// An error text is shown as it is; null data with no error falls back to "Login GetUserInfo
    /// error".
    /// </summary>
    [Theory]
    [InlineData("{\"data\": null, \"error\": \"No such user.\"}", "No such user.")]
    [InlineData("{\"data\": null}", "Login GetUserInfo error")]
    public void NoUserInfoKeepsThePlayerInLogin(string answer, string message)
    {
        using (Session s = new Session(responses: Session.Responses("get_user_info", answer)))
        {
            SignedIn(s, "player1");
            s.Run("click LoginWnd/button_start");
            Assert.True(s.WaitFor(() => Info() == message));
            // The extra wait leaves time for a late scene change before checking that the player
            // is still in Login.
            s.Run("wait 1.5");
            Assert.Equal("Login", Application.loadedLevelName);
            Assert.Null(Singleton<UserInfoManager>.instance.userInfo);
        }
    }

    [Fact]
    public void TheSocketReopeningRefreshesTheUserInfo()
    {
        // The second server is started on the first one's port after the stop, so the client
        // reconnects to the same address.
        using (Session s = new Session())
        using (Server second = new Server())
        {
            SignedIn(s, "player1");
            EnterHub(s);
            s.Server.Stop();
            // The lost socket must set reConnection, show DataLoadingWnd and clear loginSuccess.
            Assert.True(s.WaitFor(() => Window<MainMonoBehavior>.instance.reConnection && Window<DataLoadingWnd>.instance.gameObject.activeSelf));
            Assert.False(Global.loginSuccess);
            // The new answer raises the level to 21 and the gold to 7777, so a HUD showing 7,777
            // proves the info was fetched again.
            second.Start(s.Server.Port, Session.Responses("get_user_info", "{\"data\": {\"SN\": 10001, \"NickName\": \"{nickname}\", \"Lv\": 21, \"Gold\": 7777}}"));
            // Up to 20 seconds, to cover the reconnect.
            Assert.True(s.WaitFor(() => Global.loginSuccess && Singleton<UserInfoManager>.instance.userInfo.Gold == 7777, 20f));
            Assert.Equal("player1|Lv.21|7,777", Hud(s));
            Assert.False(Window<DataLoadingWnd>.instance.gameObject.activeSelf);
            Assert.Equal("Main", Application.loadedLevelName);
        }
    }

    /// <summary>
    /// Push 88's state chooses the notice: 0 is a sign-out, 3 is maintenance; info is empty in both
    /// cases.
    /// </summary>
    [Theory]
    [InlineData(0, "You were signed out.")]
    [InlineData(3, "The server is under maintenance.")]
    public void KickAndMaintenanceLeadBackToLogin(int state, string message)
    {
        using (Session s = new Session())
        {
            SignedIn(s, "player1");
            EnterHub(s);
            s.Server.Push(88, "{\"state\": " + state + ", \"info\": \"\"}");
            Assert.True(s.WaitFor(() => Info() == message));
            // OK returns to Login with loginSuccess cleared, and a fresh sign-in follows.
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(InLogin(s));
            Assert.False(Global.loginSuccess);
            SignedIn(s, "player1");
        }
    }

    /// <summary>Cancel on the kick notice ends the game.</summary>
    [Fact]
    public void CancelAfterAKickEndsThePlayer()
    {
        using (Session s = new Session())
        {
            SignedIn(s, "player1");
            s.Server.Push(88, "{\"state\": 0, \"info\": \"\"}");
            Assert.True(s.WaitFor(() => Info() == "You were signed out."));
            // Close, not OK, must set the host's Quit flag.
            s.Run("click SystemInfoWnd OnClickClose");
            Assert.True(s.Host.Quit);
        }
    }

    [Fact]
    public void AFailedFirstConnectShowsMaintenanceAndOkTriesAgain()
    {
        using (Session s = new Session())
        using (Server second = new Server())
        {
            // Stopping the server before the first connect must show the maintenance notice within
            // 15 seconds; a new server on the same port and then OK let the login finish.
            s.Server.Stop();
            Assert.True(s.WaitFor(() => Info() == "The server is under maintenance.", 15f));
            second.Start(s.Server.Port, null);
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(InLogin(s));
            SignedIn(s, "player1");
        }
    }

    [Fact]
    public void ThePlayTimeCheckStartsAndWarnsAMinor()
    {
        using (Session s = new Session())
        {
            SignedIn(s, "player1");
            EnterHub(s);
            // Each step gets half a second: BeginFangChenMi starts the check and
            // WeiChengNianFangChenMi raises the minor's warning.
            s.Run("click MainMonoBehavior BeginFangChenMi", "wait 0.5", "click MainMonoBehavior WeiChengNianFangChenMi", "wait 0.5");
            Assert.Equal("You have played for a long time.", Info());
        }
    }

    [Fact]
    public void APlayTimeErrorIsShown()
    {
        // The fangchenmi error text reaches the notice without entering the hub.
        using (Session s = new Session(responses: Session.Responses("fangchenmi", "{\"data\": null, \"error\": \"Play time is not tracked.\"}")))
        {
            SignedIn(s, "player1");
            s.Run("click MainMonoBehavior BeginFangChenMi");
            Assert.True(s.WaitFor(() => Info() == "Play time is not tracked."));
        }
    }
}
