/*
 * Represents one face-down card slot in the upgrade reward window that the player can pay to
 * reveal. A click on a hidden card checks the price at the shared upgradeReward.index against the
 * user's Masonry and sends DrawUpgradeRewardRequest. On success the price is deducted, the card id
 * at that index is taken, the index moves on, and the card is shown face up and added to the
 * user's cards. A click on a shown card opens it in CardsInfoWnd.
 */
using UnityEngine;

public class UpgradeRewardCard : CardShow
{
    public UISprite sprite_wenhao;
    public UISprite sprite_wenhaobeijing;
    /// <summary>
    /// Set after a successful draw; ShowDrowEffect moves only cards with this set, and Reset clears
    /// it.
    /// </summary>
    public bool drawed = false;
    Vector3 cachePos;
    /// <summary>
    /// Set when a draw request is sent, so further clicks on this card return early.
    /// </summary>
    public bool drawcarding = false;

    public override void OnAwake()
    {
        base.OnAwake();
        // Cached so that Reset can return the card to where it started.
        cachePos = transform.localPosition;
    }

    void OnClick()
    {
        if (isShow)
        {
            Window<CardsInfoWnd>.instance.Open(cardData.ID);
        }
        else
        {
            if (Window<UpgradeRewardWnd>.instance.canDraw)
            {
                DrawCard();
            }
        }

    }

    public override void Show(bool show)
    {
        // The layout helpers read cardData.Star, so nothing is done until a card is assigned.
        if (cardData == null)
        {
            return;
        }
        if (cardData.Type <= (int)CardDataType.Monster)
        {
            SetMonsterCardDisplay();
            label_atk.text = string.Format(label_atk.cacheText, cardData.Atk);
            label_def.text = string.Format(label_def.cacheText, cardData.Def);
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if (cardData.Type <= (int)CardDataType.MagicSpell)
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "magic_kuang";
        }
        else
        {
            SetMagicTrapCardDisplay();
            sprite_kuang.spriteName = "xianjing_kuang";
        }
        Setting();
        base.Show(show);
        // The question-mark sprites cover the card while it is hidden and disappear once it is
        // shown.
        sprite_wenhao.enabled = !show;
        sprite_wenhaobeijing.enabled = !show;
    }

    void DrawCard()
    {
        if (drawcarding)
        {
            return;
        }
        // Example: prices [0, 10, 20], index 1 and Masonry 15 charge 10; after success Masonry is
        // 5 and index is 2, so the next draw's price of 20 opens the recharge prompt.
        SmartInt masonry = Window<UpgradeRewardWnd>.instance.upgradeReward.prices[Window<UpgradeRewardWnd>.instance.upgradeReward.index];
        if (masonry > Singleton<UserInfoManager>.instance.userInfo.Masonry)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, delegate
                {
                    Window<StoreWnd>.instance.OpenRecharge();
                });
            return;
        }
        drawcarding = true;
        Client.ExecuteEx(new DrawUpgradeRewardRequest(), delegate(string err, Response response)
            {
                Debug.Log("UpgradeRewardCard  " + response.data);
                if (string.IsNullOrEmpty(response.error))
                {
                    Window<UpgradeRewardWnd>.instance.DrawCount += 1;
                    // The deduction is made locally and only after the server reports no error.
                    Singleton<UserInfoManager>.instance.userInfo.Masonry -= masonry;

                    // The card id is read before index advances, so it matches the price that was
                    // checked.
                    SmartInt cid = Window<UpgradeRewardWnd>.instance.upgradeReward.cards[Window<UpgradeRewardWnd>.instance.upgradeReward.index];
                    Window<UpgradeRewardWnd>.instance.upgradeReward.index += 1;
                    Window<UpgradeRewardWnd>.instance.UpdateInfo();
                    CardData cardData = CardDataManager.Instance.GetNewItem(cid);
                    if (cardData != null)
                    {
                        this.cardData = cardData;
                        InitCard();
                        Show(true);
                        Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Add(cardData.ID);
                        Singleton<UserInfoManager>.instance.cardGroupData.Cards.Add(cardData.ID);

                        drawed = true;
                    }
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
            });
    }

    public void Reset()
    {
        drawed = false;
        transform.localPosition = cachePos;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    public void ShowDrowEffect()
    {
        if (drawed)
        {
            iTween.MoveTo(gameObject, iTween.Hash("y", -200, "time", 1f, "islocal", true));
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        }
    }

    void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        // Example: Star 3 puts the star row at x = 17 + 2 * -5 = 7, while for magic and trap cards
        // Star 1 gives x = 0.
        grid.transform.localPosition = new Vector3(17 + (cardData.Star - 1) * -5, 70, 0);
        sprite_type.gameObject.SetActive(true);

        sprite_card.transform.localPosition = new Vector3(1, -15, 1);
    }

    void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        grid.transform.localPosition = new Vector3((cardData.Star - 1) * -5, 70, 0);

        sprite_card.transform.localPosition = new Vector3(0, -2, 1);
        sprite_card.MakePixelPerfect();
        sprite_card.transform.localScale *= 1.05f;
    }
}
