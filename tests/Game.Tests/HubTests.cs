/*
 * Drives the hub and the levels through a Session. Hub signs in from the login window and returns
 * once chapter 1 is in the grid. Tests then click objects by path or handler name and read "show"
 * dumps: indented object trees with labels in quotes, sprites in angle brackets and hidden parts
 * marked. A click that is switched off, or that misses the guide's only allowed target, returns a
 * "click refused" line instead of acting. Each test may swap answers with Session.Responses, where
 * an array answers successive calls. Results come from window alpha, the SystemInfoWnd label and
 * the UserInfoManager singleton.
 */
using System.IO;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The hub (scene "Main") and the levels: chapters, HUD, game options, the guide, member centre,
/// menu, head, map, level info, explore, story and the level-up draw, clicked as the scene's
/// buttons do. player1 is Lv 20 with 500 gems; the shipped map has levels 101-105 and 201 opened,
/// the plane on 104 and 201 and 101 new.
/// </summary>
public class HubTests
{
    /// <summary>
    /// A level 1 player at guide step 1 with 100 gems; {nickname} is filled from the request. Tests
    /// derive other players with Replace on the exact substrings "Lv": 1, then "Guide": 1 and
    /// "Masonry": 100. Reformatting this string would make those Replace calls match nothing.
    /// </summary>
    const string NewPlayer = "{\"data\": {\"SN\": 10001, \"NickName\": \"{nickname}\", \"Sex\": \"0\", \"Head\": 6001, \"Lv\": 1, \"Exp\": 0, \"ExpMax\": 100, \"Hp\": 3000, \"Gold\": 1000, \"Masonry\": 100, \"EMasonry\": 0, \"Magic\": 0, \"Guide\": 1}}";

    /// <summary>Signs in and waits until the hub has opened its chapter grid.</summary>
    static Session Hub(string responses = null)
    {
        Session s = new Session(responses: responses);
        // The loading screen takes the taps until it has faded out.
        Assert.True(s.WaitFor(() => Window<LoginWnd>.instance != null && Window<LoginWnd>.instance.label_user.text != "" && !Window<LoadingWnd>.instance.collider.enabled, 20));
        // Start signs in; the hub counts as open once grid child 1, the first chapter, exists,
        // with up to 20 allowed for it.
        s.Run("click LoginWnd/button_start");
        Assert.True(s.WaitFor(() => GameObject.Find("MainWnd/Level_DragPanel/Grid/1") != null, 20));
        return s;
    }


    static string Dialog()
    {
        // The label of the shared message window, where errors, refusals and confirm questions all
        // show.
        return Window<SystemInfoWnd>.instance.label_info.text;
    }

    static bool Shown<T>() where T : MonoBehaviour
    {
        // Above 0.99 counts as faded in, and Hidden needs alpha at or below 0. A window mid-fade
        // is neither, so tests wait for the state they need.
        return Window<T>.instance.GetComponent<UIPanel>().alpha > 0.99f;
    }

    static bool Hidden<T>() where T : MonoBehaviour
    {
        return Window<T>.instance.GetComponent<UIPanel>().alpha <= 0f;
    }

    /// <summary>Opens chapter 1 and clicks a level; waits for the plane and the level info (or the story).</summary>
    static void OpenLevel(Session s, int button)
    {
        // Level buttons are named from 1, so button_level3 is level 103 in chapter 1 and
        // button_levels[2] in MapWnd's array. A level with a story shows SayWnd first, which is
        // why either window ends the wait.
        s.Run("click MainWnd/Level_DragPanel/Grid/1");
        Assert.True(s.WaitFor(() => Shown<MapWnd>()));
        s.Run("click MapWnd/levels/button_level" + button);
        Assert.True(s.WaitFor(() => Shown<LevelInfoWnd>() || Shown<SayWnd>()));
    }

    /// <summary>Clicks through the open story: one click ends the typing, the next goes on.</summary>
    static void ReadStory(Session s)
    {
        // UICamera.OnlyClickGo stays on SayWnd while the story holds the taps. At two clicks a
        // line, the 20-click cap covers ten lines and keeps a stuck story from looping forever.
        for (int i = 0; i < 20 && UICamera.OnlyClickGo == Window<SayWnd>.instance.gameObject; i++)
            s.Run("click SayWnd");
    }

    [Fact]
    public void HubShowsTheOpenedChaptersAndTheHud()
    {
        using (Session s = Hub())
        {
            // Both chapters have opened levels in the shipped map, so neither shows a lock sprite,
            // and the first-recharge button is present.
            string hub = s.Run("show MainWnd");
            Assert.Contains("1\n        label_name \"Green Valley\"", hub);
            Assert.Contains("2\n        label_name \"Ash Mountains\"", hub);
            Assert.DoesNotContain("sprite_lock", hub);
            Assert.Contains("button_shouchong", hub);
            // Strength is waited for because it may arrive after the hub opens.
            Assert.True(s.WaitFor(() => s.Run("show AutoStrengthShow").Contains("\"50/60\"")));
            string hud = s.Run("show");
            Assert.Contains("label_name \"player1\"", hud);
            Assert.Contains("label_level \"Lv.20\"", hud);
            // Gold prints with a thousands separator: 5000 shows as 5,000.
            Assert.Contains("label_gold \"5,000\"", hud);
            Assert.Contains("label_hp \"Hp 5000\"", hud);
            Assert.Contains("label_exp \"300\"", hud);
            Assert.Contains("label_expmax \"1000\"", hud);
        }
    }

    [Fact]
    public void ChaptersPastTheLastOpenedLevelStayLocked_AndARechargeHidesTheFirstRechargeButton()
    {
        // Only 101 is passed, so chapter 2 has nothing open and stays locked. The recharge list
        // answers one 60-gem recharge, with Masonry raised to 560.
        string responses = Session.Responses(
            "get_maplevel_info", "{\"data\": {\"PassLevel\": {\"Levels\": [{\"ID\": 101, \"Num\": 0}]}, \"MoveLevel\": 0, \"NewLevelTips\": [101]}}",
            "get_recharge_list", "{\"data\": {\"list\": [60], \"Masonry\": 560, \"EMasonry\": 60}}");
        using (Session s = Hub(responses))
        {
            Assert.Null(GameObject.Find("MainWnd/Level_DragPanel/Grid/1/sprite_lock"));
            Assert.NotNull(GameObject.Find("MainWnd/Level_DragPanel/Grid/2/sprite_lock"));
            // A click on a locked chapter opens no map within 0.5 seconds.
            s.Run("click MainWnd/Level_DragPanel/Grid/2", "wait 0.5");
            Assert.False(MapWnd.isOpen);

            Assert.True(s.WaitFor(() => Dialog() == "Recharge done: 60 gems."));
            Assert.Equal(560, (int)Singleton<UserInfoManager>.instance.userInfo.Masonry);
            // After the recharge the first-recharge button is gone from the hub: Find no longer
            // sees it.
            Assert.True(s.WaitFor(() => GameObject.Find("MainWnd/button_shouchong") == null));
        }
    }

    [Fact]
    public void AFailedMapRequestStillOpensTheHubWithTheFirstChapter()
    {
        // Even with the map request failing, the hub opens, with chapter 1 unlocked and chapter 2
        // locked.
        using (Session s = Hub(Session.Responses("get_maplevel_info", "{\"error\": \"Map busy.\"}")))
        {
            Assert.True(s.WaitFor(() => MainWnd.firstIntoMainWnd));
            Assert.Null(GameObject.Find("MainWnd/Level_DragPanel/Grid/1/sprite_lock"));
            Assert.NotNull(GameObject.Find("MainWnd/Level_DragPanel/Grid/2/sprite_lock"));
        }
    }

    [Fact]
    public void AReachedFeatureOpensFromItsTip()
    {
        using (Session s = Hub())
        {
            // The fixture player has reached the score store (option 8) but not opened it, so its
            // tip shows and haveNew counts one.
            Assert.True(s.WaitFor(() => s.Run("show AutoGameOptionShow").Contains("\n  tips\n    label_tips \"Score store is ready: tap to open it.\"\n")));
            Assert.Equal(1, AutoGameOptionShow.haveNew);
            s.Run("click AutoGameOptionShow OnClickShowTips");
            // The tip click opens option 8; afterwards the dump holds only the root line and
            // haveNew is back to 0.
            Assert.True(s.WaitFor(() => Singleton<UserInfoManager>.instance.GameOptions.Exists(o => o.ID == 8 && o.Open)));
            Assert.Equal("AutoGameOptionShow\n", s.Run("show AutoGameOptionShow"));
            Assert.Equal(0, AutoGameOptionShow.haveNew);
        }
    }

    [Fact]
    public void ALockedFeatureOnlyShowsItsLevelForAWhile()
    {
        // A level 1 player has not reached the score store, so no tip shows until it is clicked.
        using (Session s = Hub(Session.Responses("get_user_info", NewPlayer)))
        {
            Assert.Equal("AutoGameOptionShow\n", s.Run("show AutoGameOptionShow"));
            s.Run("click AutoGameOptionShow OnClickShowTips", "wait 0.5");
            Assert.EndsWith("\n  tips\n    label_tips \"Score store opens at level 4.\"\n", s.Run("show AutoGameOptionShow"));
            // After 3 seconds the tip is hidden again and option 8 was never added.
            s.Run("wait 3");
            Assert.Contains("tips (hidden)", s.Run("show AutoGameOptionShow"));
            Assert.DoesNotContain(Singleton<UserInfoManager>.instance.GameOptions, o => o.ID == 8);
        }
    }

    [Fact]
    public void AFeatureTheServerRefusesStaysClosed()
    {
        using (Session s = Hub(Session.Responses("game_option_open", "{\"data\": null, \"error\": \"Not yet.\"}")))
        {
            // The refused open shows the server's message, leaves the option out and keeps haveNew
            // at 1.
            s.Run("click AutoGameOptionShow OnClickShowTips");
            Assert.True(s.WaitFor(() => Dialog() == "Not yet."));
            Assert.DoesNotContain(Singleton<UserInfoManager>.instance.GameOptions, o => o.ID == 8);
            Assert.Equal(1, AutoGameOptionShow.haveNew);
        }
    }

    /// <summary>
    /// At Lv 3 the score store's hub button takes no tap, and the first tap on the reached
    /// Friends tip opens the feature and its window; the friends button then takes taps.
    /// </summary>
    [Fact]
    public void AGatedHubButtonIsLockedUntilItsFeatureOpens()
    {
        // Level 3 at guide step 11 with no options opened: the score store is switched off, while
        // the Friends tip is already reached.
        using (Session s = Hub(Session.Responses("get_user_info", NewPlayer.Replace("\"Lv\": 1,", "\"Lv\": 3,").Replace("\"Guide\": 1}", "\"Guide\": 11}"),
            "get_game_option", "{\"data\": []}")))
        {
            Assert.Equal("click refused: AutoScoreShow is switched off\n", s.Run("click AutoScoreShow"));
            s.Run("click AutoGameOptionShow_Friend OnClickShowTips");
            Assert.True(s.WaitFor(() => Shown<FriendWnd>()));
            // An empty reply means the click went through with no refusal.
            Assert.Equal("", s.Run("click MainWnd/right/user_option/button_friend"));
        }
    }

    [Fact]
    public void TheGuideLeadsANewPlayerIntoTheFirstFight()
    {
        using (Session s = Hub(Session.Responses("get_user_info", NewPlayer)))
        {
            // Each guide step waits for the tip's copy of its target under
            // OnlyClickTipsWnd/ClickCenter, then clicks that copy.
            Assert.True(s.WaitFor(() => Window<SayWnd>.instance.left_label_name.text == "Elder"));
            ReadStory(s);

            Assert.True(s.WaitFor(() => GameObject.Find("OnlyClickTipsWnd/ClickCenter/1") != null));
            Assert.Equal("Tap the chapter to open the map.", Window<OnlyClickTipsWnd>.instance.label_tips.text);
            s.Run("click OnlyClickTipsWnd/ClickCenter/1");

            Assert.True(s.WaitFor(() => GameObject.Find("OnlyClickTipsWnd/ClickCenter/button_level1") != null));
            Assert.Equal("Tap the level.", Window<OnlyClickTipsWnd>.instance.label_tips.text);
            // While the guide points at level 1, any other level click is refused.
            Assert.Equal("click refused: only button_level1 may be clicked\n", s.Run("click MapWnd/levels/button_level2"));
            s.Run("click OnlyClickTipsWnd/ClickCenter/button_level1");
            // The map's own level 1 button is still there after its tip copy is clicked.
            Assert.NotNull(GameObject.Find("MapWnd/levels/button_level1"));

            Assert.True(s.WaitFor(() => Shown<SayWnd>()));
            ReadStory(s);
            Assert.True(s.WaitFor(() => GameObject.Find("OnlyClickTipsWnd/ClickCenter/button_combat") != null));
            Assert.Equal("Tap Fight to start.", Window<OnlyClickTipsWnd>.instance.label_tips.text);
            s.Run("click OnlyClickTipsWnd/ClickCenter/button_combat");
            // The fight tip click moves the guide to index 5 before OnClickCombat starts the
            // fight.
            Assert.Equal(5, (int)Singleton<UserInfoManager>.instance.Guide_Index);
            s.Run("click LevelInfoWnd OnClickCombat");
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Combat"));
            // Loading the Combat scene and showing its first tip gets a 20 limit.
            Assert.True(s.WaitFor(() => s.Run("show OnlyClickTipsWnd/label_tips") == "label_tips \"This is your life: at 0 the fight is lost.\"\n", 20));
        }
    }

    [Fact]
    public void MemberCentreIsNotSupported()
    {
        using (Session s = Hub())
        {
            s.Run("click MainWnd OnClickOpenMemberCenter");
            Assert.Equal("Not supported on this device.", Dialog());
        }
    }

    [Fact]
    public void MenuSwitchesTheMusicAndTheAccount()
    {
        using (Session s = Hub())
        {
            s.Run("click MainWnd OnClickOpenMenu");
            Assert.True(s.WaitFor(() => Shown<MenuWnd>()));
            // Music starts on; one click unchecks the box and turns off SoundManager's musicOn.
            Assert.True(Window<MenuWnd>.instance.checkbox_music.isChecked);
            s.Run("click MenuWnd OnClickMusic");
            Assert.False(Window<MenuWnd>.instance.checkbox_music.isChecked);
            Assert.False(SoundManager.Singleton.musicOn);
            Assert.Equal(1, PlayerPrefs.GetInt("musicOn"));
            s.Run("click MenuWnd OnClickBack");
            Assert.True(s.WaitFor(() => Hidden<MenuWnd>()));

            // Switch account goes back to the Login scene.
            s.Run("click MainWnd OnClickOpenMenu", "click MenuWnd OnClickSwitchAccount");
            Assert.True(s.WaitFor(() => Application.loadedLevelName == "Login"));
        }
    }

    [Fact]
    public void ChangeHeadShowsThePlayersHead()
    {
        using (Session s = Hub())
        {
            s.Run("click MainWnd OnClickOpenChangeHeadWnd");
            Assert.True(s.WaitFor(() => Shown<ChangeHeadWnd>()));
            // Sprites show in the dump as their name in angle brackets.
            Assert.Contains("sprite_head <6001>", s.Run("show ChangeHeadWnd"));
        }
    }

    [Fact]
    public void MapShowsTheStarsAndTheLevelClickMovesThePlane()
    {
        using (Session s = Hub())
        {
            s.Run("click MainWnd/Level_DragPanel/Grid/1");
            Assert.True(s.WaitFor(() => Shown<MapWnd>()));
            string map = s.Run("show MapWnd");
            Assert.Contains("label_name \"Green Valley\"", map);
            Assert.Contains("label_mapstar \"Stars 7/15\"", map);
            Assert.Contains("label_gain \"Gained 7\"", map);
            Assert.Contains("label_gainmax \"of 15\"", map);
            // Level 3 shows two stars and its number 1-3.
            Assert.Contains("button_level3\n      star1\n      star2\n      label_num \"1-3\"", map);
            // The plane starts on level 104, which is button_levels[3]. Clicking level 3 moves it
            // to button_levels[2] and MoveLevel to 103.
            Assert.Equal(Window<MapWnd>.instance.button_levels[3].transform.localPosition, Window<MapWnd>.instance.plane.transform.localPosition);

            s.Run("click MapWnd/levels/button_level3");
            Assert.True(s.WaitFor(() => Shown<LevelInfoWnd>()));
            Assert.Equal(103, (int)Singleton<UserInfoManager>.instance.mapLevelInfo.MoveLevel);
            Assert.Equal(Window<MapWnd>.instance.button_levels[2].transform.localPosition, Window<MapWnd>.instance.plane.transform.localPosition);
        }
    }

    [Fact]
    public void AFailedMapRefreshShowsItsErrorAndKeepsTheLevels()
    {
        // Takes the default get_maplevel_info answer from the shipped responses file, so the first
        // request succeeds as usual and only the refresh gets the error.
        string map = JsonNode.Parse(File.ReadAllText(Server.DefaultResponsesPath))["get_maplevel_info"].ToJsonString();
        using (Session s = Hub(Session.Responses("get_maplevel_info", "[" + map + ", {\"error\": \"Map busy.\"}]")))
        {
            Assert.True(s.WaitFor(() => Dialog() == "Map busy."));
            // The dialog is dismissed before the chapter click; the map still shows the stars from
            // the first answer.
            s.Run("click SystemInfoWnd OnClickSure", "click MainWnd/Level_DragPanel/Grid/1");
            Assert.True(s.WaitFor(() => Shown<MapWnd>()));
            Assert.Contains("label_mapstar \"Stars 7/15\"", s.Run("show MapWnd"));
        }
    }

    [Fact]
    public void UnopenedLevelsAreHidden_AClickedLevelBlocksBack_AndAMoveErrorOnlyShowsADialog()
    {
        using (Session s = Hub(Session.Responses("set_move_level", "{\"data\": null, \"error\": \"Move failed.\"}")))
        {
            s.Run("click MainWnd/Level_DragPanel/Grid/2");
            Assert.True(s.WaitFor(() => Shown<MapWnd>()));
            // Only 201 is open in chapter 2, so button_level2 takes no click and its number label,
            // in button_levels[1], is off.
            Assert.Equal("click refused: MapWnd/levels/button_level2 is switched off\n", s.Run("click MapWnd/levels/button_level2"));
            Assert.False(Window<MapWnd>.instance.button_levels[1].label_num.enabled);

            s.Run("click MapWnd/levels/button_level1");
            // The failed move leaves MoveLevel at 201, where the plane already was.
            Assert.True(s.WaitFor(() => Dialog() == "Move failed."));
            Assert.Equal(201, (int)Singleton<UserInfoManager>.instance.mapLevelInfo.MoveLevel);
            // With a level clicked, the map's back button is blocked: after half a second the map
            // is still shown.
            s.Run("click MapWnd OnClickBack", "wait 0.5");
            Assert.True(Shown<MapWnd>());
            // Once the clicked level's story is read and the level info is closed, the map's back
            // works.
            ReadStory(s);
            s.Run("click LevelInfoWnd OnClickBack", "click MapWnd OnClickBack");
            Assert.True(s.WaitFor(() => Hidden<MapWnd>()));
            Assert.False(MapWnd.isOpen);
        }
    }

    [Fact]
    public void LevelInfoShowsTheConditionsAndTheChest()
    {
        using (Session s = Hub())
        {
            OpenLevel(s, 3);
            string info = s.Run("show LevelInfoWnd");
            // Level 103 has 3 of 5 wins, and its conditions ask for 1, then 2 more, then 2 more.
            // The first two are done and the third shows 0/2.
            Assert.Contains("label_pass \"3/5\"", info);
            Assert.Contains("label_pass1condiction \"Win 1 times (done)\"", info);
            Assert.Contains("label_pass2condiction \"Win 2 more times (done)\"", info);
            Assert.Contains("label_pass3condiction \"Win 2 more times 0/2\"", info);
            Assert.Contains("button_combat\n  button_explore\n  baoxiang", info);
            // Two conditions met light two stars.
            Assert.True(Window<LevelInfoWnd>.instance.sprite_star2.enabled);
            Assert.False(Window<LevelInfoWnd>.instance.sprite_star3.enabled);

            s.Run("click LevelInfoWnd OnClickBaoXiang");
            Assert.True(s.WaitFor(() => Shown<CardListShowWnd>()));
            // The chest lists its cards; 1007 is one of them.
            Assert.Contains("label_name1 \"Flame Dragon\"", s.Run("show CardListShowWnd/grid/1007"));
            s.Run("click CardListShowWnd");

            // Three stars: no fight button; no chest reward: no chest.
            s.Run("click LevelInfoWnd OnClickBack", "click MapWnd/levels/button_level2");
            // Waiting for both 5/5 and the shown state makes sure the window shows the new level,
            // not the last one.
            Assert.True(s.WaitFor(() => Window<LevelInfoWnd>.instance.label_pass.text == "5/5" && Shown<LevelInfoWnd>()));
            Assert.EndsWith("sprite_light3\n  button_explore\n", s.Run("show LevelInfoWnd"));

            // Never won: no explore button.
            s.Run("click LevelInfoWnd OnClickBack", "click MapWnd/levels/button_level5");
            Assert.True(s.WaitFor(() => Window<LevelInfoWnd>.instance.label_pass.text == "0/1" && Shown<LevelInfoWnd>()));
            // The dump ends after the chest, so the explore button is absent.
            Assert.EndsWith("sprite_light3\n  button_combat\n  baoxiang\n", s.Run("show LevelInfoWnd"));
        }
    }

    [Fact]
    public void ExploreShowsTheRewardAndFlipsTheWonCard()
    {
        using (Session s = Hub())
        {
            OpenLevel(s, 3);
            s.Run("click LevelInfoWnd OnClickExplore");
            Assert.True(s.WaitFor(() => Shown<CombatRewardWnd>()));
            // Exploring level 103 pays 30 exp and 100 gold; exploreing stays true while the
            // rewards show.
            Assert.Equal("CombatRewardWnd\n  exp\n    label_exp \"Exp +30\"\n  gold\n    label_gold \"Gold +100\"\n", s.Run("show CombatRewardWnd"));
            Assert.True(Window<LevelInfoWnd>.instance.exploreing);

            s.Run("click CombatRewardWnd");
            Assert.True(s.WaitFor(() => Shown<CardRewardWnd>()));
            // The first click flips the won card; 0.8 seconds later its name is set.
            s.Run("click CardRewardWnd", "wait 0.8");
            Assert.Equal("Fire Imp", Window<CardRewardWnd>.instance.label_name.text);
            Assert.Contains("label_name \"Fire Imp\"", s.Run("show CardRewardWnd"));
            // A further click closes the card window.
            s.Run("click CardRewardWnd");
            Assert.True(s.WaitFor(() => Hidden<CardRewardWnd>()));
        }
    }

    /// <summary>A second explore in the same visit reveals its won card too.</summary>
    [Fact]
    public void ASecondExploreShowsItsCardToo()
    {
        using (Session s = Hub(Session.Responses("get_upgrade_reward", "{\"data\": null}")))
        {
            OpenLevel(s, 3);
            for (int i = 0; i < 2; i++)
            {
                // Each round starts only once the previous explore has finished.
                Assert.True(s.WaitFor(() => !Window<LevelInfoWnd>.instance.exploreing));
                s.Run("click LevelInfoWnd OnClickExplore");
                Assert.True(s.WaitFor(() => Shown<CombatRewardWnd>()));
                s.Run("click CombatRewardWnd");
                Assert.True(s.WaitFor(() => Shown<CardRewardWnd>()));
                // A card after the first slides in for a second before it can be flipped.
                s.Run("wait 1", "click CardRewardWnd", "wait 0.8", "click CardRewardWnd");
                Assert.True(s.WaitFor(() => Hidden<CardRewardWnd>()));
            }
        }
    }

    [Theory]
    [InlineData("get_cardgroup_data", "{\"data\": {\"Cards\": [1001, 1002], \"NewCards\": [], \"Group\": [1001, 1002], \"Count\": 10, \"TotalCost\": 5, \"CostPower\": 0, \"NengliangCard\": 0}}", "The deck must hold 10 cards.")]
    [InlineData("get_user_strength", "{\"data\": {\"Strength\": 1, \"StrengthMax\": 60}}", "Not enough strength.")]
    [InlineData("level_explore", "{\"data\": null, \"error\": \"The level is closed.\"}", "The level is closed.")]
    public void ExploreIsRefused(string request, string answer, string message)
    {
        // The deck holds two cards where Count is 10, strength is 1, or the explore gets a server
        // error. Each refusal ends in the dialog with no reward window.
        using (Session s = Hub(Session.Responses(request, answer)))
        {
            // Waits for the deck and strength to load, so the explore check runs on the swapped
            // answers.
            Assert.True(s.WaitFor(() => Singleton<UserInfoManager>.instance.cardGroupData != null && Singleton<UserInfoManager>.instance.strengthInfo != null));
            OpenLevel(s, 3);
            s.Run("click LevelInfoWnd OnClickExplore");
            Assert.True(s.WaitFor(() => Dialog() == message));
            // A refused explore resets exploreing.
            Assert.False(Window<LevelInfoWnd>.instance.exploreing);
            Assert.True(Hidden<CombatRewardWnd>());
        }
    }

    [Fact]
    public void TheStoryTypesItsLinesWithTheNickname()
    {
        using (Session s = Hub())
        {
            OpenLevel(s, 1);
            // Level 101 opens with its story, so SayWnd is up when OpenLevel returns.
            Assert.True(Shown<SayWnd>());
            Assert.Equal("Elder", Window<SayWnd>.instance.right_label_name.text);
            string line = "Welcome, player1. The valley needs a card master.";
            string typed = Window<SayWnd>.instance.label_say.text;
            // Right after opening, the line is partly typed: a non-empty prefix shorter than the
            // whole.
            Assert.True(typed.Length > 0 && typed.Length < line.Length && line.StartsWith(typed));
            // The full line, with player1 as the nickname, is typed within 4 seconds; the click
            // that follows then moves to the next line.
            Assert.True(s.WaitFor(() => Window<SayWnd>.instance.label_say.text == line, 4));
            s.Run("wait 0.2");

            s.Run("click SayWnd");
            // The next line is spoken by player1 on the left.
            Assert.Equal("player1", Window<SayWnd>.instance.left_label_name.text);
            ReadStory(s);
            Assert.True(s.WaitFor(() => Shown<LevelInfoWnd>()));
            Assert.True(Hidden<SayWnd>());
            // mSayInfo.say2 holds exactly one entry afterwards.
            Assert.Single(SayWnd.mSayInfo.say2);
        }
    }

    /// <summary>After a won fight, the level's second story, played after its first, begins at its own first line.</summary>
    [Fact]
    public void TheSecondStoryStartsAtItsFirstLine()
    {
        using (Session s = Hub(Session.Responses("get_upgrade_reward", "{\"data\": null}")))
        {
            // What a fight won earlier in the visit leaves.
            Singleton<UserInfoManager>.instance.upLevelResult = true;
            // Level 101's first story plays before its info; the explore and the card reward then
            // lead to the second story.
            OpenLevel(s, 1);
            ReadStory(s);
            Assert.True(s.WaitFor(() => Shown<LevelInfoWnd>()));
            s.Run("click LevelInfoWnd OnClickExplore");
            Assert.True(s.WaitFor(() => Shown<CombatRewardWnd>()));
            s.Run("click CombatRewardWnd");
            Assert.True(s.WaitFor(() => Shown<CardRewardWnd>()));
            s.Run("click CardRewardWnd", "wait 0.8", "click CardRewardWnd");
            // The second story's first line shows, with the nickname filled in.
            Assert.True(s.WaitFor(() => Window<SayWnd>.instance.label_say.text == "Well fought, player1. Go on to the bridge."));
        }
    }

    [Fact]
    public void LevelUpDrawShufflesDrawsAndAsksBeforeLeaving()
    {
        using (Session s = Hub())
        {
            // The fixture player has a level-up draw waiting, so TCWnd opens without a click.
            Assert.True(s.WaitFor(() => Shown<TCWnd>()));
            Assert.Contains("txtLabel \"Pick your level-up reward cards.\"", s.Run("show TCWnd"));
            s.Run("click TCWnd");
            // All five cards are in once urcs[4] has data; the first draw is free.
            Assert.True(s.WaitFor(() => Shown<UpgradeRewardWnd>() && Window<UpgradeRewardWnd>.instance.urcs[4].cardData != null));
            Assert.Equal("Free", Window<UpgradeRewardWnd>.instance.label_price.text);
            int cards = Singleton<UserInfoManager>.instance.cardGroupData.Cards.Count;

            s.Run("click UpgradeRewardWnd");
            // The window click shuffles; canDraw turns true when the shuffle ends.
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.canDraw));
            s.Run("click UpgradeRewardWnd/urcs2");
            // Drawing slot 2 takes the free price: the price moves to 20 gems for the next draw,
            // the deck grows by one and the gems stay at 500.
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.label_price.text == "20 gems"));
            Assert.Contains("label_name1 \"Tide Serpent\"", s.Run("show UpgradeRewardWnd/urcs2"));
            Assert.Equal(cards + 1, Singleton<UserInfoManager>.instance.cardGroupData.Cards.Count);
            Assert.Equal(500, (int)Singleton<UserInfoManager>.instance.userInfo.Masonry);

            s.Run("click UpgradeRewardWnd OnClickBack");
            // Leaving with draws left asks first and keeps the window up until the dialog is
            // confirmed.
            Assert.Equal("Leave without drawing the other cards?", Dialog());
            Assert.True(Shown<UpgradeRewardWnd>());
            s.Run("click SystemInfoWnd OnClickSure");
            Assert.True(s.WaitFor(() => Hidden<UpgradeRewardWnd>()));
        }
    }

    /// <summary>Guide chapter 3 leads through the level-up draw: the guide's tip and the draw's own hints are shown.</summary>
    [Fact]
    public void TheGuidedDrawShowsTheGuideTipAndTheDrawHints()
    {
        using (Session s = Hub(Session.Responses("get_user_info", NewPlayer.Replace("\"Guide\": 1", "\"Guide\": 3"))))
        {
            Assert.True(s.WaitFor(() => Shown<TCWnd>()));
            s.Run("click TCWnd");
            // The guide's tip and the draw's own two hints show together.
            Assert.True(s.WaitFor(() => s.Run("show OnlyClickTipsWnd/label_tips") == "label_tips \"Tap the cards to shuffle them.\"\n"));
            string draw = s.Run("show UpgradeRewardWnd");
            Assert.Contains("label_onclicktips \"Tap the cards to shuffle them.\"\n  label_onclicktips2 \"Tap a card to draw it.\"", draw);
        }
    }

    /// <summary>A draw already begun goes on at once, and its five-card tip shows in place of the shuffle hint.</summary>
    [Fact]
    public void ABegunDrawShowsTheFiveCardTip()
    {
        using (Session s = Hub(Session.Responses("get_user_info", NewPlayer.Replace("\"Guide\": 1", "\"Guide\": 11"),
            "get_upgrade_reward", "{\"data\": {\"cards\": [1006, 1007, 1008, 8003, 9018], \"prices\": [0, 20, 50, 100, 200], \"index\": 1}}")))
        {
            Assert.True(s.WaitFor(() => Shown<TCWnd>()));
            s.Run("click TCWnd");
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.canDraw));
            Assert.Contains("label_wuzhangtips \"Tap one of the five cards to draw it.\"\n  label_onclicktips\n", s.Run("show UpgradeRewardWnd"));
        }
    }

    [Fact]
    public void ADrawDearerThanTheGemsIsRefused()
    {
        // With 10 gems the first draw is free, but the second costs 20.
        using (Session s = Hub(Session.Responses("get_user_info", NewPlayer.Replace("\"Guide\": 1", "\"Guide\": 11").Replace("\"Masonry\": 100", "\"Masonry\": 10"))))
        {
            Assert.True(s.WaitFor(() => Shown<TCWnd>()));
            s.Run("click TCWnd");
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.urcs[4].cardData != null));
            s.Run("click UpgradeRewardWnd");
            // The shuffle gets up to 12 to finish.
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.canDraw, 12));
            s.Run("click UpgradeRewardWnd/urcs0");
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.label_price.text == "20 gems"));
            s.Run("click UpgradeRewardWnd/urcs1", "wait 0.3");
            // Slot 1 at 20 gems with 10 in hand is refused by the dialog, index stays 1 and the
            // card is not being drawn.
            Assert.Equal("Not enough gems.", Dialog());
            Assert.Equal(1, (int)Window<UpgradeRewardWnd>.instance.upgradeReward.index);
            Assert.False(Window<UpgradeRewardWnd>.instance.urcs[1].drawcarding);
        }
    }

    [Fact]
    public void FiveDrawsCloseTheWindowWithoutAsking()
    {
        using (Session s = Hub())
        {
            Assert.True(s.WaitFor(() => Shown<TCWnd>()));
            s.Run("click TCWnd");
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.urcs[4].cardData != null));
            s.Run("click UpgradeRewardWnd");
            Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.canDraw, 12));
            // Draws slots 0 to 4 in turn. drawn is a fresh local each pass, so each wait's lambda
            // checks that pass's count, not the shared loop variable.
            for (int i = 0; i < 5; i++)
            {
                s.Run("click UpgradeRewardWnd/urcs" + i);
                int drawn = i + 1;
                Assert.True(s.WaitFor(() => Window<UpgradeRewardWnd>.instance.upgradeReward.index == drawn));
            }
            // Prices 0, 20, 50, 100 and 200 total 370, so 500 gems leave 130.
            Assert.Equal(500 - 20 - 50 - 100 - 200, (int)Singleton<UserInfoManager>.instance.userInfo.Masonry);
            // With all five drawn, the draw button closes the window without the leave question.
            s.Run("click UpgradeRewardWnd OnClickDraw");
            Assert.True(s.WaitFor(() => Hidden<UpgradeRewardWnd>()));
            Assert.NotEqual("Leave without drawing the other cards?", Dialog());
        }
    }
}
