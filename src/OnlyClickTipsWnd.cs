/*
 *  添加引导按钮
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a step-by-step tutorial that walks the player through map, level, combat, deck-building and
/// NPC screens. IntoGuid increments the Guide_Index counter on the UserInfoManager singleton and
/// then picks one action from the pair of userInfo.Guide (the chapter) and Guide_Index (the step).
/// Most steps start a Button_Guid or GuideEffectButton_Guid coroutine. That coroutine finds a
/// target by hierarchy path or places the guide_effect region, limits input to it through
/// UICamera.OnlyClickGo, and shows a tip. On click it runs a GuideOverDelegate that usually calls
/// Close and often IntoGuid, which chains the next step. Other steps pass control through SayWnd
/// dialogue callbacks or a server request. A finished chapter sets Guide to the next chapter and
/// resets Guide_Index to 0 before re-entering IntoGuid.
/// </summary>
public class OnlyClickTipsWnd : Window<OnlyClickTipsWnd>
{
    #region Public
    /// <summary>
    /// Activated when a step lifts a clickable target under ClickCenter and by OnlyBlock_guid;
    /// deactivated for steps that only show a tip over a whole window.
    /// </summary>
    public GameObject black;
    /// <summary>
    /// A highlighted button is reparented here while its step runs, and the pointer t_guide takes
    /// the local position the button has here.
    /// </summary>
    public Transform ClickCenter;

    /// <summary>
    /// Pointer group. Each step hides it first and shows it only once the target is placed.
    /// </summary>
    public Transform t_guide;
    /// <summary>
    /// Highlight object. In GuideEffectButton_Guid it is itself the only clickable object, moved
    /// and scaled over a screen region. In click mode of Button_Guid it only gets its scale changed
    /// and its collider disabled.
    /// </summary>
    public Transform guide_effect;
    /// <summary>
    /// Tip container. It is hidden at the start of each step and shown with its position set from
    /// tipspos or from the pointer.
    /// </summary>
    public Transform tips;
    /// <summary>
    /// Tip background. GuideEffectButton_Guid rescales it per step and resets it to (500, 200, 1)
    /// after the region is used.
    /// </summary>
    public Transform tipsbg;
    /// <summary>
    /// Receives each step's tip text. Its lineWidth is changed by GuideEffectButton_Guid and reset
    /// to 440 afterwards.
    /// </summary>
    public UILabel label_tips;

    /// <summary>
    /// Tip texts shown by the steps. Each one is passed as tipssay to Button_Guid or
    /// GuideEffectButton_Guid; several are reused by more than one chapter.
    /// </summary>
    public string button_map_tips;
    /// <summary>
    /// Each entry becomes one dialogue line in NpcSay_Guid, spoken under npcname.
    /// </summary>
    public string[] npcsay1;
    public string npcname;
    public string button_head_tips;
    public string button_hardcard_tips;
    public string button_combatcard_tips;
    public string button_changeatk_tips;
    public string button_lookcard_tips;
    public string button_showcardinfo_tips;
    public string button_lookcemetery_tips;
    public string button_closewindow_tips;
    public string button_intolevel_tips;
    public string button_intocombat_tips;
    public string button_selecthand_tips;
    public string button_atk_nooblation_tips;
    public string button_atk_tips;
    public string button_combat_tips;
    public string button_selectoblation_tips;
    public string button_selectoblationsure_tips;
    public string button_trap_tips;
    public string button_trapinfo_tips;
    public string button_magic_tips;
    public string button_magic_usetips;
    public string button_selectmagic_tips;
    public string button_clickdrawcard_tips;
    public string button_selectrawcard_tips;
    public string button_closedrawcard_tips;
    public string button_mapback_tips;
    public string button_intocardgroup_tips;
    public string button_intobeibao_tips;
    public string button_selectcard_tips;
    public string button_cardgroupsure_tips;
    //npc
    public string shenmishangrenName;
    /// <summary>
    /// Single dialogue lines spoken under shenmishangrenName: the first by MysteryNpcSay_1 and the
    /// second by MysteryNpcSay_2.
    /// </summary>
    public string button_shenmishangren1_tips;
    public string button_shenmishangren2_tips;

    #endregion

    #region Property
    #endregion
    #region Interface
    /// <summary>
    /// Adds nothing beyond the base window's awake handling.
    /// </summary>
    public override void OnAwkae()
    {
        base.OnAwkae();
    }

    /// <summary>
    /// Delayed entry point for the tutorial. The actual step is run by ICheck after its waits.
    /// </summary>
    public void Check()
    {
        StartCoroutine(ICheck());
    }

    /// <summary>
    /// Waits 0.6 s, plus 2.5 s more when MainWnd.firstIntoMainWnd is false (3.1 s in total), then
    /// advances the tutorial by one step.
    /// </summary>
    IEnumerator ICheck()
    {
        yield return new WaitForSeconds(0.6f);
        if (!MainWnd.firstIntoMainWnd) { yield return new WaitForSeconds(2.5f); }
        IntoGuid();
    }

    /// <summary>
    /// Advances one step and dispatches on chapter then step. Guide_Index is incremented before the
    /// switch, so after a reset to 0 the first call runs step 1. Any callback that re-enters
    /// IntoGuid moves on by exactly one step. A step whose callback only calls Close waits until
    /// some caller, such as Check, invokes IntoGuid again.
    /// </summary>
    public void IntoGuid()
    {
        // The increment must stay before the switch. Every chapter-transition case sets
        // Guide_Index to 0 and relies on this line to land on step 1.
        Singleton<UserInfoManager>.instance.Guide_Index = Singleton<UserInfoManager>.instance.Guide_Index + 1;
        print("新手引导=" + Singleton<UserInfoManager>.instance.userInfo.Guide + "-" + Singleton<UserInfoManager>.instance.Guide_Index);
        switch (Singleton<UserInfoManager>.instance.userInfo.Guide)
        {
            //进击抉择
            case 1:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        // PlayVideo_Guid only re-enters IntoGuid, so step 1 passes straight on to
                        // step 2 within the same call.
                        PlayVideo_Guid();
                        break;
                    case 2:
                        // When the combat trigger is a level, the dialogue is skipped and step 3
                        // runs at once. Step 3 then also sees Level and does nothing, so the
                        // counter rests at 3 and the next IntoGuid call runs step 4.
                        if (Singleton<UserInfoManager>.instance.combatTrigger != CombatTrigger.Level) { NpcSay_Guid(); } else { IntoGuid(); }
                        break;
                    case 3:
                        // The click callback only closes, so the tutorial waits at step 3 until
                        // another IntoGuid call arrives.
                        if (Singleton<UserInfoManager>.instance.combatTrigger != CombatTrigger.Level) { StartCoroutine(Button_Guid("MainWnd/Level_DragPanel/Grid/1", 0.3f, button_map_tips, new Vector3(-47, 75, -20), new Vector3(50, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); })); }
                        break;
                    case 4:
                        // After the level button is clicked, the continuation is handed to
                        // SayWnd's otherDelegate. Step 5 starts when SayWnd invokes that delegate.
                        StartCoroutine(Button_Guid("MapWnd/levels/button_level1", 0.3f, button_intolevel_tips, new Vector3(-210, -156, 0), new Vector3(0, 11, 0), new Vector3(0, 180, 180), delegate ()
                        {
                        Close();
                        Window<SayWnd>.instance.otherDelegate = delegate ()
                        {
                            IntoGuid();
                        };
                    }));
                        break;
                    case 5:
                        // Callback only closes; the next step needs an outside IntoGuid call.
                        StartCoroutine(Button_Guid("LevelInfoWnd/button_combat", 0.3f, button_intocombat_tips, new Vector3(-260, -180, 0), new Vector3(-35, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); }));
                        break;
                    case 6:
                        // Region step with no delay. Label width 440, background (500, 200, 1),
                        // and the highlight is placed at (-440, -295) with size 170 by 170. It is
                        // completed by a click, not a press.
                        StartCoroutine(GuideEffectButton_Guid(0, button_head_tips, 440, new Vector3(500, 200, 1), new Vector3(-366.1497f, -201.5046f, 0),  new Vector3(0, 9, 0), new Vector3(0, 180, 180), new Vector3(-440, -295, 0), new Vector3(170, 170, 1), delegate () { Close();IntoGuid(); }, false));
                        break;
                    case 7:
                        // Same region mechanism with a wider label (800) and a highlight 775 wide
                        // centred horizontally at y -310.
                        StartCoroutine(GuideEffectButton_Guid(0, button_hardcard_tips, 800, new Vector3(850, 200, 1), new Vector3(-350, -201.5046f, 0), new Vector3(200, 9, 0), new Vector3(0, 180, 180), new Vector3(0, -310, 0), new Vector3(775, 170, 1), delegate () { Close(); IntoGuid(); }, false));
                        break;
                    case 8:
                        // Delay 0: the hand card is looked up right after the 0.4 s fade-in wait.
                        StartCoroutine(Button_Guid("CombatWnd/SelfHandController/HandPanel/grid/000", 0, button_selecthand_tips, new Vector3(-5, -214, 0), new Vector3(0, 9, 0), new Vector3(0, 180, 180) , delegate () { Close();IntoGuid(); }));
                        break;
                    case 9:
                        // Full overload with tip placed at tipspos and highlight scale forced to
                        // 260 by 130 because the final flag is true.
                        StartCoroutine(Button_Guid("CardInfoWnd/button_atk", true, 0.3f, 0, button_atk_nooblation_tips, new Vector3(76, -147, 0), new Vector3(54.63802f, 11, 0), new Vector3(-5, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(260, 130, 0),true));
                        break;
                    case 10:
                        // Waits 0.5 s before opening, then highlights a 775 by 270 region.
                        StartCoroutine(GuideEffectButton_Guid(0.5f, button_combatcard_tips, 800, new Vector3(850, 200, 1), new Vector3(-350, 30, 0), new Vector3(200, 9, 0), new Vector3(0, 180, 180), new Vector3(-140, 120, 0), new Vector3(775, 270, 1), delegate () { Close(); IntoGuid(); }, false));
                        break;
                    case 11:
                        // Begin-combat button with a 0.5 s delay and a 220 by 150 highlight.
                        StartCoroutine(Button_Guid("CombatWnd/right/button_BeginCombat", true, 0.5f, 0, button_combat_tips, new Vector3(-60, -160, 0), new Vector3(414.5085f, 102, 0), new Vector3(354, 4, 273), true, delegate () { Close(); IntoGuid(); }, new Vector3(220, 150, 0), true));
                        break;
                    case 12:
                        // After the region click, the callback sends ChangeState to the card in
                        // the player's first combat slot, then closes and advances. The card must
                        // exist at that path when the player clicks.
                        StartCoroutine(GuideEffectButton_Guid(2.5f, button_changeatk_tips, 800, new Vector3(850, 200, 1), new Vector3(-276.1127f, 10.08056f, 0), new Vector3(-21.42313f, 9, 0), new Vector3(0, 180, 180), new Vector3(-761.6244f, -72.36653f, 0), new Vector3(175, 250, 1), delegate () { GameObject.Find("CombatWnd/SelfHandController/CombatPanel/grid/CardSlot1/CardCombat(Clone)").SendMessage("ChangeState");Close(); IntoGuid(); }, false));
                        break;

                    case 13:
                        // isPress is true, so this step completes on a press of the region rather
                        // than a click. The callback opens the info of the opponent's first combat
                        // card.
                        StartCoroutine(GuideEffectButton_Guid(0.8f, button_lookcard_tips, 800, new Vector3(850, 200, 1), new Vector3(-276.1127f, -208.112f, 0), new Vector3(-21.38504f, 184.725f, 0), new Vector3(0, 0, 0), new Vector3(-761.6244f, 173.5035f, 0),  new Vector3(175, 250, 1), delegate () { GameObject.Find("CombatWnd/OtherHandController/CombatPanel/grid/CardSlot1/CardCombat(Clone)").SendMessage("ShowInfo"); Close(); IntoGuid(); },true));
                        break;

                    case 14:
                        // ifclick is false: input is not restricted, black is hidden, and the
                        // click is registered on the whole CardInfoWnd object. The callback only
                        // closes.
                        StartCoroutine(Button_Guid("CardInfoWnd", false, 0.5f, 0, button_showcardinfo_tips, new Vector3(-428, -299, 0), new Vector3(64, 9, 0), new Vector3(0, 0, 0), delegate () { Close(); }));
                        break;

                    case 15:
                        // Second hand card (001) at x 83.27.
                        StartCoroutine(Button_Guid("CombatWnd/SelfHandController/HandPanel/grid/001", 0, button_selecthand_tips, new Vector3(83.26531f, -214, 0), new Vector3(91.6003f, 9, 0), new Vector3(0, 180, 180), delegate () { Close();IntoGuid(); }));
                        break;
                    case 16:
                        // Same no-sacrifice tip as step 9, but pointing at the defence button.
                        StartCoroutine(Button_Guid("CardInfoWnd/button_def", true, 0.3f, 0, button_atk_nooblation_tips, new Vector3(81.95534f, -147, 0), new Vector3(265.9381f, 11, 0), new Vector3(-5, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(260, 130, 0),true));
                        break;
                    case 17:
                        // Waits 1.5 s before the begin-combat highlight. The callback only closes,
                        // so step 18 needs an outside IntoGuid call.
                        StartCoroutine(Button_Guid("CombatWnd/right/button_BeginCombat", true, 1.5f, 0, button_combat_tips, new Vector3(-60, -160, 0), new Vector3(414.5085f, 102, 0), new Vector3(354, 4, 273), true, delegate () { Close(); }, new Vector3(220, 150, 0),true));
                        break;
                    case 18:
                        // After the region click, the callback sends OnClick to the player's
                        // cemetery object to open it, then closes and advances.
                        StartCoroutine(GuideEffectButton_Guid(2.5f, button_lookcemetery_tips, 800, new Vector3(850, 200, 1), new Vector3(-276.1127f, -161.6746f, 0), new Vector3(705.1451f, 11.92151f, 0), new Vector3(0, 0, 180), new Vector3(-8.684509f, -202.9425f, 0), new Vector3(175, 160, 1), delegate () { GameObject.Find("CombatWnd/SelfHandController/Cemetery").SendMessage("OnClick"); Close(); IntoGuid(); }, false));
                        break;
                    case 19:
                        // Back button of the card-select window, with a 260 by 130 highlight.
                        StartCoroutine(Button_Guid("CardSelectWnd/button_back", true, 0.3f, 0, button_closewindow_tips, new Vector3(81.2654f, -195.6975f, 0), new Vector3(262.4337f, 11, 0), new Vector3(-5, 180, 180), true, delegate () { Close();IntoGuid(); },new Vector3(260,130,0), true));
                        break;
                    case 20:
                        // Third hand card (002) with a 160 by 160 highlight.
                        StartCoroutine(Button_Guid("CombatWnd/SelfHandController/HandPanel/grid/002", true, 0.3f, 0, button_selecthand_tips, new Vector3(77.42423f, -214, 0), new Vector3(256.7184f, 9, 0), new Vector3(-5, 180, 180), true, delegate () { Close();IntoGuid(); },new Vector3(160,160,0), true));
                        break;
                    case 21:
                        // Attack button again, now with the tip that involves a sacrifice; steps
                        // 22 and 23 then pick and confirm it.
                        StartCoroutine(Button_Guid("CardInfoWnd/button_atk", true, 0.3f, 0, button_atk_tips, new Vector3(72.61745f, -147, 0), new Vector3(100, 11, 0), new Vector3(-5, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(260, 130, 0), true));
                        break;
                    case 22:
                        // First card in the selection grid, with a tall 185 by 270 highlight.
                        StartCoroutine(Button_Guid("CardSelectWnd/CardPanel/grid/0000", true, 0.3f, 0, button_selectoblation_tips, new Vector3(-173, 1, 0), new Vector3(-35, 9, 0), new Vector3(0, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(185,270,0), true));
                        break;
                    case 23:
                        StartCoroutine(Button_Guid("CardSelectWnd/button_sure", true, 0.3f, 0, button_selectoblationsure_tips, new Vector3(98, -212, 0), new Vector3(10, 9, 0), new Vector3(0, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(260, 130, 0), true));
                        break;
                    case 24:
                        // Longest wait in this chapter: 5.5 s before the begin-combat button is
                        // highlighted.
                        StartCoroutine(Button_Guid("CombatWnd/right/button_BeginCombat", true, 5.5f, 0, button_combat_tips, new Vector3(-60, -160, 0), new Vector3(414.5085f, 102, 0), new Vector3(354, 4, 273), true, delegate () { Close();IntoGuid(); },new Vector3(220,150,0), true));
                        break;
                    default:
                        // Steps past 24 land here. Only the input restriction is lifted; Guide is
                        // left unchanged.
                        Debug.Log("GuideIndex:" + Singleton<UserInfoManager>.instance.userInfo.Guide + "." + "default");
                        UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //收复联盟
            case 2:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        if (Singleton<UserInfoManager>.instance.combatTrigger != CombatTrigger.Level) { StartCoroutine(Button_Guid("MainWnd/Level_DragPanel/Grid/1", 0.3f, button_map_tips, new Vector3(101, 114, -20), new Vector3(-41, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); })); }
                        break;
                    case 2:
                        // When upLevelResult is false, the level button is highlighted at once.
                        if (!Singleton<UserInfoManager>.instance.upLevelResult)
                        {
                            StartCoroutine(Button_Guid("MapWnd/levels/button_level2", 0.3f, button_intolevel_tips, new Vector3(-127, -120, 0), new Vector3(64, 9, 0), new Vector3(-5, 1, 180), delegate ()
                            {
                                Close();
                                Window<SayWnd>.instance.otherDelegate = delegate ()
                                {
                                    IntoGuid();
                                };
                            }));
                        }
                        else
                        {
                            // When upLevelResult is true, only SayWnd may take clicks, and the
                            // highlight is deferred until SayWnd invokes otherDelegate.
                            UICamera.OnlyClickGo = Window<SayWnd>.instance.gameObject;

                            Window<SayWnd>.instance.otherDelegate = delegate ()
                            {
                                // Inside the deferred callback, otherDelegate is replaced again by
                                // the click callback below. The same SayWnd hook therefore first
                                // opens this step and later continues to step 3.
                                StartCoroutine(Button_Guid("MapWnd/levels/button_level2", 0.3f, button_intolevel_tips, new Vector3(-127, -120, 0), new Vector3(64, 9, 0), new Vector3(-5, 1, 180), delegate ()
                                {
                                    Close();
                                    Window<SayWnd>.instance.otherDelegate = delegate ()
                                    {
                                        IntoGuid();
                                    };
                                }));
                            };
                        }
                        break;
                    case 3:
                        // Callback only closes; the chain resumes on the next outside IntoGuid
                        // call.
                        StartCoroutine(Button_Guid("LevelInfoWnd/button_combat", 0.3f, button_intocombat_tips, new Vector3(-260, -180, 0), new Vector3(-35, 11, 0), new Vector3(-5, 1, 180), delegate () { Close(); }));
                        break;
                    default:
                        // Steps past 3 close the guide window and lift the input restriction.
                        Close(); UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //成长-卡组
            case 3:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        //选卡抽卡
                        Window<UpgradeRewardWnd>.instance.CheckUpgrade();
                        break;
                    case 2:
                        // Non-click mode on the whole UpgradeRewardWnd object: input is left
                        // unrestricted and only the tip is shown.
                        StartCoroutine(Button_Guid("UpgradeRewardWnd", false, 0.3f, 0, button_clickdrawcard_tips, new Vector3(-428, -299, 0), new Vector3(64, 9, 0), new Vector3(0, 0, 0), delegate () { Close(); }));
                        break;
                    case 3:
                        StartCoroutine(Button_Guid("UpgradeRewardWnd", false, 0.3f, 0, button_selectrawcard_tips, new Vector3(-428, -299, 0), new Vector3(64, 9, 0), new Vector3(0, 0, 0), delegate () { Close(); }));
                        break;
                    case 4:
                        // Chapter transition: Guide becomes 4 and Guide_Index becomes 0. The
                        // re-entry then increments the index to 1, so chapter 4 step 1 runs in the
                        // same call.
                        Close();
                        Singleton<UserInfoManager>.instance.userInfo.Guide = 4;
                        Singleton<UserInfoManager>.instance.Guide_Index = 0;
                        IntoGuid();
                        break;
                    default:
                        UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            case 4:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        if (Singleton<UserInfoManager>.instance.upLevelResult)
                        {
                            // While the dialogue is pending, Button_level.ifclick is held true.
                            // The callback of the delayed highlight sets it back to false.
                            Button_level.ifclick = true;
                            Window<SayWnd>.instance.otherDelegate = delegate ()
                            {
                                // DelayOpen waits 0.5 s before the fade-in and 0.5 + 0.4 s after
                                // it. The path points under MapWnd because the player is on the
                                // map after a level result.
                                StartCoroutine(Button_Guid_DelayOpen("MapWnd/user_option/button_cardgroup", 0.5f, 0.5f, button_intocardgroup_tips, new Vector3(153, 62, 0), new Vector3(197, 18, 0), new Vector3(-5, 1, 180), delegate () { Close(); Button_level.ifclick = false; }));
                            };
                        }
                        else
                        {
                            // The same button is reached through MainWnd when there was no level
                            // result.
                            StartCoroutine(Button_Guid("MainWnd/right/user_option/button_cardgroup", 0.5f, button_intocardgroup_tips, new Vector3(153, 62, 0), new Vector3(197, 18, 0), new Vector3(-5, 1, 180), delegate () { Close(); }));
                        }
                        break;
                    case 2:
                        // Waits 2 s so the card group panel has time to fill before deck slot 0010
                        // is looked up.
                        StartCoroutine(Button_Guid("CardGroupWnd/panels/CardGroupPanel/panel/grid/0010", 2, button_selectcard_tips, new Vector3(134, 88, 0), new Vector3(-21, 9, 0), new Vector3(0, 180, 180), delegate () { Close(); }));
                        break;
                    case 3:
                        // The card's own listener is disabled while the tutorial owns the click.
                        // The callback calls OnClickSelect directly and then re-enables the
                        // listener, so the selection happens exactly once, through the tutorial.
                        UIEventListener selectListener = GameObject.Find("CardGroupWnd/panels/AllCardPanel/panel/grid/8007/sprite_selected").GetComponent<UIEventListener>();
                        selectListener.enabled = false;
                        // changetipspos is false, so the tip is placed 40 units above the pointer
                        // at z -10. For example, a pointer at (100, -50) puts the tip at (100,
                        // -10, -10).
                        StartCoroutine(Button_Guid("CardGroupWnd/panels/AllCardPanel/panel/grid/8007/sprite_selected", 0.3f, button_selectcard_tips, new Vector3(39, -43, 0), new Vector3(180, 9, 0), new Vector3(0, 180, 180), false, delegate () {
                        Window<AllCardPanel>.instance.OnClickSelect(selectListener.gameObject);
                        selectListener.enabled = true;
                        Close(); IntoGuid(); }));
                        break;
                    case 4:
                        // No callback: the confirm click neither closes nor advances. Step 5 runs
                        // when some other caller invokes IntoGuid.
                        StartCoroutine(Button_Guid("CardGroupWnd/panels/AllCardPanel/button_queren", 0.3f, button_cardgroupsure_tips, new Vector3(281, -307, 0), new Vector3(110, 10, 0), new Vector3(0, 180, 180), null));
                        break;
                    case 5:
                        // Closes the previous tip before highlighting the back button. That click
                        // also has no callback, so step 6 waits for an outside call.
                        Close();
                        StartCoroutine(Button_Guid("CardGroupWnd/dibian/button_back", 0.3f, button_mapback_tips, new Vector3(-448, -307, 0), new Vector3(-20, 10, 0), new Vector3(0, 180, 180), null));
                        break;
                    case 6:
                        // Chapter transition to 5. The reset and re-entry make chapter 5 step 1
                        // run immediately.
                        Close();
                        Singleton<UserInfoManager>.instance.userInfo.Guide = 5;
                        Singleton<UserInfoManager>.instance.Guide_Index = 0;
                        IntoGuid();
                        break;
                    default:
                        UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //卡组-遗物
            case 5:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        // Unlike chapter 1, a level trigger here skips straight to step 2 by
                        // recursion, so the chain does not stall.
                        if (Singleton<UserInfoManager>.instance.combatTrigger != CombatTrigger.Level) { StartCoroutine(Button_Guid("MainWnd/Level_DragPanel/Grid/1", 0.3f, button_map_tips, new Vector3(-47, 75, -20), new Vector3(50, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); })); } else { IntoGuid();  }
                        break;
                    case 2:
                        // Level 3 button. Step 3 starts when SayWnd invokes otherDelegate.
                        StartCoroutine(Button_Guid("MapWnd/levels/button_level3", 0.3f, button_intolevel_tips, new Vector3(10 , -137 , 0), new Vector3(40, 9, 0), new Vector3(0, 180, 180), delegate ()
                        {
                        Close();
                        Window<SayWnd>.instance.otherDelegate = delegate ()
                        {
                            IntoGuid();
                        };
                    }));
                        break;
                    case 3:
                        StartCoroutine(Button_Guid("LevelInfoWnd/button_combat", 0.3f, button_intocombat_tips, new Vector3(-260, -180, 0), new Vector3(-35, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); }));
                        break;
                    case 4:
                        // Step 4 does nothing; the next IntoGuid call moves on to step 5.
                        break;
                    case 5:
                        // Waits 0.5 s before finding the first hand card.
                        StartCoroutine(Button_Guid("CombatWnd/SelfHandController/HandPanel/grid/000", 0.5f, button_selecthand_tips, new Vector3(-5, -214, 0), new Vector3(19, 9, 0), new Vector3(0, 180, 180), delegate () { Close(); IntoGuid(); }));
                        break;
                    case 6:
                        StartCoroutine(Button_Guid("CardInfoWnd/button_atk", true, 0.3f, 0, button_atk_nooblation_tips, new Vector3(96.26895f, -147, 0), new Vector3(-20, 11, 0), new Vector3(-5, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(260, 130, 0),true));
                        break;
                    case 7:
                        // Callback only closes after begin-combat, so step 8 needs an outside
                        // call.
                        StartCoroutine(Button_Guid("CombatWnd/right/button_BeginCombat", true, 1.5f, 0, button_combat_tips, new Vector3(-60, -160, 0), new Vector3(414.5085f, 102, 0), new Vector3(354, 4, 273), true, delegate () { Close(); }, new Vector3(220, 150, 0) ,true));
                        break;
                    case 8:
                        // Waits 2 s before finding the second hand card.
                        StartCoroutine(Button_Guid("CombatWnd/SelfHandController/HandPanel/grid/001", 2, button_selecthand_tips, new Vector3(65.65401f, -214, 0), new Vector3(104.9478f, 9, 0), new Vector3(0, 180, 180), delegate () { Close();IntoGuid(); }));
                        break;
                    case 9:
                        // Use button for a spell card, with a 260 by 130 highlight.
                        StartCoroutine(Button_Guid("CardInfoWnd/button_use", true, 0.3f, 0, button_magic_tips, new Vector3(69.27768f, -143, 0), new Vector3(304.1621f, 9, 0), new Vector3(0, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(260, 130, 0),true));
                        break;
                    case 10:
                        // Waits 3.5 s before highlighting the first card in the selection grid.
                        StartCoroutine(Button_Guid("CardSelectWnd/CardPanel/grid/0000", true, 3.5f, 0, button_selectmagic_tips, new Vector3(-173, 1, 0), new Vector3(-35, 9, 0), new Vector3(0, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(185,270,0) ,true));
                        break;
                    case 11:
                        // Reuses the sacrifice-confirm tip for confirming the spell target.
                        StartCoroutine(Button_Guid("CardSelectWnd/button_sure", true, 0.5f, 0, button_selectoblationsure_tips, new Vector3(98, -212, 0), new Vector3(10, 9, 0), new Vector3(0, 180, 180), true, delegate () { Close();IntoGuid(); }, new Vector3(260, 130, 0),true));
                        break;
                    default:
                        UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //第二章解锁+陷阱
            case 6:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        // A level trigger does nothing here, so the counter rests at 1 until the
                        // next call.
                        if (Singleton<UserInfoManager>.instance.combatTrigger != CombatTrigger.Level) { StartCoroutine(Button_Guid("MainWnd/Level_DragPanel/Grid/1", 0.3f, button_map_tips, new Vector3(-47, 75, -20), new Vector3(50, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); })); }
                        break;
                    case 2:
                        if (!Singleton<UserInfoManager>.instance.upLevelResult)
                        {
                            StartCoroutine(Button_Guid("MapWnd/levels/button_level4", 0.3f, button_intolevel_tips, new Vector3(171, -104, 0), new Vector3(64, 9, 0), new Vector3(0, 180, 180), delegate ()
                            {
                                Close();
                                Window<SayWnd>.instance.otherDelegate = delegate ()
                                {
                                    IntoGuid();
                                };
                            }));
                        }
                        else
                        {
                            UICamera.OnlyClickGo = Window<SayWnd>.instance.gameObject;
                            // If SayWnd still holds dialogue, the highlight waits for SayWnd's
                            // otherDelegate. Otherwise it starts at once, while input stays
                            // limited to SayWnd until Button_Guid resets OnlyClickGo.
                            if (SayWnd.mSayInfo != null)
                            {
                                Window<SayWnd>.instance.otherDelegate = delegate ()
                                {
                                    StartCoroutine(Button_Guid("MapWnd/levels/button_level4", 0.3f, button_intolevel_tips, new Vector3(171, -104, 0), new Vector3(64, 9, 0), new Vector3(0, 180, 180), delegate ()
                                    {
                                        Close();
                                        Window<SayWnd>.instance.otherDelegate = delegate ()
                                        {
                                            IntoGuid();
                                        };
                                    }));
                                };
                            }
                            else
                            {
                                StartCoroutine(Button_Guid("MapWnd/levels/button_level4", 0.3f, button_intolevel_tips, new Vector3(171, -104, 0), new Vector3(64, 9, 0), new Vector3(0, 180, 180), delegate ()
                                {
                                    Close();
                                    Window<SayWnd>.instance.otherDelegate = delegate ()
                                    {
                                        IntoGuid();
                                    };
                                }));
                            }
                        }
                        break;
                    case 3:
                        // Callback only closes; the chain resumes on an outside call.
                        StartCoroutine(Button_Guid("LevelInfoWnd/button_combat", 0.3f, button_intocombat_tips, new Vector3(-260, -180, 0), new Vector3(-35, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); }));
                        break;
                    default:
                        // Steps past 3 close and lift the restriction.
                        Close(); UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //陷阱卡
            case 7:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        // Same upgrade-reward flow as chapter 3, ending in a transition to chapter
                        // 8.
                        Window<UpgradeRewardWnd>.instance.CheckUpgrade();
                        break;
                    case 2:
                        StartCoroutine(Button_Guid("UpgradeRewardWnd", false, 0.3f, 0, button_clickdrawcard_tips, new Vector3(-428, -299, 0), new Vector3(64, 9, 0), new Vector3(0, 0, 0), delegate () { Close(); }));
                        break;
                    case 3:
                        StartCoroutine(Button_Guid("UpgradeRewardWnd", false, 0.3f, 0, button_selectrawcard_tips, new Vector3(-428, -299, 0), new Vector3(64, 9, 0), new Vector3(0, 0, 0), delegate () { Close(); }));
                        break;
                    case 4:
                        Close();
                        // Chapter transition to 8 in the same call, through the reset and
                        // re-entry.
                        Singleton<UserInfoManager>.instance.userInfo.Guide = 8;
                        Singleton<UserInfoManager>.instance.Guide_Index = 0;
                        IntoGuid();
                        break;
                    default:
                        UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //进击抉择 陷阱卡
            case 8:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        if (Singleton<UserInfoManager>.instance.upLevelResult)
                        {
                            // Mirrors chapter 4 step 1. Button_level.ifclick is held true until
                            // the deferred highlight is clicked.
                            Button_level.ifclick = true;
                            Window<SayWnd>.instance.otherDelegate = delegate ()
                            {
                                StartCoroutine(Button_Guid_DelayOpen("MapWnd/user_option/button_cardgroup", 0.5f, 0.5f, button_intocardgroup_tips, new Vector3(153, 62, 0), new Vector3(197, 18, 0), new Vector3(-5, 1, 180), delegate () { Close(); Button_level.ifclick = false; }));
                            };
                        }
                        else
                        {
                            StartCoroutine(Button_Guid("MainWnd/right/user_option/button_cardgroup", 0.5f, button_intocardgroup_tips, new Vector3(153, 62, 0), new Vector3(197, 18, 0), new Vector3(-5, 1, 180), delegate () { Close(); }));
                        }
                        break;
                    case 2:
                        // Deck slot 0011 after a 2 s wait.
                        StartCoroutine(Button_Guid("CardGroupWnd/panels/CardGroupPanel/panel/grid/0011", 2, button_selectcard_tips, new Vector3(134, -125, 0), new Vector3(10, 9, 0), new Vector3(0, 180, 180), delegate () { Close(); }));
                        break;
                    case 3:
                        // Same disable, direct OnClickSelect and re-enable sequence as chapter 4
                        // step 3, for card 9018.
                        UIEventListener selectListener = GameObject.Find("CardGroupWnd/panels/AllCardPanel/panel/grid/9018/sprite_selected").GetComponent<UIEventListener>();
                        selectListener.enabled = false;
                        StartCoroutine(Button_Guid("CardGroupWnd/panels/AllCardPanel/panel/grid/9018/sprite_selected", 0.3f, button_selectcard_tips, new Vector3(248, -200, 0), new Vector3(-21, 9, 0), new Vector3(0, 180, 180), false, delegate () { Window<AllCardPanel>.instance.OnClickSelect(selectListener.gameObject); selectListener.enabled = true; Close(); IntoGuid(); }));
                        break;
                    case 4:
                        // No callback: step 5 waits for an outside call.
                        StartCoroutine(Button_Guid("CardGroupWnd/panels/AllCardPanel/button_queren", 0.3f, button_cardgroupsure_tips, new Vector3(281, -307, 0), new Vector3(110, 10, 0), new Vector3(0, 180, 180), null));
                        break;
                    case 5:
                        Close();
                        StartCoroutine(Button_Guid("CardGroupWnd/dibian/button_back", 0.3f, button_mapback_tips, new Vector3(-448, -307, 0), new Vector3(-20, 10, 0), new Vector3(0, 180, 180), null));
                        break;
                    case 6:
                        Close();
                        // Chapter transition to 9 in the same call.
                        Singleton<UserInfoManager>.instance.userInfo.Guide = 9;
                        Singleton<UserInfoManager>.instance.Guide_Index = 0;
                        IntoGuid();
                        break;
                    default:
                        UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //陷阱
            case 9:
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        // A level trigger skips directly to step 2.
                        if (Singleton<UserInfoManager>.instance.combatTrigger != CombatTrigger.Level) { StartCoroutine(Button_Guid("MainWnd/Level_DragPanel/Grid/1", 0.3f, button_map_tips, new Vector3(-47, 75, -20), new Vector3(50, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); })); } else { IntoGuid(); }
                        break;
                    case 2:
                        // Level 5 button. Step 3 starts from SayWnd's otherDelegate.
                        StartCoroutine(Button_Guid("MapWnd/levels/button_level5", 0.3f, button_intolevel_tips, new Vector3(297, -64, 0), new Vector3(64, 9, 0), new Vector3(0, 180, 180), delegate ()
                        {
                            Close();
                            Window<SayWnd>.instance.otherDelegate = delegate ()
                            {
                                IntoGuid();
                            };
                        }));
                        break;
                    case 3:
                        StartCoroutine(Button_Guid("LevelInfoWnd/button_combat", 0.3f, button_intocombat_tips, new Vector3(-260, -180, 0), new Vector3(-35, 11, 0), new Vector3(0, 180, 180), delegate () { Close(); }));
                        break;
                    case 4:
                        // Waits 2 s, then highlights a 150 by 150 region at (-440, -155) for the
                        // trap info tip.
                        StartCoroutine(GuideEffectButton_Guid(2, button_trapinfo_tips, 470, new Vector3(520, 200, 1), new Vector3(-282.6202f, -190, 0), new Vector3(-62.05392f, 61.91656f, 0), new Vector3(0, 0, 90), new Vector3(-440, -155, 0), new Vector3(150, 150, 1), delegate () { Close(); IntoGuid(); }, false));
                        break;
                    case 5:
                        StartCoroutine(Button_Guid("CombatWnd/SelfHandController/HandPanel/grid/000", 0.5f, button_selecthand_tips, new Vector3(-5, -214, 0), new Vector3(0, 9, 0), new Vector3(0, 180, 180), delegate () { Close(); IntoGuid(); }));
                        break;
                    case 6:
                        // Put button of a trap card, opened 0.2 s after the fade-in starts.
                        StartCoroutine(Button_Guid("CardInfoWnd/button_put", true, 0.2f, 0, button_trap_tips, new Vector3(78.01117f, -143, 0), new Vector3(264.8608f, 9, 0), new Vector3(0, 180, 180), true, delegate () { Close(); IntoGuid(); }, new Vector3(260, 130, 0),true));
                        break;
                    default:
                        UICamera.OnlyClickGo = null;
                        break;
                }
                break;
            //神秘商人npc
            case 10:
                // Extra log of the step index for the merchant chapter.
                print("新手引导"+ Singleton<UserInfoManager>.instance.Guide_Index);
                switch (Singleton<UserInfoManager>.instance.Guide_Index)
                {
                    case 1:
                        // Requests the reward cards from the server. The dialogue that follows
                        // re-enters IntoGuid.
                        Mystery_1();
                        break;
                    case 2:
                        // Runs only when the card package window and its list exist. An empty list
                        // triggers a new request; the window is opened in both cases.
                        if (Window<CardPackageWnd>.instance != null&& Window<CardPackageWnd>.instance.carIDsList!=null)
                        {
                            if (Window<CardPackageWnd>.instance.carIDsList.Count == 0) { Mystery_1(); }
                            else { print("出现卡牌包"); }
                            Window<CardPackageWnd>.instance.Open();
                        }
                        break;
                    case 3:
                        // The second merchant line. Its close callback advances to step 4, which
                        // matches no case here, so nothing more happens in this chapter.
                        MysteryNpcSay_2();
                        break;
                }
                break;
            // Chapters with no case (for example 0 or 11) lift the input restriction and
            // deactivate this window.
            default:
                UICamera.OnlyClickGo = null;
                gameObject.SetActive(false);
                break;
        }
    }



    /// <summary>
    /// Resets only the step counter, so the following IntoGuid call runs step 1 of the current
    /// chapter.
    /// </summary>
    private void SetGuide(SmartInt guide)
    {
        Singleton<UserInfoManager>.instance.Guide_Index = 0;
    }

    /// <summary>
    /// Advances immediately by re-entering IntoGuid.
    /// </summary>
    private void PlayVideo_Guid()
    {
        IntoGuid();
    }

    /// <summary>
    /// Builds one dialogue line per npcsay1 entry, all with the same icon, side and speaker name.
    /// An empty npcsay1 gives an empty say1 list. The close callback given to SayWnd advances the
    /// tutorial.
    /// </summary>
    private void NpcSay_Guid()
    {
        SayInfo say = new SayInfo();
        say.say1 = new List<SayData>();
        foreach (string item in npcsay1)
        {
            SayData data = new SayData();
            data.Icon = new SpriteInfoBase();
            data.Icon.Atlas = "60001";
            data.Icon.Name = "6003";
            data.Pos = 0;
            data.Name = npcname;
            data.Say = item;
            say.say1.Add(data);
        }
        Window<SayWnd>.instance.Open(say, delegate () { IntoGuid(); });
    }

    //问话
    private void MysteryNpcSay_1()
    {
        // A single line spoken by the merchant. Closing it advances to step 2.
        SayInfo say = new SayInfo();
        say.say1 = new List<SayData>();
        SayData data = new SayData();
        data.Icon = new SpriteInfoBase();
        data.Icon.Atlas = "60001";
        data.Icon.Name = "6004";
        data.Pos = 0;
        data.Name = shenmishangrenName;
        data.Say = button_shenmishangren1_tips;
        say.say1.Add(data);
        Window<SayWnd>.instance.Open(say, delegate () { IntoGuid(); });
    }
    //问话
    private void MysteryNpcSay_2()
    {
        // Same structure as MysteryNpcSay_1 but with the second merchant text.
        SayInfo say = new SayInfo();
        say.say1 = new List<SayData>();
        SayData data = new SayData();
        data.Icon = new SpriteInfoBase();
        data.Icon.Atlas = "60001";
        data.Icon.Name = "6004";
        data.Pos = 0;
        data.Name = shenmishangrenName;
        data.Say = button_shenmishangren2_tips;
        say.say1.Add(data);
        Window<SayWnd>.instance.Open(say, delegate () { IntoGuid(); });
    }
    /// <summary>
    /// Requests the merchant reward and stores the returned card ids on CardPackageWnd for step 2.
    /// A transport error or a response error is only printed, and the chain stops there. On
    /// success, the merchant line is shown at once, or deferred if SayWnd still has say2 lines
    /// queued.
    /// </summary>
    private void Mystery_1()
    {
        Client.ExecuteEx(new GetShenmijiangliRequest(), (err, response) =>
        {
            if (!string.IsNullOrEmpty(err)) { print(err); }
            else
            {
                if (!string.IsNullOrEmpty(response.error)) { print(response.error); }
                else
                {
                    print(response.data);
                    // The response payload is parsed as a list of ids and replaces carIDsList.
                    var cardIds = response.Parse<List<SmartInt>>();
                    Window<CardPackageWnd>.instance.carIDsList = cardIds;
                    if (SayWnd.mSayInfo != null && SayWnd.mSayInfo.say2 != null && SayWnd.mSayInfo.say2.Count > 0)
                    {
                        // Invoke looks the method up by its name string, so renaming
                        // MysteryNpcSay_1 would silently stop this call. The 0.5 s delay runs
                        // after SayWnd invokes otherDelegate.
                        Window<SayWnd>.instance.otherDelegate = delegate () { Invoke("MysteryNpcSay_1", 0.5f); };
                    }
                    else
                    {
                        MysteryNpcSay_1();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Moves this window back to x 0, y 0 while keeping its depth, hides pointer and tip, and shows
    /// black.
    /// </summary>
    private void OnlyBlock_guid()
    {
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
        UIHelper.SetActive(t_guide.gameObject, false);
        UIHelper.SetActive(tips.gameObject, false);
        UIHelper.SetActive(black, true);
    }

    /// <summary>
    /// Shortest overload: click mode, no open delay, tip at tipspos, default highlight scale left
    /// unapplied.
    /// </summary>
    IEnumerator Button_Guid(string path, float delay, string tipssay, Vector3 tipspos, Vector3 weibapos, Vector3 weibaros, GuideOverDelegate overDelegate)
    {
        yield return StartCoroutine(Button_Guid(path, true, delay, 0, tipssay, tipspos, weibapos, weibaros, true, overDelegate, new Vector3(150, 150, 0), false));
    }
    /// <summary>
    /// As above, but the caller chooses whether the tip sits at tipspos or 40 units above the
    /// pointer.
    /// </summary>
    IEnumerator Button_Guid(string path, float delay, string tipssay, Vector3 tipspos, Vector3 weibapos, Vector3 weibaros, bool changetipspos, GuideOverDelegate overDelegate)
    {
        yield return StartCoroutine(Button_Guid(path, true, delay, 0, tipssay, tipspos, weibapos, weibaros, changetipspos, overDelegate, new Vector3(150, 150, 0),false));
    }
    /// <summary>
    /// Click mode with an extra wait before the fade-in.
    /// </summary>
    IEnumerator Button_Guid_DelayOpen(string path, float delay, float delayopen, string tipssay, Vector3 tipspos, Vector3 weibapos, Vector3 weibaros, GuideOverDelegate overDelegate)
    {
        yield return StartCoroutine(Button_Guid(path, true, delay, delayopen, tipssay, tipspos, weibapos, weibaros, true, overDelegate, new Vector3(150, 150, 0), false));
    }
    /// <summary>
    /// Lets the caller choose click mode and the open delay. The tip goes to tipspos and the
    /// highlight scale is untouched.
    /// </summary>
    IEnumerator Button_Guid(string path, bool ifclick, float delay, float delayopen, string tipssay, Vector3 tipspos, Vector3 weibapos, Vector3 weibaros, GuideOverDelegate overDelegate)
    {
        yield return StartCoroutine(Button_Guid(path, ifclick, delay, delayopen, tipssay, tipspos, weibapos, weibaros, true, overDelegate, new Vector3(150, 150, 0), false));
    }

    /// <summary>
    /// Core highlight routine. It sets the click restriction, hides pointer and tip, waits
    /// delayopen, fades this window in, and waits delay + 0.4 s. Then it resolves the target,
    /// looking it up each frame if needed, and in click mode moves it under ClickCenter with the
    /// pointer on it. Finally it shows the tip and registers a one-shot click handler. With
    /// delayopen 0 and delay 0.3, the target is placed 0.7 s after the call.
    /// </summary>
    IEnumerator Button_Guid(string path, bool ifclick, float delay, float delayopen, string tipssay, Vector3 tipspos, Vector3 weibapos, Vector3 weibaros, bool changetipspos, GuideOverDelegate overDelegate, Vector3 guide_effectScale, bool changeGuide_effectScale)
    {
        Transform button = null;
        GameObject go_button = GameObject.Find(path);
        // The restriction is set before any wait, so stray clicks are blocked even while the
        // target is still loading. It is null in non-click mode or when the path is not found yet.
        if (ifclick && go_button != null) { UICamera.OnlyClickGo = go_button; } else { UICamera.OnlyClickGo = null; }
        UIHelper.SetActive(t_guide.gameObject, false);
        UIHelper.SetActive(tips.gameObject, false);
        yield return new WaitForSeconds(delayopen);

        // Second lookup after the open delay, for windows that opened meanwhile.
        if (go_button == null) { go_button = GameObject.Find(path); if (ifclick && go_button != null) { UICamera.OnlyClickGo = go_button; } else { UICamera.OnlyClickGo = null; } }

        // Reverse is the opposite direction from Close, which plays the same tween forward.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        yield return new WaitForSeconds(delay);
        yield return new WaitForSeconds(0.4f);
        // Third lookup after the fade-in. The per-frame loop below is the last fallback.
        if (go_button == null) { go_button = GameObject.Find(path); if (ifclick && go_button != null) { UICamera.OnlyClickGo = go_button; } else { UICamera.OnlyClickGo = null; } }
        if (go_button != null)
        {
            button = go_button.transform;
        }
        else
        {
            print(path);
            // The window holding the target has not opened yet: it is looked up each frame until it has.
            while (go_button == null) { yield return null; go_button = GameObject.Find(path); }
            // OnlyClickGo is set only in click mode; otherwise it stays null from the earlier
            // lookups.
            if (ifclick) { UICamera.OnlyClickGo = go_button; }
            button = go_button.transform;
        }
        Vector3 pos = Vector3.zero;
        Vector3 initpos = Vector3.zero;
        Transform buttonParent= null;
        if (ifclick)
        {
            print(button);
            UIHelper.SetActive(black, true);
            // The original parent and local position are saved so the click handler can put the
            // button back exactly.
            buttonParent = button.parent;
            initpos = button.localPosition;
            // Assigning parent keeps the world position, so the localPosition read next is the
            // button's place in ClickCenter space.
            button.parent = ClickCenter;
            pos = button.localPosition;
            // Depth is flattened to 0 so the button sits on ClickCenter's plane.
            pos.z = 0;
            button.localPosition = pos;
            // The off/on toggle makes the button's components run their disable and enable
            // handling again under the new parent. The handler repeats it after moving the button
            // back.
            button.gameObject.SetActive(false);
            button.gameObject.SetActive(true);
            t_guide.localPosition = pos;
            // The highlight keeps its previous scale unless the caller asks for guide_effectScale.
            if (changeGuide_effectScale) { guide_effect.localScale = guide_effectScale; }
            UIHelper.SetActive(t_guide.gameObject, true);

        }
        else
        {
            // Non-click mode shows only the tip, without black, and hides the highlight when it
            // has a collider.
            UIHelper.SetActive(black, false);
            if (guide_effect != null && guide_effect.collider != null) { UIHelper.SetActive(guide_effect.gameObject, false); }
        }
        
        UIHelper.SetActive(tips.gameObject, true);
        // In this routine the highlight must not take clicks; only the registered target may.
        if (guide_effect != null && guide_effect.collider != null) { guide_effect.collider.enabled = false; }
        label_tips.text = tipssay;
        if (!changetipspos)
        {
            // The tip goes 40 units above the pointer at depth -10. The pointer is placed only in
            // click mode, so in non-click mode this uses its previous position.
            tips.localPosition = new Vector3(t_guide.localPosition.x, t_guide.localPosition.y + 40, -10);
        }
        else
        {
            tips.localPosition = tipspos;
        }

        Debug.Log("GuideIndex:" + Singleton<UserInfoManager>.instance.userInfo.Guide + "." + Singleton<UserInfoManager>.instance.Guide_Index);
        // The handler restores the button before calling overDelegate. The next step may look up
        // objects by their original hierarchy paths, and those would not resolve while the button
        // is under ClickCenter. The UIGuideEvent added by registration is destroyed afterwards, so
        // the handler fires for one click.
        UIHelper.GuideRegister(button.gameObject).onClick = delegate (GameObject go)
        {


            if (ifclick)
            {
                button.parent = buttonParent;
                button.localPosition = initpos;
                button.gameObject.SetActive(false);
                button.gameObject.SetActive(true);
            }

            if (overDelegate != null) { overDelegate(); }

            Destroy(button.GetComponent<UIGuideEvent>());
        };
    }

    /// <summary>
    /// Region highlight: guide_effect itself becomes the only clickable object and is moved and
    /// scaled over a screen area. The label width and background scale are set per step. After the
    /// interaction all of them return to 440, (500, 200, 1), (160, 160, 1) and position zero, the
    /// values the region steps expect to start from.
    /// </summary>
    IEnumerator GuideEffectButton_Guid(float delayopen, string tipssay, int  tipsmaxwith, Vector3 tipsbgscale ,Vector3 tipspos, Vector3 weibapos, Vector3 weibaros, Vector3 guide_effectPos, Vector3 guide_effectScale, GuideOverDelegate overDelegate,bool isPress)
    {
        // Input is limited to the highlight before any wait, so nothing else can be clicked during
        // the open delay.
        UICamera.OnlyClickGo = guide_effect.gameObject;
        UIHelper.SetActive(t_guide.gameObject, false);
        UIHelper.SetActive(tips.gameObject, false);
        yield return new WaitForSeconds(delayopen);
        // Fades the window in, then waits 0.4 s before placing anything.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        yield return new WaitForSeconds(0.4f);

        Vector3 pos = Vector3.zero;
        Vector3 initpos = Vector3.zero;
        label_tips.text = tipssay;
        label_tips.lineWidth = tipsmaxwith;
        tipsbg.localScale = tipsbgscale;
        tips.localPosition = tipspos;
        guide_effect.localPosition = guide_effectPos;
        guide_effect.localScale = guide_effectScale;
        UIHelper.SetActive(t_guide.gameObject, true);
        UIHelper.SetActive(tips.gameObject, true);

        Debug.Log("GuideIndex:" + Singleton<UserInfoManager>.instance.userInfo.Guide + "." + Singleton<UserInfoManager>.instance.Guide_Index);

        // With a null overDelegate no handler is registered, and the region stays active with
        // nothing reacting to it.
        if (overDelegate != null)
        {
            if (isPress)
                UIHelper.GuideRegister(guide_effect.gameObject).onPress = delegate (GameObject go,bool press)
                {
                    // Resets the label, background and highlight to the defaults before
                    // overDelegate runs, so a following step that starts at once sees standard
                    // values.
                    label_tips.lineWidth = 440;
                    tipsbg.localScale = new Vector3(500, 200, 1);
                    guide_effect.localScale = new Vector3(160, 160, 1);
                    guide_effect.localPosition = Vector3.zero;
                    // Removing UIGuideEvent makes the handler one-shot, matching the click variant
                    // below.
                    Destroy(guide_effect.GetComponent<UIGuideEvent>());
                    if (overDelegate != null) { overDelegate(); }
                };
            else
                UIHelper.GuideRegister(guide_effect.gameObject).onClick = delegate (GameObject go)
                {
                    label_tips.lineWidth = 440;
                    tipsbg.localScale = new Vector3(500, 200, 1);
                    guide_effect.localScale = new Vector3(160, 160, 1);
                    guide_effect.localPosition = Vector3.zero;
                    Destroy(guide_effect.GetComponent<UIGuideEvent>());
                    if (overDelegate != null) { overDelegate(); }
                };
        }
    }

    /// <summary>
    /// Plays the window tween forward, the direction opposite to the fade-in used when a step
    /// opens. It does not change the click restriction.
    /// </summary>
    private void Close()
    {
        UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// Only logs a message.
    /// </summary>
    private void ClickPackageBtn()
    {
        print("新手引导 卡包点击");

    }
    #endregion

    #region Private
    #endregion

    /// <summary>
    /// Callback run after a guided target or region is used. Steps pass Close with or without
    /// IntoGuid, or null to stop the chain at that step.
    /// </summary>
    public delegate void GuideOverDelegate();
}
