/*
 * Draws one deck entry: the card art from its CardData, attack and defense for monsters, and a row
 * of star markers. EntryCard.Create instantiates the EntryCard prefab from Resources. The caller
 * must assign mCardData before Start, which draws the card once. Selection highlighting is
 * switched with OnSetSelected, or by callers directly through the public sprites.
 */
using UnityEngine;

public class EntryCard : MonoBehaviour {

	/// <summary>
    /// 卡牌的格子
    /// </summary>
    public Transform grid;
    /// <summary>
    /// 攻击力
    /// </summary>
    public UILabel label_atk;
    /// <summary>
    /// 防御力
    /// </summary>
    public UILabel label_def;
    /// <summary>
    /// 卡牌
    /// </summary>
    public UISprite sprite_card;
    /// <summary>
    /// 未选择
    /// </summary>
    public UISprite sprite_notselected;
    /// <summary>
    /// 已选择
    /// </summary>
    public UISprite sprite_selected;
    /// <summary>
    /// 金黄色框
    /// </summary>
    public UISprite sprite_selectedkuang;
    /// <summary>
    /// 黑白信息框
    /// </summary>
    public UISprite sprite_info_kuang;
    /// <summary>
    /// 卡牌数据
    /// </summary>
    public CardData mCardData;
    /// <summary>
    /// 是否选择
    /// </summary>
    public bool mSelected = false;
    /// <summary>
    /// 是否新卡
    /// </summary>
    public bool mNew = false;

    public static EntryCard Create()
    {
        GameObject cardObj = Instantiate(Resources.Load("EntryCard")) as GameObject;
        // If the root of the prefab has no EntryCard component, this returns null.
        return cardObj.GetComponent<EntryCard>();
    }
	
	/// <summary>
    /// 显示
    /// </summary>
    void Start()
    {
        ShowCard();
    }

    /// <summary>
    /// 显示卡牌
    /// </summary>
    void ShowCard()
    {
        // Types up to CardDataType.Monster count as monsters and get the info frame plus attack
        // and defense labels; every other type hides them.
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

        // Child i is shown when i < Star, so a 3-star card shows children 0 to 2 and hides the
        // rest.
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
    }

    /// <summary>
    /// 设置选中
    /// </summary>
    public void OnSetSelected(bool selected)
    {
        // Only sprite_selected follows this flag; sprite_selectedkuang is left to callers.
        mSelected = selected;
        sprite_selected.enabled = mSelected;
    }
}
