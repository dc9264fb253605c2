using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows cards one at a time; each press of the close button advances to the next card and the
/// window closes after the last one.
/// </summary>
public class CardsInfoWnd : Window<CardsInfoWnd>
{
    public delegate void OnClickCloseDelegate();
    public OnClickCloseDelegate closeDelegate;

    /// <summary>
    /// 卡牌的格子
    /// </summary>
    public Transform grid;
    /// <summary>
    /// 卡牌的名字
    /// </summary>
    public UILabel label_name1;
    /// <summary>
    /// 攻击力
    /// </summary>
    public UILabel label_atk;
    /// <summary>
    /// 防御力
    /// </summary>
    public UILabel label_def;
    /// <summary>
    /// 费用
    /// </summary>
    public UILabel label_cost;
    /// <summary>
    /// 种类
    /// </summary>
    public UILabel label_typeinfo;
    /// <summary>
    /// 种族
    /// </summary>
    public UILabel label_raceinfo;
    /// <summary>
    /// 费用
    /// </summary>
    public UILabel label_costinfo;
    /// <summary>
    /// 效果
    /// </summary>
    public UILabel label_effectinfo;
    /// <summary>
    /// 使用方法
    /// </summary>
    public UILabel label_useinfo;
    /// <summary>
    /// 数量
    /// </summary>
    public UILabel label_count;
    /// <summary>
    /// 卡牌
    /// </summary>
    public UISprite sprite_card;
    /// <summary>
    /// 框框
    /// </summary>
    public UISprite sprite_kuang;
    /// <summary>
    /// 卡牌类型
    /// </summary>
    public UISprite sprite_type;
    public UISprite sprite_block;

    public GameObject othertips;
    public GameObject tips;

    CardData mCardData;
    int index = 0;
    List<SmartInt> mCards = new List<SmartInt>();

    //=============================================================
    public override void OnAwkae()
    {
        base.OnAwkae();

        // The input blocker starts off so the window accepts clicks until a card begins loading.
        sprite_block.collider.enabled = false;
    }

    //=============================================================
    public override void vOnDestroy()
    {
        base.vOnDestroy();

    }

    /// <summary>
    /// 防点击特效
    /// </summary>
    void BlockEffect(bool show)
    {
        // The blocker's collider swallows clicks while a card is being shown, so a quick double
        // press cannot skip a card mid-load.
        sprite_block.collider.enabled = show;
        if (show)
        {
            UIHelper.TweenPlay(sprite_block.gameObject, AnimationOrTween.Direction.Forward);
        }
        else
        {
            UIHelper.TweenPlay(sprite_block.gameObject, AnimationOrTween.Direction.Reverse);
        }
    }

    /// <summary>
    /// 打开卡牌组
    /// </summary>
    public void Open(List<SmartInt> cards)
    {
        // Deck mode shows the remaining-count label and, unless its only card is the last, the
        // "more cards" tips; single-card mode hides the extra tips.
        UIHelper.SetActive(othertips, true);
        tips.SetActive(cards.Count > 1);
        mCards.Clear();
        mCards.AddRange(cards);
        // This stays enabled once set; InitInfo uses it to decide whether to write the remaining
        // count.
        label_count.enabled = true;
        Open();
    }

    /// <summary>
    /// 打开单张
    /// </summary>
    /// <param name="card"></param>
    public void Open(SmartInt card)
    {
        UIHelper.SetActive(othertips, false);
        mCards.Clear();
        mCards.Add(card);
        Open();
    }

    void Open()
    {
        // Reverse plays the open tween; Close plays Forward to hide.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        index = 0;
        // Throws if the list is empty, so callers must pass at least one card.
        Show(mCards[index]);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    void Close()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        if (closeDelegate != null)
        {
            closeDelegate();
            // The callback runs once and is then cleared, so a later Open needs a fresh delegate.
            closeDelegate = null;
        }
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    void OnClickClose()
    {
        // With 3 cards, presses move index 0→1→2, and the third press reaches 3 and closes.
        index += 1;
        if (index >= mCards.Count)
        {
            Close();
            return;
        }
        // On the last card the tips are hidden because no further card follows.
        if (index==mCards.Count-1)
        {
            tips.SetActive(false);
        }
        Show(mCards[index]);
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="id"></param>
    void Show(SmartInt id)
    {
        StartCoroutine(IShow(id));
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    IEnumerator IShow(SmartInt id)
    {
        BlockEffect(true);
        // Waits for the blocker tween before filling in the labels; for an unknown card id only
        // the blocker is lifted, so the next press moves on.
        yield return new WaitForSeconds(0.3f);

        mCardData = CardDataManager.Instance.GetNewItem((int)id);
        if (mCardData != null)
        {
            InitInfo();
        }
        else
        {
            BlockEffect(false);
        }
    }

    /// <summary>
    /// 初始化信息
    /// </summary>
    void InitInfo()
    {
        if (label_count.enabled)
        {
            // Number of cards left after this one, e.g. 5 cards at index 1 shows 3.
            label_count.text = string.Format(label_count.cacheText, mCards.Count - index - 1);
        }
        label_name1.text = mCardData.Name;

        // Type values up to 11 are monsters, 12 to 21 use the magic frame, anything higher uses
        // the trap frame.
        if (mCardData.Type <= (int)CardDataType.Monster)
        {
            SetMonsterCardDisplay();
            label_atk.text = string.Format(label_atk.cacheText, mCardData.Atk);
            label_def.text = string.Format(label_def.cacheText, mCardData.Def);
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if (mCardData.Type <= (int)CardDataType.MagicSpell)
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "magic_kuang";
        }
        else
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "xianjing_kuang";
        }

        for (int i = 0; i < grid.GetChildCount(); i++)
        {
            Transform child = grid.GetChild(i);
            child.gameObject.SetActive(false);
            // One grid child per star; children beyond the star count are hidden.
            if (i < mCardData.Star)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
        label_cost.text = string.Format(label_cost.cacheText, mCardData.Cost);
        label_costinfo.text = mCardData.Cost.ToString();
        label_typeinfo.text = mCardData.GetTypeInfo();
        label_raceinfo.text = mCardData.GetRaceInfo();
        label_effectinfo.text = mCardData.GetEffectInfo();
        label_useinfo.text = mCardData.GetUseInfo();
        mCardData.SettingBig(sprite_card, sprite_kuang, sprite_type);
        BlockEffect(false);
    }

    /// <summary>
    /// 设置怪兽卡牌显示
    /// </summary>
    void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);

        // Shifts the star row left by 8 per star to keep it centred, e.g. 4 stars gives x = 3.
        grid.transform.localPosition = new Vector3(35 + mCardData.Star * -8, 138, 0);
        sprite_card.transform.localPosition = new Vector3(4, -32, 1);
    }

    /// <summary>
    /// 设置魔法陷阱显示
    /// </summary>
    void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);

        // Same centring as monsters but without the 35 offset, e.g. 4 stars gives x = -32.
        grid.transform.localPosition = new Vector3(mCardData.Star * -8, 138, 0);
        sprite_card.transform.localPosition = new Vector3(0, 0, 1);
    }
}
