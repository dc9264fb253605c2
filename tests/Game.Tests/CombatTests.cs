using System;
using System.IO;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The card battle (scene "Combat"): a level fight and a spar with a friend into it, the rounds
/// with their draws, summons, sacrifices, magic, traps and attacks, and the end of a fight, each
/// clicked as the scene's cards and buttons do. We play first; the enemy's turns are the game's
/// own AI. The server stand-in only answers each round's combat_check.
/// </summary>
public class CombatTests
{
    /// <summary>
    /// Cards the effect tests add to the shipped card table (ID, name, type, LastRound, cs, vs,
    /// rs, rs2): effect lists are action code; sub-code; amount; -; target; -; pick (1 all, 2 first,
    /// 4 chosen); count.
    /// </summary>
    static readonly string[][] TestCards =
    {
        new[] { "8101", "Stone Skin", "21", "0", "", "", "5;1;300;0;13;0;1", "" },
        new[] { "8102", "Shackles", "21", "1", "", "", "31;0;0;0;13;0;1", "" },
        new[] { "8103", "Confusion", "21", "1", "", "", "35;0;0;0;13;0;1", "" },
        new[] { "8104", "Grave Call", "21", "0", "", "", "6;2;0;0;2;0;2;1", "" },
        new[] { "8105", "Banish", "21", "0", "", "", "7;0;0;0;2;0;2;1", "" },
        new[] { "8106", "Fresh Draw", "21", "0", "", "", "9;1;0;0;11;0;2;1", "" },
        new[] { "8107", "Call to Arms", "21", "0", "", "", "8;1;0;0;11;0;2;1", "" },
        new[] { "8108", "Mirror Ward", "21", "0", "", "", "32;0;0;0;15", "" },
        new[] { "8109", "Thorn Mirror", "21", "0", "", "33;0;0;0;15", "3;2;500;0;15", "" },
        new[] { "8110", "Shared Pain", "21", "0", "", "34;0;0;0;15", "3;2;500;0;15", "" },
        new[] { "8111", "Life Drain", "21", "0", "", "", "41;0;0;0;13;0;1", "" },
        new[] { "8112", "Silence", "21", "0", "", "", "42;2;0;0;15", "" },
        new[] { "8113", "Coin Toss", "21", "0", "", "37", "3;1;100;0;15", "3;2;100;0;5" },
        new[] { "8114", "Dice Roll", "21", "0", "", "38", "3;2;100;0;5", "" },
        new[] { "8115", "All Guard", "21", "0", "", "", "23;0;0;0;23;0;1", "" },
        new[] { "8116", "Twin Curse", "21", "0", "", "", "5;1;-300;0;3;0;2;-2", "" },
        new[] { "9101", "Snare Net", "31", "0", "14;0;1", "", "43", "" },
    };

    static CombatWnd Combat
    {
        get { return Window<CombatWnd>.instance; }
    }

    static HandController Ours
    {
        get { return Combat.selfHandController; }
    }

    static HandController Theirs
    {
        get { return Combat.otherHandController; }
    }

    /// <summary>The shipped replies with some answers changed (request name, answer, ...), in a temp file.</summary>
    static string Responses(params string[] answers)
    {
        return Responses(all => { }, answers);
    }

    static string Responses(Action<JsonObject> change, params string[] answers)
    {
        JsonObject all = JsonNode.Parse(File.ReadAllText(Server.DefaultResponsesPath)).AsObject();
        for (int i = 0; i < answers.Length; i += 2)
            all[answers[i]] = JsonNode.Parse(answers[i + 1]);
        change(all);
        string file = Path.GetTempFileName();
        File.WriteAllText(file, all.ToJsonString());
        return file;
    }

    /// <summary>
    /// A spar's init answer: each side's deck as card ids (serials 1, 2, ... for us and 11, 12, ...
    /// for the enemy), the first five in the hand.
    /// </summary>
    static string Fight(int[] ours, int enemyHp, int[] enemy)
    {
        return "{\"data\": {\"AttackerDto\": " + Player("Hero", 4000, ours, 1) + ", \"DefenderDto\": "
            + Player("Lake Keeper", enemyHp, enemy, 11) + ", \"Self\": true}}";
    }

    static string Player(string name, int hp, int[] cards, int firstSn)
    {
        string group = "", hands = "";
        for (int i = 0; i < cards.Length; i++)
        {
            group += (i > 0 ? ", " : "") + "{\"s\": " + (firstSn + i) + ", \"i\": " + cards[i] + "}";
            if (i < 5)
                hands += (i > 0 ? ", " : "") + (firstSn + i);
        }
        return "{\"UserName\": \"" + name + "\", \"Lv\": 20, \"Hp\": " + hp + ", \"Head\": 6001, \"InitHands\": [" + hands
            + "], \"CardGroup\": [" + group + "]}";
    }

    /// <summary>combat_check's answers in turn: each round's next draw (card serials), then the reward, which repeats.</summary>
    static string Checks(bool win, params int[][] draws)
    {
        string list = "";
        foreach (int[] cards in draws)
            list += "{\"data\": {\"cards\": [" + string.Join(", ", cards) + "]}}, ";
        return "[" + list + "{\"data\": {\"reward\": {\"win\": " + (win ? "true" : "false") + ", \"pr\": {\"exp\": 50, \"gold\": 200}}}}]";
    }

    /// <summary>The scene's loading screen has faded out (a scene load asked for before that never starts).</summary>
    static bool Loaded(string scene)
    {
        return Application.loadedLevelName == scene && Window<LoadingWnd>.instance != null && !Window<LoadingWnd>.instance.panel1.enabled;
    }

    /// <summary>SystemInfoWnd's text while it is shown (it moves off the screen to close), else null.</summary>
    static string Dialog()
    {
        SystemInfoWnd dialog = Window<SystemInfoWnd>.instance;
        return dialog != null && dialog.transform.localPosition.y == 0 ? dialog.label_info.text : null;
    }

    static bool Shown<T>() where T : MonoBehaviour
    {
        return Window<T>.instance != null && Window<T>.instance.gameObject.activeInHierarchy
            && Window<T>.instance.GetComponent<UIPanel>().alpha > 0f;
    }

    /// <summary>
    /// Signs in and waits for the main scene with its friend list. With cards, the game reads the
    /// shipped tables plus TestCards from a copy in the test's folder.
    /// </summary>
    static Session Main(string responses = null, bool cards = false)
    {
        Session s = new Session(responses: responses);
        if (cards)
        {
            string dir = Path.Combine(s.Root, "Resources");
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(EngineHost.ResourcesPath))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            foreach (string[] c in TestCards)
                File.AppendAllText(Path.Combine(dir, "CardData.txt"), string.Join("\t", c[0], c[1], c[2], "3", "0", "0", "3", "300", "30",
                    "0", c[3], c[0], "Magic", "", c[1], "Use from the hand", c[4], c[5], c[6], c[7]) + "\n");
            EngineHost.ResourcesPath = dir;
        }
        // A connect that hangs is given up and retried after 10 seconds.
        Assert.True(s.WaitFor(() => Loaded("Login") && Window<LoginWnd>.instance.label_user.text == "player1", 30));
        s.Run("click LoginWnd/button_start");
        Assert.True(s.WaitFor(() => Loaded("Main") && Window<FriendWnd>.instance.friendInfo != null, 20));
        return s;
    }

    /// <summary>Spars with the first friend (FriendWnd, confirm) and waits for our first turn.</summary>
    static Session Spar(string responses = null, bool cards = false)
    {
        Session s = Main(responses, cards);
        s.Run("click MainWnd OnClickOpenFriend", "click FriendWnd/frienditems0", "click FriendWnd OnClickQiecuo",
            "click SystemInfoWnd OnClickSure");
        Assert.True(OurTurn(s, 1));
        return s;
    }

    /// <summary>Opens level 1-3 (map 1) from the hub and clicks its combat button.</summary>
    static void LevelCombat(Session s)
    {
        Assert.True(s.WaitFor(() => GameObject.Find("MainWnd/Level_DragPanel/Grid/1") != null));
        s.Run("click MainWnd/Level_DragPanel/Grid/1");
        Assert.True(s.WaitFor(() => Shown<MapWnd>()));
        s.Run("click MapWnd/levels/button_level3");
        Assert.True(s.WaitFor(() => Shown<LevelInfoWnd>()));
        s.Run("click LevelInfoWnd OnClickCombat");
    }

    /// <summary>Waits until round n is ours and its begin-combat button is up.</summary>
    static bool OurTurn(Session s, int round)
    {
        return s.WaitFor(() => Application.loadedLevelName == "Combat" && Combat != null && (int)Combat.Round == round
            && Combat.Self && !Combat.button_beginCombat.activeSelf, 40);
    }

    /// <summary>
    /// Clicks begin-combat until the round's combat runs (the button does nothing while a summon
    /// or magic card is still playing out).
    /// </summary>
    static void Begin(Session s)
    {
        Assert.True(s.WaitFor(() => s.Run("click CombatWnd OnClickCombatBegin") == "" && Combat.CombatIng));
    }

    const string HandGrid = "CombatWnd/SelfHandController/HandPanel/grid/";

    /// <summary>Taps our hand card at that place and then the info window's button (its handler).</summary>
    static void Play(Session s, int index, string button)
    {
        s.Run("click " + HandGrid + index.ToString("000"), "click CardInfoWnd " + button);
    }

    /// <summary>
    /// Uses our first hand card, a magic card: taps it and its use button until it leaves the hand
    /// (the button does nothing until a second after the last magic card has played out).
    /// </summary>
    static void UseMagic(Session s)
    {
        int hand = Ours.CardHandList.Count;
        Assert.True(s.WaitFor(() =>
        {
            if (Ours.CardHandList.Count == hand)
                Play(s, 0, "OnClickUse");
            return Ours.CardHandList.Count < hand;
        }));
    }

    /// <summary>A level fight is checked with combat_check each round; the reward ends it and Main opens the map again.</summary>
    [Fact]
    public void LevelFightEndsWithTheServersRewardAndReturnsToTheMap()
    {
        using (Session s = Main())
        {
            LevelCombat(s);
            Assert.True(OurTurn(s, 1));
            Assert.Equal(103, CombatManager.instance.levelData.ID);
            Begin(s);
            Assert.True(OurTurn(s, 3));
            Assert.Equal("Healing Light", Ours.CardHandList[5].cardData.Name);
            Begin(s);
            Assert.True(s.WaitFor(() => Shown<CombatRewardWnd>()));
            Assert.Equal(3, CombatManager.instance.rounds.Count);
            Assert.Equal("Exp +50", Window<CombatRewardWnd>.instance.label_exp.text);

            s.Run("click CombatRewardWnd");
            Assert.True(s.WaitFor(() => Shown<CardRewardWnd>()));
            s.Run("click CardRewardWnd", "wait 1", "click CardRewardWnd");
            Assert.True(s.WaitFor(() => Loaded("Main") && Shown<MapWnd>(), 20));
        }
    }

    /// <summary>The fight is not asked for without a full deck or 2 strength.</summary>
    [Theory]
    [InlineData("get_cardgroup_data", "{\"data\": {\"Cards\": [1001], \"NewCards\": [], \"Group\": [1001], \"Count\": 10, \"TotalCost\": 2, \"CostPower\": 0, \"NengliangCard\": 3}}", "The deck must hold 10 cards.")]
    [InlineData("get_user_strength", "{\"data\": {\"Strength\": 1, \"StrengthMax\": 60}}", "Not enough strength.")]
    public void LevelFightIsRefusedWithoutAFullDeckOrStrength(string request, string answer, string message)
    {
        using (Session s = Main(Responses(request, answer)))
        {
            LevelCombat(s);
            Assert.True(s.WaitFor(() => Dialog() == message));
            s.Run("wait 1");
            Assert.Equal("Main", Application.loadedLevelName);
            Assert.Null(CombatManager.instance.current);
        }
    }

    /// <summary>A lost fight shows CombatLoseWnd; its click goes back to the map.</summary>
    [Fact]
    public void LostLevelFightShowsTheDefeatAndReturnsToTheMap()
    {
        using (Session s = Main(Responses("combat_check", Checks(false))))
        {
            LevelCombat(s);
            Assert.True(OurTurn(s, 1));
            Begin(s);
            Assert.True(s.WaitFor(() => Shown<CombatLoseWnd>()));
            Assert.False(Shown<CombatRewardWnd>());
            s.Run("click CombatLoseWnd");
            Assert.True(s.WaitFor(() => Loaded("Main") && Shown<MapWnd>(), 20));
        }
    }

    /// <summary>A friend's spar (normal_combat_init with the friend's sn) opens the same battle.</summary>
    [Fact]
    public void SparWithAFriendStartsTheBattle()
    {
        using (Session s = Spar())
        {
            Assert.Equal(CombatType.NORMAL, CombatManager.instance.combatType);
            Assert.Null(CombatManager.instance.levelData);
            Assert.Equal("Player20001", CombatManager.instance.current.DefenderDto.UserName);
            Assert.Equal(5, Ours.CardHandList.Count);
            Assert.Equal(5, Theirs.CardHandList.Count);
            Assert.True(s.WaitFor(() => Ours.filled_hp.label_text.text == "Life 4000"));
        }
    }

    /// <summary>
    /// A defence summon and a trap in round 1; the enemy's attack in round 2 reveals the monster
    /// and sets the trap off; round 3 draws the server's card, a sacrifice summon beats the enemy's
    /// monster and a magic card heals.
    /// </summary>
    [Fact]
    public void RoundsDrawSummonSetTrapSacrificeAttackAndUseMagic()
    {
        using (Session s = Spar())
        {
            Play(s, 2, "OnClickDefSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            CardCombat golem = Ours.AllCardCombat[0];
            Assert.False(golem.isShow);
            Play(s, 3, "OnClickPut");
            Assert.True(s.WaitFor(() => Ours.trap.Cards.Count == 1));
            Begin(s);

            Assert.True(OurTurn(s, 3));
            Assert.Equal(3500, Theirs.GetLife());
            Assert.Equal(4000, Ours.GetLife());
            Assert.True(golem.isShow && !golem.CombatState);
            Assert.Equal("Healing Light", Ours.CardHandList[3].cardData.Name);
            s.Run("click CombatWnd/SelfHandController/Cemetery");
            Assert.True(s.WaitFor(() => Shown<CardSelectWnd>() && Window<CardSelectWnd>.instance.label_name.text == "Counter Blast"));
            s.Run("click CardSelectWnd OnClickBack");
            Assert.True(s.WaitFor(() => !Shown<CardSelectWnd>()));

            Play(s, 2, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Shown<CardSelectWnd>() && Window<CardSelectWnd>.instance.label_needOblation.text == "Sacrifices chosen: 1 of 1"));
            s.Run("click CardSelectWnd OnClickSure");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1 && Ours.AllCardCombat[0].cardData.Name == "Tide Serpent"));
            Assert.True(s.WaitFor(() => Ours.cemetery.Cards.Count == 2));
            Play(s, 2, "OnClickUse");
            Assert.True(s.WaitFor(() => Ours.GetLife() == 5000));
            Begin(s);
            Assert.True(s.WaitFor(() => Theirs.GetLife() == 3100 && Theirs.GetCombatCardCount() == 0));
        }
    }

    /// <summary>
    /// A card shows its cost in the hand, in the info window and on the field; a used magic
    /// card, a graveyard card, a set trap and the graveyard's picker show theirs too.
    /// </summary>
    [Fact]
    public void CardsShowTheirCost()
    {
        using (Session s = Spar(Responses("normal_combat_init", Fight(new[] { 1001, 8003, 9018, 1002, 1003, 1004 }, 4000, new[] { 1001, 1001, 1001, 1001, 1001, 1001 }))))
        {
            Assert.Contains("label_cost \"Cost 2\"", s.Run("show " + HandGrid + "000"));
            s.Run("click " + HandGrid + "000");
            Assert.Contains("label_cost \"Cost 2\"", s.Run("show CardInfoWnd"));
            s.Run("click CardInfoWnd OnClickAtkSummon");
            Assert.True(s.WaitFor(() => s.Run("show CombatWnd/SelfHandController/CombatPanel/grid/CardSlot1").Contains("label_cost \"Cost 2\"")));
            UseMagic(s);
            Assert.True(s.WaitFor(() => s.Run("show CombatWnd/SelfHandController/drawCardPoint").Contains("label_cost \"Cost 5\"")));
            Assert.True(s.WaitFor(() => s.Run("show CombatWnd/SelfHandController/Cemetery").Contains("label_cost \"Cost 5\"")));
            Play(s, 0, "OnClickPut");
            Assert.True(s.WaitFor(() => s.Run("show CombatWnd/SelfHandController/trap").Contains("label_cost \"Cost 4\"")));
            s.Run("click CombatWnd/SelfHandController/Cemetery");
            Assert.True(s.WaitFor(() => Shown<CardSelectWnd>() && Window<CardSelectWnd>.instance.label_cost.text == "Cost 5"));
            Assert.Contains("label_cost \"Cost 5\"", s.Run("show CardSelectWnd/CardPanel/grid"));
        }
    }

    /// <summary>
    /// A summon needs its sacrifices on the field (else no summon buttons), one summon a round,
    /// and exactly the asked number of sacrifices, which go to the cemetery. A tap on an older
    /// monster turns it to defence.
    /// </summary>
    [Fact]
    public void SummonsTakeTheirSacrificesOnceARound()
    {
        string fight = Fight(new[] { 1008, 1006, 1004, 1001, 1002, 1003, 1001 }, 4000, new[] { 9012, 9012, 9012, 9012, 9012, 9012 });
        using (Session s = Spar(Responses("normal_combat_init", fight)))
        {
            s.Run("click " + HandGrid + "000");
            Assert.True(s.WaitFor(() => Shown<CardInfoWnd>()));
            Assert.False(Window<CardInfoWnd>.instance.button_atk.gameObject.activeSelf);
            Assert.Equal("Sacrifices on the field: 0 of 2", Window<CardInfoWnd>.instance.label_needOblationNot.text);
            s.Run("click CardInfoWnd OnClickBack");

            Play(s, 2, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            s.Run("click " + HandGrid + "002");
            Assert.False(Window<CardInfoWnd>.instance.button_atk.gameObject.activeSelf);
            s.Run("click CardInfoWnd OnClickBack");
            Begin(s);

            Assert.True(OurTurn(s, 3));
            CardCombat golem = Ours.AllCardCombat[0];
            Assert.True(golem.CombatState);
            s.Run("click CombatWnd/SelfHandController/CombatPanel/grid/CardSlot1/CardCombat(Clone)");
            Assert.True(s.WaitFor(() => !golem.CombatState));
            Play(s, 1, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Shown<CardSelectWnd>() && Window<CardSelectWnd>.instance.label_needOblation.text == "Sacrifices chosen: 1 of 1"));
            // The card takes taps again once its selection has played out.
            Assert.True(s.WaitFor(() => s.Run("click CardSelectWnd/CardPanel/grid/0000") == ""));
            Assert.True(s.WaitFor(() => Window<CardSelectWnd>.instance.label_needOblation.text == "Sacrifices chosen: 0 of 1"));
            s.Run("click CardSelectWnd OnClickSure");
            Assert.True(s.WaitFor(() => Dialog() == "Not enough materials."));
            Assert.Equal("Stone Golem", Ours.AllCardCombat[0].cardData.Name);
            s.Run("click SystemInfoWnd OnClickSure");

            Play(s, 1, "OnClickDefSummon");
            Assert.True(s.WaitFor(() => Shown<CardSelectWnd>() && Window<CardSelectWnd>.instance.label_needOblation.text == "Sacrifices chosen: 1 of 1"));
            s.Run("click CardSelectWnd OnClickSure");
            Assert.True(s.WaitFor(() => Ours.cemetery.Cards.Count == 1 && Ours.GetCombatCardCount() == 1));
            Assert.Equal("Stone Golem", Ours.cemetery.Cards[0].cardData.Name);
            Assert.True(s.WaitFor(() => Ours.AllCardCombat[0].cardData.Name == "Tide Serpent" && !Ours.AllCardCombat[0].isShow));
        }
    }

    /// <summary>
    /// The info window hides its buff panel for a card that is only looked at, and shows it again
    /// for a card that can be used.
    /// </summary>
    [Fact]
    public void TheBuffPanelShowsAgainAfterALookOnly()
    {
        using (Session s = Spar(Responses("normal_combat_init", Fight(new[] { 1001, 1002, 8003, 1003, 1004, 1005 }, 4000, new[] { 1001, 1001, 1001, 1001, 1001, 1001 }))))
        {
            Play(s, 0, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            // A second summon in the round: the Fire Imp is only looked at.
            s.Run("click " + HandGrid + "000");
            Assert.True(s.WaitFor(() => Shown<CardInfoWnd>() && Window<CardInfoWnd>.instance.label_name1.text == "Fire Imp"));
            Assert.False(Window<CardInfoWnd>.instance.panel_buffer_grid.gameObject.activeSelf);
            s.Run("click CardInfoWnd OnClickBack", "click " + HandGrid + "001");
            Assert.True(s.WaitFor(() => Window<CardInfoWnd>.instance.label_name1.text == "Meteor"));
            Assert.True(Window<CardInfoWnd>.instance.button_use.gameObject.activeSelf);
            Assert.True(Window<CardInfoWnd>.instance.panel_buffer_grid.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// The enemy's monster (Fire Imp, ATK 1000) attacks in round 2: our life when we have no
    /// monster; its own life against a stronger face-down defender, which is revealed; a weaker
    /// attacker goes to our cemetery and we lose the difference.
    /// </summary>
    [Theory]
    [InlineData(-1, "", 3000, 4000, 0, 0)]
    [InlineData(0, "OnClickDefSummon", 4000, 3600, 1, 0)]
    [InlineData(1, "OnClickAtkSummon", 3800, 4000, 0, 1)]
    public void EnemyAttackHitsOurLifeOrOurCard(int card, string summon, int ourLife, int enemyLife, int ourField, int ourCemetery)
    {
        // Our hand: Stone Golem (DEF 1400), Water Sprite (ATK 800), ...
        string fight = Fight(new[] { 1004, 1001, 1002, 1003, 1005, 1001, 1001 }, 4000, new[] { 1002, 1002, 1002, 1002, 1002, 1002 });
        using (Session s = Spar(Responses("normal_combat_init", fight)))
        {
            if (card >= 0)
            {
                Play(s, card, summon);
                Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            }
            Begin(s);
            Assert.True(OurTurn(s, 3));
            Assert.Equal(ourLife, Ours.GetLife());
            Assert.Equal(enemyLife, Theirs.GetLife());
            Assert.Equal(ourField, Ours.GetCombatCardCount());
            if (ourField > 0)
                Assert.True(Ours.AllCardCombat[0].isShow);
            Assert.Equal(ourCemetery, Ours.cemetery.Cards.Count);
        }
    }

    /// <summary>
    /// Our confused Water Sprite (ATK 800) hits one of two Iron Knights (ATK 1400, DEF 1000), ours
    /// or the enemy's: in attack mode (ours under JinGu) the Sprite goes to our cemetery and we lose
    /// 600; in defence mode (All Guard) the knight holds and we lose 200.
    /// </summary>
    [Theory]
    [InlineData(8102, 3400, 0)]
    [InlineData(8115, 3800, 1)]
    public void AConfusedAttackerThatLosesHurtsItsOwnPlayer(int card, int ourLife, int ourField)
    {
        string fight = Fight(new[] { 1005, card, 1001, 8103, 1001, 1001, 1001 }, 4000, new[] { 1005, 1005, 1005, 1005, 1005, 1005 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            Play(s, 0, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            Begin(s);
            Assert.True(OurTurn(s, 3));
            Assert.Equal(1, Theirs.GetCombatCardCount());
            CardCombat knight = Ours.AllCardCombat[0];
            UseMagic(s);
            Assert.True(s.WaitFor(() => knight.IsJinGu || !knight.CombatState && !Theirs.AllCardCombat[0].CombatState));
            Play(s, 0, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 2));
            CardCombat sprite = Ours.AllCardCombat.Find(c => c.cardData.Name == "Water Sprite");
            UseMagic(s);
            Assert.True(s.WaitFor(() => sprite.IsHunLuan));
            Begin(s);
            Assert.True(s.WaitFor(() => Ours.GetLife() != 4000 || Theirs.GetLife() != 4000));
            Assert.Equal(ourLife, Ours.GetLife());
            Assert.Equal(4000, Theirs.GetLife());
            Assert.Equal(1 + ourField, Ours.GetCombatCardCount());
            Assert.Equal(1, Theirs.GetCombatCardCount());
        }
    }

    /// <summary>Magic on our monster: attack (the monster chosen in CardSelectWnd), defence, JinGu and HunLuan.</summary>
    [Fact]
    public void MagicChangesOurMonster()
    {
        string fight = Fight(new[] { 1004, 8007, 8101, 8102, 8103, 1001 }, 4000, new[] { 1001, 1001, 1001, 1001, 1001, 1001 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            Play(s, 0, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            CardCombat golem = Ours.AllCardCombat[0];

            UseMagic(s);
            Assert.True(s.WaitFor(() => Shown<CardSelectWnd>() && Window<CardSelectWnd>.instance.label_selectCount.text == "Chosen: 1 of 1"));
            s.Run("click CardSelectWnd OnClickSure");
            Assert.True(s.WaitFor(() => golem.label_atk.text == "ATK 1700"));
            UseMagic(s);
            Assert.True(s.WaitFor(() => golem.label_def.text == "DEF 1700"));
            Assert.False(golem.IsJinGu);
            UseMagic(s);
            Assert.True(s.WaitFor(() => golem.IsJinGu));
            UseMagic(s);
            Assert.True(s.WaitFor(() => golem.IsHunLuan));
            Assert.Equal(1700, (int)golem.Atk);
        }
    }

    /// <summary>Magic that moves cards: enemy hand to its cemetery, enemy hand removed, deck to hand, deck to field.</summary>
    [Fact]
    public void MagicMovesCards()
    {
        string fight = Fight(new[] { 8104, 8105, 8106, 8107, 1001, 1003, 1004, 1002 }, 4000, new[] { 1001, 1001, 1001, 1001, 1001, 1001 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            UseMagic(s);
            Assert.True(s.WaitFor(() => Theirs.cemetery.Cards.Count == 1));
            Assert.Equal(4, Theirs.CardHandList.Count);
            UseMagic(s);
            Assert.True(s.WaitFor(() => Theirs.CardHandList.Count == 3));
            Assert.Single(Theirs.cemetery.Cards);
            UseMagic(s);
            Assert.True(s.WaitFor(() => Ours.CardHandList.Exists(c => c.cardData.Name == "Wood Guard")));
            Assert.Equal(2, Ours.cardGroupPoint.Cards.Count);
            UseMagic(s);
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            Assert.Equal("Stone Golem", Ours.AllCardCombat[0].cardData.Name);
            Assert.Single(Ours.cardGroupPoint.Cards);
        }
    }

    /// <summary>
    /// Player buffers, set by a card and then hurt by it (its second effect, 500 to ourselves):
    /// ShangHaiFanTan sends the damage to the other player, ShangHaiGongXiang gives it to both.
    /// </summary>
    [Theory]
    [InlineData(8109, (int)ActionID.ShangHaiFanTan, 4000, 3500)]
    [InlineData(8110, (int)ActionID.ShangHaiGongXiang, 3500, 3500)]
    public void BuffersTurnALifeChange(int card, int buffer, int ourLife, int enemyLife)
    {
        string fight = Fight(new[] { card, 1001, 1001, 1001, 1001, 1001 }, 4000, new[] { 1001, 1001, 1001, 1001, 1001, 1001 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            UseMagic(s);
            Assert.True(s.WaitFor(() => Ours.GetLife() == ourLife && Theirs.GetLife() == enemyLife));
            Assert.True(Ours.ExistsBuffer(buffer));
            Assert.False(Theirs.ExistsBuffer(buffer));
            s.Run("wait 1");
            Assert.Equal(ourLife, Ours.GetLife());
            Assert.Equal(enemyLife, Theirs.GetLife());
        }
    }

    /// <summary>XiQuShengMing on our monster (for this round): the life its attack takes comes back to us.</summary>
    [Fact]
    public void LifeDrainGivesTheAttacksDamageBack()
    {
        string fight = Fight(new[] { 1002, 8111, 1001, 1001, 1001, 1001, 1001 }, 4000, new[] { 9012, 9012, 9012, 9012, 9012, 9012 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            Play(s, 0, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            Begin(s);
            Assert.True(OurTurn(s, 3));
            UseMagic(s);
            Assert.True(s.WaitFor(() => Ours.AllCardCombat[0].ExistsBuffer(ActionID.XiQuShengMing)));
            Assert.Equal(4000, Ours.GetLife());
            Begin(s);
            Assert.True(s.WaitFor(() => Theirs.GetLife() == 3000 && Ours.GetLife() == 5000));
        }
    }

    /// <summary>
    /// WuFaShiYong on ourselves (magic): a magic card then only opens its info. XiaoGuoFanZhuan
    /// puts its buffer on us.
    /// </summary>
    [Fact]
    public void SilencedPlayerCannotUseMagic()
    {
        string fight = Fight(new[] { 8108, 8112, 8002, 1001, 1001, 1001 }, 4000, new[] { 1001, 1001, 1001, 1001, 1001, 1001 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            UseMagic(s);
            Assert.True(s.WaitFor(() => Ours.ExistsBuffer((int)ActionID.XiaoGuoFanZhuan)));
            UseMagic(s);
            Assert.True(s.WaitFor(() => Ours.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Magic)));
            s.Run("wait 1");
            s.Run("click " + HandGrid + "000");
            Assert.True(s.WaitFor(() => Shown<CardInfoWnd>()));
            Assert.Equal("Fireball", Window<CardInfoWnd>.instance.label_name1.text);
            Assert.False(Window<CardInfoWnd>.instance.button_use.gameObject.activeSelf);
        }
    }

    /// <summary>The enemy keeps a magic card that must hit two of our monsters while we have one.</summary>
    [Fact]
    public void EnemyKeepsMagicThatLacksItsTargets()
    {
        string fight = Fight(new[] { 1004, 1001, 1001, 1001, 1001, 1001, 1001 }, 4000, new[] { 8116, 9012, 9012, 9012, 9012, 9012 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            Play(s, 0, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            Begin(s);
            Assert.True(OurTurn(s, 3));
            Assert.Contains(Theirs.CardHandList, c => c.cardData.Name == "Twin Curse");
            Assert.Empty(Theirs.cemetery.Cards);
        }
    }

    /// <summary>A coin toss runs one of the card's two results; a dice roll multiplies its damage.</summary>
    [Fact]
    public void CoinAndDiceDecideTheEffect()
    {
        string fight = Fight(new[] { 8113, 8114, 1001, 1001, 1001, 1001 }, 4000, new[] { 1001, 1001, 1001, 1001, 1001, 1001 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            UseMagic(s);
            Assert.True(s.WaitFor(() => Shown<CoinsWnd>()));
            Assert.True(s.WaitFor(() => Ours.GetLife() != 4000 || Theirs.GetLife() != 4000));
            Assert.True(Ours.GetLife() == 4100 && Theirs.GetLife() == 4000 || Ours.GetLife() == 4000 && Theirs.GetLife() == 3900);
            int enemy = Theirs.GetLife();

            UseMagic(s);
            Assert.True(s.WaitFor(() => Shown<DiceWnd>()));
            Assert.True(s.WaitFor(() => Theirs.GetLife() < enemy));
            int loss = enemy - Theirs.GetLife();
            Assert.True(loss % 100 == 0 && loss >= 100 && loss <= 600, "lost " + loss);
        }
    }

    /// <summary>A trap whose result is Cannal stops the enemy's attack that set it off.</summary>
    [Fact]
    public void CancellingTrapStopsTheEnemyAttack()
    {
        string fight = Fight(new[] { 9101, 1001, 1001, 1001, 1001, 1001, 1001 }, 4000, new[] { 1002, 1002, 1002, 1002, 1002, 1002 });
        using (Session s = Spar(Responses("normal_combat_init", fight), true))
        {
            Play(s, 0, "OnClickPut");
            Assert.True(s.WaitFor(() => Ours.trap.Cards.Count == 1));
            Begin(s);
            Assert.True(OurTurn(s, 3));
            Assert.Equal(1, Theirs.GetCombatCardCount());
            Assert.Equal(4000, Ours.GetLife());
            Assert.Empty(Ours.trap.Cards);
            Assert.Equal("Snare Net", Ours.cemetery.Cards[0].cardData.Name);
        }
    }

    /// <summary>A life at 0 asks combat_check at once, without waiting for the round's end.</summary>
    [Fact]
    public void LifeAtZeroEndsTheFight()
    {
        string fight = Fight(new[] { 8002, 1001, 1001, 1001, 1001, 1001 }, 500, new[] { 1001, 1001, 1001, 1001, 1001, 1001 });
        using (Session s = Spar(Responses("normal_combat_init", fight, "combat_check", Checks(true))))
        {
            UseMagic(s);
            Assert.True(s.WaitFor(() => Shown<CombatRewardWnd>()));
            Assert.Equal(-300, Theirs.GetLife());
            Assert.Equal(1, (int)Combat.Round);
            Assert.Single(CombatManager.instance.rounds);
        }
    }

    /// <summary>
    /// From round 3 a turn without a draw costs that side 500 life; the empty deck is told once, by
    /// CombatTipsWnd, which waits for a click.
    /// </summary>
    [Fact]
    public void EmptyDrawCostsLifeAndTheEmptyDeckIsToldOnce()
    {
        string fight = Fight(new[] { 1001, 1001, 1001, 1001, 1001, 1002 }, 4000, new[] { 9012, 9012, 9012, 9012, 9012, 9012 });
        string checks = Checks(true, new int[0], new[] { 6 }, new int[0], new int[0]);
        using (Session s = Spar(Responses("normal_combat_init", fight, "combat_check", checks)))
        {
            Begin(s);
            Assert.True(s.WaitFor(() => Shown<CombatTipsWnd>(), 30));
            Assert.Equal("Your deck is empty: each round without a draw now costs 500 life.", Window<CombatTipsWnd>.instance.label_say.text);
            Assert.Equal("Fire Imp", Ours.CardHandList[5].cardData.Name);
            s.Run("click CombatTipsWnd");
            Assert.True(OurTurn(s, 3));
            Assert.Equal(4000, Ours.GetLife());
            Begin(s);
            Assert.True(OurTurn(s, 5));
            Assert.Equal(3500, Theirs.GetLife());
            Assert.Equal(3500, Ours.GetLife());
            Assert.False(Shown<CombatTipsWnd>());
        }
    }

    /// <summary>Auto-combat only for a player who has paid (EMasonry above 0): then the AI plays our turn.</summary>
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void AutoCombatIsForPayingPlayersOnly(int paid)
    {
        string responses = Responses(all => all["get_user_info"]["data"]["EMasonry"] = paid);
        using (Session s = Spar(responses))
        {
            Assert.Equal(paid == 0, Combat.button_autoCombat.activeSelf);
            s.Run("click CombatWnd OnClickAuto");
            Assert.Equal(paid > 0, Combat.Auto);
            if (paid > 0)
            {
                Assert.True(s.WaitFor(() => (int)Combat.Round == 2, 20));
                Assert.Equal(1, Ours.GetCombatCardCount());
            }
        }
    }

    /// <summary>A combat_check error is shown; its OK replays the fight from the start.</summary>
    [Fact]
    public void CombatCheckErrorReplaysTheFight()
    {
        using (Session s = Spar(Responses("combat_check", "{\"error\": \"The round could not be checked.\"}")))
        {
            Play(s, 2, "OnClickAtkSummon");
            Assert.True(s.WaitFor(() => Ours.GetCombatCardCount() == 1));
            Begin(s);
            Assert.True(s.WaitFor(() => Dialog() == "The round could not be checked."));
            CombatWnd first = Combat;
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Combat != first && Combat != null));
            Assert.True(OurTurn(s, 1));
            Assert.Equal(0, Ours.GetCombatCardCount());
            Assert.Equal(5, Ours.CardHandList.Count);
        }
    }
}
