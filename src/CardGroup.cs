/*
 * Drives one card slot in the deck view, which can show a card, a locked slot or an empty slot
 * that is unlocking. The trigger value records which of these the slot is in, and OnClick uses it
 * to decide whether a click opens the card list or sends the card to CardGroupPanel. ShowCard lays
 * out the labels, the star row and the frame by card type.
 */
using System;
using UnityEngine;

public class CardGroup : MonoBehaviour
{
    public Transform grid;
    public UILabel label_name;
    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;

    public UISprite sprite_card;
    public UISprite sprite_unlock;
    public UISprite spirte_lock;
    public UISprite sprite_light;
    public UISprite sprite_kuang;
    public UISprite sprite_type;

    public UILabel label_level;
    public UILabel label_text;
                    
    public CardData mCardData;

    public bool FirstShow;

    Trigger trigger;
    bool ShowShake;

    public static CardGroup Create()
    {
        // Builds the slot from the "CardGroup" prefab loaded from Resources.
        var go = Instantiate(Resources.Load("CardGroup")) as GameObject;
        return go.GetComponent<CardGroup>();
    }

    void Start()
    {

    }

    public void ShowCard(SmartInt id)
    {
        // When no data exists for the id, nothing is redrawn and the previous trigger state stays.
        mCardData = CardDataManager.Instance.GetNewItem(id);
        if (mCardData != null)
        {
            ShowCard();
        }
    }

    public void LockCard(SmartInt level)
    {
        trigger = Trigger.IsLockCard;
        animation.Play("lock");
        label_level.text = "Lv." + level.ToString();
    }

    public void NoneCard(SmartInt level)
    {
        label_level.text = "Lv." + level.ToString();
        animation.Play("lock");
        trigger = Trigger.IsNoneCard;
        // Clicks are ignored while ShowShake is set. The unlock animation plays after 1 second,
        // and the slot becomes clickable after 2 seconds.
        ShowShake = true;
        Invoke("PlayUnLock",1);
        Invoke("OpenLockComplete",2);
    }

    void PlayUnLock()
    {
        animation.Play("unlock");
    }

    void OpenLockComplete()
    {
        ShowShake = false;
    }

    void ShowCard()
    {
        trigger = Trigger.IsShowCard;
        animation.Play("normail");
        if (null != label_name)
        {
            label_name.text = mCardData.Name;
        }
        // Type ranges pick the frame: values up to Monster get the monster frame, values up to
        // MagicSpell the magic frame, and the rest the trap frame.
        if (mCardData.Type <= (int)CardDataType.Monster)
        {
            SetMonsterCardDisplay();
            label_atk.text = string.Format(label_atk.cacheText, mCardData.Atk);
            label_def.text = string.Format(label_def.cacheText, mCardData.Def);
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if(mCardData.Type <= (int)CardDataType.MagicSpell)
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "magic_kuang";
        }
        else
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "xianjing_kuang";
        }

        for (int i = 0; i < grid.childCount; i++)
		{
            // Turns on the first Star children of grid, for example three stars for Star 3.
            if(mCardData.Star > i)
            {
                grid.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
		}

        if (null != label_cost)
        {
            label_cost.text = string.Format(label_cost.cacheText, mCardData.Cost);
        }

        mCardData.Setting(sprite_card, sprite_kuang, sprite_type);
        // A slot flagged FirstShow selects itself once its data is shown.
        if (FirstShow)
        {
            OnClick();
        }
    }

    void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        // The star row shifts left 5 units per extra star. Star 3 gives x = 10 - 10 = 0 here and
        // -10 for spell and trap cards.
        grid.transform.localPosition = new Vector3(10 + (mCardData.Star - 1) * -5, 71, 0);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1, -15, 1);
    }

    void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        grid.transform.localPosition = new Vector3((mCardData.Star - 1) * -5, 71, 0);
        sprite_card.transform.localPosition = new Vector3(0, -2, 1);
    }

    void OnClick()
    {
        if(trigger == Trigger.IsNoneCard && !ShowShake)
        {
            Window<CardGroupWnd>.instance.ShowAllCardPanel();
        }
        else if(trigger == Trigger.IsShowCard)
        {
            Window<CardGroupPanel>.instance.currentSelectedCardId = mCardData.ID;
            Window<CardGroupPanel>.instance.ShowCardInfo(mCardData);
        }
    }

    enum Trigger
    {
        IsShowCard,
        IsNoneCard,
        IsLockCard,
    }
}
