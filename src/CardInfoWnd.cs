/*
 * Shows a detail panel for one card and, depending on the entry point, offers attack or defence
 * summon, magic use or trap placement. Each public entry point stores the Card and its CardData,
 * chooses which buttons and whether the buffer grid are visible, then calls InitInfo. InitInfo
 * fills labels, stars, frame and buffer icons from those two fields and plays the show tween.
 * Button handlers pass the stored card to CombatWnd and close the panel through OnClickBack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardInfoWnd : Window<CardInfoWnd>
{
    public Transform grid;
    public UILabel label_name1;
    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;
    public UILabel label_typeinfo;
    public UILabel label_raceinfo;
    public UILabel label_effectinfo;
    public UILabel label_useinfo;
    public UISprite sprite_card;
    public UISprite sprite_kuang;
    public UISprite sprite_type;
    public UILabel label_needOblation;               //公祭数量显示
    public UILabel label_needOblationNot;            //血祭数据不足显示
    //  真正使用
    public Transform button_atk;
    public Transform button_def;
    public Transform button_use;
    //  仅仅放置
    public Transform button_put;

    public UIGrid panel_buffer_grid;

    /// <summary>
    /// Set by every public entry point before InitInfo runs. InitInfo and the handlers read Atk,
    /// Def, MyTarget and buffers from mCard, and the static card definition from mCardData.
    /// </summary>
    CardData mCardData;
    Card mCard;
    /// <summary>
    /// Set by the first button press and cleared only by InitInfo, so later presses do nothing
    /// until the panel is filled again.
    /// </summary>
    bool isClick;
    bool useMagic;

    public override void OnAwkae()
    {

    }

    /// <summary>
    /// 种类卡详表
    /// </summary>
    public void OtherLock(Card card)
    {
        mCard = card;
        OtherLock(card.cardData);
    }

    /// <summary>
    /// Stores only the data. mCard must already be set, because InitInfo reads from it.
    /// </summary>
    void OtherLock(CardData data)
    {
        mCardData = data;
        // View-only mode: every action button is hidden.
        UIHelper.SetActive(button_atk.gameObject, false);
        UIHelper.SetActive(button_def.gameObject, false);
        UIHelper.SetActive(button_use.gameObject, false);
        UIHelper.SetActive(button_put.gameObject, false);
        UIHelper.SetActive(panel_buffer_grid.gameObject, false);
        InitInfo();
    }

    /// <summary>
    /// 召唤显示
    /// </summary>
    public void SummonLook(Card card)
    {
        mCard = card;
        mCardData = card.cardData;
        UIHelper.SetActive(panel_buffer_grid.gameObject, true);
        // CheckSummon receives the count from GetAttackCombatCardCount. A result of zero or more
        // enables both summon buttons, and a negative one hides every button. The summon handlers
        // call it again with the same count to get the number of cards to offer.
        if (mCardData.CheckSummon(Window<CombatWnd>.instance.GetAttackCombatCardCount()) >= 0)
        {
            UIHelper.SetActive(button_atk.gameObject, true);
            UIHelper.SetActive(button_def.gameObject, true);
            UIHelper.SetActive(button_use.gameObject, false);
            UIHelper.SetActive(button_put.gameObject, false);
            label_needOblation.enabled = false;
        }
        else
        {
            UIHelper.SetActive(button_atk.gameObject, false);
            UIHelper.SetActive(button_def.gameObject, false);
            UIHelper.SetActive(button_use.gameObject, false);
            UIHelper.SetActive(button_put.gameObject, false);
            label_needOblation.enabled = true;
        }
        InitInfo();
    }

    /// <summary>
    /// 从魔法 陷阱卡槽 发动魔法
    /// </summary>
    public void MagicLook(Card card)
    {
        mCard = card;
        mCardData = card.cardData;
        UIHelper.SetActive(panel_buffer_grid.gameObject, true);
        UIHelper.SetActive(button_atk.gameObject, false);
        UIHelper.SetActive(button_def.gameObject, false);
        // Only the use button is offered, and its handler sends the card to CombatWnd.OnUseMagic.
        UIHelper.SetActive(button_use.gameObject, true);
        UIHelper.SetActive(button_put.gameObject, false);
        label_needOblation.enabled = false;
        InitInfo();
    }

    /// <summary>
    /// 从怪兽卡槽 放置陷阱
    /// </summary>
    public void TrapLook(Card card)
    {
        mCard = card;
        mCardData = card.cardData;
        UIHelper.SetActive(panel_buffer_grid.gameObject, true);

        UIHelper.SetActive(button_atk.gameObject, false);
        UIHelper.SetActive(button_def.gameObject, false);
        UIHelper.SetActive(button_use.gameObject, false);
        UIHelper.SetActive(button_put.gameObject, true);
        label_needOblation.enabled = false;
        InitInfo();
    }

    void InitInfo()
    {
        label_name1.text = mCardData.Name;
        // Card types are ordered: values up to MonsterCard are monsters, values up to
        // MagicCard are magic, and anything higher is a trap. Reordering CardType would change
        // this branch.
        if (mCardData.Type <= CardType.MonsterCard)         //怪兽卡显示
        {
            //  怪兽卡设置
            SetMonsterCardDisplay();
            sprite_kuang.spriteName = "Monster_kuang";
            // cacheText serves as the format string, so the label's stored text needs a {0}
            // placeholder for the value.
            label_atk.text = string.Format(label_atk.cacheText, mCard.Atk.ToString());
            label_def.text = string.Format(label_def.cacheText, mCard.Def.ToString());

            // Cards above four stars show an offering requirement. Example: if
            // GetSummonNeedOblation gives 2 and the card is in our hand with 1 combat card there,
            // the shortfall label shows 1 and 2, and needShow stays false.
            if (mCardData.Star > 4)      //需要公祭显示显示
            {
                int needOblation = mCardData.GetSummonNeedOblation();
                bool needShow = true;
                //  可以 选择卡牌 并使用
                if (mCard.MyTarget == Target.OurHand)
                {
                    label_needOblation.enabled = false;
                    label_needOblationNot.enabled = true;
                    int combatCardCount = Window<CombatWnd>.instance.selfHandController.GetCombatCardCount();
                    if (combatCardCount < needOblation)
                    {
                        needShow = false;
                        label_needOblationNot.text = string.Format(label_needOblationNot.cacheText, combatCardCount.ToString(), needOblation.ToString());
                    }

                } else if (mCard.MyTarget == Target.EnemyHand)
                {
                    //  可以 选择卡牌 并使用
                    label_needOblation.enabled = false;
                    label_needOblationNot.enabled = true;
                    // A card in the enemy hand is counted against the other side's hand controller
                    // in the same way.
                    int combatCardCount = Window<CombatWnd>.instance.otherHandController.GetCombatCardCount();
                    if (combatCardCount < needOblation)
                    {
                        needShow = false;
                        label_needOblationNot.text = string.Format(label_needOblationNot.cacheText, combatCardCount.ToString(), needOblation.ToString());

                    }
                }

                // needShow is still true here when the hand holds enough cards or the card is in
                // neither hand. In that case the requirement label replaces the shortfall label.
                if(needShow)
                {
                    label_needOblation.enabled = true;
                    label_needOblationNot.enabled = false;
                    label_needOblation.text = string.Format(label_needOblation.cacheText, needOblation);
                }
            } else {
                label_needOblation.enabled = false;
                label_needOblationNot.enabled = false;
            }

        }
        //  魔陷卡设置
        else if (mCardData.Type <= CardType.MagicCard)        //魔法卡显示
        {
            label_needOblation.enabled = false;
            label_needOblationNot.enabled = false;
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "magic_kuang";
        }
        else                                                    //陷阱卡显示
        {
            label_needOblation.enabled = false;
            label_needOblationNot.enabled = false;
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "xianjing_kuang";   
        }

        //  星 
        for (int i = 0; i < grid.GetChildCount(); i++)
        {
            // Stars are the grid's children in order, and only the first Star of them stay active.
            // Example: Star 3 with five children shows children 0 to 2.
            var star = grid.GetChild(i);
            UIHelper.SetActive(star.gameObject, false, false);

            if (i < mCardData.Star)
            {
                UIHelper.SetActive(star.gameObject, true, false);
            }
            else
            {
                UIHelper.SetActive(star.gameObject, false, false);
            }
        }

        label_cost.text = string.Format(label_cost.cacheText, mCardData.Cost);
        label_typeinfo.text = mCardData.GetTypeInfo();
        label_raceinfo.text = mCardData.GetRaceInfo();
        label_effectinfo.text = mCardData.GetEffectInfo();
        label_useinfo.text = mCardData.GetUseInfo();
        //  设置 属性 卡框
        mCardData.SettingBig(sprite_card, sprite_kuang, sprite_type);

        // Icons are added on every fill and removed only in OnClickBack. The grid is then
        // repositioned and recentred.
        if (mCard.buffers.Count > 0)
        {
            foreach (var item in mCard.buffers)
            {
                BufferIcon buffericon = BufferIcon.Create(item);
                buffericon.transform.parent = panel_buffer_grid.transform;
                buffericon.transform.localScale = Vector3.one;
                buffericon.transform.localPosition = Vector3.zero;
            }

            panel_buffer_grid.repositionNow = true;
            panel_buffer_grid.GetComponent<UICenterOnChild>().Recenter();
        }

        //  显示窗口
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        // Re-arms the buttons for this opening. The reverse tween above shows the panel, and
        // OnClickBack plays it forward.
        isClick = false;
    }

    void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
        // The star row shifts left as stars increase: x = 35 - 8 × Star, so 4 stars gives 3.
        grid.transform.localPosition = new Vector3(35 + mCardData.Star * -8, 98, 0);
        sprite_card.transform.localPosition = new Vector3(4f, -75f, 0f);
    }

    void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        // Uses the same formula without the 35 offset, so 0 stars sits at 0.
        grid.transform.localPosition = new Vector3(mCardData.Star * -8, 98, 0);
        sprite_card.transform.localPosition = new Vector3(0f, -48f, 0f);
    }

    void OnClickBack()
    {
        // Each buffer icon is destroyed half a second after closing starts.
        foreach (Transform item in panel_buffer_grid.transform)
        {
            Destroy(item.gameObject, 0.5f);
        }

        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        // If the guide is active and its index has reached OutCombat, closing hands over to the
        // OnlyClickTipsWnd guide step.
        if (Singleton<UserInfoManager>.instance.userInfo.Guide == 1 && Singleton<UserInfoManager>.instance.Guide_Index == (int)GuideStatus.OutCombat)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }
    }

    void OnClickAtkSummon()
    {
        if (isClick)
            return;
        isClick = true;
        // When Self is false, nothing else happens and isClick stays set until the next InitInfo.
        if (!Window<CombatWnd>.instance.Self)
        {
            return;
        }
        //  召唤
        int needOblation = mCardData.CheckSummon(Window<CombatWnd>.instance.GetAttackCombatCardCount());
        OblationSummon(true, needOblation);
        OnClickBack();
    }

    void OnClickDefSummon()
    {
        if (isClick)
            return;
        isClick = true;
        if (!Window<CombatWnd>.instance.Self)
        {
            return;
        }
        //  召唤
        int needOblation = mCardData.CheckSummon(Window<CombatWnd>.instance.GetAttackCombatCardCount());
        OblationSummon(false, needOblation);
        OnClickBack();
    }

    private void OblationSummon(bool isAttack, int needOblation)
    {
        // No manual summon is made while CombatWnd is in Auto mode or Self is false.
        if (!Window<CombatWnd>.instance.Self || Window<CombatWnd>.instance.Auto)
            return;
        //  公祭
        if (needOblation > 0)
        {
            // The player picks needOblation cards from our combat cards. Example: with
            // needOblation 2, picking two cards starts OnSummom with those cards, while picking
            // one shows the suoxujipinbuzu message instead.
            Window<CardSelectWnd>.instance.Open(
                Window<CombatWnd>.instance.selfHandController.GetAllCardCombat(), needOblation,
                new CardSelectWnd.OnClickSureDelegate((cards, cardindexs) =>
                {
                    if (needOblation == cards.Count)
                    {
                        Window<CombatWnd>.instance.Summoned = true;
                        StartCoroutine(Window<CombatWnd>.instance.OnSummom(mCard, true, isAttack, cards));
                        Window<CombatWnd>.instance.CannelSummonEffect();
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.suoxujipinbuzu);
                    }
                }),
                new CardSelectWnd.OnClickBackDelegate(() =>
                {
                    // Backing out of the selection reopens this panel in summon mode, which
                    // recomputes the buttons.
                    SummonLook(mCard);
                })
                );
        }
        else
        {
            // No offering is needed, so the summon starts at once with a null card list.
            Window<CombatWnd>.instance.Summoned = true;
            StartCoroutine(Window<CombatWnd>.instance.OnSummom(mCard, true, isAttack, null));
            Window<CombatWnd>.instance.CannelSummonEffect();
        }
    }
    //  使用
    void OnClickUse()
    {
		if (isClick)
			return;
		isClick = true;
		if (!Window<CombatWnd>.instance.Self || useMagic || Window<CombatWnd>.instance.Auto)
            return;
        // Set before closing and cleared by IOnClickUse, so a second use is blocked while the
        // first one runs.
        useMagic = true;
        OnClickBack();
        StartCoroutine(IOnClickUse());
    }

    IEnumerator IOnClickUse()
    {
        // Waits for the combat window's magic routine, then one more second, before allowing
        // another use.
        yield return StartCoroutine(Window<CombatWnd>.instance.OnUseMagic(mCard));
        yield return new WaitForSeconds(1);
        useMagic = false;
    }

    //  放置
    void OnClickPut()
    {
		if (isClick)
			return;
		isClick = true;
		if (!Window<CombatWnd>.instance.Self || Window<CombatWnd>.instance.Auto)
            return;
        //  装配
        StartCoroutine(Window<CombatWnd>.instance.OnIntoTrap(mCard, true));
        OnClickBack();
    }
}
