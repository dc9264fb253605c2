/*
 * A selectable tile in ScoreStoreWnd that holds one exchange offer and its card data; the window
 * reads them back through carddata and cardExchageData to fill its detail pane. Drawing chooses a
 * layout by card type: monster, magic, or any later type. The layout sets the frame sprite,
 * whether attack, defence and the type icon are shown, and where the name, star row and picture
 * sit. The card art is then handed to CardData.Setting. free_pan follows ScoreStoreWnd.isNengliang
 * at the moment the tile is drawn.
 */
using UnityEngine;

public class ScoreStoreItem : MonoBehaviour
{

    public Transform grid;
    public UILabel label_name1;

    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;
    public UISprite sprite_card;

    public UISprite sprite_kuang;
    public UISprite sprite_type;

    /// <summary>
    /// Selection highlight; Select only turns this sprite's enabled flag on or off.
    /// </summary>
    public UISprite sprite_selected;

    public UILabel label_score;

    /// <summary>
    /// Enabled only when the store is in nengliang mode at draw time; later mode changes do not
    /// redraw it.
    /// </summary>
    public UIPanel free_pan;

    private CardData mCardData;
    private CardExchangeData mCardExchangeData;

    public CardData carddata
    {
        get
        {
            return mCardData;
        }
    }

    public CardExchangeData cardExchageData
    {
        get
        {
            return mCardExchangeData;
        }
    }

    /// <summary>
    /// A null offer hides the tile; otherwise it shows the price and looks up the card, which is
    /// drawn only when the lookup succeeds.
    /// </summary>
    public void SetCardExchangeData(CardExchangeData cardExchangeData)
    {
        mCardExchangeData = cardExchangeData;
        if (mCardExchangeData == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            label_score.text = string.Format(label_score.cacheText, mCardExchangeData.Score.ToString());
            GetCardData(mCardExchangeData.Card);
        }
    }

    public void Select(bool selected)
    {
        sprite_selected.enabled = selected;
    }

    private void GetCardData(SmartInt id)
    {
        mCardData = CardDataManager.Instance.GetNewItem(id);
        if (mCardData != null)
        {
            InitCard();
        }
    }

    private void InitCard()
    {
        if (ScoreStoreWnd.isNengliang)
        {
            free_pan.enabled = true;
        }
        else
        {
            free_pan.enabled = false;
        }

        if (label_name1 != null)
        {
            label_name1.text = mCardData.Name;
        }

        // Types are ordered: values up to MonsterCard are monsters, values up to MagicCard are
        // magic, and every higher value gets the xianjing_kuang frame. The frame name is set
        // before Setting, which receives sprite_kuang.
        if (mCardData.Type <= CardType.MonsterCard)//monster
        {
            SetMonsterCardDisplay();
            label_atk.text = string.Format(label_atk.cacheText, mCardData.Atk);
            label_def.text = string.Format(label_def.cacheText, mCardData.Def);
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if (mCardData.Type <= CardType.MagicCard)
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
            if (mCardData.Star > i)
            {
                grid.GetChild(i).gameObject.SetActive(true);
            }
            else
                grid.GetChild(i).gameObject.SetActive(false);
        }

        if (label_cost != null)
        {
            label_cost.text = string.Format(label_cost.cacheText, mCardData.Cost);
        }
        mCardData.Setting(sprite_card, sprite_kuang, sprite_type);

    }

    private void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        label_name1.transform.localPosition = new Vector3(0f, 104f, -1f);
        // The star row moves 5 units left for each star beyond the first: Star 1 gives x 15, and
        // Star 4 gives 15 − 15 = 0.
        grid.transform.localPosition = new Vector3(15 + (mCardData.Star - 1) * -5, 85f, 0f);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1f, -15f, 1f);
    }

    private void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        label_name1.transform.localPosition = new Vector3(0f, 97f, -1f);
        // Same shift without the 15-unit offset: Star 3 gives x −10.
        grid.transform.localPosition = new Vector3(((mCardData.Star - 1) * -5), 77f, 0f);
        sprite_card.transform.localPosition = new Vector3(0f, -2f, 1f);
    }
}
