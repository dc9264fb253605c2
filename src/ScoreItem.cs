/*
 * Shows one score-exchange offer as a card tile with its score price, the card's name, attack and
 * defence for monsters, a row of stars and the cost, and buys the offer after a confirmation. The
 * card comes from CardDataManager through the offer's card id. If no card is found, the tile stays
 * visible with only the price filled. Buying reads curDan and the prompt strings from
 * ScoreStoreWnd.
 */
using UnityEngine;

public class ScoreItem : MonoBehaviour
{

    public Transform grid;
    public UILabel label_name1;

    public UILabel label_atk;

    public UILabel label_def;
    public UILabel label_cost;
    public UISprite sprite_card;
    public UILabel label_score;

    private CardData mCardData;
    private CardExchangeData mCardExchangeData;

    /// <summary>
    /// A null offer hides the tile, which is how unused slots are cleared.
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

    /// <summary>
    /// A failed lookup leaves mCardData null and skips drawing, so the card fields keep their
    /// earlier contents.
    /// </summary>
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
        //name

        if (label_name1 != null)
        {
            label_name1.text = mCardData.Name;
        }

        // Card types up to MonsterCard are monsters and show attack and defence; other types hide
        // them.
        if (mCardData.Type <= CardType.MonsterCard)//monster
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

        // The first Star children of grid are shown and the rest hidden: Star 3 with five children
        // shows children 0 to 2.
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
        sprite_card.spriteName = mCardData.GetIconName();
        sprite_card.atlas = mCardData.GetMinAtlas();
    }

    /// <summary>
    /// Blocks a second purchase while a confirmation or request is pending; it is cleared on cancel
    /// and on any reply.
    /// </summary>
    private bool isClick;

    /// <summary>
    /// Refused when the player's dan differs from the dan the store shows. A successful buy here
    /// only shows a message; the player's score and card lists are not changed.
    /// </summary>
    void OnClickBuy()
    {
        if (Singleton<UserInfoManager>.instance.MyRankInfo.Dan != Window<ScoreStoreWnd>.instance.curDan)
        {
            Window<SystemInfoWnd>.instance.Open(Window<ScoreStoreWnd>.instance.dontBuySay);
            return;
        }
        if (isClick)
        {
            return;
        }
        isClick = true;
        Window<SystemInfoWnd>.instance.Open(string.Format(Window<ScoreStoreWnd>.instance.buyScoreItemSay, mCardExchangeData.Score), () =>
        {

            Client.ExecuteEx(new BuyScoreItemRequest(Window<ScoreStoreWnd>.instance.curDan, mCardExchangeData.ID), (err, response) =>
            {
                if (!string.IsNullOrEmpty(response.error))
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(Window<ScoreStoreWnd>.instance.buyScoreItemSuccessSay);
                }
                isClick = false;
            });
        }, () =>
        {
            isClick = false;
        });
    }

    void OnClickLookCard()
    {

    }
}
