/*
 * Shows a graveyard card as a framed head icon, with the back sprite, the info frame object and
 * the attack and defence labels hidden.
 */
using UnityEngine;

public class CardCemetery : CardShow {

    public UISprite sprite_kuang_info = null;

    public override void OnStart()
    {
        base.OnStart();

        sprite_kuang.spriteName = "UI_head_kuang";
        sprite_card.spriteName = cardData.GetIconName();
        sprite_card.atlas = cardData.GetHeadAtlas();
        sprite_back.gameObject.SetActive(false);

        sprite_card.MakePixelPerfect();

        sprite_card.transform.localPosition = Vector3.zero;
        // Applied after MakePixelPerfect and multiplied in, so each OnStart call grows the icon by
        // another 6%.
        sprite_card.transform.localScale *= 1.06f;

        sprite_kuang_info.gameObject.SetActive(false);

        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);

        if (cardData.Type <= Global.CardMonsterType)
        {
            sprite_kuang_info.enabled = true;
        }
        else
        {
            sprite_kuang_info.enabled = false;
        }
    }

    public override void Setting()
    {

    }
}
