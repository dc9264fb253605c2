/*
 * Shows one welfare reward row with its claim state and lets the player claim it. Create picks the
 * card or non-card prefab. Start fills the text and reward display, checks the ID against the
 * cached welfare Pass list and, for unclaimed rows, tests the goal. A reachable but unclaimed row
 * adds one to WealWnd's kelingqu and a successful claim removes one, so the counter follows the
 * claimable rows. OnClickDraw sends the claim, updates the cached user data and flips the row to
 * claimed.
 */
using UnityEngine;

public class WealItem : MonoBehaviour {
    public WealData wealdata;
    public UISprite sprite_icon;
    public UISprite sprite_kuang;
    public UISprite sprite_type;
    public UILabel label_name;
    public UILabel label_descript;
    public Transform grid;
    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;
    public GameObject button_yidacheng;
    public GameObject button_yilingqu;
    bool mPass;
    /// <summary>
    /// Card rewards use WealItem2 and all others use WealItem; the data is stored before Start
    /// runs.
    /// </summary>
    public static WealItem Create(WealData wd)
    {
		string path="WealItem";
		if(wd.Reward.I==(int)PropsType.Card){
			path="WealItem2";
		}
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        WealItem item = go.GetComponent<WealItem>();
        item.wealdata = wd;
        return item;
    }

    // Use this for initialization
    void Start()
    {
        label_name.text = wealdata.Name;
        label_descript.text = wealdata.Info;
        // Item icons are set to their sprite's pixel size and then enlarged by half again.
        if (wealdata.Reward.I != (int)PropsType.Card)
        {
            sprite_icon.spriteName = RewardMail.GetPropsIcon(wealdata.Reward.I);
            sprite_icon.MakePixelPerfect();
            sprite_icon.transform.localScale *= 1.5f;
        }
        else
        {
            ShowCardIcon(wealdata.Reward.V);
        }
        button_yidacheng.SetActive(false);
        button_yilingqu.SetActive(false);
        // mPass is true when this ID is in the cached Pass list; a missing or empty list leaves it
        // false.
        mPass = false;
        if (Singleton<UserInfoManager>.instance.wealInfo != null && Singleton<UserInfoManager>.instance.wealInfo.Pass != null && Singleton<UserInfoManager>.instance.wealInfo.Pass.Count > 0) {
            mPass=Singleton<UserInfoManager>.instance.wealInfo.Pass.Exists(delegate(int obj)
            {
                return obj == wealdata.ID;
            });
        }
        if (mPass) {
            button_yilingqu.SetActive(true);
        }
        else {
            // Type 1 compares EMasonry with Content and type 2 compares the level, e.g. Content 10
            // at level 12 is reached. Any other type never shows yidacheng.
            if (wealdata.Type == 1)
            {
                if (Singleton<UserInfoManager>.instance.userInfo.EMasonry >= wealdata.Content)
                {
                    // Each reached unclaimed row adds one to WealWnd's claimable count.
                    Window<WealWnd>.instance.kelingqu++;
                    button_yidacheng.SetActive(true);
                }
            }
            else if (wealdata.Type == 2)
            {
                if (Singleton<UserInfoManager>.instance.userInfo.Lv >= wealdata.Content)
                {
                    Window<WealWnd>.instance.kelingqu++;
                    button_yidacheng.SetActive(true);
                }
            }
        }

	} 

    /// <summary>
    /// A click on a card reward opens its card info; other rewards ignore clicks.
    /// </summary>
    void OnClick()
    {
        if (wealdata.Reward.I == (int)PropsType.Card)
        {
			Window<CardsInfoWnd>.instance.Open(wealdata.Reward.V);
        }
    }

    /// <summary>
    /// Uses the same card layout as the other reward rows but with the star row at y 65: a monster
    /// with Star 3 sits at x 7 and other cards at x -8. The layout is skipped without an attack
    /// label, and an unknown ID leaves the prefab display unchanged.
    /// </summary>
    private void ShowCardIcon(int id)
    {
        CardData card = CardDataManager.Instance.GetNewItem(id);
        if (card != null)
        {
            if (label_atk != null)
            {
                if (card.Type <= (int)CardDataType.Monster)
                {
                    SetMonsterCardDisplay();
                    grid.transform.localPosition = new Vector3(15 + (card.Star-1) * -4f,65, 0);
                    label_atk.text = string.Format(label_atk.cacheText, card.Atk);
                    label_def.text = string.Format(label_def.cacheText, card.Def);
                    sprite_kuang.spriteName = "Monster_kuang";
                }
                else if (card.Type <= (int)CardDataType.MagicSpell)
                {
                    SetMagicTrapCardDisplay();
                    grid.transform.localPosition = new Vector3((card.Star-1) * -4f, 65, 0);
                    sprite_kuang.spriteName = "magic_kuang";
                }
                else
                {
                    SetMagicTrapCardDisplay();
                    grid.transform.localPosition = new Vector3((card.Star-1) * -4f, 65, 0);
                    sprite_kuang.spriteName = "xianjing_kuang";
                }
            }
            if (grid != null)
            {
				// The first Star children of grid are shown and the rest are hidden, e.g. Star 4
				// shows four.
				for(int i=0;i<grid.childCount;i++){
					if(card.Star>i){
						grid.GetChild(i).gameObject.SetActive(true);
					}else{
						grid.GetChild(i).gameObject.SetActive(false);
					}
				}
            }
            if (label_cost != null)
            {
                label_cost.text = string.Format(label_cost.cacheText, card.Cost);
            }
            card.Setting(sprite_icon, sprite_kuang, sprite_type);
        }
    }

    private void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
        sprite_icon.transform.localPosition = new Vector3(1, -15, 1);
    }

    private void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        sprite_icon.transform.localPosition = new Vector3(0, -2, 1);
    }

    /// <summary>
    /// Runs only while mPass is false and sends the welfare ID. On success the reward is credited
    /// to the cached user data by type and then shown. A server error opens SystemInfoWnd instead.
    /// </summary>
    private void OnClickDraw()
    {
        if (!mPass)
        {
            Client.ExecuteEx(
            new DrawWealRequest(this.wealdata.ID),
            delegate(string error, Response response)
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    if (wealdata.Reward != null)
                    {
                        // The ID goes into Pass before crediting, so a rebuilt row shows as
                        // claimed. Missing welfare info or a missing Pass list is made here.
                        if (Singleton<UserInfoManager>.instance.wealInfo == null)
                        {
                            Singleton<UserInfoManager>.instance.wealInfo = new WealInfo();
                        }
                        if (Singleton<UserInfoManager>.instance.wealInfo.Pass == null)
                        {
                            Singleton<UserInfoManager>.instance.wealInfo.Pass = new System.Collections.Generic.List<int>();
                        }
                        Singleton<UserInfoManager>.instance.wealInfo.Pass.Add(wealdata.ID);
                        // Exp, Gold, Masonry and Magic go to userInfo, Strength goes to
                        // strengthInfo, and a card goes into both the owned and new-card lists;
                        // other types credit nothing.
                        if (wealdata.Reward.I == (int)PropsType.Exp)
                        {
                            Singleton<UserInfoManager>.instance.userInfo.Exp += wealdata.Reward.V;
                        }
                        else if (wealdata.Reward.I == (int)PropsType.Gold)
                        {
                            Singleton<UserInfoManager>.instance.userInfo.Gold += wealdata.Reward.V;
                        }
                        else if (wealdata.Reward.I == (int)PropsType.Masonry)
                        {
                            Singleton<UserInfoManager>.instance.userInfo.Masonry += wealdata.Reward.V;
                        }
                        else if (wealdata.Reward.I == (int)PropsType.Strength)
                        {
                            Singleton<UserInfoManager>.instance.strengthInfo.Strength += wealdata.Reward.V;
                        }
                        else if (wealdata.Reward.I == (int)PropsType.Magic)
                        {
                            Singleton<UserInfoManager>.instance.userInfo.Magic += wealdata.Reward.V;
                        }
                        else if (wealdata.Reward.I == (int)PropsType.Card)
                        {
                            Singleton<UserInfoManager>.instance.cardGroupData.Cards.Add(wealdata.Reward.V);
                            Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Add(wealdata.Reward.V);
                        }
                        // The reward popup opens after the local crediting.
                        Window<ShowRewardWnd>.instance.ShowReward(wealdata.Reward);
                    }
                    // The row shows as claimed, and WealWnd's claimable count drops by one to undo
                    // the increment from Start.
                    button_yidacheng.SetActive(false);
                    button_yilingqu.SetActive(true);
                    Window<WealWnd>.instance.kelingqu--;
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
            });
        }
    }
}
