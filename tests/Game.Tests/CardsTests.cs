/*
 * Drives the "Main" scene's card and shop flows through a Session, the way a player clicks the
 * buttons, and checks both the window labels and the data that UserInfoManager and CardGroupData
 * hold afterwards. Every test first calls Main, which signs in and waits for the hub. Only after
 * that do the Window and Singleton instances that the helpers read exist. Canned server replies
 * are passed in by request name, so one test can make a save, sale or purchase fail, or give it
 * different data. Each Session is disposed by its using block, so no test carries scene state into
 * the next.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Cards and shop (scene "Main"): deck editing, selling for gold and score, magic chips, the card
/// viewers, the mystery merchant's card pack, the store and recharge, the mystery merchant after a
/// won fight and buying strength, clicked as the scene's buttons do. player1 has 500 gems, 5000
/// gold and 50/60 strength; the shipped deck is 10 of 10 cards costing 29 of 32, with four Water
/// Sprites (1001) owned.
/// </summary>
public class CardsTests
{
    /// <summary>Signs the account in and waits until the hub has opened its chapter grid.</summary>
    static Session Main(string responses = null, string account = "player1")
    {
        // A null responses string keeps the default replies, and account picks which seeded
        // account signs in. The "merchant" account is the one whose hub opens with the merchant's
        // pack offer.
        Session s = new Session(account: account, responses: responses);
        // The login screen's loading cover must have faded out: a start while it still fades
        // would leave it stuck half way, and the hub would never load.
        Assert.True(s.WaitFor(() => GameObject.Find("LoginWnd/button_start") != null && Window<LoginWnd>.instance.label_user.text != ""
            && Window<LoadingWnd>.instance.panel1.alpha <= 0f));
        // The start button is clicked only once the wait above passes; the hub's first chapter
        // cell appearing is the sign that the Main scene has loaded.
        s.Run("click LoginWnd/button_start");
        // The longer limit of 20 covers the sign-in round trip plus the scene load.
        Assert.True(s.WaitFor(() => GameObject.Find("MainWnd/Level_DragPanel/Grid/1") != null, 20));
        // Both must be present because tests read the card lists and the strength label straight
        // away, and the two arrive in their own replies.
        Assert.True(s.WaitFor(() => Cards() != null && Singleton<UserInfoManager>.instance.strengthInfo != null));
        return s;
    }


    /// <summary>
    /// The manager's value is read on every call rather than held in a variable, so a wait sees
    /// whatever the manager holds at that moment, even after a save or sale has changed it.
    /// </summary>
    static CardGroupData Cards()
    {
        return Singleton<UserInfoManager>.instance.cardGroupData;
    }

    static UserInfo User()
    {
        return Singleton<UserInfoManager>.instance.userInfo;
    }

    /// <summary>
    /// The system dialog carries the confirmation questions, the "Not enough …" notices and the
    /// error text of a refused server reply.
    /// </summary>
    static string Dialog()
    {
        return Window<SystemInfoWnd>.instance.label_info.text;
    }

    /// <summary>
    /// The tips window carries the client-side refusals, such as the deck's count, cost and copy
    /// limits.
    /// </summary>
    static string Tip()
    {
        return Window<TipsWnd>.instance.label_info.text;
    }

    /// <summary>
    /// This checks a fully faded-in panel rather than alpha &gt; 0, so a window that is still
    /// fading in does not yet count as shown.
    /// </summary>
    static bool Shown<T>() where T : MonoBehaviour
    {
        return Window<T>.instance.GetComponent<UIPanel>().alpha > 0.99f;
    }

    /// <summary>
    /// While a panel fades, neither Shown nor Hidden holds, so tests wait on one of them instead of
    /// asserting at once.
    /// </summary>
    static bool Hidden<T>() where T : MonoBehaviour
    {
        return Window<T>.instance.GetComponent<UIPanel>().alpha <= 0f;
    }

    /// <summary>
    /// Each SmartInt is cast to int before it is compared. An id that is missing gives 0, and for
    /// the shipped deck Count(Group, 1001) gives 2.
    /// </summary>
    static int Count(List<SmartInt> ids, int id)
    {
        return ids.Count(i => (int)i == id);
    }

    /// <summary>The card ids a grid shows, in its order.</summary>
    static string Ids(Session s, string grid)
    {
        // The "show" dump prints each cell's card sprite as "sprite_card <id>", and the regex
        // takes just the digits. A grid with no cards gives the empty string, which the score sale
        // test checks for.
        return string.Join(" ", Regex.Matches(s.Run("show " + grid), "sprite_card <(\\d+)>").Select(m => m.Groups[1].Value));
    }

    /// <summary>
    /// The deck window on its deck tab (chosen 0.5 s after opening), once the slots are filled and
    /// the counts written into the label's "{0}/{1}".
    /// </summary>
    static void OpenDeck(Session s)
    {
        // Waiting 0.6 s, just past the 0.5 s after which the deck tab is chosen, keeps the next
        // click from landing before the tab exists.
        s.Run("click MainWnd OnClickOpenExchangeWnd", "wait 0.6");
        // The label starts out as the raw format "{0}/{1}". Once no brace is left, the counts have
        // been written in.
        Assert.True(s.WaitFor(() => !Window<CardGroupPanel>.instance.label_kazu.text.Contains("{")));
    }

    /// <summary>The all-cards tab, once its 19 cards are listed (deck cards first, in deck order).</summary>
    static void OpenAllCards(Session s)
    {
        // The all-cards tab is reached through the deck tab, so the deck window is already open
        // and filled.
        OpenDeck(s);
        s.Run("click CardGroupWnd ShowAllCardPanel");
        // Cells are named from 0000, so 0018 is the nineteenth cell: its presence means all 19
        // cards are built.
        Assert.True(s.WaitFor(() => GameObject.Find("CardGroupWnd/allcardpanel/grid/0018") != null));
    }

    static void Pick(Session s, string panel, params string[] cells)
    {
        // Cells are clicked in the order given, and that order matters because the count and cost
        // limits are checked on each pick. On the all-cards tab, picking a deck card takes it out
        // and picking any other card puts it in. On the sale panels, a pick marks the card for
        // sale.
        foreach (string cell in cells)
            s.Run("click CardGroupWnd/" + panel + "/grid/" + cell + "/sprite_selected");
    }

    /// <summary>Level 1-3's chest list, opened from the hub through the map and the level window.</summary>
    static void OpenLevelChest(Session s)
    {
        // The first chapter cell opens the map, and the map's third level button opens the level
        // window for 1-3.
        s.Run("click MainWnd/Level_DragPanel/Grid/1");
        Assert.True(s.WaitFor(() => Shown<MapWnd>()));
        s.Run("click MapWnd/levels/button_level3");
        Assert.True(s.WaitFor(() => Shown<LevelInfoWnd>()));
        // The chest list opens from the level window's chest button and is only shown once
        // CardListShowWnd has faded in.
        s.Run("click LevelInfoWnd OnClickBaoXiang");
        Assert.True(s.WaitFor(() => Shown<CardListShowWnd>()));
    }

    /// <summary>Wins level 1-3 (one round, as the reply says) and goes back to the hub.</summary>
    static void WinLevelFight(Session s)
    {
        s.Run("click MainWnd/Level_DragPanel/Grid/1");
        Assert.True(s.WaitFor(() => Shown<MapWnd>()));
        s.Run("click MapWnd/levels/button_level3");
        Assert.True(s.WaitFor(() => Shown<LevelInfoWnd>()));
        s.Run("click LevelInfoWnd OnClickCombat");
        // The fight runs in its own "Combat" scene, so the test waits for the scene change before
        // clicking anything in it.
        Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat"));
        // The round can be ended only on our turn once the opening draw is over; earlier clicks
        // are ignored.
        Assert.True(s.WaitFor(() =>
        {
            // Each try clicks "end round" and waits half a second, for at most 40 tries.
            s.Run("click CombatWnd OnClickCombatBegin", "wait 0.5");
            // The reward window is checked for null first because it belongs to the Combat scene
            // and may not exist yet.
            return Window<CombatRewardWnd>.instance != null && Shown<CombatRewardWnd>();
        }, 40));
        // Clicking the reward window closes it, and the wait below confirms the scene change back
        // to the hub.
        s.Run("click CombatRewardWnd");
        Assert.True(s.WaitFor(() => Application.loadedLevelName == "Main"));
    }

    // ------------------------------------------------------------------ deck edit

    [Fact]
    public void DeckEdit_SwapsACardWithinTheLimitsAndSaves()
    {
        using (Session s = Main())
        {
            OpenDeck(s);
            // The dump of the deck panel shows the labels and slots the way "show" prints them,
            // with nested nodes indented under their parent.
            string deck = s.Run("show CardGroupWnd/cardgrouppanel");
            Assert.Contains("label_kazu \"Cards 10/10\"", deck);
            Assert.Contains("label_zhandouli \"Cost 29/32\"", deck);
            // Slot 0010, the one after the ten deck cards, exists but carries an empty name.
            Assert.Contains("0010\n      grid\n      label_name \"\"", deck);
            Assert.Contains("label_level \"Lv.2\"", deck);

            s.Run("click CardGroupWnd ShowAllCardPanel");
            Assert.True(s.WaitFor(() => GameObject.Find("CardGroupWnd/allcardpanel/grid/0018") != null));
            // Cell 0000 here is a Water Sprite of cost 2: the counts go from 10/10 and 29/32 to
            // 9/10 and 27/32, and after the save only one 1001 is left in the deck.
            Pick(s, "allcardpanel", "0000");
            Assert.Equal("Cards 9/10", Window<AllCardPanel>.instance.label_kazu.text);
            Assert.Equal("Cost 27/32", Window<AllCardPanel>.instance.label_zhandouli.text);
            // Tide Serpent (1006) costs 5, so 27 + 5 fills the deck exactly, to 32/32 and 10/10.
            Pick(s, "allcardpanel", "0010");
            Assert.Equal("Cards 10/10", Window<AllCardPanel>.instance.label_kazu.text);
            Assert.Equal("Cost 32/32", Window<AllCardPanel>.instance.label_zhandouli.text);
            // Tide Serpent was new: picking it clears the mark on the server and locally.
            Assert.True(s.WaitFor(() => Cards().NewCards.Count == 0));

            // Nothing is written to the shared Group until the save's reply comes back, so the
            // wait is for the data and not for the click.
            s.Run("click CardGroupWnd OnClickSure");
            Assert.True(s.WaitFor(() => Count(Cards().Group, 1006) == 1));
            // The deck had two 1001s, and one was taken out for the serpent, so one is left.
            Assert.Equal(1, Count(Cards().Group, 1001));
            // After the save, the deck tab is rebuilt from the saved group, so the new card shows
            // there as well.
            Assert.True(s.WaitFor(() => Ids(s, "CardGroupWnd/cardgrouppanel/grid").Split(' ').Contains("1006")));
        }
    }

    /// <summary>
    /// A deck card picked after a save stays picked when the deck tab is sorted. The list edited
    /// after the save is not the saved deck: a later edit asks at Back, and leaving drops it.
    /// </summary>
    [Fact]
    public void EditsAfterASaveAreNotKept_AndThePickedCardStaysPicked()
    {
        using (Session s = Main())
        {
            OpenAllCards(s);
            Pick(s, "allcardpanel", "0000", "0010");
            s.Run("click CardGroupWnd OnClickSure");
            // The first save goes through, so the deck that later edits are compared against is
            // the one holding 1006.
            Assert.True(s.WaitFor(() => Ids(s, "CardGroupWnd/cardgrouppanel/grid").Split(' ').Contains("1006")));
            // Iron Knight, picked in the seventh slot, stays picked when the tab is sorted by attack
            // (Tide Serpent first).
            s.Run("click CardGroupWnd/cardgrouppanel/grid/0006");
            // The seventh slot is cell 0006, because cells count from 0000.
            Assert.Equal("Iron Knight", Window<CardGroupPanel>.instance.label_name.text);
            // Sort 1 orders by attack, and the name label staying on Iron Knight shows that the
            // pick follows the card and not the cell.
            s.Run("click CardGroupWnd/cardgrouppanel SetSelectorCardSort 1");
            Assert.Equal("Iron Knight", Window<CardGroupPanel>.instance.label_name.text);

            s.Run("click CardGroupWnd ShowAllCardPanel");
            // The all-cards tab hides the data loading cover once it is ready, and a pick made
            // before that would be lost.
            Assert.True(s.WaitFor(() => !Window<DataLoadingWnd>.instance.gameObject.activeSelf));
            Pick(s, "allcardpanel", "0000");
            s.Run("click CardGroupWnd OnClickBack");
            Assert.True(s.WaitFor(() => Dialog() == "Leave without saving the deck changes?"));
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Hidden<CardGroupWnd>()));
            // Leaving after the question drops the unsaved removal, so the saved deck of ten is
            // left untouched.
            Assert.Equal(10, Cards().Group.Count);
        }
    }

    /// <summary>A card id with no card data is skipped: both tabs list the rest of the deck and the cards.</summary>
    [Fact]
    public void ACardWithNoDataDoesNotStopTheDeckLists()
    {
        // 4242 is both among the owned cards and in the deck, and the card table has no entry for
        // it. There are 20 owned ids and 10 deck ids.
        string deck = "{\"data\": {\"Cards\": [1001, 4242, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001, 1002, 1006, 1007, 8003, 8007, 9012, 9018, 1003, 1001, 1001], \"NewCards\": [], \"Group\": [1001, 4242, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001], \"Count\": 10, \"TotalCost\": 32, \"CostPower\": 0, \"NengliangCard\": 0}}";
        using (Session s = Main(Session.Responses("get_cardgroup_data", deck)))
        {
            OpenDeck(s);
            // The deck tab lists the deck in reverse order with 4242 left out: the ten group ids
            // read from the end give nine known cards.
            Assert.Equal("1001 9011 8002 8001 1005 1004 1003 1002 1001", Ids(s, "CardGroupWnd/cardgrouppanel/grid"));
            s.Run("click CardGroupWnd ShowAllCardPanel");
            // 20 owned ids minus the one unknown gives 19.
            Assert.True(s.WaitFor(() => Ids(s, "CardGroupWnd/allcardpanel/grid").Split(' ').Length == 19));
        }
    }

    /// <summary>
    /// Each row gives a deck reply (null keeps the shipped one), the cells to pick, and the tip the
    /// save must be refused with.
    /// </summary>
    [Theory]
    [InlineData(null, new[] { "0001", "0009", "0017", "0018" }, "No more than three of the same card.")]
    [InlineData(null, new[] { "0000" }, "The deck's card count is out of range.")]
    [InlineData("{\"data\": {\"Cards\": [1001, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001, 1002, 1006, 1007, 8003, 8007, 9012, 9018, 1003, 1001, 1001], \"NewCards\": [], \"Group\": [1001, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001, 1002], \"Count\": 10, \"TotalCost\": 20, \"CostPower\": 0, \"NengliangCard\": 0}}",
        new[] { "0000" }, "The deck's cost is over the limit.")]
    public void SaveIsRefusedWithItsReason(string deck, string[] picks, string tip)
    {
        // Main's responses stay null when the row has no deck, so the shipped reply is used.
        using (Session s = Main(deck == null ? null : Session.Responses("get_cardgroup_data", deck)))
        {
            // The group is copied before any edit so it can be compared afterwards. Keeping the
            // reference itself would follow later changes.
            List<SmartInt> saved = new List<SmartInt>(Cards().Group);
            OpenAllCards(s);
            // In the third row the limit is 20 while the deck already costs 29. Taking out cell
            // 0000 (cost 2) still leaves 27, over the limit, and the save is refused on cost.
            Pick(s, "allcardpanel", picks);
            s.Run("click CardGroupWnd OnClickSure");
            Assert.True(s.WaitFor(() => Tip() == tip));
            // A refused save changes neither the count nor the contents of the shared group.
            Assert.Equal(saved, Cards().Group);
        }
    }

    [Fact]
    public void SavingAnUnchangedDeckSendsNothing()
    {
        // Had the save reached the server, this reply's error text would have been shown in the
        // dialog.
        using (Session s = Main(Session.Responses("set_cardgroup", "{\"data\": null, \"error\": \"set_cardgroup was sent.\"}")))
        {
            OpenAllCards(s);
            // Cell 0000 takes a deck card out and cell 0017 puts the same kind of card back, so
            // the deck ends up as it was.
            Pick(s, "allcardpanel", "0000", "0017");
            // The one-second wait leaves time for a request and its reply before the dialog is
            // read.
            s.Run("click CardGroupWnd OnClickSure", "wait 1");
            Assert.NotEqual("set_cardgroup was sent.", Dialog());
            // With nothing to send, the window stays open on the deck.
            Assert.True(Shown<CardGroupWnd>());
            Assert.True(s.WaitFor(() => Window<CardGroupPanel>.instance.label_kazu.text == "Cards 10/10"));
        }
    }

    [Theory]
    [InlineData("0012", "The deck's card count is out of range.")]
    [InlineData("0011", "The deck's cost is over the limit.")]
    public void AddingPastTheCountOrCostIsRefused(string card, string tip)
    {
        using (Session s = Main())
        {
            OpenAllCards(s);
            // 0000 frees one place and two cost: Flame Dragon (6) then goes over, Meteor (5) does
            // not, but a full deck refuses any card.
            if (card == "0011")
                Pick(s, "allcardpanel", "0000");
            Pick(s, "allcardpanel", card);
            Assert.True(s.WaitFor(() => Tip() == tip));
            // The window's working list, mGroup, keeps the refused card out: it holds 9 after the
            // freeing pick and stays at 10 on the full deck.
            Assert.Equal(card == "0011" ? 9 : 10, Window<CardGroupWnd>.instance.mGroup.Count);
        }
    }

    [Fact]
    public void BackAsksOnlyWhenTheDeckChanged_AndLeavingDropsTheChanges()
    {
        using (Session s = Main())
        {
            OpenDeck(s);
            // With no edit made, Back closes the window straight away.
            s.Run("click CardGroupWnd OnClickBack");
            Assert.True(s.WaitFor(() => Hidden<CardGroupWnd>()));
            // No confirmation was asked for, so the dialog does not carry the leave question.
            Assert.NotEqual("Leave without saving the deck changes?", Dialog());

            OpenAllCards(s);
            Pick(s, "allcardpanel", "0000");
            s.Run("click CardGroupWnd OnClickBack");
            Assert.True(s.WaitFor(() => Dialog() == "Leave without saving the deck changes?"));
            Assert.True(Shown<CardGroupWnd>());
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Hidden<CardGroupWnd>()));
            // Leaving restores the working list to the saved ten cards, so the next time the
            // window opens it starts from the saved deck.
            Assert.Equal(10, Window<CardGroupWnd>.instance.mGroup.Count);
            // The removed Water Sprite is still in the saved group: both 1001s are there.
            Assert.Equal(2, Count(Cards().Group, 1001));
        }
    }

    [Fact]
    public void FiltersAndSortPickTheListedCards()
    {
        using (Session s = Main())
        {
            OpenAllCards(s);
            string grid = "CardGroupWnd/allcardpanel/grid";
            // What SelectorDrag passes when a drag ends on an entry: type 3 = traps.
            s.Run("click CardGroupWnd/allcardpanel SetSelectorCardType 3");
            // The three traps are listed, with the deck's 9011 first.
            Assert.True(s.WaitFor(() => Ids(s, grid) == "9011 9012 9018"));
            // Sort 3 = cost high to low; the deck's card stays in front.
            s.Run("click CardGroupWnd/allcardpanel SetSelectorCardSort 3");
            // 9011 stays in front because it is in the deck, and the other two follow by cost,
            // 9018 before 9012.
            Assert.True(s.WaitFor(() => Ids(s, grid) == "9011 9018 9012"));
            // OnClickFornt flips the current order.
            s.Run("click CardGroupWnd/allcardpanel OnClickFornt");
            // 14 characters is three four-digit ids with two spaces between them, so the list
            // still holds the same three traps with 9018 now first.
            Assert.True(s.WaitFor(() => Ids(s, grid).StartsWith("9018 ") && Ids(s, grid).Length == 14));
            // Going back to all types needs the 0.3 s wait to settle before the star filter is
            // applied on top of it.
            s.Run("click CardGroupWnd/allcardpanel SetSelectorCardType 0", "wait 0.3");
            s.Run("click CardGroupWnd/allcardpanel SetSelectorStar 5");
            // Only Tide Serpent and 8003 are five-star cards among the owned ones.
            Assert.True(s.WaitFor(() => Ids(s, grid) == "1006 8003"));
        }
    }

    /// <summary>
    /// The magic and trap filters take their whole group (magic 12 to 21, traps 22 to 31), and two
    /// changes at once list each card once.
    /// </summary>
    [Fact]
    public void MagicAndTrapFiltersShowTheirWholeGroup_AndQuickChangesListEachCardOnce()
    {
        using (Session s = Main())
        {
            // A magic card of type 15 and a trap of type 25.
            CardDataManager.Instance.GetNewItem(8007).Type = 15;
            // The types are changed in the loaded card table before the tab opens, so the lists
            // are built from these values.
            CardDataManager.Instance.GetNewItem(9018).Type = 25;
            OpenAllCards(s);
            string grid = "CardGroupWnd/allcardpanel/grid";
            s.Run("click CardGroupWnd/allcardpanel SetSelectorCardType 3");
            // 9018, now of type 25, is still listed as a trap.
            Assert.True(s.WaitFor(() => Ids(s, grid) == "9011 9012 9018"));
            // Magic, newest first; the deck's cards stay in front.
            s.Run("click CardGroupWnd/allcardpanel SetSelectorCardType 2", "click CardGroupWnd/allcardpanel SetSelectorCardSort 0");
            // 8007, now of type 15, is counted as magic. The deck's magic cards 8002 and 8001 come
            // first, then the rest newest first.
            Assert.True(s.WaitFor(() => Ids(s, grid) == "8002 8001 8007 8003"));
            s.Run("wait 0.3");
            // A second look after 0.3 s still shows four ids, so no late rebuild has listed a card
            // twice.
            Assert.Equal("8002 8001 8007 8003", Ids(s, grid));
        }
    }

    /// <summary>
    /// Bought power is the deck's cost limit: a card past the old limit goes in. A deck the server
    /// then refuses is not kept.
    /// </summary>
    [Fact]
    public void BoughtPowerRaisesTheLimit_AndARefusedDeckIsNotKept()
    {
        using (Session s = Main(Session.Responses("set_cardgroup", "{\"data\": null, \"error\": \"Deck refused.\"}")))
        {
            OpenAllCards(s);
            // AddFightPoint asks for the price of a limit raise before the confirmation.
            s.Run("click CardGroupWnd AddFightPoint");
            Assert.True(s.WaitFor(() => Dialog() == "Raise the deck's cost limit for 50 gems?"));
            s.Run("click SystemInfoWnd OnClickSure");
            // The shipped price is 50 gems, taken from the 500 the account starts with.
            Assert.True(s.WaitFor(() => (int)User().Masonry == 450));
            Pick(s, "allcardpanel", "0000", "0011");
            // Taking out cell 0000 and putting in Flame Dragon gives 29 − 2 + 6 = 33 of the raised
            // limit 37, which would have been over the old 32.
            Assert.Equal("Cost 33/37", Window<AllCardPanel>.instance.label_zhandouli.text);
            s.Run("click CardGroupWnd OnClickSure");
            Assert.True(s.WaitFor(() => Dialog() == "Deck refused."));
            // The refused deck never reaches the shared group, so Flame Dragon (1007) is not in
            // it.
            Assert.Equal(0, Count(Cards().Group, 1007));
        }
    }

    /// <summary>
    /// Each row gives the quoted price reply, the gems expected afterwards, and the dialog that
    /// should follow (empty when the purchase goes through).
    /// </summary>
    [Theory]
    [InlineData("\"50\"", 450, "")]
    [InlineData("\"600\"", 500, "Not enough gems.")]
    public void BuyingDeckPowerTakesTheGemsOrOffersARecharge(string price, int gems, string dialog)
    {
        using (Session s = Main(Session.Responses("get_buyPowerNum", "{\"data\": " + price + "}")))
        {
            OpenDeck(s);
            s.Run("click CardGroupWnd AddFightPoint");
            // The quotes are trimmed off the JSON string so the price reads as in the question.
            Assert.True(s.WaitFor(() => Dialog() == "Raise the deck's cost limit for " + price.Trim('"') + " gems?"));
            s.Run("click SystemInfoWnd OnClickSure");
            // A failed wait is not asserted here, because the next line checks the same value and
            // reports it plainly.
            s.WaitFor(() => (int)User().Masonry == gems);
            Assert.Equal(gems, (int)User().Masonry);
            if (dialog == "")
            {
                // The limit rises by 5, from 32 to 37.
                Assert.Equal(37, (int)Cards().TotalCost);
                // The new limit is written inside red colour markup.
                Assert.Equal("Cost 29/[FF0000]37[-]", Window<CardGroupPanel>.instance.label_zhandouli.text);
            }
            else
            {
                // At 600 gems, the 500 held are not enough, and the gems stay at 500.
                Assert.True(s.WaitFor(() => Dialog() == dialog));
                s.Run("click SystemInfoWnd OnClickSure");
                // Accepting the notice opens the store on its recharge offers, which is why the
                // "60 gems" entry is there.
                Assert.True(s.WaitFor(() => Shown<StoreWnd>()));
                Assert.Contains("label_name \"60 gems\"", s.Run("show StoreWnd/grid"));
            }
        }
    }

    // ------------------------------------------------------------------ selling

    [Fact]
    public void SellingSpareCardsForGold()
    {
        using (Session s = Main())
        {
            OpenDeck(s);
            s.Run("click CardGroupWnd ShowGoldPanel");
            // The gold panel lists the nine cards that are not in the deck: 19 owned minus 10 in
            // the deck.
            Assert.True(s.WaitFor(() => Window<CardGroupWnd>.instance.goldpanel.label_count.text == "9"));
            Assert.Equal("1006 1007 8003 8007 9012 9018 1003 1001 1001", Ids(s, "CardGroupWnd/goldpanel/grid"));
            // Cells 0000 and 0001 are 1006 and 1007. They sell for 500 and 600 gold, which is 1100
            // together.
            Pick(s, "goldpanel", "0000", "0001");
            Assert.Equal("1100", Window<CardGroupWnd>.instance.goldpanel.label_shellgold.text);
            Assert.Equal("2", Window<CardGroupWnd>.instance.goldpanel.label_selectCount.text);

            s.Run("click CardGroupWnd/goldpanel OnClickSure");
            // After the sale, two spares are gone, leaving 7.
            Assert.True(s.WaitFor(() => Window<CardGroupWnd>.instance.goldpanel.label_count.text == "7"));
            // 5000 + 1100 = 6100.
            Assert.Equal(6100, (int)User().Gold);
            Assert.Equal(0, Count(Cards().Cards, 1006) + Count(Cards().Cards, 1007));
            // The sale clears the selection, so the total starts again at 0.
            Assert.Equal("0", Window<CardGroupWnd>.instance.goldpanel.label_shellgold.text);
            Assert.True(s.WaitFor(() => Ids(s, "CardGroupWnd/goldpanel/grid") == "8003 8007 9012 9018 1003 1001 1001"));
        }
    }

    [Fact]
    public void ASaleTheServerRefusesKeepsTheCardsAndTheSelection()
    {
        // Every sale request is answered with this error.
        using (Session s = Main(Session.Responses("exchange_gold", "{\"data\": null, \"error\": \"No sale today.\"}")))
        {
            OpenDeck(s);
            s.Run("click CardGroupWnd ShowGoldPanel");
            Assert.True(s.WaitFor(() => Window<CardGroupWnd>.instance.goldpanel.label_count.text == "9"));
            Pick(s, "goldpanel", "0000");
            s.Run("click CardGroupWnd/goldpanel OnClickSure");
            Assert.True(s.WaitFor(() => Dialog() == "No sale today."));
            // A refused sale keeps the gold at 5000 and all 19 cards.
            Assert.Equal(5000, (int)User().Gold);
            Assert.Equal(19, Cards().Cards.Count);
            Assert.Equal("1", Window<CardGroupWnd>.instance.goldpanel.label_selectCount.text);
            // The one pick and its 500 gold are kept, so the player can try again without picking
            // anew.
            Assert.Equal("500", Window<CardGroupWnd>.instance.goldpanel.label_shellgold.text);
        }
    }

    /// <summary>Select-all after one pick totals each card once, and a sale works after a refused one.</summary>
    [Fact]
    public void SelectAllTotalsTheCards_AndASaleWorksAfterAnError()
    {
        // The array's replies answer the first and the second sale in turn: the first refused, the
        // second accepted.
        using (Session s = Main(Session.Responses("exchange_gold", "[{\"data\": null, \"error\": \"No sale today.\"}, {\"data\": null}]")))
        {
            // The panel is fetched before the deck opens. Its window already exists once Main
            // returns.
            GoldExchangePanel g = Window<CardGroupWnd>.instance.goldpanel;
            OpenDeck(s);
            s.Run("click CardGroupWnd ShowGoldPanel");
            Assert.True(s.WaitFor(() => g.label_count.text == "9"));
            Pick(s, "goldpanel", "0000");
            s.Run("click CardGroupWnd/goldpanel OnClickAllSelect");
            // Select-all after the first pick still counts each of the nine spares once, for 3300
            // gold in all, not counting the picked card twice.
            Assert.Equal("3300", g.label_shellgold.text);
            s.Run("click CardGroupWnd/goldpanel OnClickSure");
            Assert.True(s.WaitFor(() => Dialog() == "No sale today."));
            s.Run("click CardGroupWnd/goldpanel OnClickSure");
            // The retry sells the same selection: 5000 + 3300 = 8300.
            Assert.True(s.WaitFor(() => (int)User().Gold == 8300));
        }
    }

    /// <summary>The shipped cards with one of no data (9999) among the spare ones.</summary>
    const string UnknownCard = "{\"data\": {\"Cards\": [1001, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001, 1002, 9999, 1006, 1007, 8003, 8007, 9012, 9018, 1003, 1001, 1001], \"NewCards\": [], \"Group\": [1001, 1002, 1003, 1004, 1005, 8001, 8002, 9011, 1001, 1002], \"Count\": 10, \"TotalCost\": 32, \"CostPower\": 0, \"NengliangCard\": 3}}";

    /// <summary>
    /// The sale panel lists the nine spare cards of UnknownCard; its first card is picked, the list
    /// re-sorted, and the same card picked again on its new cell.
    /// </summary>
    static void RepickAfterAReSort(Session s, string show, string panel, UILabel count)
    {
        // The nine spares are the known cards that are not in the deck: 9999 is left out of the
        // count.
        OpenDeck(s);
        s.Run("click CardGroupWnd " + show);
        Assert.True(s.WaitFor(() => count.text == "9"));
        Pick(s, panel, "0000");
        // Sort 0 puts the newest first, and the card that was first moves to the last cell.
        s.Run("click CardGroupWnd/" + panel + " SetSelectorCardSort 0");
        Assert.True(s.WaitFor(() => Ids(s, "CardGroupWnd/" + panel + "/grid") == "1001 1001 1003 9018 9012 8007 8003 1007 1006"));
        // Cell 0008 is the last of the nine, and after the sort it holds the 1006 that was picked
        // at 0000.
        Pick(s, panel, "0008");
    }

    /// <summary>
    /// A card with no data is left out of the list; a card picked again on its new cell after a
    /// re-sort is counted and sold once; after a select-all sale the rebuilt cells start unpicked.
    /// </summary>
    [Fact]
    public void ARepickAfterAReSortIsSoldOnce_AndASelectAllSaleLeavesNonePicked()
    {
        using (Session s = Main(Session.Responses("get_cardgroup_data", UnknownCard)))
        {
            GoldExchangePanel g = Window<CardGroupWnd>.instance.goldpanel;
            RepickAfterAReSort(s, "ShowGoldPanel", "goldpanel", g.label_count);
            // The repicked 1006 is counted once, at 500 gold, and not at 1000.
            Assert.Equal("500", g.label_shellgold.text);
            Assert.Equal("1", g.label_selectCount.text);
            s.Run("click CardGroupWnd/goldpanel OnClickSure");
            // One card is sold, so nine spares become eight.
            Assert.True(s.WaitFor(() => g.label_count.text == "8"));
            // 5000 + 500 = 5500.
            Assert.Equal(5500, (int)User().Gold);
            Assert.Equal(0, Count(Cards().Cards, 1006));

            // Traps only (9018, 9012): select all and sell them, then list every type again.
            s.Run("click CardGroupWnd/goldpanel SetSelectorCardType 3");
            // Only the traps 9018 and 9012 remain listed.
            Assert.True(s.WaitFor(() => g.label_count.text == "2"));
            s.Run("click CardGroupWnd/goldpanel OnClickAllSelect", "click CardGroupWnd/goldpanel OnClickSure");
            // The two traps bring in 700 gold (5500 → 6200), and the filtered list is then empty.
            Assert.True(s.WaitFor(() => (int)User().Gold == 6200 && g.label_count.text == "0"));
            s.Run("click CardGroupWnd/goldpanel SetSelectorCardType 0");
            // Eight spares minus the two traps leaves six.
            Assert.True(s.WaitFor(() => g.label_count.text == "6"));
            // The rebuilt cells start unpicked, so a select-all does not carry over to the cards
            // that were not on the trap list.
            Assert.Equal("0", g.label_selectCount.text);
            Pick(s, "goldpanel", "0000");
            Assert.Equal("1", g.label_selectCount.text);
            // A single fresh pick counts once, at 200 gold.
            Assert.Equal("200", g.label_shellgold.text);
        }
    }

    [Fact]
    public void SellingAllSpareCardsForScore()
    {
        using (Session s = Main())
        {
            OpenDeck(s);
            s.Run("click CardGroupWnd ShowScorePanel");
            // Like the gold panel, the score panel lists the nine spares.
            Assert.True(s.WaitFor(() => Window<CardGroupWnd>.instance.scorepanel.label_count.text == "9"));
            // The panel's score comes from MyRankInfo, so the test waits for it to arrive.
            Assert.True(s.WaitFor(() => Singleton<UserInfoManager>.instance.MyRankInfo != null));
            s.Run("click CardGroupWnd/scorepanel OnClickAllSelect");
            // Score is a tenth of the gold price here: 3300 gold against 330 score.
            Assert.Equal("330", Window<CardGroupWnd>.instance.scorepanel.label_shellscore.text);
            Assert.Equal("9", Window<CardGroupWnd>.instance.scorepanel.label_selectCount.text);

            s.Run("click CardGroupWnd/scorepanel OnClickSure");
            Assert.True(s.WaitFor(() => Window<CardGroupWnd>.instance.scorepanel.label_count.text == "0"));
            // The rank score rises by 330, so it was 800 before the sale.
            Assert.Equal(1130, (int)Singleton<UserInfoManager>.instance.MyRankInfo.Score);
            // Only the ten deck cards are left of the 19.
            Assert.Equal(10, Cards().Cards.Count);
            Assert.Equal("", Ids(s, "CardGroupWnd/scorepanel/grid"));
        }
    }

    /// <summary>
    /// With a card of no data among the spares and no rank info (its request refused), a card
    /// picked again on its new cell after a re-sort is counted and traded once.
    /// </summary>
    [Fact]
    public void ARepickAfterAReSortIsTradedOnce_EvenWithoutRankInfo()
    {
        // Two overrides are passed as request name and reply pairs: the deck with 9999, and a
        // refused rank info request.
        using (Session s = Main(Session.Responses("get_cardgroup_data", UnknownCard,
            "get_user_rankinfo", "{\"data\": null, \"error\": \"No rank today.\"}")))
        {
            ScoreExchangePanel p = Window<CardGroupWnd>.instance.scorepanel;
            RepickAfterAReSort(s, "ShowScorePanel", "scorepanel", p.label_count);
            // The repicked 1006 counts once, for 50 score.
            Assert.Equal("50", p.label_shellscore.text);
            Assert.Equal("1", p.label_selectCount.text);
            s.Run("click CardGroupWnd/scorepanel OnClickSure");
            Assert.True(s.WaitFor(() => p.label_count.text == "8"));
            Assert.Equal(0, Count(Cards().Cards, 1006));
            // The unknown 9999 still counts among the owned cards: 20 − 1 = 19.
            Assert.Equal(19, Cards().Cards.Count);
            // With no rank info, the trade still ends with the loading cover lifted.
            Assert.False(Window<DataLoadingWnd>.instance.gameObject.activeSelf);
        }
    }

    // ------------------------------------------------------------------ magic chips, level chest, merchant pack

    [Fact]
    public void MagicChipsListTheTableExchanges()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OpenMagicChip");
            Assert.True(s.WaitFor(() => Shown<MagicChipWnd>()));
            // The chip label lists the table's exchanges, one line for each entry, in the text
            // shown here.
            Assert.Equal("1 1*3 2*2\n2 3*2 4*2 5*1\n3 6*1 7*1 8*1 9*1", Window<MagicChipWnd>.instance.label_chips.text);
            s.Run("click MagicChipWnd OnClickBack");
            Assert.True(s.WaitFor(() => Hidden<MagicChipWnd>()));
        }
    }

    [Fact]
    public void TheLevelChestListsItsCardAndACardOpensItsDetails()
    {
        using (Session s = Main())
        {
            OpenLevelChest(s);
            // Level 1-3's chest holds only Flame Dragon.
            Assert.Equal("1007", Ids(s, "CardListShowWnd/grid"));

            // A chest cell is named by its card id, not by its position.
            s.Run("click CardListShowWnd/grid/1007");
            Assert.True(s.WaitFor(() => Window<CardsInfoWnd>.instance.label_name1.text == "Flame Dragon"));
            string info = s.Run("show CardsInfoWnd");
            Assert.Contains("label_atk \"ATK 2200\"", info);
            Assert.Contains("label_effectinfo \"Breathes fire.\"", info);
            // Flame Dragon has no extra tips, so no "othertips" node shows.
            Assert.DoesNotContain("othertips", info);
            s.Run("click CardsInfoWnd OnClickClose");
            Assert.True(s.WaitFor(() => Hidden<CardsInfoWnd>()));
            s.Run("click CardListShowWnd");
            Assert.True(s.WaitFor(() => Hidden<CardListShowWnd>()));
        }
    }

    [Fact]
    public void ACardWithNoDataDoesNotStopTheChestList()
    {
        using (Session s = Main())
        {
            // Level 1-3's chest lists a card the card table lacks before its Flame Dragon.
            LevelDataManager.Instance.GetNewItem(103).CompleteReward.Insert(0, new Exchange { I = 4242, N = 1 });
            OpenLevelChest(s);
            // The unknown card is skipped and the list still ends with Flame Dragon.
            Assert.Equal("1007", Ids(s, "CardListShowWnd/grid"));
            // The loading cover is lifted, so the list finished building.
            Assert.False(Window<DataLoadingWnd>.instance.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheMerchantsPackOpensCardByCardAndTheCardsAreAdded()
    {
        // No level-up draw at the start: it would use the same tip window.
        using (Session s = Main(Session.Responses("get_upgrade_reward", "{\"data\": null}"), "merchant"))
        {
            Assert.True(s.WaitFor(() => Window<SayWnd>.instance.label_say.text == "Psst, traveller! I have a pack of cards for you.", 15));
            // Each click moves the dialogue along. The loop stops once the pack window shows, and
            // gives up after ten tries.
            for (int i = 0; i < 10 && !Shown<TCWnd>(); i++)
                s.Run("click SayWnd", "wait 0.3");
            Assert.True(s.WaitFor(() => Shown<TCWnd>()));
            Assert.Equal("Tap to open the pack.", Window<TCWnd>.instance.txtLabel.text);
            s.Run("click TCWnd");
            string[] names = { "Tide Serpent", "Flame Dragon", "Meteor", "Spike Pit", "Ancient Treant" };
            for (int i = 0; i < names.Length; i++)
            {
                // The pack shows its five cards one at a time, in this order.
                Assert.True(s.WaitFor(() => Window<CardsInfoWnd>.instance.label_name1.text == names[i]));
                // The counter gives the cards still to come, from 4 down to 0.
                Assert.Equal((4 - i) + " more cards", Window<CardsInfoWnd>.instance.label_count.text);
                s.Run("click CardsInfoWnd OnClickClose");
            }
            // The pack's cards are added once all five have been shown.
            Assert.True(s.WaitFor(() => Count(Cards().Cards, 1008) == 1));
            // 19 owned + 5 from the pack = 24.
            Assert.Equal(24, Cards().Cards.Count);
            // 9018 was already owned, but after the pack it is marked as new once.
            Assert.Equal(1, Count(Cards().NewCards, 9018));
            Assert.True(s.WaitFor(() => Hidden<CardPackageWnd>()));
        }
    }

    [Fact]
    public void ACardWithNoDataDoesNotBlockThePack()
    {
        // The pack's reply lists 4242, a card the table lacks, between two known cards.
        string responses = Session.Responses("get_upgrade_reward", "{\"data\": null}", "get_shenmijiangli", "{\"data\": [1006, 4242, 1007]}");
        using (Session s = Main(responses, "merchant"))
        {
            Assert.True(s.WaitFor(() => Window<SayWnd>.instance.label_say.text == "Psst, traveller! I have a pack of cards for you.", 15));
            for (int i = 0; i < 10 && !Shown<TCWnd>(); i++)
                s.Run("click SayWnd", "wait 0.3");
            Assert.True(s.WaitFor(() => Shown<TCWnd>()));
            s.Run("click TCWnd");
            Assert.True(s.WaitFor(() => Window<CardsInfoWnd>.instance.label_name1.text == "Tide Serpent"));
            // Closing the first card moves on to the unknown one.
            s.Run("click CardsInfoWnd OnClickClose");
            // The unknown card gives its notice and lifts the blocker, so the next press goes on.
            Assert.True(s.WaitFor(() => Dialog() == "CardData id : 4242 is none"));
            // The blocker's collider is disabled again, so the next close click reaches the
            // button.
            Assert.True(s.WaitFor(() => !Window<CardsInfoWnd>.instance.sprite_block.collider.enabled));
            s.Run("click CardsInfoWnd OnClickClose");
            // The pack goes on to Flame Dragon after the unknown card.
            Assert.True(s.WaitFor(() => Window<CardsInfoWnd>.instance.label_name1.text == "Flame Dragon"));
        }
    }

    // ------------------------------------------------------------------ store and recharge

    [Fact]
    public void APackIsBoughtShownAndItsEnergyTradedForGems()
    {
        using (Session s = Main())
        {
            s.Run("click MainWnd OnClickOpenStore");
            Assert.True(s.WaitFor(() => Shown<StoreWnd>()));
            string store = s.Run("show StoreWnd/grid");
            // The store lists the Silver pack in row 2, with its description and a price of 100.
            Assert.Contains("2\n    label_name \"Silver pack\"\n    label_description \"Three cards, up to five stars\"\n    label_price \"100\"", store);
            Assert.Contains("sprite_consume <gold>", store);

            s.Run("click StoreWnd/grid/2");
            Assert.True(s.WaitFor(() => Shown<CardListWnd>()));
            // The pack's three cards are shown in its list window.
            Assert.True(s.WaitFor(() => Ids(s, "CardListWnd/grid") == "1003 1005 8001"));
            // The gems drop from 500 to 400.
            Assert.Equal(400, (int)User().Masonry);
            // StoreItem.buyId records row 2 as the last purchase.
            Assert.Equal(2, StoreItem.buyId);
            // 19 + 3 = 22 cards.
            Assert.Equal(22, Cards().Cards.Count);
            Assert.Equal(1, Count(Cards().NewCards, 8001));

            // onClickZuanshi offers to trade the pack's energy cards.
            s.Run("click CardListWnd onClickZuanshi");
            Assert.True(s.WaitFor(() => Dialog() == "Trade the energy cards for gems?"));
            s.Run("click SystemInfoWnd OnClickSure");
            // The trade adds 30 gems, from 400 to 430, and the energy count goes back to 0.
            Assert.True(s.WaitFor(() => (int)User().Masonry == 430));
            Assert.Equal(0, (int)Cards().NengliangCard);
            Assert.True(s.WaitFor(() => Hidden<CardListWnd>()));
        }
    }

    /// <summary>
    /// Each row gives the store row, the account's gold and gems from the user reply, and the
    /// dialog expected (empty when the purchase succeeds).
    /// </summary>
    [Theory]
    [InlineData("1", 5000, 500, "")]
    [InlineData("1", 999, 500, "Not enough gold.")]
    [InlineData("3", 5000, 249, "Not enough gems.")]
    public void APackNeedsItsPrice(string row, int gold, int gems, string dialog)
    {
        // The gold and gem amounts are spliced into the user reply that the hub loads at sign-in.
        string user = "{\"data\": {\"SN\": 10001, \"NickName\": \"{nickname}\", \"Sex\": \"0\", \"Head\": 6001, \"Lv\": 20, \"Exp\": 300, \"ExpMax\": 1000, \"Hp\": 5000, \"Gold\": " + gold + ", \"Masonry\": " + gems + ", \"EMasonry\": 0, \"Magic\": 10, \"Guide\": 11}}";
        using (Session s = Main(Session.Responses("get_user_info", user)))
        {
            s.Run("click MainWnd OnClickOpenStore");
            Assert.True(s.WaitFor(() => Shown<StoreWnd>()));
            // The one-second wait lets the dialog or the pack window come up before either is
            // checked.
            s.Run("click StoreWnd/grid/" + row, "wait 1");
            if (dialog == "")
            {
                Assert.True(s.WaitFor(() => Shown<CardListWnd>()));
                // Row 1 costs 1000 gold: 5000 − 1000 = 4000. With 999 gold it is refused.
                Assert.Equal(4000, (int)User().Gold);
                return;
            }
            Assert.Equal(dialog, Dialog());
            // A refused purchase opens no pack, and the card count stays at 19.
            Assert.True(Hidden<CardListWnd>());
            Assert.Equal(19, Cards().Cards.Count);
        }
    }

    [Fact]
    public void RechargeReachesThePayRequestAndEndsUnpaid()
    {
        using (Session s = Main())
        {
            // OpenRecharge reuses the store window, filled with the gem offers.
            s.Run("click StoreWnd OpenRecharge");
            Assert.True(s.WaitFor(() => Shown<StoreWnd>()));
            string offers = s.Run("show StoreWnd/grid");
            Assert.Contains("1\n    label_name \"60 gems\"\n    label_description \"A small pouch of gems\"\n    label_price \"6\"", offers);
            Assert.Contains("4\n    label_name \"1980 gems\"", offers);

            // Row 2 is the second offer, which starts a pay request.
            s.Run("click StoreWnd/grid/2");
            // The pay reply hides the loading screen (it may come within the click's frames); the
            // SDK never pays, and the server's recharge list (checked on its push) is empty.
            Assert.True(s.WaitFor(() => !Window<DataLoadingWnd>.instance.gameObject.activeSelf));
            // The two-second wait gives any late credit time to arrive before the gems are
            // checked.
            s.Run("wait 2");
            Assert.Equal(500, (int)User().Masonry);
            // No payment is made, so neither gem count changes.
            Assert.Equal(0, (int)User().EMasonry);
        }
    }

    [Fact]
    public void ARechargePushCreditsWhatTheServersListSays()
    {
        // The recharge list reply credits 300 and 60 gems and sets the totals it reports.
        using (Session s = Main(Session.Responses("get_recharge_list", "{\"data\": {\"list\": [300, 60], \"Masonry\": 860, \"EMasonry\": 360}}")))
        {
            // The hub checks once at the start; dismiss those dialogs first.
            Assert.True(s.WaitFor(() => Dialog() == "Recharge done: 300 gems."));
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Dialog() == "Recharge done: 60 gems."));
            s.Run("click SystemInfoWnd OnClickSure", "wait 1");

            // The gems are set back to 500 locally, so the later 860 can only come from the push
            // being handled.
            User().Masonry = 500;
            // Server push 88 with state 2 makes the client check the recharge list again.
            s.Server.Push(88, "{\"state\": 2, \"info\": \"\"}");
            // The totals from the list reply are applied as they are: 860 gems and 360 EMasonry.
            Assert.True(s.WaitFor(() => (int)User().Masonry == 860));
            Assert.Equal(360, (int)User().EMasonry);
            // The list's first credit is announced again.
            Assert.True(s.WaitFor(() => Dialog() == "Recharge done: 300 gems."));
        }
    }

    // ------------------------------------------------------------------ mystery merchant, strength

    [Fact]
    public void TheMerchantComesAfterAWonLevelFight_AndSellsWithTheGemCheck()
    {
        // The won fight's reply and the merchant's two offers: 1007 for 50 gems and 1009 for 900.
        string responses = Session.Responses(
            "combat_check", "{\"data\": {\"reward\": {\"win\": true, \"cs\": [], \"pr\": {\"exp\": 50, \"gold\": 200}, \"mc\": 0}}}",
            "get_RandomEvent", "{\"data\": [{\"id\": 1007, \"masonry\": 50}, {\"id\": 1009, \"masonry\": 900}]}");
        using (Session s = Main(responses))
        {
            WinLevelFight(s);
            // The merchant talks after the fight, once the hub has loaded again.
            Assert.True(s.WaitFor(() => Window<SayWnd>.instance.label_say.text == "Psst! Rare cards, only for you, only today.", 15));
            Assert.Equal("Mystery merchant", Window<SayWnd>.instance.left_label_name.text);
            // Clicks move the dialogue along until the merchant's store shows, for at most ten
            // tries.
            for (int i = 0; i < 10 && !Shown<SteryStoreWindow>(); i++)
                s.Run("click SayWnd", "wait 0.3");
            Assert.True(s.WaitFor(() => GameObject.Find("SteryStoreWindow/grid/1009") != null));
            // The grid row for 1007 gives the card's name and its price of 50.
            Assert.True(s.WaitFor(() => s.Run("show SteryStoreWindow/grid").Contains("1007\n    label_name \"Flame Dragon\"\n    label_consoum \"50\"")));

            s.Run("click SteryStoreWindow/grid/1009 OnClickBuy");
            // 900 gems is more than the 500 held, so the purchase is refused.
            Assert.True(s.WaitFor(() => Dialog() == "Not enough gems."));
            s.Run("click SystemInfoWnd OnClickSure");
            // Accepting the notice opens the recharge offers.
            Assert.True(s.WaitFor(() => Shown<StoreWnd>()));
            Assert.Contains("label_name \"60 gems\"", s.Run("show StoreWnd/grid"));
            // The store is closed so the merchant's grid can be clicked again.
            s.Run("click StoreWnd OnClickBack");

            s.Run("click SteryStoreWindow/grid/1007 OnClickBuy");
            // The merchant's own success text is shown in the dialog.
            Assert.True(s.WaitFor(() => Dialog() == "购买成功"));
            // 500 − 50 = 450 gems.
            Assert.Equal(450, (int)User().Masonry);
            // The shipped 1007 plus the bought one makes two, and the bought one is marked as new.
            Assert.Equal(2, Count(Cards().Cards, 1007));
            Assert.Equal(1, Count(Cards().NewCards, 1007));
            Assert.Contains("button2 \"[FFFFFF]Bought[-]\"", s.Run("show SteryStoreWindow/grid/1007"));
            // The bought offer's button is relabelled and disabled, so it cannot be bought twice.
            Assert.False(GameObject.Find("SteryStoreWindow/grid/1007/button2").GetComponent<UIButton>().isEnabled);
        }
    }

    /// <summary>
    /// Each row gives the gems the account starts with, the strength label afterwards, and the gems
    /// left.
    /// </summary>
    [Theory]
    [InlineData(500, "60/60", 400)]
    [InlineData(99, "50/60", 99)]
    public void BuyingStrengthNeedsAHundredGems(int gems, string strength, int gemsAfter)
    {
        string user = "{\"data\": {\"SN\": 10001, \"NickName\": \"{nickname}\", \"Sex\": \"0\", \"Head\": 6001, \"Lv\": 20, \"Exp\": 300, \"ExpMax\": 1000, \"Hp\": 5000, \"Gold\": 5000, \"Masonry\": " + gems + ", \"EMasonry\": 0, \"Magic\": 10, \"Guide\": 11}}";
        using (Session s = Main(Session.Responses("get_user_info", user)))
        {
            // The add-strength button asks before it charges.
            s.Run("click AutoStrengthShow AddStrength");
            Assert.True(s.WaitFor(() => Dialog() == "Buy 10 strength for 100 gems?"));
            // The half-second wait lets a refusal replace the question before it is read.
            s.Run("click SystemInfoWnd OnClickSure", "wait 0.5");
            if (gems < 100)
            {
                // 99 gems is less than the 100 needed, so strength stays at 50/60.
                Assert.Equal("Not enough gems.", Dialog());
                s.Run("click SystemInfoWnd OnClickSure");
                Assert.True(s.WaitFor(() => Shown<StoreWnd>()));
            }
            // A purchase adds 10 strength, from 50/60 to 60/60, and takes 100 gems, from 500 to
            // 400.
            Assert.True(s.WaitFor(() => s.Run("show AutoStrengthShow").Contains("label_strength \"" + strength + "\"")));
            Assert.Equal(gemsAfter, (int)User().Masonry);
        }
    }
}
