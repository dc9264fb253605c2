/*
 * Drives scene "Main" through its real button handlers and checks rewards and social features: the
 * rewards on screen, the player's balances and the requests sent. Each test opens a Session
 * through Main, which signs player1 in and waits until the hub is usable. Some tests replace one
 * canned reply with Session.Responses to reach an empty, refused or already-claimed case. Tests
 * that must prove a request was or was not sent first open a ServerLog, which captures console
 * output. Helpers read windows through Window<T>.instance, and read panel alpha so that a window
 * still fading counts as neither shown nor hidden.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Rewards and social (scene "Main"): sign-in, welfare, reward mail, invites, announcements, the
/// first-recharge offer, activities, friends and chat, clicked as the scene's buttons do. player1
/// (sn 10001) is Lv 20 with 5000 gold, 500 gems, 50/60 strength and no recharge; the shipped
/// replies give a third sign-in day, three mails, seven friends (six slots a page, 20002 has sent a
/// gift, 20003 is new) and a chat backlog.
/// </summary>
public class SocialTests
{
    /// <summary>Signs player1 in and waits until the hub has its friend list.</summary>
    static Session Main(string responses = null)
    {
        // A null responses value keeps every shipped reply; a test passes a Responses override
        // only for the single request it needs to change.
        Session s = new Session(responses: responses);
        // The loading screen takes the taps until it has faded out.
        Assert.True(s.WaitFor(() => Window<LoginWnd>.instance != null && Window<LoginWnd>.instance.label_user.text != "" && !Window<LoadingWnd>.instance.collider.enabled));
        // Login only starts once its user label has text and the loading collider is off; a tap
        // sent earlier would be taken by the loading screen.
        s.Run("click LoginWnd/button_start");
        // The friend list and strength info arrive after the scene change, so this wait has a
        // longer timeout than the default; tests that check friends or strength rely on both being
        // present when Main returns.
        Assert.True(s.WaitFor(() => Window<FriendWnd>.instance != null && Window<FriendWnd>.instance.friendInfo != null
            && Singleton<UserInfoManager>.instance.strengthInfo != null, 20));
        // A scene change asked for while the loading screen still fades in never happens.
        Assert.True(s.WaitFor(() => !Window<LoadingWnd>.instance.collider.enabled));
        // The caller owns the session and disposes it in its using block.
        return s;
    }


    /// <summary>
    /// Shorthand for the live UserInfo, read after an action to check Gold and Masonry balances.
    /// </summary>
    static UserInfo User()
    {
        return Singleton<UserInfoManager>.instance.userInfo;
    }

    /// <summary>
    /// Text of the shared system dialog; the tests compare it to an error string to tell whether a
    /// failure was shown.
    /// </summary>
    static string Dialog()
    {
        return Window<SystemInfoWnd>.instance.label_info.text;
    }

    /// <summary>
    /// Counts a window as shown only once its panel alpha passes 0.99, so a wait on it lasts until
    /// any fade-in has nearly finished.
    /// </summary>
    static bool Shown<T>() where T : MonoBehaviour
    {
        return Window<T>.instance.GetComponent<UIPanel>().alpha > 0.99f;
    }

    /// <summary>
    /// Counts a window as hidden only at alpha 0 or below; a window partway through a fade is
    /// neither Shown nor Hidden.
    /// </summary>
    static bool Hidden<T>() where T : MonoBehaviour
    {
        return Window<T>.instance.GetComponent<UIPanel>().alpha <= 0f;
    }

    /// <summary>The i-th row of a grid (rows made from one prefab share a name, so a path can't tell them apart).</summary>
    static GameObject Row(UIGrid grid, int i)
    {
        // Child order follows the grid's transform order, so Row(grid, 0) is the first row that
        // was added.
        return grid.transform.GetChild(i).gameObject;
    }

    /// <summary>
    /// Joins every reward toast label with "|", so an exact match such as "500Gold" also proves
    /// that only one toast is showing, while Contains allows others.
    /// </summary>
    static string Toasts()
    {
        return string.Join("|", Window<ShowRewardWnd>.instance.GetComponentsInChildren<ShowRewardItem>().Select(i => i.label_text.text));
    }

    /// <summary>
    /// What the server stand-in prints for each request it answers ("name {params} -> ..."), so a
    /// test can tell whether a request was sent.
    /// </summary>
    sealed class ServerLog : TextWriter
    {
        /// <summary>
        /// Everything written to the console while this writer is installed. The locks below guard
        /// it, so appends and Count never touch the buffer at the same time.
        /// </summary>
        readonly StringBuilder mText = new StringBuilder();
        /// <summary>
        /// Captured when the field is initialised, before the constructor swaps the console writer,
        /// so Dispose can put back whatever writer was active.
        /// </summary>
        readonly TextWriter mOut = Console.Out;

        public ServerLog()
        {
            // Redirects Console.Out for the rest of the test process until Dispose. Tests create
            // the log before the Session, and nested using blocks dispose in reverse order, so the
            // log is restored last and captures output from the whole session, including its
            // shutdown.
            Console.SetOut(this);
        }

        public override Encoding Encoding
        {
            // TextWriter requires an Encoding. Text is only stored in memory here, so UTF8 has no
            // effect on what is captured.
            get { return Encoding.UTF8; }
        }

        public override void Write(char value)
        {
            // The base TextWriter sends other Write overloads through this single-character
            // method, so this override is enough to capture all text.
            lock (mText)
                mText.Append(value);
        }

        public override void Write(string value)
        {
            // Overridden so a whole string is appended under one lock instead of one character at
            // a time.
            lock (mText)
                mText.Append(value);
        }

        public int Count(string api)
        {
            lock (mText)
                return Regex.Matches(mText.ToString(), "^" + Regex.Escape(api) + " \\{", RegexOptions.Multiline).Count;
        }

        protected override void Dispose(bool disposing)
        {
            // Restores the writer saved at construction before the base class finishes disposal.
            Console.SetOut(mOut);
            base.Dispose(disposing);
        }
    }

    // ---------------------------------------------------------------- sign-in

    [Fact]
    public void ANewSignInOpensTheMonthWithTodayMarked_ThenTheMailIsChecked()
    {
        using (Session s = Main())
        {
            // The window opens by itself after login because the shipped reply is a new sign-in;
            // the 8 gives the delayed fill time to finish.
            Assert.True(s.WaitFor(() => Shown<QianDaoWnd>(), 8));
            QianDaoWnd w = Window<QianDaoWnd>.instance;
            // The month grid has 20 day cells.
            Assert.Equal(20, w.ris.Length);
            Assert.Equal("Sign-in for month " + DateTime.Now.Month, w.label_mon.text);
            Assert.Equal("Days signed before today: 2", w.label_day.text);
            // The first two cells show the signed mark, matching the count of 2 in the label
            // above; cell 2 is today.
            Assert.True(w.ris[0].yiqian.activeSelf && w.ris[1].yiqian.activeSelf && !w.ris[2].yiqian.activeSelf);
            // Only today's cell shows the ok mark; cell 3, a later day, has neither mark.
            Assert.True(w.ris[2].ok.activeSelf && !w.ris[1].ok.activeSelf && !w.ris[3].ok.activeSelf && !w.ris[3].yiqian.activeSelf);
            // The last cell reads "20", so cell labels are one-based day numbers.
            Assert.Equal("20", w.ris[19].label_num.text);
            // Mail is still fetched after sign-in; its chest appears whatever the sign-in window
            // does.
            Assert.True(s.WaitFor(() => Window<RewardMailWnd>.instance.rewardBaoXiang.activeSelf));

            // A click anywhere on the window closes it.
            s.Run("click QianDaoWnd");
            Assert.True(s.WaitFor(() => Hidden<QianDaoWnd>()));
        }
    }

    [Fact]
    public void ARepeatCheckMarksTheSameDaysButOnlyOpensWhenAsked()
    {
        // With a -3 check reply the days are filled in the same way, but the window must stay
        // closed until the player asks for it.
        using (Session s = Main(Session.Responses("qiandao_check", "{\"data\": -3}")))
        {
            // The month is filled 4 s after the check's reply; a new sign-in would open the window then.
            Assert.True(s.WaitFor(() => Window<QianDaoWnd>.instance.label_day.text == "Days signed before today: 2"));
            // Checked after the label is filled, so a window that opened by itself would already
            // be showing.
            Assert.True(Hidden<QianDaoWnd>());
            s.Run("click MainWnd OnClickOpenQianDao");
            Assert.True(s.WaitFor(() => Shown<QianDaoWnd>()));
            QianDaoWnd w = Window<QianDaoWnd>.instance;
            Assert.Equal("Days signed before today: 2", w.label_day.text);
            // Reopening by hand shows the same marks: day 2 as today and day 3 unmarked.
            Assert.True(w.ris[1].yiqian.activeSelf && w.ris[2].ok.activeSelf && !w.ris[3].ok.activeSelf);
        }
    }

    [Fact]
    public void AFailedCheckIsShown_AndTheMailIsStillChecked()
    {
        // A null data with an error string is how a failed reply is given to every request in this
        // file.
        using (Session s = Main(Session.Responses("qiandao_check", "{\"data\": null, \"error\": \"Sign-in is closed.\"}")))
        {
            // The error text reaches the system dialog unchanged.
            Assert.True(s.WaitFor(() => Dialog() == "Sign-in is closed."));
            // A failed sign-in check does not stop the reward mail chest from appearing.
            Assert.True(s.WaitFor(() => Window<RewardMailWnd>.instance.rewardBaoXiang.activeSelf));
        }
    }

    // ---------------------------------------------------------------- welfare

    [Fact]
    public void WelfareRowsShowTheirState_AndAClaimCreditsTheReward()
    {
        using (Session s = Main())
        {
            // The window has four rows, one for each welfare goal in the shipped reply.
            s.Run("click MainWnd OnClickOpenWeal");
            // Waiting for four children makes sure every row has been created before the rows are
            // read.
            Assert.True(s.WaitFor(() => Shown<WealWnd>() && Window<WealWnd>.instance.grid.transform.childCount == 4));
            // The short wait after the rows exist gives them a moment to set their buttons before
            // the test reads them.
            s.Run("wait 0.1");
            // Rows come back in grid order: level 5, already claimed, level 30, recharge.
            WealItem[] rows = Window<WealWnd>.instance.grid.GetComponentsInChildren<WealItem>();
            Assert.Equal("First steps", rows[0].label_name.text);
            Assert.True(rows[0].button_yidacheng.activeSelf);                                        // Lv 20 >= 5
            Assert.True(rows[1].button_yilingqu.activeSelf && !rows[1].button_yidacheng.activeSelf); // claimed (Pass)
            Assert.False(rows[2].button_yidacheng.activeSelf || rows[2].button_yilingqu.activeSelf); // Lv 30 not reached
            Assert.False(rows[3].button_yidacheng.activeSelf);                                       // no recharge yet
            Assert.Equal("Rewards to claim: 1", Window<WealWnd>.instance.label_kelingqu.text);

            // SendMessage calls the row's own handler, just as its button would.
            rows[0].SendMessage("OnClickDraw");
            Assert.True(s.WaitFor(() => rows[0].button_yilingqu.activeSelf));
            Assert.False(rows[0].button_yidacheng.activeSelf);
            // 5000 starting gold plus the 500 reward makes 5500.
            Assert.Equal(5500, (int)User().Gold);
            // The count drops from 1 to 0 because the only claimable row is now claimed.
            Assert.Equal("Rewards to claim: 0", Window<WealWnd>.instance.label_kelingqu.text);
            // A single "500Gold" toast is expected; the exact match rules out extra toasts.
            Assert.True(s.WaitFor(() => Toasts() == "500Gold"));
        }
    }

    /// <summary>A player with nothing claimed yet (no Pass list, or no welfare info) claims a row.</summary>
    [Theory]
    [InlineData("{\"data\": {}}")]
    [InlineData("{\"data\": null}")]
    public void AClaimWorksBeforeAnyRowWasClaimed(string drawInfo)
    {
        // Both an empty object and a null data must count as "nothing claimed", not as an error.
        using (Session s = Main(Session.Responses("get_draw_info", drawInfo)))
        {
            s.Run("click MainWnd OnClickOpenWeal");
            Assert.True(s.WaitFor(() => Window<WealWnd>.instance.grid.transform.childCount == 4));
            s.Run("wait 0.1");
            // With no claimed list, the level 5 row and the row that the shipped reply marked
            // claimed are both claimable, so 2 rows can be claimed.
            Assert.Equal("Rewards to claim: 2", Window<WealWnd>.instance.label_kelingqu.text);
            WealItem row = Row(Window<WealWnd>.instance.grid, 0).GetComponent<WealItem>();
            row.SendMessage("OnClickDraw");
            Assert.True(s.WaitFor(() => row.button_yilingqu.activeSelf));
            Assert.False(row.button_yidacheng.activeSelf);
            // The claim still credits 500 gold, making 5500, even though no list of claimed rows
            // existed beforehand.
            Assert.Equal(5500, (int)User().Gold);
            // One claim takes the count from 2 to 1.
            Assert.Equal("Rewards to claim: 1", Window<WealWnd>.instance.label_kelingqu.text);
        }
    }

    [Fact]
    public void ARechargeMakesTheRechargeRowClaimable()
    {
        // The same user as the shipped one except for the EMasonry value of 60, which the test
        // treats as a recharge.
        string user = "{\"data\": {\"SN\": 10001, \"NickName\": \"{nickname}\", \"Sex\": \"0\", \"Head\": 6001, \"Lv\": 20, \"Exp\": 300, \"ExpMax\": 1000, \"Hp\": 5000, \"Gold\": 5000, \"Masonry\": 500, \"EMasonry\": 60, \"Magic\": 10, \"Guide\": 11}}";
        using (Session s = Main(Session.Responses("get_user_info", user)))
        {
            s.Run("click MainWnd OnClickOpenWeal");
            Assert.True(s.WaitFor(() => Window<WealWnd>.instance.grid.transform.childCount == 4));
            s.Run("wait 0.1");
            // Row 3 is the recharge row; it becomes claimable once the user data above is loaded.
            Assert.True(Row(Window<WealWnd>.instance.grid, 3).GetComponent<WealItem>().button_yidacheng.activeSelf);
            // The level 5 row and the recharge row make 2 claimable rows.
            Assert.Equal("Rewards to claim: 2", Window<WealWnd>.instance.label_kelingqu.text);
        }
    }

    [Fact]
    public void AClaimedRowSendsNothing_AndARefusedClaimChangesNothing()
    {
        // Only draw_weal is refused; every other reply is the shipped one.
        using (Session s = Main(Session.Responses("draw_weal", "{\"data\": null, \"error\": \"Already claimed.\"}")))
        {
            s.Run("click MainWnd OnClickOpenWeal");
            Assert.True(s.WaitFor(() => Window<WealWnd>.instance.grid.transform.childCount == 4));
            s.Run("wait 0.1");
            UIGrid grid = Window<WealWnd>.instance.grid;

            // Row 1 is already claimed, so its handler sends no request and the refusal text never
            // appears.
            Row(grid, 1).SendMessage("OnClickDraw");
            // A fixed wait is used because the test is checking that nothing happens.
            s.Run("wait 0.5");
            Assert.NotEqual("Already claimed.", Dialog());

            // Row 0 is claimable, so it does send a request, and this time the refusal is shown.
            Row(grid, 0).SendMessage("OnClickDraw");
            Assert.True(s.WaitFor(() => Dialog() == "Already claimed."));
            // After a refusal the row still offers the claim, gold stays at 5000, and the count
            // stays at 1.
            Assert.True(Row(grid, 0).GetComponent<WealItem>().button_yidacheng.activeSelf);
            Assert.Equal(5000, (int)User().Gold);
            Assert.Equal("Rewards to claim: 1", Window<WealWnd>.instance.label_kelingqu.text);
        }
    }

    /// <summary>The card rows of welfare, mail and invites show the card's ATK, DEF and cost.</summary>
    [Fact]
    public void CardRowsOfWelfareMailAndInvitesShowTheCard()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenWeal");
            Assert.True(s.WaitFor(() => Window<WealWnd>.instance.grid.transform.childCount == 4));
            s.Run("wait 0.1");
            // "WealItem2(Clone)" is the path of a row made from that prefab; the show output lists
            // its labels on separate indented lines.
            Assert.Contains("label_atk \"ATK 2200\"\n  label_def \"DEF 1600\"\n  label_cost \"Cost 6\"", s.Run("show WealWnd/grid/WealItem2(Clone)"));
            Assert.True(s.WaitFor(() => Window<RewardMailWnd>.instance.rewardBaoXiang.activeSelf));
            // Clicking the chest opens the mail window and the social button opens invites, so
            // both grids can be checked in one session.
            s.Run("click MainWnd OnClickRewardBaoXiang", "click MainWnd OnClickOpenSocial");
            // Waits for 2 invite rows and 3 mail rows, matching the shipped replies, before
            // reading their labels.
            Assert.True(s.WaitFor(() => Window<InviteWnd>.instance.grid.transform.childCount == 2 && Window<RewardMailWnd>.instance.grid.transform.childCount == 3));
            s.Run("wait 0.1");
            Assert.Contains("label_atk \"ATK 1800\"\n  label_def \"DEF 1300\"\n  label_cost \"Cost 5\"", s.Run("show RewardMailWnd/grid/RewardMailItem2(Clone)"));
            Assert.Contains("label_atk \"ATK 2200\"\n  label_def \"DEF 1600\"\n  label_cost \"Cost 6\"", s.Run("show InviteWnd/grid/InviteItem2(Clone)"));
        }
    }

    // ---------------------------------------------------------------- reward mail

    [Fact]
    public void TheChestOpensTheMail_AndClaimingAllCreditsEachKind()
    {
        using (Session s = Main())
        {
            // The chest only becomes active once the mail reply has listed at least one mail.
            Assert.True(s.WaitFor(() => Window<RewardMailWnd>.instance.rewardBaoXiang.activeSelf));
            s.Run("click MainWnd OnClickRewardBaoXiang");
            Assert.True(s.WaitFor(() => Shown<RewardMailWnd>()));
            RewardMailWnd w = Window<RewardMailWnd>.instance;
            // The unclaimed counter matches the three mails in the shipped reply.
            Assert.Equal("3", w.label_weilingqucount.text);
            Assert.Equal("Up to 20 mails are kept, each for 7 days.", w.label_info.text);
            // The show output indents mail rows four spaces because they sit under the grid node.
            string list = s.Run("show RewardMailWnd/grid");
            Assert.Contains("label_name \"500Gold\"\n    label_descript \"Arena reward\"", list);
            Assert.Contains("label_name \"Tide Serpent\"\n    label_descript \"Card gift\"", list);

            // The card count is taken before claiming so that the one card from the mail can be
            // counted.
            int cards = Singleton<UserInfoManager>.instance.cardGroupData.Cards.Count;
            s.Run("click RewardMailWnd OnClickGet");
            // Claiming all mail closes the window.
            Assert.True(s.WaitFor(() => Hidden<RewardMailWnd>()));
            Assert.Equal(5500, (int)User().Gold);
            // 500 starting gems plus 20 from a mail makes 520.
            Assert.Equal(520, (int)User().Masonry);
            Assert.Equal(cards + 1, Singleton<UserInfoManager>.instance.cardGroupData.Cards.Count);
            // The card from the mail is also added to the new-card list.
            Assert.Contains(1006, Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Select(c => (int)c));
            // Contains is used because claiming all shows one toast for each kind of reward.
            Assert.True(s.WaitFor(() => Toasts().Contains("20Gems")));
        }
    }

    [Fact]
    public void WithoutMailTheChestStaysHiddenAndOpensNothing_UntilAMailPush()
    {
        // Only the mail list changes between these two replies; Max is the same in both.
        string none = "{\"data\": {\"list\": [], \"Max\": 20}}";
        string one = "{\"data\": {\"list\": [{\"Str\": \"Arena reward\", \"I\": 2, \"V\": 500}], \"Max\": 20}}";
        // The array lists replies for successive get_reward_mail requests. The first two are
        // empty, so only the fetch that follows the push finds a mail.
        using (Session s = Main(Session.Responses("get_reward_mail", "[" + none + ", " + none + ", " + one + "]")))
        {
            Assert.True(s.WaitFor(() => Singleton<UserInfoManager>.instance.userInfo != null && Window<QianDaoWnd>.instance != null));
            // The two-second wait gives a delayed chest time to appear, so the next check proves
            // that it does not.
            s.Run("wait 2");
            Assert.False(Window<RewardMailWnd>.instance.rewardBaoXiang.activeSelf);
            // With no mail, clicking the chest opens nothing.
            s.Run("click MainWnd OnClickRewardBaoXiang", "wait 0.5");
            Assert.True(Hidden<RewardMailWnd>());

            // The tests only show this push's effect: a state 1 message makes the hub fetch mail
            // again.
            s.Server.Push(88, "{\"state\": 1, \"info\": \"\"}");
            // The third reply holds one mail, so the chest now appears.
            Assert.True(s.WaitFor(() => Window<RewardMailWnd>.instance.rewardBaoXiang.activeSelf));
        }
    }

    /// <summary>A refused claim shows the error and takes the loading screen away.</summary>
    [Fact]
    public void ARefusedClaimShowsTheErrorAndLeavesTheHubUsable()
    {
        // Only the claim request is refused; the mail list itself is the shipped one.
        using (Session s = Main(Session.Responses("draw_reward_mail", "{\"data\": null, \"error\": \"The mail has expired.\"}")))
        {
            Assert.True(s.WaitFor(() => Window<RewardMailWnd>.instance.rewardBaoXiang.activeSelf));
            s.Run("click MainWnd OnClickRewardBaoXiang");
            Assert.True(s.WaitFor(() => Shown<RewardMailWnd>()));
            s.Run("click RewardMailWnd OnClickGet");
            Assert.True(s.WaitFor(() => Dialog() == "The mail has expired."));
            // The loading overlay must not stay up after the error, or it would cover the hub.
            Assert.False(Window<DataLoadingWnd>.instance.gameObject.activeSelf);
        }
    }

    // ---------------------------------------------------------------- invites

    [Fact]
    public void InvitesShowTheOwnCodeAndTheGoals_AndAReachedGoalIsClaimed()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenSocial");
            // Two invite goals come from the shipped reply.
            Assert.True(s.WaitFor(() => Shown<InviteWnd>() && Window<InviteWnd>.instance.grid.transform.childCount == 2));
            s.Run("wait 0.1");
            // The invite code is the player's own sn, 10001.
            Assert.Equal("Your invite code: 10001", Window<InviteWnd>.instance.label_invite.text);
            InviteItem[] rows = Window<InviteWnd>.instance.grid.GetComponentsInChildren<InviteItem>();
            Assert.Equal("Invite 1 friends who reach level 10", rows[0].label_descript.text);
            // Row 1 has one of its three qualifying friends, so it shows neither a claim nor a
            // claimed button.
            Assert.True(rows[0].button_yidacheng.activeSelf);   // 1 of 1
            Assert.False(rows[1].button_yidacheng.activeSelf || rows[1].button_yilingqu.activeSelf); // 1 of 3

            rows[0].SendMessage("OnClickDraw");
            Assert.True(s.WaitFor(() => rows[0].button_yilingqu.activeSelf));
            Assert.False(rows[0].button_yidacheng.activeSelf);
            // 500 gems plus the 50 reward makes 550.
            Assert.Equal(550, (int)User().Masonry);
            Assert.True(s.WaitFor(() => Toasts() == "50Gems"));
        }
    }

    [Fact]
    public void AGoalAlreadyClaimedShowsClaimedOnly()
    {
        // Over true on the info for goal 1 marks it as already claimed, even though Count 2 meets
        // the goal's Count 1.
        string info = "{\"data\": {\"invitedatas\": [{\"ID\": 1, \"Level\": 10, \"Count\": 1, \"Reward\": {\"I\": 3, \"V\": 50}}], \"inviteinfos\": [{\"ID\": 1, \"Count\": 2, \"Over\": true}]}}";
        using (Session s = Main(Session.Responses("get_invitereward_info", info)))
        {
            s.Run("click MainWnd OnClickOpenSocial");
            // One goal in the reply gives one row.
            Assert.True(s.WaitFor(() => Window<InviteWnd>.instance.grid.transform.childCount == 1));
            s.Run("wait 0.1");
            InviteItem row = Row(Window<InviteWnd>.instance.grid, 0).GetComponent<InviteItem>();
            Assert.True(row.button_yilingqu.activeSelf);
            Assert.False(row.button_yidacheng.activeSelf);
        }
    }

    // ---------------------------------------------------------------- announcements

    [Fact]
    public void TheAnnouncementWindowShowsTheServerText()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenGonggao");
            // The show output holds the window's text once the announcement reply has arrived.
            Assert.True(s.WaitFor(() => Shown<GongGaoWnd>() && s.Run("show GongGaoWnd").Contains("Welcome to the test server.")));
            s.Run("click GongGaoWnd OnClickBack");
            Assert.True(s.WaitFor(() => Hidden<GongGaoWnd>()));
            // Going back clears the list label, so stale text is not shown when the window
            // reopens.
            Assert.Equal("", Window<GongGaoWnd>.instance.labellist_gonggao.textLabel.text);
        }
    }

    [Fact]
    public void AnAnnouncementPushScrollsTheBanner_AndPvpLinesQueueWithPkFirst()
    {
        using (Session s = Main())
        {
            MainMonoBehavior m = Window<MainMonoBehavior>.instance;
            // State 4 with an empty info makes the banner show the hub's announcement text.
            s.Server.Push(88, "{\"state\": 4, \"info\": \"\"}");
            Assert.True(s.WaitFor(() => m.label_gonggao.text == "Welcome to the test server. All data here is made up."));
            // The banner's scale is set by the length of the text.
            Assert.Equal(3000f, m.sprite_gonggao.localScale.x);  // 53 characters: one 40-character step
            // The scroll runs as a TweenPosition added to the banner panel.
            Assert.NotNull(m.go_gonggaoPanel.GetComponent<TweenPosition>());

            // State 5 lines show in the separate PvP label, one at a time.
            s.Server.Push(88, "{\"state\": 5, \"info\": \"Player20004 won the arena\"}");
            Assert.True(s.WaitFor(() => m.label_PvpGongGao.text == "Player20004 won the arena"));
            // Both lines arrive while the 20004 line is still showing, so they are queued.
            s.Server.Push(88, "{\"state\": 5, \"info\": \"Player20005 won the arena\"}");
            s.Server.Push(88, "{\"state\": 5, \"info\": \"PK: Player20001 has entered a duel\"}");
            // After one second the first line is still showing: a queued line does not replace it
            // straight away.
            s.Run("wait 1");
            Assert.Equal("Player20004 won the arena", m.label_PvpGongGao.text);
            // The wait of up to 12 covers the time the current line stays up.
            Assert.True(s.WaitFor(() => m.label_PvpGongGao.text != "Player20004 won the arena", 12));
            // The "PK:" line pushed last is shown before the 20005 line pushed earlier, so PK
            // lines go to the front of the queue.
            Assert.Equal("PK: Player20001 has entered a duel", m.label_PvpGongGao.text);
        }
    }

    // ---------------------------------------------------------------- first recharge

    [Fact]
    public void TheFirstRechargeOfferShowsItsCardAndLeadsToTheRechargePage()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenShouChong");
            Assert.True(s.WaitFor(() => Shown<ShouChongWnd>()));
            // The card button opens the card details over the offer.
            s.Run("click ShouChongWnd OnClickCard");
            Assert.True(s.WaitFor(() => Shown<CardsInfoWnd>() && s.Run("show CardsInfoWnd").Contains("label_name1 \"Golden Phoenix\"")));

            // The recharge button closes the offer and opens the store.
            s.Run("click ShouChongWnd OnClickChongZhi");
            Assert.True(s.WaitFor(() => Hidden<ShouChongWnd>() && Shown<StoreWnd>()));
            // The store's row named "1" is the 60 gems package.
            Assert.Contains("label_name \"60 gems\"", s.Run("show StoreWnd/grid/1"));
        }
    }

    // ---------------------------------------------------------------- activities

    [Fact]
    public void TheBannerShowsAfterLogin_AndTheListClaimsTheHourlyGems()
    {
        using (Session s = Main())
        {
            // The activity banner shows by itself after login.
            Assert.True(s.WaitFor(() => s.Run("show AutoActivityShow").Contains("lab \"Spring festival\"")));
            s.Run("click MainWnd OnClickOpenActivity");
            // Three activities come from the shipped reply.
            Assert.True(s.WaitFor(() => Shown<ActivityWnd>() && Window<ActivityWnd>.instance.grid.transform.childCount == 3));
            s.Run("wait 0.1");
            Assert.Equal("Events", Window<ActivityWnd>.instance.label_title.text);
            ActivityItem[] rows = Window<ActivityWnd>.instance.grid.GetComponentsInChildren<ActivityItem>();
            Assert.Equal("Free gems every hour", rows[0].label_desc.text);
            // The countdown starts just under an hour, so only its "00:59:5" prefix is checked,
            // which leaves room for a few seconds of delay.
            Assert.StartsWith("00:59:5", rows[0].cdlab.GetComponent<UILabel>().text);
            Assert.Equal("Claim", rows[0].btnLab.text);
            Assert.Equal("Go", rows[1].btnLab.text);
            // The world boss row has no countdown, so its label is hidden at alpha 0.
            Assert.Equal(0f, rows[1].cdlab.GetComponent<UILabel>().alpha);
            Assert.Equal("Claim", rows[2].label_desc1.text);

            // Claims the hourly gems from row 0.
            rows[0].SendMessage("onBtnClick");
            Assert.True(s.WaitFor(() => Dialog() == "You received 50 gems."));
            // 500 plus the 50 gems named in the dialog makes 550.
            Assert.Equal(550, (int)User().Masonry);
        }
    }

    [Fact]
    public void TheWorldBossShortcutClosesTheListAndOpensTheBoss()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenActivity");
            Assert.True(s.WaitFor(() => Window<ActivityWnd>.instance.grid.transform.childCount == 3));
            s.Run("wait 0.1");
            // Row 1 is the "Go" row; its action closes the list and opens the boss window.
            Row(Window<ActivityWnd>.instance.grid, 1).SendMessage("onBtnClick");
            Assert.True(s.WaitFor(() => Shown<WordBossWnd>() && Hidden<ActivityWnd>()));
        }
    }

    [Fact]
    public void TheCardGiftShowsTheCardsAndAddsThem()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenActivity");
            Assert.True(s.WaitFor(() => Window<ActivityWnd>.instance.grid.transform.childCount == 3));
            s.Run("wait 0.1");
            // Row 2 is the card gift.
            ActivityItem gift = Row(Window<ActivityWnd>.instance.grid, 2).GetComponent<ActivityItem>();
            int cards = Singleton<UserInfoManager>.instance.cardGroupData.Cards.Count;
            gift.SendMessage("onBtnClick");
            // After the claim, the row's label changes from "Claim" to "Claimed".
            Assert.True(s.WaitFor(() => gift.label_desc1.text == "Claimed"));
            Assert.True(s.WaitFor(() => Shown<CardsInfoWnd>() && s.Run("show CardsInfoWnd").Contains("label_name1 \"Tide Serpent\"")));
            // The gift adds two cards to the collection.
            Assert.Equal(cards + 2, Singleton<UserInfoManager>.instance.cardGroupData.Cards.Count);
        }
    }

    [Fact]
    public void ARefusedClaimIsOnlyLogged()
    {
        // get_activity_type1 is the request used by the hourly claim in row 0; here it is refused.
        using (Session s = Main(Session.Responses("get_activity_type1", "{\"data\": null, \"error\": \"Come back later.\"}")))
        {
            s.Run("click MainWnd OnClickOpenActivity");
            Assert.True(s.WaitFor(() => Window<ActivityWnd>.instance.grid.transform.childCount == 3));
            s.Run("wait 0.1");
            Row(Window<ActivityWnd>.instance.grid, 0).SendMessage("onBtnClick");
            s.Run("wait 0.5");
            // Unlike the other refusals in this file, this one shows no dialog.
            Assert.NotEqual("Come back later.", Dialog());
            // Gems stay at 500 after the refusal.
            Assert.Equal(500, (int)User().Masonry);
        }
    }

    // ---------------------------------------------------------------- friends

    [Fact]
    public void TheFriendsListShowsSlotsAPageCountAndDetails()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenFriend");
            // Slot 5 filled with Player20006 means the first page of six is fully drawn.
            Assert.True(s.WaitFor(() => Shown<FriendWnd>() && Window<FriendWnd>.instance.frienditems[5].label_name.text == "Player20006"));
            FriendWnd w = Window<FriendWnd>.instance;
            // Seven friends in six slots make two pages.
            Assert.Equal("1/2", w.label_page.text);
            Assert.Equal("Lv 18", w.frienditems[0].label_lv.text);
            Assert.True(w.frienditems[1].sprite_str.enabled);   // 20002 sent a gift
            Assert.False(w.frienditems[0].sprite_str.enabled);
            Assert.True(w.frienditems[2].sprite_new.enabled);   // 20003 is new
            Assert.False(w.frienditems[0].sprite_new.enabled);

            // Clicking a slot opens the option menu for that friend.
            s.Run("click FriendWnd/frienditems0");
            Assert.True(w.option.gameObject.activeSelf);
            // The info view replaces the option menu and shows the friend's strength, cost, wins,
            // losses and win rate.
            s.Run("click FriendWnd OnClickXinxi");
            Assert.True(w.info.gameObject.activeSelf && !w.option.gameObject.activeSelf);
            Assert.Equal("40/60", w.label_ti.text);
            Assert.Equal("32", w.label_cost.text);
            Assert.Equal("12", w.label_sheng.text);
            Assert.Equal("8", w.label_fu.text);
            // Twelve wins and eight losses give 60%.
            Assert.Equal("60%", w.label_shenglv.text);
        }
    }

    [Fact]
    public void PagingStopsAtBothEnds()
    {
        using (Session s = Main())
        {
            FriendWnd w = Window<FriendWnd>.instance;
            // Left on the first page is ignored; the fixed wait checks that the page label stays
            // put.
            s.Run("click MainWnd OnClickOpenFriend", "click FriendWnd OnClickLeft", "wait 0.5");
            Assert.Equal("1/2", w.label_page.text);
            s.Run("click FriendWnd OnClickRight");
            // The second page holds only the seventh friend, Player20007.
            Assert.True(s.WaitFor(() => w.label_page.text == "2/2" && w.frienditems[0].label_name.text == "Player20007"));
            // The slots that are not needed on that page are hidden.
            Assert.False(w.frienditems[1].gameObject.activeSelf);
            // Right on the last page is ignored too.
            s.Run("click FriendWnd OnClickRight", "wait 0.5");
            Assert.Equal("2/2", w.label_page.text);
            s.Run("click FriendWnd OnClickLeft");
            Assert.True(s.WaitFor(() => w.label_page.text == "1/2"));
            // Going back to page 1 shows all six slots again.
            Assert.True(w.frienditems[5].gameObject.activeSelf);
        }
    }

    [Fact]
    public void AnEmptyListShowsNoSlots()
    {
        string none = "{\"data\": {\"list\": [], \"max\": 30, \"giftsday\": \"2024-05-01T00:00:00\", \"mygifts\": [], \"togifts\": [], \"togiftsmax\": 10, \"removes\": [], \"newfriends\": []}}";
        // Main returns only after friendInfo exists, so this empty list is already applied without
        // opening the window.
        using (Session s = Main(Session.Responses("get_friend_info", none)))
        {
            FriendWnd w = Window<FriendWnd>.instance;
            // With no friends there are zero pages, but the current page still reads 1.
            Assert.Equal("1/0", w.label_page.text);
            Assert.True(w.frienditems.All(i => !i.gameObject.activeSelf));
        }
    }

    [Fact]
    public void ClickingANewFriendClearsItsNewMark()
    {
        using (Session s = Main())
        {
            FriendWnd w = Window<FriendWnd>.instance;
            s.Run("click MainWnd OnClickOpenFriend");
            Assert.True(s.WaitFor(() => w.frienditems[2].sprite_new.enabled));
            // Clicking the new friend's slot clears the mark on screen and in
            // friendInfo.newfriends.
            s.Run("click FriendWnd/frienditems2");
            Assert.True(s.WaitFor(() => !w.frienditems[2].sprite_new.enabled));
            Assert.DoesNotContain(20003, w.friendInfo.newfriends);
        }
    }

    [Fact]
    public void AWaitingGiftOpensTheGiftDialog_CollectingAddsStrength_AndGivingSends()
    {
        // The log is opened first so that it captures every request this session sends.
        using (ServerLog log = new ServerLog())
        using (Session s = Main())
        {
            FriendWnd w = Window<FriendWnd>.instance;
            s.Run("click MainWnd OnClickOpenFriend");
            Assert.True(s.WaitFor(() => w.frienditems[1].sprite_str.enabled));
            // Clicking a friend who has sent a gift opens the gift dialog, not the option menu.
            s.Run("click FriendWnd/frienditems1");
            Assert.True(s.WaitFor(() => Shown<FriendZengLiWnd>()));
            // The dialog offers both giving and collecting for this friend.
            Assert.True(Window<FriendZengLiWnd>.instance.button_zeng.activeSelf && Window<FriendZengLiWnd>.instance.button_ling.activeSelf);
            s.Run("click FriendZengLiWnd OnClickLingqu");
            // Collecting adds 1 to strength, taking 50 to 51.
            Assert.True(s.WaitFor(() => (int)Singleton<UserInfoManager>.instance.strengthInfo.Strength == 51));
            Assert.True(s.WaitFor(() => Hidden<FriendZengLiWnd>()));

            // Friend 0 has sent nothing, so the gift dialog is opened through the option menu.
            s.Run("click FriendWnd/frienditems0", "click FriendWnd OnClickZengli");
            Assert.True(s.WaitFor(() => Shown<FriendZengLiWnd>()));
            s.Run("click FriendZengLiWnd OnClickZengli");
            // Giving sends gifts_friend once; the earlier collect sent get_gifts once.
            Assert.True(s.WaitFor(() => log.Count("gifts_friend") == 1));
            Assert.Equal(1, log.Count("get_gifts"));
        }
    }

    [Fact]
    public void GivingIsHiddenForAFriendGivenToToday()
    {
        // giftsday is built from today's date and togifts holds 20001, so the gift already counts
        // as given today whenever the test runs.
        string given = "{\"data\": {\"list\": [20001], \"max\": 30, \"giftsday\": \"" + DateTime.Now.ToString("yyyy-MM-dd") + "T00:00:00\", \"mygifts\": [], \"togifts\": [20001], \"togiftsmax\": 10, \"removes\": [], \"newfriends\": []}}";
        using (Session s = Main(Session.Responses("get_friend_info", given)))
        {
            s.Run("click MainWnd OnClickOpenFriend");
            Assert.True(s.WaitFor(() => Window<FriendWnd>.instance.frienditems[0].label_name.text == "Player20001"));
            s.Run("click FriendWnd/frienditems0", "click FriendWnd OnClickZengli");
            Assert.True(s.WaitFor(() => Shown<FriendZengLiWnd>()));
            // The give button is hidden because of the gift already given today.
            Assert.False(Window<FriendZengLiWnd>.instance.button_zeng.activeSelf);
        }
    }

    /// <summary>
    /// A friend who sent nothing offers no collect; once 20001 is removed, the slot that showed
    /// new 20003 shows 20004 unmarked.
    /// </summary>
    [Fact]
    public void OnlyAGiftIsCollected_AndTheNewMarkGoesWithItsFriend()
    {
        using (Session s = Main())
        {
            FriendWnd w = Window<FriendWnd>.instance;
            s.Run("click MainWnd OnClickOpenFriend");
            Assert.True(s.WaitFor(() => w.frienditems[2].sprite_new.enabled));
            // Opens the gift dialog for friend 0, who sent nothing.
            s.Run("click FriendWnd/frienditems0", "click FriendWnd OnClickZengli");
            Assert.True(s.WaitFor(() => Shown<FriendZengLiWnd>()));
            // With no gift from this friend there is nothing to collect.
            Assert.False(Window<FriendZengLiWnd>.instance.button_ling.activeSelf);

            // Removes friend 0 and confirms, which shifts every later friend one slot up.
            s.Run("click FriendWnd OnClickShanchu", "click SystemInfoWnd OnClickSure");
            // Slot 2 now shows 20004 and not the new friend 20003.
            Assert.True(s.WaitFor(() => w.frienditems[2].label_name.text == "Player20004"));
            // The new mark belongs to 20003 and not to the slot, so it is cleared here.
            Assert.False(w.frienditems[2].sprite_new.enabled);
        }
    }

    [Fact]
    public void RemovingAFriendAsksFirst()
    {
        using (ServerLog log = new ServerLog())
        using (Session s = Main())
        {
            FriendWnd w = Window<FriendWnd>.instance;
            s.Run("click MainWnd OnClickOpenFriend");
            Assert.True(s.WaitFor(() => w.frienditems[0].label_name.text == "Player20001"));
            // The option menu stays on friend 0 while the removal is asked about.
            s.Run("click FriendWnd/frienditems0", "click FriendWnd OnClickShanchu");
            // A confirmation dialog appears before any request is sent.
            Assert.Equal("Remove this friend?", Dialog());
            // Closing the dialog cancels: no remove_friend request is logged and 20001 stays in
            // the list.
            s.Run("click SystemInfoWnd OnClickClose", "wait 0.5");
            Assert.Equal(0, log.Count("remove_friend"));
            Assert.Contains(20001, w.friendInfo.list);

            // The option menu still has friend 0 selected, so this confirms removing 20001.
            s.Run("click FriendWnd OnClickShanchu", "click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => !w.friendInfo.list.Contains(20001)));
            Assert.True(s.WaitFor(() => w.frienditems[0].label_name.text == "Player20002"));
            // Six friends remain, which fits on one page.
            Assert.Equal("1/1", w.label_page.text);
        }
    }

    [Fact]
    public void AFriendFoundBySearchIsAdded()
    {
        using (Session s = Main())
        {
            FriendWnd w = Window<FriendWnd>.instance;
            AddFriendWnd a = Window<AddFriendWnd>.instance;
            // Going to page 2 first shows that a newly added friend appears on the page being
            // viewed.
            s.Run("click MainWnd OnClickOpenFriend", "click FriendWnd OnClickRight");
            Assert.True(s.WaitFor(() => w.label_page.text == "2/2"));
            s.Run("click FriendWnd OnClickAdd");
            // Opening the window lists three suggested players.
            Assert.True(s.WaitFor(() => Shown<AddFriendWnd>() && a.grid.transform.childCount == 3
                && s.Run("show AddFriendWnd/grid").Contains("label_name \"Player20010\"")));
            // Each suggestion shows its win rate and rank.
            Assert.Contains("label_shenglv \"Wins 60%\"\n    label_rank \"Rank 11\"", s.Run("show AddFriendWnd/grid"));

            // Searching for "Player2" gives one result, Player20009.
            s.Run("type AddFriendWnd/input_text Player2", "click AddFriendWnd OnClickFind");
            Assert.True(s.WaitFor(() => a.grid.transform.childCount == 1 && a.grid.GetComponentInChildren<AddFriendItem>().label_name.text == "Player20009"));
            // The click selects the only result, and the add button then sends that selection.
            s.Run("click AddFriendWnd/grid/AddFriendItem(Clone)", "click AddFriendWnd OnClickAddFriend");
            Assert.True(s.WaitFor(() => w.friendInfo.list.Contains(20009)));
            // Page 2 now holds 20007 and the new 20009, in slot 1.
            Assert.True(s.WaitFor(() => w.frienditems[1].label_name.text == "Player20009"));
        }
    }

    [Fact]
    public void AnEmptySearchOrNoSelectionSendsNothing_AndRefreshDrawsAgain()
    {
        using (ServerLog log = new ServerLog())
        using (Session s = Main())
        {
            AddFriendWnd a = Window<AddFriendWnd>.instance;
            // The add window opens without the friend window being open.
            s.Run("click FriendWnd OnClickAdd");
            Assert.True(s.WaitFor(() => a.grid.transform.childCount == 3));
            // Find with an empty search box and Add with no row selected both return without
            // sending a request.
            s.Run("click AddFriendWnd OnClickFind", "click AddFriendWnd OnClickAddFriend", "wait 0.5");
            Assert.Equal(0, log.Count("find_friends"));
            Assert.Equal(0, log.Count("add_friend"));

            // The current first row is kept so the test can check that refresh destroys it.
            GameObject old = Row(a.grid, 0);
            s.Run("click AddFriendWnd OnClickRefresh");
            // Two randonfind_friends requests are logged: one when the window opened and one from
            // the refresh.
            Assert.True(s.WaitFor(() => log.Count("randonfind_friends") == 2));
            // The reply's rows take the old ones' place.
            Assert.True(s.WaitFor(() => old == null && a.grid.transform.childCount == 3));
        }
    }

    // ---------------------------------------------------------------- chat

    [Fact]
    public void ChatJoinsWithTheBacklog_SendsPublicAndPrivateLines()
    {
        using (ServerLog log = new ServerLog())
        using (Session s = Main())
        {
            ChatExWnd c = Window<ChatExWnd>.instance;
            // Opening chat joins the channel and shows the backlog.
            s.Run("click ChatExWnd To");
            Assert.True(s.WaitFor(() => s.Run("show ChatExWnd/grid").Contains("[World] [ff4444]Player20002[-]:Hello everyone!")));
            Assert.Contains("[World] [ff4444]Player20001[-]:Anyone up for a duel?", s.Run("show ChatExWnd/grid"));

            // The filter replaces "damn" with asterisks before the line is shown.
            s.Run("type ChatExWnd/mInput Hello damn world", "click ChatExWnd OnClickSend");
            Assert.True(s.WaitFor(() => s.Run("show ChatExWnd/grid").Contains("[World] [ff4444]player1[-]:Hello **** world")));
            // The input box is cleared after sending.
            Assert.Equal("", c.mInput.text);

            // Clicking the first chat line, which is from Player20001, makes that player the
            // private target.
            s.Run("click ChatExWnd/grid/ChatItem(Clone)");
            Assert.Equal("Player20001", c.label_channl.text);
            s.Run("type ChatExWnd/mInput See you", "click ChatExWnd OnClickSend");
            // The private reply from Player20001 and the player's own line are both shown with the
            // private format.
            Assert.True(s.WaitFor(() => s.Run("show ChatExWnd/grid").Contains("[Private] [-][ff4444]Player20001 said to me[-]:[009933]Got it, thanks![-]")));
            Assert.Contains("[Private] [-][ff4444]I said to Player20001[-]:[009933]See you[-]", s.Run("show ChatExWnd/grid"));

            // "From" folds the chat away: the open button appears and the moving panel is removed.
            s.Run("click ChatExWnd From");
            Assert.True(s.WaitFor(() => GameObject.Find("ChatExWnd/button_open") != null));
            Assert.Null(GameObject.Find("ChatExWnd/moveObject"));
            // One join_chat_channel request is logged for the whole session.
            Assert.Equal(1, log.Count("join_chat_channel"));
        }
    }

    [Fact]
    public void TextOfOnlySymbolsSendsNothing()
    {
        using (ServerLog log = new ServerLog())
        using (Session s = Main())
        {
            ChatExWnd c = Window<ChatExWnd>.instance;
            s.Run("click ChatExWnd To");
            // The two backlog lines show before the test sends anything.
            Assert.True(s.WaitFor(() => c.grid.transform.childCount == 2));
            // The text is made only of NGUI colour tags, so there is nothing to send.
            s.Run("type ChatExWnd/mInput [ff0000][-]", "click ChatExWnd OnClickSend", "wait 0.5");
            Assert.Equal(0, log.Count("send_chatex"));
            // No line was added; the grid still holds only the backlog.
            Assert.Equal(2, c.grid.transform.childCount);
        }
    }

    [Fact]
    public void LeavingTheHubLeavesTheChannel()
    {
        using (ServerLog log = new ServerLog())
        using (Session s = Main())
        {
            // The channel is joined when the hub opens, even though the chat was never opened.
            Assert.True(s.WaitFor(() => log.Count("join_chat_channel") == 1));
            // A state 0 push signs the player out, shown by the dialog below.
            s.Server.Push(88, "{\"state\": 0, \"info\": \"\"}");
            Assert.True(s.WaitFor(() => Dialog() == "You were signed out."));
            s.Run("click SystemInfoWnd OnClickSure");
            // Confirming the dialog loads the Login scene.
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Login"));
            // Leaving the hub sends a single leave_chat_channel request.
            Assert.True(s.WaitFor(() => log.Count("leave_chat_channel") == 1));
        }
    }
}
