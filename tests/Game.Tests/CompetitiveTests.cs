using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Competitive play: the ranked arena, the real-time PvP room, the score store, the energy bar and
/// the melee tournament, clicked as the scene's buttons do. player1 (sn 10001) has 500 gems, tier
/// 2 with 800 score, a PvP record of 7 wins in 10 with 120 medals and 3 of 7 energy; the rivals
/// are sn 20001-20003.
/// </summary>
public class CompetitiveTests
{
    /// <summary>
    /// What a new process starts with. The game keeps these in statics, and the tests share one
    /// process.
    /// </summary>
    static void Fresh()
    {
        UserInfoManager user = Singleton<UserInfoManager>.instance;
        user.loginData = null;
        user.userInfo = null;
        user.cardGroupData = null;
        user.strengthInfo = null;
        user.mapLevelInfo = null;
        user.pvpInfo = null;
        user.GameOptions = null;
        Global.loginSuccess = false;
        user.Guide_Index = 0;
        user.combatTrigger = CombatTrigger.None;
        user.upLevelResult = false;
        user.cacheUserInfo = null;
        user.cacheCardGroupData = null;
        user.MyRankInfo = null;
        Singleton<CombatManager>.instance.levelData = null;
        Singleton<CombatManager>.instance.levelInfo = null;
        Singleton<MeleeManager>.instance.meleePlayer = null;
        MapWnd.isOpen = false;
        MainWnd.firstIntoMainWnd = false;
        RankWnd.isRankIntoCombat = false;
        PvpRoomWnd.isPVPRoomIntoCombat = false;
        SportsWnd.isIntoMeleeWnd = false;
        ScoreStoreWnd.isNengliang = false;
    }

    /// <summary>Signs in and waits until the hub has its rank info and deck.</summary>
    static Session Main(string responses = null)
    {
        Fresh();
        Session s = new Session(responses: responses);
        // The loading screen takes the taps until it has faded out.
        Assert.True(s.WaitFor(() => Window<LoginWnd>.instance != null && Window<LoginWnd>.instance.label_user.text != "" && !Window<LoadingWnd>.instance.collider.enabled));
        Assert.Equal("", s.Run("click LoginWnd/button_start"));
        Assert.True(s.WaitFor(() => Loaded("Main") && Rank() != null && Cards() != null
            && Singleton<UserInfoManager>.instance.pvpInfo != null, 20));
        return s;
    }

    /// <summary>The scene's loading screen has faded out (a scene load asked for before that never starts).</summary>
    static bool Loaded(string scene)
    {
        return Application.loadedLevelName == scene && Window<LoadingWnd>.instance != null && !Window<LoadingWnd>.instance.panel1.enabled;
    }


    static string RankInfo(int dan, int waitCD)
    {
        return "{\"data\": {\"Score\": 800, \"Feats\": 350, \"Rank\": 12, \"Time\": \"2024-05-01T00:00:00\", \"WaitCD\": " + waitCD
            + ", \"Dan\": " + dan + ", \"FeatsMax\": 500, \"RCDM\": 20}}";
    }

    static string UserWith(int gems)
    {
        return "{\"data\": {\"SN\": 10001, \"NickName\": \"player1\", \"Sex\": \"0\", \"Head\": 6001, \"Lv\": 20, \"Exp\": 300, \"ExpMax\": 1000, \"Hp\": 5000, \"Gold\": 5000, \"Masonry\": "
            + gems + ", \"EMasonry\": 0, \"Magic\": 10, \"Guide\": 11}}";
    }

    static RankInfo Rank()
    {
        return Singleton<UserInfoManager>.instance.MyRankInfo;
    }

    static CardGroupData Cards()
    {
        return Singleton<UserInfoManager>.instance.cardGroupData;
    }

    static UserInfo User()
    {
        return Singleton<UserInfoManager>.instance.userInfo;
    }

    static string Dialog()
    {
        return Window<SystemInfoWnd>.instance.label_info.text;
    }

    static bool Shown<T>() where T : MonoBehaviour
    {
        return Window<T>.instance != null && Window<T>.instance.GetComponent<UIPanel>().alpha > 0.99f;
    }

    static bool Hidden<T>() where T : MonoBehaviour
    {
        return Window<T>.instance.GetComponent<UIPanel>().alpha <= 0f;
    }

    static string Text(string path)
    {
        GameObject go = GameObject.Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    /// <summary>Clicks begin-combat on each of our turns until the result window T is up.</summary>
    static bool FightTo<T>(Session s) where T : MonoBehaviour
    {
        return s.WaitFor(() =>
        {
            if (Application.loadedLevelName == "Combat" && Window<CombatWnd>.instance != null)
                s.Run("click CombatWnd OnClickCombatBegin");
            return Application.loadedLevelName == "Combat" && Shown<T>();
        }, 60);
    }

    static Session Arena(string responses = null)
    {
        Session s = Main(responses);
        s.Run("click MainWnd OpenSportWnd", "click SportsWnd OnClickOpenRankWnd");
        Assert.True(s.WaitFor(() => Shown<RankWnd>() && Text("RankWnd/2/label_name/label_name") == "Player20003"));
        // The window loads its rivals and rank info again 0.5 s after it opens; the rank info's
        // reply takes the loading screen away.
        s.Run("wait 0.5");
        Assert.True(s.WaitFor(() => !Window<DataLoadingWnd>.instance.gameObject.activeSelf));
        return s;
    }

    // ------------------------------------------------------------------ ranked arena

    /// <summary>
    /// The rivals with their names, levels, ranks and heads, the season line and the feats
    /// still needed, the full ranking with its medals and the own row, then a fight with the first
    /// rival to its ranked result and, back in the arena, the tier-up notice that leads to the
    /// score store. get_user_rankinfo answers tier 2 four times (sign-in and the arena) and tier 3
    /// from then on.
    /// </summary>
    [Fact]
    public void ARankedFightEndsInTheRankedResultAndATierUp()
    {
        using (Session s = Arena())
        {
            Assert.Equal("Player20001", Text("RankWnd/0/label_name/label_name"));
            Assert.Equal("Lv 18", Text("RankWnd/0/label_lv"));
            Assert.Equal("Rank 11", Text("RankWnd/0/label_rank"));
            Assert.True(s.WaitFor(() => GameObject.Find("RankWnd/0/sprite_head/sprite_head").GetComponent<UISprite>().spriteName == "6001"));
            Assert.Equal("Season of month 5: tier 2", Text("RankWnd/label_info"));
            Assert.Equal("150", Text("RankWnd/label_next"));

            s.Run("click RankWnd OnClickLookAllRank");
            Assert.True(s.WaitFor(() => Shown<RankAllWnd>() && Text("RankAllWnd/grid/0005/label_name/label_name") == "Player20005"));
            Assert.Equal("V-4A", GameObject.Find("RankAllWnd/grid/0000/sprite_icon").GetComponent<UISprite>().spriteName);
            Assert.Equal("No. 5", Text("RankAllWnd/grid/0004/label_rank2"));
            Assert.Equal(new Color(1, 234f / 255f, 0), GameObject.Find("RankAllWnd/grid/0004/label_lv").GetComponent<UILabel>().color);
            Assert.Equal("My rank: 5", Text("RankAllWnd/label_rank"));
            s.Run("click RankAllWnd Close");

            s.Run("click RankWnd OnClickIntoCombat");
            Assert.True(FightTo<RankCombatRewardWnd>(s));
            Assert.Equal(CombatType.NORMAL, CombatManager.instance.combatType);
            Assert.Equal("Player20001", CombatManager.instance.current.DefenderDto.UserName);
            Assert.Equal("Feats +30", Text("RankCombatRewardWnd/label_feats"));
            Assert.Equal("Score +50", Text("RankCombatRewardWnd/label_score"));
            Assert.Equal("2", Text("RankCombatRewardWnd/magic/label_magicid"));

            s.Run("click RankCombatRewardWnd");
            Assert.True(s.WaitFor(() => Loaded("Main") && Dialog() == "Your rank went up!", 20));
            Assert.True(Shown<RankWnd>());
            Assert.Equal("Season of month 5: tier 3", Text("RankWnd/label_info"));
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Shown<ScoreStoreWnd>() && Text("ScoreStoreWnd/label_name") != ""));
        }
    }

    /// <summary>
    /// Ending the wait costs RCDM (20) gems: with too few the recharge notice comes; else the
    /// confirmation, and only the server's yes takes the gems and stops the countdown (a refusal
    /// shows its error and keeps the gems).
    /// </summary>
    [Theory]
    [InlineData(19, null, "Not enough gems.", 19)]
    [InlineData(20, null, "Pay 20 gems to end the wait?", 0)]
    [InlineData(500, "The wait is already over.", "Pay 20 gems to end the wait?", 500)]
    public void EndingTheWaitNeedsTheGemsAndTheServersYes(int gems, string error, string dialog, int gemsAfter)
    {
        string reset = error == null ? "{\"data\": null}" : "{\"data\": null, \"error\": \"" + error + "\"}";
        using (Session s = Arena(Session.Responses("get_user_info", UserWith(gems), "get_user_rankinfo", RankInfo(2, 300), "reset_rank_cd", reset)))
        {
            Assert.True(s.WaitFor(() => Text("RankWnd/countdown").StartsWith("00:04:")));
            Assert.True(Window<RankWnd>.instance.go_rcd.activeSelf);

            s.Run("click RankWnd OnClickResetCD");
            Assert.Equal(dialog, Dialog());
            s.Run("click SystemInfoWnd OnClickSure");
            s.WaitFor(() => (int)User().Masonry == gemsAfter && (error == null || Dialog() == error));
            Assert.Equal(gemsAfter, (int)User().Masonry);
            if (gemsAfter == 0)
            {
                Assert.Equal("00:00:00", Text("RankWnd/countdown"));
                Assert.False(Window<RankWnd>.instance.go_rcd.activeSelf);
            }
            else
            {
                Assert.StartsWith("00:04:", Text("RankWnd/countdown"));
                if (error != null)
                    Assert.Equal(error, Dialog());
            }
        }
    }

    // ------------------------------------------------------------------ PvP room

    static Session Room(string responses = null)
    {
        Session s = Main(responses);
        s.Run("click MainWnd OpenPvpWnd", "click PvpWnd OnClickOpenPvpRoomWnd");
        Assert.True(s.WaitFor(() => Shown<PvpRoomWnd>()));
        return s;
    }

    /// <summary>
    /// The own record in the room, a search that the server's GetPvpRoom push pairs with
    /// Player20001, his record, the 3-2-1 countdown into the PvP battle, whose turns go out as
    /// pvp_combat_send and come back as GetPvpCombat pushes until the server's RoundOver brings
    /// the medals; back in the hub the room opens again. (The opening push waits 2 s here, not 8.)
    /// </summary>
    [Fact]
    public void ARoomSearchPairsTwoPlayersForADuelThatEndsOnTheServersRoundOver()
    {
        using (Session s = Room(Session.Responses("pvp_combat_ready",
            "{\"data\": null, \"push\": [{\"handler\": 2, \"data\": {\"vs\": [999]}, \"delay\": 0.5}, {\"handler\": 2, \"data\": {\"s\": null, \"result\": {\"cards\": []}, \"vs\": [0]}, \"delay\": 2}]}")))
        {
            Assert.Equal("player1", Text("PvpRoomWnd/label_playerName1"));
            Assert.Equal("7 3 70%", Text("PvpRoomWnd/label_win1") + " " + Text("PvpRoomWnd/label_lose1") + " " + Text("PvpRoomWnd/label_shenglv1"));
            Assert.True(s.WaitFor(() => Text("PvpRoomWnd/label_count") == "Players in the room: 12"));

            s.Run("click PvpRoomWnd OnClickFindPlayer");
            Assert.True(s.WaitFor(() => Text("PvpRoomWnd/label_playerName2") == "Player20001"));
            Assert.Equal("12 8 60%", Text("PvpRoomWnd/label_win2") + " " + Text("PvpRoomWnd/label_lose2") + " " + Text("PvpRoomWnd/label_shenglv2"));
            Assert.Equal("Y-2", Window<PvpRoomWnd>.instance.sprite_playerRole2.spriteName);
            Assert.True(s.WaitFor(() => Text("PvpRoomWnd/label_pipeizhong") == "Finding a rival 1"));

            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat", 10));
            Assert.Equal(CombatType.PVP, CombatManager.instance.combatType);
            Assert.True(s.WaitFor(() => Text("CombatWnd/label_time") != null && Text("CombatWnd/label_time").StartsWith("Turn time: ")));
            Assert.True(FightTo<PvpCombatRewardWnd>(s));
            Assert.Equal("20", Text("PvpCombatRewardWnd/label_medal"));

            s.Run("click PvpCombatRewardWnd");
            Assert.True(s.WaitFor(() => Loaded("Main") && Shown<PvpRoomWnd>(), 20));
            Assert.Equal("", Text("PvpRoomWnd/label_playerName2"));
        }
    }

    /// <summary>Once the rival is found the room cannot be left; the countdown goes on into the duel.</summary>
    [Fact]
    public void BackIsRefusedOnceMatched()
    {
        using (Session s = Room())
        {
            s.Run("click PvpRoomWnd OnClickBack");
            Assert.True(s.WaitFor(() => Hidden<PvpRoomWnd>()));
            s.Run("click PvpWnd OnClickOpenPvpRoomWnd");
            Assert.True(s.WaitFor(() => Shown<PvpRoomWnd>()));

            s.Run("click PvpRoomWnd OnClickFindPlayer");
            Assert.True(s.WaitFor(() => Text("PvpRoomWnd/label_playerName2") == "Player20001"));
            s.Run("click PvpRoomWnd OnClickBack", "wait 0.5");
            Assert.True(Shown<PvpRoomWnd>());
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat", 10));
        }
    }

    /// <summary>Our turn left idle ends by itself when its 30 s run out, and the rival's turn begins.</summary>
    [Fact]
    public void AnIdleTurnEndsWhenItsThirtySecondsRunOut()
    {
        using (Session s = Room(Session.Responses("pvp_combat_ready", "{\"data\": null, \"push\": [{\"handler\": 2, \"data\": {\"vs\": [999]}, \"delay\": 0.5}, "
            + "{\"handler\": 2, \"data\": {\"s\": null, \"result\": {\"cards\": []}, \"vs\": [0]}, \"delay\": 2}]}")))
        {
            s.Run("click PvpRoomWnd OnClickFindPlayer");
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat" && Window<CombatWnd>.instance.Round == 2 && Text("CombatWnd/label_time") == "Turn time: 29 s", 20));
            Assert.True(Window<CombatWnd>.instance.Self);
            Assert.True(s.WaitFor(() => Window<CombatWnd>.instance.Round == 3, 33));
            Assert.False(Window<CombatWnd>.instance.Self);
        }
    }

    /// <summary>
    /// The rival's RoundOver without cards still starts our next turn: its (empty) draw goes to
    /// the rival, whose server then ends the duel.
    /// </summary>
    [Fact]
    public void ARoundOverWithoutCardsStartsOurTurn()
    {
        using (Session s = Room(Session.Responses("pvp_combat_ready", "{\"data\": null, \"push\": [{\"handler\": 2, \"data\": {\"vs\": [999]}, \"delay\": 0.5}, "
            + "{\"handler\": 2, \"data\": {\"s\": null, \"result\": {\"cards\": []}, \"vs\": [0]}, \"delay\": 2}]}",
            "pvp_combat_send?dto={\"s\":null,\"result\":null,\"vs\":[0]}",
            "{\"data\": null, \"push\": [{\"handler\": 2, \"data\": {\"s\": null, \"result\": {}, \"vs\": [0]}, \"delay\": 1}]}",
            "pvp_combat_send?dto={\"s\":null,\"result\":null,\"vs\":[998,15]}",
            "{\"data\": null, \"push\": [{\"handler\": 2, \"data\": {\"s\": null, \"result\": {\"reward\": {\"win\": true, \"cs\": [], \"pvpr\": {\"Medal\": 20}}}, \"vs\": [0]}, \"delay\": 1}]}")))
        {
            s.Run("click PvpRoomWnd OnClickFindPlayer");
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat" && Window<CombatWnd>.instance.Round == 2
                && !Window<CombatWnd>.instance.button_beginCombat.activeSelf, 20));
            s.Run("click CombatWnd OnClickCombatBegin");
            Assert.True(s.WaitFor(() => Window<CombatWnd>.instance.Round == 4 && Window<CombatWnd>.instance.Self
                && !Window<CombatWnd>.instance.button_beginCombat.activeSelf, 20));
            Assert.True(s.WaitFor(() => Shown<PvpCombatRewardWnd>()));
        }
    }

    /// <summary>
    /// A card that turns the damage back (ShangHaiFanTan) and then hurts its player: the rival
    /// is told of the 500 that the local side takes off the rival, whose server then ends the duel.
    /// </summary>
    [Fact]
    public void TheRivalIsToldTheLifeChangeThatTheBufferLeft()
    {
        string deck = "[{\"s\": 1, \"i\": 8109}, {\"s\": 2, \"i\": 1001}, {\"s\": 3, \"i\": 1001}, {\"s\": 4, \"i\": 1001}, {\"s\": 5, \"i\": 1001}, {\"s\": 6, \"i\": 1001}]";
        string side = "{\"UserName\": \"Hero\", \"Lv\": 20, \"Hp\": 4000, \"Head\": 6001, \"InitHands\": [1, 2, 3, 4, 5], \"CardGroup\": " + deck + "}";
        Fresh();
        using (Session s = new Session(responses: Session.Responses(
            "get_pvp_combat_init", "{\"data\": {\"AttackerDto\": " + side + ", \"DefenderDto\": " + side + ", \"Self\": true}}",
            "pvp_combat_ready", "{\"data\": null, \"push\": [{\"handler\": 2, \"data\": {\"vs\": [999]}, \"delay\": 0.5}, "
            + "{\"handler\": 2, \"data\": {\"s\": null, \"result\": {\"cards\": []}, \"vs\": [0]}, \"delay\": 2}]}",
            "pvp_combat_send?dto={\"s\":null,\"result\":null,\"vs\":[3,5,-500]}",
            "{\"data\": null, \"push\": [{\"handler\": 2, \"data\": {\"s\": null, \"result\": {\"reward\": {\"win\": true, \"cs\": [], \"pvpr\": {\"Medal\": 20}}}, \"vs\": [0]}, \"delay\": 1}]}")))
        {
            // The shipped card table and Thorn Mirror, read at the sign-in.
            string dir = Path.Combine(s.Root, "Resources");
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(EngineHost.ResourcesPath))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            File.AppendAllText(Path.Combine(dir, "CardData.txt"), "8109\tThorn Mirror\t21\t3\t0\t0\t3\t300\t30\t0\t0\t8109\tMagic\t\tThorn Mirror\tUse from the hand\t\t33;0;0;0;15\t3;2;500;0;15\t\n");
            EngineHost.ResourcesPath = dir;
            Assert.True(s.WaitFor(() => Window<LoginWnd>.instance != null && Window<LoginWnd>.instance.label_user.text != "" && !Window<LoadingWnd>.instance.collider.enabled));
            s.Run("click LoginWnd/button_start");
            Assert.True(s.WaitFor(() => Loaded("Main") && Singleton<UserInfoManager>.instance.pvpInfo != null, 20));
            s.Run("click MainWnd OpenPvpWnd", "click PvpWnd OnClickOpenPvpRoomWnd");
            Assert.True(s.WaitFor(() => Shown<PvpRoomWnd>()));
            s.Run("click PvpRoomWnd OnClickFindPlayer");
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat" && Window<CombatWnd>.instance.Round == 2
                && !Window<CombatWnd>.instance.button_beginCombat.activeSelf, 20));
            HandController ours = Window<CombatWnd>.instance.selfHandController;
            Assert.True(s.WaitFor(() =>
            {
                if (ours.CardHandList.Count == 5)
                    s.Run("click CombatWnd/SelfHandController/HandPanel/grid/000", "click CardInfoWnd OnClickUse");
                return ours.CardHandList.Count < 5;
            }));
            Assert.True(s.WaitFor(() => Window<CombatWnd>.instance.otherHandController.GetLife() == 3500));
            Assert.True(s.WaitFor(() => Shown<PvpCombatRewardWnd>()));
        }
    }

    /// <summary>A failed duel start leaves the channel and puts the room back to idle with the error.</summary>
    [Fact]
    public void AFailedDuelStartPutsTheRoomBackToIdle()
    {
        using (Session s = Room(Session.Responses("get_pvp_combat_init", "{\"data\": null, \"error\": \"The rival has left.\"}")))
        {
            s.Run("click PvpRoomWnd OnClickFindPlayer");
            Assert.True(s.WaitFor(() => Dialog() == "The rival has left."));
            Assert.Equal("", Text("PvpRoomWnd/label_playerName2"));
            Assert.Equal("Main", Application.loadedLevelName);
            s.Run("click PvpRoomWnd OnClickBack");
            Assert.True(s.WaitFor(() => Hidden<PvpRoomWnd>()));
        }
    }

    /// <summary>100 medals buy 80 gems and 100 gems buy 80 medals; below 100 the exchange is refused.</summary>
    [Theory]
    [InlineData("OnClickDuiHuanZuanshi", 100, 100, "", 0, 180)]
    [InlineData("OnClickDuiHuanZuanshi", 99, 500, "Not enough medals.", 99, 500)]
    [InlineData("OnClickDuiHuanXunzhang", 10, 100, "", 90, 0)]
    [InlineData("OnClickDuiHuanXunzhang", 10, 99, "Not enough gems.", 10, 99)]
    public void MedalsAndGemsExchangeOnlyFromOneHundred(string button, int medals, int gems, string dialog, int medalsAfter, int gemsAfter)
    {
        using (Session s = Room(Session.Responses("get_user_info", UserWith(gems),
            "get_pvp_info", "{\"data\": {\"Win\": 7, \"Count\": 10, \"Medal\": " + medals + "}}")))
        {
            s.Run("click PvpRoomWnd " + button);
            s.WaitFor(() => (int)Singleton<UserInfoManager>.instance.pvpInfo.Medal == medalsAfter && (int)User().Masonry == gemsAfter);
            Assert.Equal(dialog, Dialog());
            Assert.Equal(medalsAfter, (int)Singleton<UserInfoManager>.instance.pvpInfo.Medal);
            Assert.Equal(gemsAfter, (int)User().Masonry);
        }
    }

    // ------------------------------------------------------------------ score store

    static Session Store(string responses = null)
    {
        Session s = Main(responses);
        s.Run("click AutoScoreShow OnClickOpenScoreStore");
        Assert.True(s.WaitFor(() => Shown<ScoreStoreWnd>() && Text("ScoreStoreWnd/label_name") == "Iron Knight"));
        // Opening asks for the offers twice (Open and the tier poll); the second answer selects the first tile again.
        s.Run("wait 0.5");
        return s;
    }

    /// <summary>
    /// The tier's six offers with their prices, an offer's details, and buying it with score:
    /// the confirmation, the success notice, the score taken and the card added.
    /// </summary>
    [Fact]
    public void AnOfferOfTheOwnTierIsBoughtWithScore()
    {
        using (Session s = Store())
        {
            Assert.Equal("150 score", Text("ScoreStoreWnd/scoreItems1/label_score"));
            Assert.Equal("Spike Pit", Text("ScoreStoreWnd/scoreItems5/label_name1"));
            int cards = Cards().Cards.Count;

            s.Run("click ScoreStoreWnd/scoreItems1");
            Assert.Equal("Tide Serpent", Text("ScoreStoreWnd/label_name"));
            Assert.Equal("Price 150", Text("ScoreStoreWnd/label_score"));
            s.Run("click ScoreStoreWnd OnClickBuy");
            Assert.Equal("Buy this card for 150 score?", Dialog());
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Dialog() == "The card is yours."));
            Assert.Equal(650, (int)Rank().Score);
            Assert.True(s.WaitFor(() => Text("AutoScoreShow/label_score") == "650"));
            Assert.Equal(cards + 1, Cards().Cards.Count);
            Assert.Equal(1006, (int)Cards().Cards.Last());
        }
    }

    /// <summary>
    /// Browsing another tier shows its offers, but refresh and buy stay with the player's own
    /// tier, and browsing does not change that tier (the arena would then announce a tier-up).
    /// </summary>
    [Fact]
    public void OnlyTheOwnTierCanBeRefreshedOrBought()
    {
        using (Session s = Store())
        {
            s.Run("click ScoreStoreWnd SetSelectorCardDan 0", "wait 0.5");
            Assert.Equal(1, (int)Window<ScoreStoreWnd>.instance.curDan);
            Assert.Equal(2, (int)Rank().Dan);
            s.Run("click ScoreStoreWnd OnClickBuy");
            Assert.Equal("Only the offers of your own tier can be bought.", Dialog());
            s.Run("click ScoreStoreWnd OnClickRefresh");
            Assert.Equal("Only the offers of your own tier can be refreshed.", Dialog());
            Assert.Equal(800, (int)Rank().Score);

            s.Run("click ScoreStoreWnd OnClickBack", "click MainWnd OpenSportWnd", "click SportsWnd OnClickOpenRankWnd");
            Assert.True(s.WaitFor(() => Text("RankWnd/label_info") == "Season of month 5: tier 2"));
            Assert.NotEqual("Your rank went up!", Dialog());
        }
    }

    /// <summary>A refresh costs the server's price in gems: too few bring the recharge notice, else confirm and pay.</summary>
    [Theory]
    [InlineData(19, "Not enough gems.", 19)]
    [InlineData(20, "Refresh the offers for 20 gems?", 0)]
    public void ARefreshNeedsItsGems(int gems, string dialog, int gemsAfter)
    {
        using (Session s = Store(Session.Responses("get_user_info", UserWith(gems),
            "refresh_score_exchanges", "{\"data\": [{\"ID\": 7, \"Score\": 90, \"Card\": 1003}]}")))
        {
            s.Run("click ScoreStoreWnd OnClickRefresh");
            Assert.True(s.WaitFor(() => Dialog() == dialog));
            s.Run("click SystemInfoWnd OnClickSure");
            s.WaitFor(() => (int)User().Masonry == gemsAfter);
            Assert.Equal(gemsAfter, (int)User().Masonry);
            Assert.Equal(gemsAfter == 0 ? "Wood Guard" : "Iron Knight", Text("ScoreStoreWnd/label_name"));
        }
    }

    /// <summary>A tier with no offers shows none and no details, and the next tier browsed still loads its offers.</summary>
    [Fact]
    public void ATierWithNoOffersShowsNone()
    {
        using (Session s = Store(Session.Responses("get_score_exchanges?dan=1", "{\"data\": []}")))
        {
            ScoreStoreWnd w = Window<ScoreStoreWnd>.instance;
            s.Run("click ScoreStoreWnd SetSelectorCardDan 0");
            Assert.True(s.WaitFor(() => !w.scoreItems[0].gameObject.activeSelf));
            Assert.False(w.description.activeSelf);
            s.Run("click ScoreStoreWnd SetSelectorCardDan 2");
            Assert.True(s.WaitFor(() => w.scoreItems[0].gameObject.activeSelf));
            Assert.True(w.description.activeSelf);
        }
    }

    // ------------------------------------------------------------------ energy bar

    /// <summary>
    /// With 7 energy the bar is full; a tap opens the score store in free mode (no price), and
    /// taking the card empties the bar, adds the card and goes back to the store.
    /// </summary>
    [Fact]
    public void AFullEnergyBarGivesAFreeCard()
    {
        string group = "{\"data\": {\"Cards\": [1001, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001, 1002], \"NewCards\": [], \"Group\": [1001, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001, 1002], \"Count\": 10, \"TotalCost\": 32, \"CostPower\": 0, \"NengliangCard\": 7}}";
        using (Session s = Main(Session.Responses("get_cardgroup_data", group)))
        {
            Assert.True(s.WaitFor(() => Text("StoreWnd/shengqiBar/bar_tip_label") == "The bar is full: tap it for a free card."));
            Assert.True(Window<StoreWnd>.instance.transform.Find("shengqiBar/maxEffect").gameObject.activeSelf);

            s.Run("click StoreWnd/shengqiBar");
            Assert.True(s.WaitFor(() => Shown<ScoreStoreWnd>() && Text("ScoreStoreWnd/label_name") == "Iron Knight"));
            Assert.Equal("0", Text("ScoreStoreWnd/label_score"));
            Assert.True(Window<ScoreStoreWnd>.instance.scoreItems[0].free_pan.enabled);

            s.Run("click ScoreStoreWnd OnClickBuy");
            Assert.Equal("Take this card free with your full energy?", Dialog());
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => (int)Cards().NengliangCard == 0));
            Assert.Equal(1005, (int)Cards().Cards.Last());
            Assert.Equal(800, (int)Rank().Score);
            Assert.False(ScoreStoreWnd.isNengliang);
            Assert.True(s.WaitFor(() => Hidden<ScoreStoreWnd>() && Shown<StoreWnd>()));
            Assert.True(s.WaitFor(() => Text("StoreWnd/shengqiBar/bar_tip_label") == "Fill the bar with 7 energy for a free card."));
        }
    }

    /// <summary>Below 7 energy (the shipped 3) a tap only switches the tip text; the store stays shut.</summary>
    [Fact]
    public void BelowSevenTheBarOnlySwitchesItsTip()
    {
        using (Session s = Main())
        {
            Assert.True(s.WaitFor(() => Text("StoreWnd/shengqiBar/bar_tip_label") == "Fill the bar with 7 energy for a free card."));
            Assert.Equal(3f / 7f, Window<StoreWnd>.instance.transform.Find("shengqiBar/bar_spr").localScale.x, 3);
            s.Run("click StoreWnd/shengqiBar");
            Assert.Equal("Energy comes from the energy cards in store packs.", Text("StoreWnd/shengqiBar/bar_tip_label"));
            s.Run("click StoreWnd/shengqiBar", "wait 0.5");
            Assert.Equal("Fill the bar with 7 energy for a free card.", Text("StoreWnd/shengqiBar/bar_tip_label"));
            Assert.True(Hidden<ScoreStoreWnd>());
        }
    }

    // ------------------------------------------------------------------ melee

    static Session Melee(string responses = null)
    {
        Session s = Main(responses);
        s.Run("click MainWnd OpenSportWnd", "click SportsWnd OnClickOpenMeleeWnd");
        Assert.True(s.WaitFor(() => Loaded("Melee") && Window<MeleeMainWnd>.instance != null
            && Window<MeleeMainWnd>.instance.meleeinfo != null && Shown<MeleeMainWnd>(), 20));
        return s;
    }

    /// <summary>Pays for a melee deck and steps through its cards to the deck setting.</summary>
    static void DrawDeck(Session s)
    {
        s.Run("click MeleeMainWnd OnClickCardGroup");
        Assert.Equal("Pay 100 gems for a melee deck?", Dialog());
        s.Run("click SystemInfoWnd OnClickSure");
        Assert.True(s.WaitFor(() => Shown<CardsInfoWnd>()));
        while (!Hidden<CardsInfoWnd>())
            s.Run("click CardsInfoWnd OnClickClose");
        Assert.True(s.WaitFor(() => GameObject.Find("EntryCardGroupSettingWnd/grid/0014") != null));
    }

    static void Pick(Session s, int card)
    {
        s.Run("click EntryCardGroupSettingWnd/grid/" + card.ToString("D4") + "/sprite_selected");
    }

    /// <summary>
    /// The melee scene from the sports menu: the bracket's names, the state line, a rival's
    /// deck with its reward card; then a deck is drawn for the fee, ten cards are chosen with a
    /// reward card and sent (melee_card_setting), and Back returns to the hub's sports menu.
    /// </summary>
    [Fact]
    public void TheMeleeShowsTheBracketARivalsDeckAndJoinsWithAChosenDeck()
    {
        using (Session s = Melee())
        {
            s.Run("click MeleeMainWnd OnClickEntryInfo");
            Assert.True(s.WaitFor(() => Shown<EntryInfoWnd>() && Text("EntryInfoWnd/twoUnits1/label_name") == "Player20004"));
            Assert.Equal("Player20007", Text("EntryInfoWnd/eightUnits7/label_name"));
            Assert.Equal("You have not joined.", Text("EntryInfoWnd/label_state"));

            s.Run("click EntryInfoWnd/pair1 OnClickLookCards2");
            Assert.True(s.WaitFor(() => Shown<EntryAllCardWnd>() && Text("EntryAllCardWnd/label_username") == "Player20001"));
            Assert.Equal("4000/4000", Text("EntryAllCardWnd/label_hp"));
            Assert.Equal("31", Text("EntryAllCardWnd/label_costtotal"));
            Assert.NotNull(GameObject.Find("EntryAllCardWnd/grid/0004/go_reward"));
            s.Run("click EntryAllCardWnd OnClickBack");
            Assert.True(s.WaitFor(() => Shown<EntryInfoWnd>()));
            s.Run("click EntryInfoWnd OnClickBack");
            Assert.True(s.WaitFor(() => Shown<MeleeMainWnd>()));

            DrawDeck(s);
            Assert.Equal(400, (int)User().Masonry);
            for (int i = 0; i < 10; i++)
                Pick(s, i);
            Assert.Equal("10/10", Text("EntryCardGroupSettingWnd/label_cardgroup"));
            s.Run("click EntryCardGroupSettingWnd OnClickReward", "click EntryCardGroupSettingWnd/grid/0006",
                "click EntryCardGroupSettingWnd OnClickJoin");
            Assert.True(s.WaitFor(() => Shown<EntryAllCardWnd>() && Text("EntryAllCardWnd/label_username") == "player1"));
            Assert.True(Window<MeleeMainWnd>.instance.meleeinfo.Join);
            Assert.Equal(1007, (int)Singleton<MeleeManager>.instance.meleePlayer.RewardCard);
            Assert.Equal(10, Singleton<MeleeManager>.instance.meleePlayer.Cards.Count);
            Assert.NotNull(GameObject.Find("EntryAllCardWnd/grid/0006/go_reward"));

            s.Run("click EntryAllCardWnd OnClickBack");
            Assert.True(s.WaitFor(() => Shown<MeleeMainWnd>()));
            s.Run("click MeleeMainWnd OnClickBack");
            Assert.True(s.WaitFor(() => Loaded("Main") && Shown<SportsWnd>(), 20));
            Assert.False(SportsWnd.isIntoMeleeWnd);
        }
    }

    /// <summary>
    /// The lobby shows the last winner and the prize; once joined, the deck button shows the
    /// player's own deck in a later visit, and Back returns to the lobby.
    /// </summary>
    [Fact]
    public void TheLobbyShowsTheWinnerAndThePrize_AndAJoinedPlayersDeck()
    {
        using (Session s = Melee(Session.Responses("get_melee_info", "{\"data\": {\"Winner\": 20004, \"Reward\": 500, \"Fee\": 100, \"CFee\": 50, \"WaitCD\": 86400, \"Join\": true}}")))
        {
            Assert.True(s.WaitFor(() => Text("MeleeMainWnd/label_winner/label_name") == "Player20004"));
            Assert.Equal("Prize: 500", Text("MeleeMainWnd/label_reward"));
            s.Run("click MeleeMainWnd OnClickCardGroup");
            Assert.True(s.WaitFor(() => Shown<EntryAllCardWnd>() && Text("EntryAllCardWnd/label_username") == "player1"));
            s.Run("click EntryAllCardWnd OnClickBack");
            Assert.True(s.WaitFor(() => Shown<MeleeMainWnd>()));
        }
    }

    /// <summary>Each pairing of the bracket opens its entrants' decks, those of the later rounds too.</summary>
    [Fact]
    public void EveryPairingOfTheBracketOpensItsDecks()
    {
        using (Session s = Melee())
        {
            s.Run("click MeleeMainWnd OnClickEntryInfo");
            Assert.True(s.WaitFor(() => Shown<EntryInfoWnd>() && Text("EntryInfoWnd/twoUnits1/label_name") == "Player20004"));
            s.Run("click EntryInfoWnd/pair4 OnClickLookCards2");
            Assert.True(s.WaitFor(() => Shown<EntryAllCardWnd>() && Text("EntryAllCardWnd/label_username") == "Player20007"));
            s.Run("click EntryAllCardWnd OnClickBack");
            Assert.True(s.WaitFor(() => Shown<EntryInfoWnd>()));
            s.Run("click EntryInfoWnd/pair7 OnClickLookCards2");
            Assert.True(s.WaitFor(() => Text("EntryAllCardWnd/label_username") == "Player20004"));
        }
    }

    /// <summary>
    /// A card id with no card data is left out of an entrant's deck and of the drawn card pool;
    /// the other cards are shown and the loading screen goes.
    /// </summary>
    [Fact]
    public void ACardWithNoDataIsLeftOutOfTheDecks()
    {
        string cards = "{\"data\": {\"lv\": 18, \"cards\": [1001, 99999, 1002], \"rewardcard\": 1002, \"hp\": 4000}}";
        string deck = "{\"data\": {\"Hp\": 4000, \"CardMax\": 10, \"Group\": [1001, 1002, 1003, 1004, 1005, 1006, 1007, 99999, 8001, 8002, 8003, 9011, 9012, 1001, 1002, 1003], \"Cards\": [], \"RewardCard\": 0, \"ChangeCount\": 0, \"RewardMasonry\": 200}}";
        using (Session s = Melee(Session.Responses("get_player_cards", cards, "change_melee_cardgroup", deck)))
        {
            s.Run("click MeleeMainWnd OnClickEntryInfo");
            Assert.True(s.WaitFor(() => Shown<EntryInfoWnd>() && Text("EntryInfoWnd/twoUnits1/label_name") == "Player20004"));
            s.Run("click EntryInfoWnd/pair1 OnClickLookCards2");
            Assert.True(s.WaitFor(() => GameObject.Find("EntryAllCardWnd/grid/0001/go_reward") != null));
            Assert.Equal(2, Window<EntryAllCardWnd>.instance.grid.transform.childCount);
            s.Run("click EntryAllCardWnd OnClickBack");
            Assert.True(s.WaitFor(() => Shown<EntryInfoWnd>()));
            s.Run("click EntryInfoWnd OnClickBack");
            Assert.True(s.WaitFor(() => Shown<MeleeMainWnd>()));

            DrawDeck(s);
            Assert.True(s.WaitFor(() => !Window<DataLoadingWnd>.instance.gameObject.activeSelf));
            Assert.Null(GameObject.Find("EntryCardGroupSettingWnd/grid/0015"));
        }
    }

    /// <summary>No card is added past CardMax (3 here), but one can always be taken out.</summary>
    [Fact]
    public void TheChoiceStopsAtCardMax()
    {
        string deck = "{\"data\": {\"Hp\": 4000, \"CardMax\": 3, \"Group\": [1001, 1002, 1003, 1004, 1005, 1006, 1007, 8001, 8002, 8003, 9011, 9012, 1001, 1002, 1003], \"Cards\": [], \"RewardCard\": 0, \"ChangeCount\": 0, \"RewardMasonry\": 200}}";
        using (Session s = Melee(Session.Responses("change_melee_cardgroup", deck)))
        {
            DrawDeck(s);
            for (int i = 0; i < 4; i++)
                Pick(s, i);
            Assert.Equal("3/3", Text("EntryCardGroupSettingWnd/label_cardgroup"));
            Assert.Equal("8", Text("EntryCardGroupSettingWnd/label_costtotal"));
            Pick(s, 1);
            Assert.Equal("2/3", Text("EntryCardGroupSettingWnd/label_cardgroup"));
            Pick(s, 3);
            Assert.Equal("3/3", Text("EntryCardGroupSettingWnd/label_cardgroup"));
        }
    }

    /// <summary>A reroll costs ChangeCount * 50 + 50 gems: too few bring the recharge notice, else confirm and pay.</summary>
    [Theory]
    [InlineData(0, 500, "Pay 50 gems for a melee deck?", 350)]
    [InlineData(2, 249, "Not enough gems.", 149)]
    [InlineData(2, 250, "Pay 150 gems for a melee deck?", 0)]
    public void ARerollCostsFiftyMoreEachTime(int changes, int gems, string dialog, int gemsAfter)
    {
        string deck = "{\"data\": {\"Hp\": 4000, \"CardMax\": 10, \"Group\": [1001, 1002, 1003, 1004, 1005, 1006, 1007, 8001, 8002, 8003, 9011, 9012, 1001, 1002, 1003], \"Cards\": [1001, 1002, 1003], \"RewardCard\": 1001, \"ChangeCount\": " + changes + ", \"RewardMasonry\": 200}}";
        using (Session s = Melee(Session.Responses("get_user_info", UserWith(gems), "change_melee_cardgroup", deck,
            "get_melee_info", "{\"data\": {\"Winner\": 20004, \"Reward\": 500, \"Fee\": 100, \"CFee\": 50, \"WaitCD\": 86400, \"Join\": false}}")))
        {
            DrawDeck(s);
            s.Run("click EntryCardGroupSettingWnd OnClickJoin");
            Assert.True(s.WaitFor(() => Shown<EntryAllCardWnd>()));
            s.Run("click EntryAllCardWnd OnClickChange");
            Assert.Equal(dialog, Dialog());
            s.Run("click SystemInfoWnd OnClickSure");
            s.WaitFor(() => (int)User().Masonry == gemsAfter && Shown<CardsInfoWnd>() == (gemsAfter != gems - 100));
            Assert.Equal(gemsAfter, (int)User().Masonry);
            Assert.Equal(gemsAfter != gems - 100, Shown<CardsInfoWnd>());
        }
    }

    /// <summary>
    /// The state line: not joined, knocked out (missing from the last round with entrants) or
    /// through; a tap on a round without entrants keeps the shown round.
    /// </summary>
    [Theory]
    [InlineData(false, "[10001, 20004]", "You have not joined.")]
    [InlineData(true, "[20002, 20004]", "You are knocked out.")]
    [InlineData(true, "[10001, 20004]", "You are through to the next round.")]
    [InlineData(true, "[]", "You are through to the next round.")]
    public void TheStateLineFollowsTheJoinAndTheRounds(bool joined, string four, string state)
    {
        using (Session s = Melee(Session.Responses(
            "get_melee_info", "{\"data\": {\"Winner\": 20004, \"Reward\": 500, \"Fee\": 100, \"CFee\": 50, \"WaitCD\": 86400, \"Join\": " + (joined ? "true" : "false") + "}}",
            "get_entry_info", "{\"data\": {\"eight\": [10001, 20001, 20002, 20003, 20004, 20005, 20006, 20007], \"four\": " + four + ", \"two\": []}}")))
        {
            s.Run("click MeleeMainWnd OnClickEntryInfo");
            Assert.True(s.WaitFor(() => Shown<EntryInfoWnd>() && Text("EntryInfoWnd/label_state") == state));
            bool fourFilled = four != "[]";
            Assert.Equal(fourFilled, Window<EntryInfoWnd>.instance.fourPanel.enabled);
            s.Run("click EntryInfoWnd OnClickTwo");
            Assert.Equal(fourFilled, Window<EntryInfoWnd>.instance.fourPanel.enabled);
            Assert.False(Window<EntryInfoWnd>.instance.twoPanel.enabled);
        }
    }

    /// <summary>A refused deck is shown in the tip window and the deck setting stays open.</summary>
    [Fact]
    public void ARefusedDeckShowsATip()
    {
        using (Session s = Melee(Session.Responses("melee_card_setting", "{\"data\": null, \"error\": \"The melee has already begun.\"}")))
        {
            DrawDeck(s);
            Pick(s, 0);
            s.Run("click EntryCardGroupSettingWnd OnClickJoin");
            Assert.True(s.WaitFor(() => Window<TipsWnd>.instance.label_info.text == "The melee has already begun."));
            Assert.False(Window<MeleeMainWnd>.instance.meleeinfo.Join);
            Assert.True(Shown<EntryCardGroupSettingWnd>());
        }
    }
}
