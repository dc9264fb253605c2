/*
 * Shows a detail panel for one card: name, stars, cost, descriptive texts, frame and icon, with
 * attack and defence only for monster-range types. The setting button appears only when Open gets
 * a callback, and Close drops that callback. The panel's tween runs in Reverse to show and Forward
 * to hide.
 */
using System;
using UnityEngine;

public class CardGroupInfoWnd : Window<CardGroupInfoWnd>
{
    public UILabel label_name1;
    public UILabel label_name2;
    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;
    public UILabel label_typeinfo;
    public UILabel label_effectinfo;
    public UILabel label_useinfo;
    
    public UISprite sprite_card;
    public UISprite sprite_kuang;

    public Transform grid;
    public Transform button_setting;

    OnClickSettingDelegate onClickSettingDelegate; 
    CardData mCardData;

    public CardGroupInfoWnd()
    {
    }

    public override void OnAwkae()
    {
    }

    public void Open(CardData data,OnClickSettingDelegate callback)
    {
        if (callback != null)
        {
            // A null callback hides the button but leaves any earlier delegate in place; only
            // Close clears it.
            onClickSettingDelegate = callback;
            button_setting.gameObject.SetActive(true);
        }
        else
        {
            button_setting.gameObject.SetActive(false);
        }
        this.mCardData = data;
        InitInfo();
    }

    public void Open(CardData data)
    {
        Open(data,null);
    }

    void InitInfo()
    {
        
        for (int i = 0; i < grid.GetChildCount(); i++)
        {
            var star = grid.GetChild(i);
            star.gameObject.SetActive(false);
            // The first Star children are shown as stars; the rest are hidden.
            if( i < mCardData.Star)
            {
                star.gameObject.SetActive(true);
            }
            else
            {
                star.gameObject.SetActive(false);
            }
        }
        label_name1.text = mCardData.Name;
        label_name2.text = mCardData.Name;
        // Attack and defence apply only to types at or below Monster, the same range CardGroup
        // uses for monster cards.
        if (mCardData.Type <= (int)CardDataType.Monster)
        {
            label_atk.gameObject.SetActive(true);
            label_def.gameObject.SetActive(true);
            label_atk.text = string.Format(label_atk.cacheText, mCardData.Atk);
            label_def.text = string.Format(label_def.cacheText, mCardData.Def);
        }
        else
        {
            label_atk.gameObject.SetActive(false);
            label_def.gameObject.SetActive(false);
        }
        
        label_cost.text = string.Format(label_cost.cacheText, mCardData.Cost);
        label_typeinfo.text = mCardData.GetTypeInfo();
        label_effectinfo.text = mCardData.GetEffectInfo();
        label_useinfo.text = mCardData.GetUseInfo();
        sprite_kuang.spriteName = CardDataManager.GetKuang(mCardData.Type);
        sprite_card.spriteName = mCardData.GetIconName();
        sprite_card.atlas = mCardData.GetMinAtlas();
        // Reverse brings the panel in, and Close plays Forward to take it out.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void OnClickBack()
    {
        Close();
    }

    void Close()
    {
        onClickSettingDelegate = null;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    public delegate void OnClickSettingDelegate(SmartInt id);
}
