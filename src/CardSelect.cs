/*
 * A small selectable card view. Setting picks the frame and layout by card type, and OnSelected
 * toggles a highlight that grows or shrinks over half a second. OnSetSelected sets the same state
 * without animation, and OnStart applies the stored state and the small atlas.
 */
using System;
using UnityEngine;
using System.Collections;

public class CardSelect : CardShow
{
    public UISprite sprite_selected;
    public UISprite sprite_selecteddi;
    private bool mIsSelected;

    public bool IsSelected() { return mIsSelected; }

    public int index { get; set; }

    public override void OnStart()
    {
        base.OnStart();
        sprite_selected.gameObject.SetActive(mIsSelected);
        sprite_card.atlas = cardData.GetMinAtlas();
    }

    public override void Setting()
    {
        // Unlike CardInfoWnd, this uses equality with MagicCard, so any other non-monster type
        // gets the trap frame.
        if (cardData.Type <= CardType.MonsterCard)         //怪兽卡显示
        {
            SetMonsterCardDisplay();
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if (cardData.Type == CardType.MagicCard)        //魔法卡显示
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "magic_kuang";
        }
        else
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "xianjing_kuang";
        }
        print("Setting");
        cardData.Setting(sprite_card, sprite_kuang, sprite_type);
        sprite_selecteddi.gameObject.SetActive(true);
        sprite_selecteddi.enabled = true;
    }
    void SetMonsterCardDisplay()
    {
        print("怪兽卡显示");
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        // x = 17 - 5 × (Star - 1): one star gives 17, and four give 2.
        grid.transform.localPosition = new Vector3(17 + (cardData.Star - 1) * -5, 71, 0);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1f, -15f, 1f);
    }

    void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        // Uses the same formula without the 17 offset: Star 0 gives 5, and Star 1 gives 0.
        grid.transform.localPosition = new Vector3(((cardData.Star - 1) * -5), 71, 0);
        sprite_type.gameObject.SetActive(false);
        sprite_card.transform.localPosition = new Vector3(0, -2, 1);
    }

    public void OnSelected()
    {
        print("OnSelected");
        mIsSelected = !mIsSelected;
        // Clicks are ignored until LaterEnable turns the collider back on after 0.55 s, just after
        // the 0.5 s scale tween ends.
        collider.enabled = false;
        if (mIsSelected)
        {
            sprite_selected.gameObject.SetActive(mIsSelected);
            sprite_selected.enabled = mIsSelected;
            // Starting from scale one lets the tween grow the highlight to 67.
            sprite_selected.transform.localScale = Vector3.one;
            iTween.ScaleTo(sprite_selected.gameObject, new Vector3(67f, 67f, 1f), 0.5f);
            StartCoroutine(LaterEnable());
        }
        else
        {
            iTween.ScaleTo(sprite_selected.gameObject, Vector3.one, 0.5f);
            // After 0.4 s the highlight is hidden and its scale is put back to 67, the full
            // selected size.
            StartCoroutine(LaterDisable(sprite_selected, mIsSelected));
            StartCoroutine(LaterEnable());
        }
    }

    IEnumerator LaterDisable(UISprite spr, bool visible)
    {
        yield return new WaitForSeconds(0.4f);
        spr.enabled = visible;
        spr.gameObject.SetActive(visible);
        spr.transform.localScale = new Vector3(67f, 67f, 1f);
    }

    IEnumerator LaterEnable()
    {
        yield return new WaitForSeconds(0.55f);
        collider.enabled = true;
    }

    public void OnSetSelected(bool selected)
    {
        print("OnSetSelected");
        // Sets state and visibility at once, with no tween and no collider lock.
        mIsSelected = selected;
        sprite_selected.gameObject.SetActive(mIsSelected);
        sprite_selected.enabled = mIsSelected;
    }
}
