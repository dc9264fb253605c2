    /// <summary>
    /// A plain popup that Open shows and Close or a click hides. OnClickChongZhi hides it and opens
    /// StoreWnd's recharge view, and OnClickCard opens CardsInfoWnd for card 4455.
    /// </summary>
    public class ShouChongWnd : Window<ShouChongWnd>
    {
        void Start()
        {

        }

        public void Open()
        {
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        }

        void Close()
        {
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        }

        void OnClick() {
            Close();
        }

        void OnClickChongZhi()
        {
            Close();
            Window<StoreWnd>.instance.OpenRecharge();



        }
        void OnClickCard()
        {
            Window<CardsInfoWnd>.instance.Open(4455);
        }
    }
