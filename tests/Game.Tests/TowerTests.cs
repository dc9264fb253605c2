/*
 * Drives the climbing tower and the world boss through Session clicks against canned server
 * answers, checking dice, gems, strength, the piece's box and which window is shown. Hub signs in
 * and waits for the hub; Board and WordBoss open the screens from there; WinFight plays a fight to
 * its reward and back to Main. Run, Boss and the constants each build one request's answer, so a
 * test changes only the values it checks and takes the rest from the shipped defaults. Info and
 * Gems read the state that the answers are compared against after each action.
 */
using System.IO;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The climbing tower (map, info, board, dice, reset, over window) and the world boss, clicked as
/// the scene's buttons do. player1 is Lv 20 with 500 gems and 50 strength; the shipped towers are
/// "Tower of Dawn" (Lv 1, 8 route tiles, reset 50 gems) and "Tower of Dusk" (Lv 25); the shipped
/// run stands on tile 1 with 5 dice, 1 free chosen die and 1 free reset, bosses on tiles 3 and 7,
/// and the dice roll 3, 3, then 1. The shipped world boss is first joined for strength (5), then
/// for gems (20).
/// </summary>
public class TowerTests
{
    /// <summary>
    /// Signs in once the login scene's loading screen has faded out (a scene load asked for before
    /// that never starts) and waits until the hub has opened.
    /// </summary>
    static Session Hub(string responses = null)
    {
        Session s = new Session(responses: responses);
        // Also waiting for a non-empty user label means sign-in has finished before Start is
        // clicked.
        Assert.True(s.WaitFor(() => Application.loadedLevelName == "Login" && Window<LoadingWnd>.instance != null
            && !Window<LoadingWnd>.instance.panel1.enabled && Window<LoginWnd>.instance.label_user.text != ""));
        s.Run("click LoginWnd/button_start");
        // The first level item in the hub's drag panel marks the hub as built, waited for up to 20
        // seconds.
        Assert.True(s.WaitFor(() => GameObject.Find("MainWnd/Level_DragPanel/Grid/1") != null, 20));
        return s;
    }


    /// <summary>An into_ct / reset_ct answer.</summary>
    static string Run(int cur, int dice, int nDice, int freeCDice, int cDice, int freeReset)
    {
        // cur becomes CurDiceCount (the tile the piece stands on), dice the dice left, nDice and
        // cDice set the prices of a bought die and a paid chosen die, and freeCDice and freeReset
        // the free uses; the bosses are always on tiles 3 and 7.
        return "{\"data\": {\"CurDiceCount\": " + cur + ", \"BossIndexs\": [{\"ID\": 1005, \"Index\": 3}, {\"ID\": 1007, \"Index\": 7}], \"Dice\": " + dice
            + ", \"NDice\": " + nDice + ", \"FreeCDice\": " + freeCDice + ", \"CDice\": " + cDice + ", \"FreeResect\": " + freeReset + "}}";
    }

    /// <summary>player1 with 10 gems.</summary>
    const string PoorPlayer = "{\"data\": {\"SN\": 10001, \"NickName\": \"{nickname}\", \"Sex\": \"0\", \"Head\": 6001, \"Lv\": 20, \"Exp\": 300, \"ExpMax\": 1000, \"Hp\": 5000, \"Gold\": 5000, \"Masonry\": 10, \"EMasonry\": 0, \"Magic\": 10, \"Guide\": 11}}";
    /// <summary>get_user_strength answers: 1 and 50 strength.</summary>
    const string Tired = "{\"data\": {\"Strength\": 1, \"StrengthMax\": 60}}";
    const string Rested = "{\"data\": {\"Strength\": 50, \"StrengthMax\": 60}}";

    /// <summary>A get_wordboss_info answer (join fee 5 strength).</summary>
    static string Boss(int hp, int againFee)
    {
        // hp is the boss's current HP out of 100000, and 0 means it is dead; againFee is the price
        // in gems after the first fight.
        return "{\"data\": {\"TopTen\": [], \"TotalTopTen\": [], \"Description\": \"d\", \"InitHp\": 100000, \"Hp\": " + hp
            + ", \"TotalKill\": 0, \"Kill\": 0, \"JoinFee\": 5, \"AgainFee\": " + againFee + "}}";
    }

    static string Dialog()
    {
        return Window<SystemInfoWnd>.instance.label_info.text;
    }

    static bool Shown<T>() where T : MonoBehaviour
    {
        // Stricter than StartTests: a window counts as shown only when its fade-in is almost done,
        // so nothing mid-tween gets clicked.
        return Window<T>.instance.GetComponent<UIPanel>().alpha > 0.99f;
    }

    static int Gems()
    {
        // Masonry holds the gem count, 500 for player1 unless PoorPlayer is served.
        return Singleton<UserInfoManager>.instance.userInfo.Masonry;
    }

    static CTGameInfo Info()
    {
        return Singleton<CTManager>.instance.ctGameInfo;
    }

    /// <summary>Hub → tower map → the first tower's info → Challenge; waits until the piece stands and the dice may roll.</summary>
    static void Board(Session s)
    {
        // The first CTMap clone is the Tower of Dawn, the tower player1's level allows; the last
        // wait also accepts the over window, for runs that start at the route's end.
        s.Run("click MainWnd OpenClimbingTowerMapWnd");
        Assert.True(s.WaitFor(() => Shown<ClimbingTowerMapWnd>()));
        s.Run("click ClimbingTowerMapWnd/grid/CTMap(Clone)");
        Assert.True(s.WaitFor(() => Shown<ClimbingTowerInfoWnd>()));
        s.Run("click ClimbingTowerInfoWnd OnClickChallenge");
        Assert.True(s.WaitFor(() => Window<ClimbingTowerWnd>.instance.dice.canDice || Shown<ClimbingTowerOverWnd>()));
    }

    /// <summary>Hub → activities → the world boss row (type 2, Limit "10") → its Go button.</summary>
    static void WordBoss(Session s)
    {
        s.Run("click MainWnd OnClickOpenActivity");
        // Waits until all three activity rows exist before clicking the boss row's button.
        Assert.True(s.WaitFor(() => Window<ActivityWnd>.instance.grid.transform.childCount == 3));
        s.Run("click ActivityWnd/grid/ActivityItem(Clone)#2 onBtnClick");
        // A label_bosshp text that differs from its cacheText is taken as the sign that the boss
        // info has arrived.
        Assert.True(s.WaitFor(() => Window<WordBossWnd>.instance.label_bosshp.text != Window<WordBossWnd>.instance.label_bosshp.cacheText));
    }

    /// <summary>combat_check's answer: the first round ends the fight with a win.</summary>
    const string Won = "{\"data\": {\"reward\": {\"win\": true, \"pr\": {\"exp\": 50, \"gold\": 200}}}}";

    /// <summary>
    /// Begins the fight's first round (until it runs), clicks its reward away and waits until the hub
    /// scene's loading screen has faded out (before that its windows have not closed themselves yet).
    /// </summary>
    static void WinFight(Session s)
    {
        CombatWnd combat = null;
        // combat is captured inside the condition so later waits use the same window; round 1, own
        // turn and a hidden begin button mean the fight waits to start, up to 40 seconds.
        Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat" && (combat = Window<CombatWnd>.instance) != null
            && (int)combat.Round == 1 && combat.Self && !combat.button_beginCombat.activeSelf, 40));
        // The click is repeated on every poll until Run returns no refusal and the fight is
        // running.
        Assert.True(s.WaitFor(() => s.Run("click CombatWnd OnClickCombatBegin") == "" && combat.CombatIng));
        Assert.True(s.WaitFor(() => Shown<CombatRewardWnd>(), 40));
        // Clicking the reward window leaves the fight, heading back to Main.
        s.Run("click CombatRewardWnd");
        Assert.True(s.WaitFor(() => Application.loadedLevelName == "Main" && Window<LoadingWnd>.instance != null
            && !Window<LoadingWnd>.instance.panel1.enabled, 20));
    }

    [Fact]
    public void TheTowerMapLeadsThroughTheInfoToTheBoard_AndARollWalksToAFight()
    {
        using (Session s = Hub())
        {
            s.Run("click MainWnd OpenClimbingTowerMapWnd");
            Assert.True(s.WaitFor(() => Shown<ClimbingTowerMapWnd>()));
            // The map fills in after it shows, so the second tower's tips are polled; its Lv 25 is
            // above player1's 20, and its click is refused.
            Assert.True(s.WaitFor(() => s.Run("show ClimbingTowerMapWnd/grid/CTMap(Clone)#2").Contains("label_tips \"Lv 25\"")));
            Assert.Contains("label_name \"Tower of Dusk\"", s.Run("show ClimbingTowerMapWnd/grid/CTMap(Clone)#2"));
            Assert.StartsWith("click refused", s.Run("click ClimbingTowerMapWnd/grid/CTMap(Clone)#2"));
            // The first tower's label_tips stays empty, since player1 meets its Lv 1.
            Assert.Contains("label_name \"Tower of Dawn\"\n  label_tips\n", s.Run("show ClimbingTowerMapWnd/grid/CTMap(Clone)"));

            s.Run("click ClimbingTowerMapWnd/grid/CTMap(Clone)");
            Assert.True(s.WaitFor(() => Window<ClimbingTowerInfoWnd>.instance.label_say.text == "Climb if you dare."));
            Assert.Equal("Tower of Dawn", Window<ClimbingTowerInfoWnd>.instance.label_name.text);
            // The info window's grid children are named by boss ID; 1006 is waited for, then 1005
            // must also be there.
            Assert.True(s.WaitFor(() => GameObject.Find("ClimbingTowerInfoWnd/grid/1006") != null));
            Assert.NotNull(GameObject.Find("ClimbingTowerInfoWnd/grid/1005"));

            s.Run("click ClimbingTowerInfoWnd OnClickChallenge");
            Assert.True(s.WaitFor(() => Window<ClimbingTowerWnd>.instance.dice.canDice));
            string board = s.Run("show ClimbingTowerWnd");
            // Box 0003 carries boss sprite 1005, as the into_ct answer puts boss 1005 on index 3.
            Assert.Contains("0003\n      sprite_bg <W-47>\n      sprite_boss <1005>", board);
            Assert.Contains("label_freedice \"Dice: 5\"", board);
            Assert.Contains("label_freecdice \"Free chosen dice: 1\"", board);
            // The box index is CurDiceCount minus one: tile 1 is index 0, and the roll of 3 takes
            // CurDiceCount to 4 and the piece to index 3.
            Assert.Equal(0, Window<ClimbingTowerWnd>.instance.masterBox.currentBox.index);

            s.Run("click ClimbingTowerWnd/dice");
            Assert.True(s.WaitFor(() => Window<ClimbingTowerWnd>.instance.label_freedice.text == "Dice: 4"));
            Assert.Equal(4, (int)Info().CurDiceCount);
            Assert.True(s.WaitFor(() => Window<ClimbingTowerWnd>.instance.masterBox.currentBox.index == 3));
            // Index 3 holds a boss, so landing there loads Combat against the tower guard.
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat"));
            Assert.True(Singleton<CTManager>.instance.isIntoCombat);
            Assert.Equal("Tower Guard", Singleton<CombatManager>.instance.current.DefenderDto.UserName);
        }
    }

    [Fact]
    public void TheBossActivityShowsTheBoss_AndStrengthJoinsTheFight()
    {
        using (Session s = Hub())
        {
            WordBoss(s);
            WordBossWnd boss = Window<WordBossWnd>.instance;
            Assert.True(s.WaitFor(() => Shown<WordBossWnd>()));
            // HP shows the answer's Hp over InitHp; the strength button shows the join fee 5, as
            // no fight has been joined yet.
            Assert.Equal("Boss HP 65000/100000", boss.label_bosshp.text);
            Assert.Equal("Your kills: 0", boss.label_kill.text);
            Assert.Equal("All kills: 11", boss.label_totalkill.text);
            Assert.True(boss.button_tili.activeSelf);
            Assert.False(boss.button_zuanshi.activeSelf);
            Assert.Equal("5", boss.label_tili.text);

            s.Run("click WordBossWnd OnClickShowJiri");
            // The daily list fills wbris1 and leaves wbris2 empty, as the shipped answer holds one
            // entry.
            Assert.Contains("wbris1\n    lable_name \"Player20002\"\n    label_kill \"27\"\n  wbris2\n    lable_name \"\"", s.Run("show WordBossWnd"));
            s.Run("click WordBossWnd OnClickShuoMing");
            Assert.Equal("The titan wakes every evening. Hit it as often as you can.", Window<InfoWnd>.instance.label_info.text);

            s.Run("click WordBossWnd OnClickTiliTiaoZhan");
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat"));
            // isWordBossInto is a static flag that the boss window raises on entering its fight.
            Assert.True(WordBossWnd.isWordBossInto);
            Assert.Equal("Mountain Titan", Singleton<CombatManager>.instance.current.DefenderDto.UserName);
        }
    }

    /// <summary>
    /// The boss window opens with today's ranks in its rows (the scene's today box tells the
    /// window), and the total box shows the all-time ranks; opened again, it shows the new ranks.
    /// </summary>
    [Fact]
    public void TheBossWindowOpensWithTodaysRanks_AndTheTotalBoxShowsAllTime()
    {
        string info = "{\"data\": {\"TopTen\": [{\"s\": 20001, \"k\": 3, \"n\": \"Ann\"}], \"TotalTopTen\": [{\"s\": 20002, \"k\": 9, \"n\": \"Bob\"}], \"InitHp\": 100000, \"Hp\": 65000, \"JoinFee\": 5}}";
        string again = "{\"data\": {\"TopTen\": [{\"s\": 20003, \"k\": 5, \"n\": \"Cid\"}, {\"s\": 20001, \"k\": 4, \"n\": \"Ann\"}], \"InitHp\": 100000, \"Hp\": 60000, \"JoinFee\": 5}}";
        // The array serves the first answer when the window opens and the second when it opens
        // again.
        using (Session s = Hub(Session.Responses("get_wordboss_info", "[" + info + ", " + again + "]")))
        {
            WordBoss(s);
            Assert.Contains("wbris0\n    lable_name \"Ann\"\n    label_kill \"3\"\n  wbris1\n    lable_name \"\"", s.Run("show WordBossWnd"));
            // checkbos_zong switches the rows to TotalTopTen.
            s.Run("click WordBossWnd/checkbos_zong");
            Assert.Contains("wbris0\n    lable_name \"Bob\"\n    label_kill \"9\"", s.Run("show WordBossWnd"));
            // Back closes the window so WordBoss can open it again and fetch the second answer.
            s.Run("click WordBossWnd OnClickBack");
            WordBoss(s);
            // Polled, since the reopened window redraws only once the second answer arrives.
            Assert.True(s.WaitFor(() => s.Run("show WordBossWnd").Contains("wbris0\n    lable_name \"Cid\"\n    label_kill \"5\"\n  wbris1\n    lable_name \"Ann\"")));
        }
    }

    /// <summary>
    /// Cases: with a free chosen die the price is 0; without one, CDice 1, 2 and 4 price it at 50,
    /// 100 and 150 gems, and a confirm is asked first.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0)]
    [InlineData(0, 1, 50)]
    [InlineData(0, 2, 100)]
    [InlineData(0, 4, 150)]
    public void AChosenDieIsFreeWhileFreeCDiceLast_ElseItCostsGemsByCDiceAfterAConfirm(int freeCDice, int cDice, int price)
    {
        using (Session s = Hub(Session.Responses("into_ct", Run(1, 5, 0, freeCDice, cDice, 1))))
        {
            Board(s);
            // UseCDice2 picks a 2, so the piece goes from tile 1 to 3.
            s.Run("click ClimbingTowerWnd UseCDice2");
            if (price > 0)
            {
                Assert.Equal("Use a chosen die for " + price + " gems?", Dialog());
                s.Run("click SystemInfoWnd OnClickSure");
            }
            Assert.True(s.WaitFor(() => (int)Info().CurDiceCount == 3));
            Assert.Equal(500 - price, Gems());
            Assert.Equal(0, Info().FreeCDice);
            // A paid die raises CDice by one and a free one leaves it, while FreeCDice ends at 0
            // either way.
            Assert.Equal(price > 0 ? cDice + 1 : cDice, Info().CDice);
            Assert.Equal("Free chosen dice: 0", Window<ClimbingTowerWnd>.instance.label_freecdice.text);
        }
    }

    [Fact]
    public void AChosenDieIsCutToTheTilesLeft()
    {
        // use_cdice answers with an error echoing {num}: from tile 6 a chosen 6 is cut to 2, the
        // tiles left to 8.
        using (Session s = Hub(Session.Responses("into_ct", Run(6, 5, 0, 1, 0, 1), "use_cdice", "{\"error\": \"num {num}\"}")))
        {
            Board(s);
            s.Run("click ClimbingTowerWnd UseCDice6");
            Assert.True(s.WaitFor(() => Dialog() == "num 2"));
            // The refused request leaves the dice ready to roll.
            Assert.True(Window<ClimbingTowerWnd>.instance.dice.canDice);
        }
    }

    [Fact]
    public void ABoughtDieCostsGemsByNDiceAfterAConfirm()
    {
        // NDice 2 prices the bought die at 100 gems: Dice goes from 5 to 6, gems from 500 to 400,
        // NDice from 2 to 3.
        using (Session s = Hub(Session.Responses("into_ct", Run(1, 5, 2, 1, 0, 1))))
        {
            Board(s);
            s.Run("click ClimbingTowerWnd AddDice");
            Assert.Equal("Buy a die for 100 gems?", Dialog());
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Window<ClimbingTowerWnd>.instance.label_freedice.text == "Dice: 6"));
            Assert.Equal(400, Gems());
            Assert.Equal(3, Info().NDice);
        }
    }

    [Theory]
    [InlineData(1, "click ClimbingTowerWnd UseCDice1")]
    [InlineData(1, "click ClimbingTowerWnd AddDice")]
    [InlineData(1, "click ClimbingTowerWnd CTReset")]
    [InlineData(8, "click ClimbingTowerOverWnd OnClickReset")]
    public void WithoutTheGemsADieOrAResetOffersTheRechargeStore(int cur, string click)
    {
        string fail = "{\"error\": \"asked the server\"}";
        // PoorPlayer has 10 gems, below every price, and each paid request answers with a
        // different error, so the refusal must come before any request; cur 8 puts the run at the
        // end for the over window's reset.
        using (Session s = Hub(Session.Responses("get_user_info", PoorPlayer, "into_ct", Run(cur, 5, 0, 0, 0, 0),
            "use_cdice", fail, "add_dice", fail, "reset_ct", fail)))
        {
            Board(s);
            s.Run(click, "wait 0.5");
            Assert.Equal("Not enough gems.", Dialog());
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Shown<StoreWnd>()));
            // The store lists four rows, the count of the recharge table in TablesTests.
            Assert.Equal(4, Window<StoreWnd>.instance.grid.transform.childCount);
            Assert.Equal(10, Gems());
        }
    }

    [Theory]
    [InlineData("click ClimbingTowerWnd/dice")]
    [InlineData("click ClimbingTowerWnd UseCDice3")]
    public void UnderTwoStrengthTheDiceDoNotRoll(string click)
    {
        // Tired gives 1 strength, under two; after three seconds the tile, the dice and the free
        // chosen die are unchanged.
        using (Session s = Hub(Session.Responses("get_user_strength", Tired)))
        {
            Board(s);
            s.Run(click, "wait 0.5");
            Assert.Equal("Not enough strength.", Dialog());
            s.Run("wait 3");
            Assert.Equal(1, (int)Info().CurDiceCount);
            Assert.Equal(5, Info().Dice);
            Assert.Equal(1, Info().FreeCDice);
        }
    }

    [Fact]
    public void TheEndOfTheRouteOpensTheOverWindow_AndAFreeResetStartsAgain()
    {
        // Tile 8 with no dice is the route's end, so Board stops on the over window; a free reset
        // is left.
        using (Session s = Hub(Session.Responses("into_ct", Run(8, 0, 0, 0, 0, 1))))
        {
            Board(s);
            Assert.True(s.WaitFor(() => Shown<ClimbingTowerOverWnd>()));
            string over = s.Run("show ClimbingTowerOverWnd");
            Assert.Contains("label_lose \"The climb is over.\"", over);
            Assert.Contains("label_FreeReset \"Reset for free\"", over);
            Assert.DoesNotContain("You reached the top!", over);
            Assert.DoesNotContain("Reset for gems", over);
            Assert.False(Shown<ClimbingTowerWnd>());

            s.Run("click ClimbingTowerOverWnd OnClickReset");
            Assert.True(s.WaitFor(() => Window<ClimbingTowerWnd>.instance.dice.canDice));
            Assert.False(Shown<ClimbingTowerOverWnd>());
            Assert.Equal(1, (int)Info().CurDiceCount);
            Assert.Equal("Dice: 5", Window<ClimbingTowerWnd>.instance.label_freedice.text);
            // The free reset returns to tile 1 with 5 dice and takes no gems.
            Assert.Equal(500, Gems());
        }
    }

    [Theory]
    [InlineData(1, "3", false)]
    [InlineData(7, "1", true)]
    public void AfterATowerFightTheBoardOpensAgain_OrOnTheLastTileTheWonClimbEnds(int cur, string roll, bool end)
    {
        // Case one: from tile 1 a 3 reaches the boss at index 3, and the board reopens after the
        // win. Case two: from tile 7 a 1 reaches 8, the last tile, and the won climb ends.
        using (Session s = Hub(Session.Responses("into_ct", Run(cur, 5, 0, 1, 0, 1), "get_ct_dice", "{\"data\": \"" + roll + "\"}", "combat_check", Won)))
        {
            Board(s);
            s.Run("click ClimbingTowerWnd/dice");
            WinFight(s);
            if (end)
            {
                Assert.True(s.WaitFor(() => Shown<ClimbingTowerOverWnd>()));
                string over = s.Run("show ClimbingTowerOverWnd");
                Assert.Contains("label_success \"You reached the top!\"", over);
                Assert.DoesNotContain("The climb is over.", over);
                Assert.False(Shown<ClimbingTowerWnd>());
            }
            else
            {
                Assert.True(s.WaitFor(() => Shown<ClimbingTowerWnd>() && Window<ClimbingTowerWnd>.instance.dice.canDice));
                Assert.Equal(3, Window<ClimbingTowerWnd>.instance.masterBox.currentBox.index);
                Assert.Equal("Dice: 4", Window<ClimbingTowerWnd>.instance.label_freedice.text);
            }
            // CurDiceCount is cur plus the roll: 1 + 3 = 4, or 7 + 1 = 8.
            Assert.Equal(cur + int.Parse(roll), (int)Info().CurDiceCount);
        }
    }

    [Fact]
    public void ARollPastTheLastTileStopsThereAndFightsOnIt()
    {
        // From tile 7 a 3 would pass the end; the ctcombat_init error echoes {index}, showing the
        // fight is asked for at index 7.
        using (Session s = Hub(Session.Responses("into_ct", Run(7, 5, 0, 1, 0, 1), "get_ct_dice", "{\"data\": \"3\"}",
            "ctcombat_init", "{\"error\": \"tile {index}\"}")))
        {
            Board(s);
            s.Run("click ClimbingTowerWnd/dice");
            Assert.True(s.WaitFor(() => Dialog() == "tile 7"));
            Assert.Equal(7, Window<ClimbingTowerWnd>.instance.masterBox.currentBox.index);
        }
    }

    [Fact]
    public void AResetWithoutFreeResetsAsksForTheFeeAndTakesIt()
    {
        // Tile 4 with no free reset: the tower's 50-gem fee is asked, and afterwards the piece is
        // at index 0, on tile 1, with 450 gems.
        using (Session s = Hub(Session.Responses("into_ct", Run(4, 2, 0, 0, 0, 0))))
        {
            Board(s);
            s.Run("click ClimbingTowerWnd CTReset");
            Assert.Equal("Reset the tower for 50 gems?", Dialog());
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Window<ClimbingTowerWnd>.instance.masterBox.currentBox.index == 0));
            Assert.Equal(1, (int)Info().CurDiceCount);
            Assert.Equal(450, Gems());
        }
    }

    [Fact]
    public void AfterABossFightTheBossWindowOpensAgain_AndTheNextFightCostsGems()
    {
        // After one won boss fight the strength button gives way to the gem button at 20; a
        // strength click then does nothing, and gems start the fight.
        using (Session s = Hub(Session.Responses("combat_check", Won)))
        {
            WordBoss(s);
            s.Run("click WordBossWnd OnClickTiliTiaoZhan");
            WinFight(s);
            WordBossWnd boss = Window<WordBossWnd>.instance;
            Assert.True(s.WaitFor(() => Shown<WordBossWnd>() && boss.label_kill.text == "Your kills: 1"));
            Assert.False(boss.button_tili.activeSelf);
            Assert.True(boss.button_zuanshi.activeSelf);
            Assert.Equal("20", boss.label_zuanshi.text);
            s.Run("click WordBossWnd OnClickTiliTiaoZhan", "wait 0.5");
            Assert.Equal("Main", Application.loadedLevelName);
            s.Run("click WordBossWnd OnClickZuanshiTiaoZhan");
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat"));
        }
    }

    [Theory]
    [InlineData("get_user_strength", Tired, 64000, 0, "OnClickTiliTiaoZhan", "Not enough strength.")]
    [InlineData("get_user_info", PoorPlayer, 64000, 20, "OnClickZuanshiTiaoZhan", "Not enough gems.")]
    [InlineData("get_user_strength", Rested, 0, 0, "OnClickTiliTiaoZhan", "The boss is already dead.")]
    public void TheBossRefusesWithoutStrengthOrGems_OrWhenItIsDead(string request, string answer, int hp, int againFee, string click, string refusal)
    {
        // Each case changes one answer: 1 strength, 10 gems against a 20 fee, or a boss at 0 HP.
        // wordboss_combat_init answers with an error, so the expected refusal must come before
        // that request, and the scene stays Main.
        using (Session s = Hub(Session.Responses(request, answer, "get_wordboss_info", Boss(hp, againFee),
            "wordboss_combat_init", "{\"error\": \"asked the server\"}")))
        {
            WordBoss(s);
            s.Run("click WordBossWnd " + click, "wait 1");
            Assert.Equal(refusal, Dialog());
            Assert.Equal("Main", Application.loadedLevelName);
        }
    }
}
