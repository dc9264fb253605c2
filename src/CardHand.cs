/*
 * Shows a hand card as a head portrait and routes clicks to the info window. On our side, a
 * monster, magic or trap card opens its summon, magic or trap view when the controller is not
 * blocked from that use and no combat is running; every other case opens the plain info view. At
 * start it lights the click effect on our monsters that can be summoned.
 */
using UnityEngine;

public class CardHand : CardShow {

    public GameObject sprite_clickeffect = null;

    public UISprite sprite_kuang_info = null;

    /// <summary>
    /// Set to true here and never changed in this class, so OnClick always gets past this check.
    /// </summary>
    bool mIsShow = true;

    public override void OnStart()
    {
        base.OnStart();

        sprite_clickeffect.SetActive(false);

        if (cardData.Type <= Global.CardMonsterType)
        {
            sprite_kuang_info.enabled = true;
        }
        else
        {
            sprite_kuang_info.enabled = false;
        }

        // Runs only for our side and only while Summoned is false. CheckSummon receives the number
        // of our cards in combat, and a result of 0 or more marks the card as summonable.
        if (MyTarget >= Target.OurCardGroup)
        {
            if (Window<CombatWnd>.instance.Summoned == false)
            {
                int combatCardCount = Window<CombatWnd>.instance.selfHandController.GetCombatCardCount();

                if (cardData.Type <= Global.CardMonsterType)
                {
                    if (cardData.CheckSummon(combatCardCount) >= 0)
                    {
                        CanSummonEffect(true);
                    }else{
                        CanSummonEffect(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the portrait back to the local origin before HeadSetting applies the card's sprites.
    /// </summary>
    public override void Setting()
    {
        print("SettingHead");


        Transform t = sprite_card.transform;
        Vector3 v = Vector3.zero;

       sprite_card.transform.localPosition = v;
       t.localPosition = v;

        cardData.HeadSetting(sprite_card, sprite_kuang);
    }

    /// <summary>
    /// Enemy-hand cards ignore clicks. A monster gets the summon view only when Summoned is false,
    /// the current controller has no WuFaShiYong buffer of the Summon kind and no combat is
    /// running; if any of these fails, the info view opens instead. Magic and trap cards check only
    /// their own WuFaShiYong kind and whether combat is running.
    /// </summary>
    void OnClick()
    {
        if (mIsShow)
        {
            if (MyTarget < Target.OurCardGroup)
            {
                return;
            }

            if (cardData.Type <= Global.CardMonsterType)
            {
                if (Window<CombatWnd>.instance.Summoned == false)
                {
                    if (Window<CombatWnd>.instance.CurController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Summon) == false)
                    {
                        if (Window<CombatWnd>.instance.CombatIng == false)
                        {
                            Window<CardInfoWnd>.instance.SummonLook(this);
                        }
                        else
                        { 
                            Window<CardInfoWnd>.instance.OtherLock(this);
                        }
                    }
                    else
                    {
                        Window<CardInfoWnd>.instance.OtherLock(this);
                    }
                }
                else
                {
                    Window<CardInfoWnd>.instance.OtherLock(this);
                }
            }
            else if (cardData.Type == Global.CardMagicType)
            {
                if (Window<CombatWnd>.instance.CurController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Magic) == false)
                {
                    if (Window<CombatWnd>.instance.CombatIng == false)
                    {
                        Window<CardInfoWnd>.instance.MagicLook(this);
                    }
                    else
                    {
                        Window<CardInfoWnd>.instance.OtherLock(this);
                    }
                }
                else
                {
                    Window<CardInfoWnd>.instance.OtherLock(this);
                }
            }
            else if (cardData.Type == Global.CardTrapType)
            {
                if (Window<CombatWnd>.instance.CurController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Trap) == false)
                {
                    if (Window<CombatWnd>.instance.CombatIng == false)
                    {
                        Window<CardInfoWnd>.instance.TrapLook(this);
                    }
                    else
                    {
                        Window<CardInfoWnd>.instance.OtherLock(this);
                    }
                }
                else
                {
                    Window<CardInfoWnd>.instance.OtherLock(this);
                }
            }
            else
            {
                Window<CardInfoWnd>.instance.OtherLock(this);
            }
        }
    }

    /// <summary>
    /// This and CanMagicEffect toggle the same click effect object.
    /// </summary>
    public void CanSummonEffect(bool show)
    {
        sprite_clickeffect.SetActive(show);
    }

    public void CanMagicEffect(bool show)
    {
        sprite_clickeffect.SetActive(show);
    }

}
