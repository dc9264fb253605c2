/*
 * Shows one selectable card tile from a Resources prefab, with attack and defence for monster
 * types, one star child for each star, and the card's icon. The caller must set mCardData before
 * the tile's first frame, since Start draws the tile from it. OnSetSelected animates the selection
 * sprite in and out.
 */
using UnityEngine;
using System.Collections;

public class CardGroupSelect : MonoBehaviour
{
    public Transform grid;
    public UILabel label_atk;
    public UILabel label_def;
    public UISprite sprite_card;
    public UISprite sprite_selected;
    public UISprite sprite_selectedkuang;
    public UISprite sprite_info_kuang;
    public UISprite sprite_new;

    public CardData mCardData;
    public bool mSelected;
    public bool mNew;

    public static CardGroupSelect Create()
    {
        // Loads the "CardGroupSelect" prefab from Resources and instantiates it.
        GameObject go = Instantiate(Resources.Load("CardGroupSelect")) as GameObject;
        return go.GetComponent<CardGroupSelect>();
    }

    // Use this for initialization
    void Start()
    {
        ShowCard();
    }

    void ShowCard()
    {
        // Only monster types show attack, defence and the info frame.
        if (mCardData.Type <= (int)CardDataType.Monster)
        {
            sprite_info_kuang.enabled = true;
            label_atk.gameObject.SetActive(true);
            label_def.gameObject.SetActive(true);
            label_atk.text = string.Format(label_atk.cacheText, mCardData.Atk);
            label_def.text = string.Format(label_def.cacheText, mCardData.Def);
        }
        else
        {
            sprite_info_kuang.enabled = false;
            label_atk.gameObject.SetActive(false);
            label_def.gameObject.SetActive(false);
        }

        // With Star 2, only children 0 and 1 stay active.
        for (int i = 0; i < grid.childCount; i++)
        {
            if (mCardData.Star > i)
            {
                grid.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
        }
        sprite_card.spriteName = mCardData.GetIconName();
        sprite_card.atlas = mCardData.GetHeadAtlas();
        sprite_card.MakePixelPerfect();
    }

    public void OnSetSelected(bool selected)
    {
        mSelected = selected;
        // The new marker follows mNew on every call, selected or not.
        sprite_new.enabled = mNew;
        if (selected)
        {
            sprite_selected.enabled = mSelected;
            sprite_selected.transform.localScale = Vector3.one;
            // Starts the sprite at unit scale and tweens it up to 67 over half a second.
            iTween.ScaleTo(sprite_selected.gameObject, new Vector3(67f, 67f, 1f), 0.5f);
        }
        else
        {
            iTween.ScaleTo(sprite_selected.gameObject, Vector3.one, 0.5f);
            // Runs after the 0.5 s shrink tween, then hides the sprite and restores its 67 scale
            // for the next time it is shown.
            StartCoroutine(LaterDisable(sprite_selected, selected));
        }
    }

    IEnumerator LaterDisable(UISprite spr, bool visible)
    {
        yield return new WaitForSeconds(0.6f);
        spr.enabled = visible;
        spr.transform.localScale = new Vector3(67, 67, 1);
    }

}
