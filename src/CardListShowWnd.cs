using UnityEngine;
using System.Collections.Generic;
public class CardListShowWnd : Window<CardListShowWnd>
{
    public UIGrid grid;
    public delegate void OnCloseDelegate();
    private OnCloseDelegate mOnCloseDelegate;

    public void Open(List<SmartInt> cards, OnCloseDelegate closeDelegate)
    {
        mOnCloseDelegate = closeDelegate;
        // The loading window stays up until the last card has been added.
        Window<DataLoadingWnd>.instance.Show();
        LoadCards(cards, 0);
    }

    /// <summary>
    /// Adds one card per call (none for an id with no data) and moves to the next index. Past the
    /// end, it lays out the grid, opens the window and hides the loading window.
    /// </summary>
    void LoadCards(List<SmartInt> cards, int index)
    {
        if (index >= cards.Count)
        {
            grid.repositionNow = true;
            UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);
            Window<DataLoadingWnd>.instance.Hide();
            return;
        }
        int cardid = cards[index];
        CardData carddata = CardDataManager.Instance.GetNewItem(cardid);
        if (carddata != null)
        {
            AddCard(carddata);
        }
        LoadCards(cards, ++index);
    }

    void AddCard(CardData carddata)
    {
        CTCard card = Card.Create<CTCard>(carddata);
        card.transform.parent = grid.transform;
        // Each card object is named by its card ID.
        card.name = carddata.ID.ToString();
        card.transform.localScale = Vector3.one;
        card.transform.localPosition = Vector3.zero;
    }

    void Close()
    {

        foreach (Transform item in grid.transform)
        {
            Destroy(item.gameObject);
        }
        UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Forward);
        // The callback is cleared after it runs, so it fires at most once per Open.
        if (mOnCloseDelegate != null)
        {
            mOnCloseDelegate();
            mOnCloseDelegate = null;
        }
    }

    void OnClick()
    {
        Close();
    }

}
