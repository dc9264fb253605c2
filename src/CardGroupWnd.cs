/*
 * Manages the card-group editing window. It switches among four tabbed panels and keeps a working
 * copy of the saved card group in mGroup, which it checks against the group's size and cost
 * limits. Start fetches the card group and the card counts from the server into the shared
 * UserInfoManager. Open must run after that data arrives, because it copies cardGroupData.Group
 * into mGroup. Edits build up in mGroup and mCost until OnClickSure validates and sends them, and
 * Close discards unsaved edits. AddFightPoint and ReturnBack form a two-step purchase that raises
 * the group's TotalCost.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardGroupWnd : Window<CardGroupWnd>
{

	public CardGroupPanel cardgrouppanel;                       //卡牌组界面
	public AllCardPanel   allcardpanel;							//全部卡牌界面
	public ScoreExchangePanel scorepanel;						//积分兑换界面/抽卡消耗
	public GoldExchangePanel goldpanel;


	public List<SmartInt> playerCounts;                         //玩家拥有卡牌数量
	public UserInfo mUserInfo;									//玩家数据信息
	public CardGroupData mCardGroupData;                        // 卡牌组数据
	public UICheckbox kazu_ucb;
	public string buyText;

	/// <summary>
	/// Running cost of the cards in the edited group; AddCardCheck tests mCost plus a candidate
	/// card's cost against TotalCost before the card is added.
	/// </summary>
	private SmartInt mCost;                                     //卡牌费用
	/// <summary>
	/// Working copy of the saved group, so edits leave UserInfoManager's cardGroupData untouched
	/// until the server accepts them.
	/// </summary>
	public List<SmartInt> mGroup;								//临时记录卡牌组Id
	void Start()
	{
		mCost = 0;
		GetCardGroupData();
		GetPlayerCardCounts();
	}
	/// <summary>
	/// 打开界面默认选中卡牌组
	/// </summary>
	void InitOpenShowCardGroupPanel()
	{
		kazu_ucb.isChecked = true;
		ShowCardGroupPanel();

	}
	/// <summary>
	/// 显示界面为卡牌组时的状态
	/// </summary>
	public void ShowCardGroupPanel()
	{   
		
		// The panel being shown plays its tween in Reverse and the others play Forward, the same
		// convention InitShow and Close use for the whole window; the other three Show methods
		// repeat this pattern for their own panel.
		UIHelper.TweenPlay(cardgrouppanel.gameObject, AnimationOrTween.Direction.Reverse);
		UIHelper.TweenPlay(allcardpanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(scorepanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(goldpanel.gameObject, AnimationOrTween.Direction.Forward);
		cardgrouppanel.Open();
		allcardpanel.Close();
		scorepanel.Close();
		goldpanel.Close();

	}
	/// <summary>
	/// 显示界面为全部卡牌时的状态
	/// </summary>
	public void ShowAllCardPanel()
	{
		UIHelper.TweenPlay(cardgrouppanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(allcardpanel.gameObject, AnimationOrTween.Direction.Reverse);
		UIHelper.TweenPlay(scorepanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(goldpanel.gameObject, AnimationOrTween.Direction.Forward);
		allcardpanel.Open();
		cardgrouppanel.Close();
		scorepanel.Close();
		goldpanel.Close();

	}
	public void ShowScorePanel()
	{
		UIHelper.TweenPlay(cardgrouppanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(allcardpanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(scorepanel.gameObject, AnimationOrTween.Direction.Reverse);
		UIHelper.TweenPlay(goldpanel.gameObject, AnimationOrTween.Direction.Forward);
		scorepanel.Open();
		cardgrouppanel.Close();
		allcardpanel.Close();
		goldpanel.Close();
	}

	public void ShowGoldPanel()
	{
		UIHelper.TweenPlay(cardgrouppanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(allcardpanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(scorepanel.gameObject, AnimationOrTween.Direction.Forward);
		UIHelper.TweenPlay(goldpanel.gameObject, AnimationOrTween.Direction.Reverse);
		goldpanel.Open();
		cardgrouppanel.Close();
		allcardpanel.Close();
		scorepanel.Close();
	}

	/// <summary>
	/// 获取玩家卡牌组数据
	/// </summary>
	void GetCardGroupData()
	{
		// Without login data no request is sent, and mCardGroupData stays unset until a later call
		// succeeds.
		if (Singleton<UserInfoManager>.instance.loginData == null)
		{
			return;
		}
		Client.ExecuteEx(new GetCardGroupDataRequest(), (err, response) => 
		{
			if (!string.IsNullOrEmpty(response.error))
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
				return;
			}
			Debug.Log(response.data);
			Singleton<UserInfoManager>.instance.cardGroupData = response.Parse<CardGroupData>();
			// The parsed data goes onto the shared manager first, so Open later reads the same
			// object.
			mCardGroupData = Singleton<UserInfoManager>.instance.cardGroupData;
		});
	}
	/// <summary>
	/// 获取玩家卡牌信息
	/// </summary>
	void GetPlayerCardCounts()
	{
		if (Singleton<UserInfoManager>.instance.loginData == null)
		{
			return;
		}
		Client.ExecuteEx(new GetPlayerCardCountsRequest(), (err, response) => 
		{  
		     if (!string.IsNullOrEmpty(response.error))
					{
						// Closing the error dialog calls this method again, so a failing request
						// is retried each time the player dismisses the dialog.
						Window<SystemInfoWnd>.instance.Open(response.error,delegate {
							GetPlayerCardCounts();
						});
						return;
					}
			Debug.Log(response.data);
			// Only the shared manager is updated here; the playerCounts field picks up this list
			// when Open runs.
			Singleton<UserInfoManager>.instance.playerCardCounts = response.Parse<List<SmartInt>>();
		});
	}
	public SmartInt currentCost {
		get { return mCost; }
		set { mCost = value; }
	}

	public void AddCost(SmartInt cost)
	{
		mCost += cost;
	}

	public bool Check()
	{
		// Each card id may appear at most three times. For example, a group {7,7,7,7} gives
		// copies.Count 4 for id 7 and is rejected.
		foreach (var id in mGroup)
		{
			List<SmartInt> copies = mGroup.FindAll((SmartInt obj) => 
			{
				return obj == id;
			});
			if (copies.Count > 3)
			{
				Window<TipsWnd>.instance.Open(Window<MainMonoBehavior>.instance.xiangtongchaoguosange);
				return false;
			}
		}
		// After the copy check, the group must fit under the cost cap and hold exactly Count
		// cards, not fewer; only the tip of the first failing rule is shown.
		if (mCost > mCardGroupData.TotalCost)
		{
			Window<TipsWnd>.instance.Open(Window<MainMonoBehavior>.instance.costyuejie);
			return false;
		}
		if (mGroup.Count != mCardGroupData.Count)
		{
			Window<TipsWnd>.instance.Open(Window<MainMonoBehavior>.instance.kazuyuejie);
			return false;
		}
		return true;
	}
	public bool AddCardCheck(SmartInt cost)
	{
		// Rejects once the group already holds Count cards. With TotalCost 30 and mCost 28, a card
		// costing 3 gives 31 and is rejected, while a card costing 2 reaches exactly 30 and
		// passes.
		if (mGroup.Count >= mCardGroupData.Count)
		{
			Window<TipsWnd>.instance.Open(Window<MainMonoBehavior>.instance.kazuyuejie);
			return false;
		}
		if ((mCost + cost) > mCardGroupData.TotalCost)
		{
			Window<TipsWnd>.instance.Open(Window<MainMonoBehavior>.instance.costyuejie);
			return false;
		}
		return true;
	}

	public void Open()
	{
		// The climbing-tower dice are hidden while this window is open and shown again in Close.
		if(Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
		{
			Window<ClimbingTowerWnd>.instance.DiceVisable(false);
		}
		playerCounts = Singleton<UserInfoManager>.instance.playerCardCounts;
		mUserInfo = Singleton<UserInfoManager>.instance.userInfo;
		mCardGroupData = Singleton<UserInfoManager>.instance.cardGroupData;
		// mCardGroupData must already have been loaded by GetCardGroupData, since its Group is
		// copied here.
		mGroup = new List<SmartInt>(mCardGroupData.Group);
		InitShow();
	}
	/// <summary>
	/// 初始化显示
	/// </summary>
	void InitShow()
	{
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
		// Selecting the card-group tab waits half a second after the window's own tween starts.
		Invoke("InitOpenShowCardGroupPanel", 0.5f);
	}
	void OnClickBack()
	{
		// An unchanged group closes at once; otherwise the player confirms first, and Close then
		// throws the edits away.
		if (!CheckGroupIsChange())
		{
			Close();
			return;
		}
		Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.baocunqueren, () => 
		{
			Close();
		});
	}

	bool CheckGroupIsChange()
	{
		// Compares the groups as multisets, so order is ignored but the number of copies of each
		// id matters.
		if (mGroup.Count != mCardGroupData.Group.Count)
		{
			return true;
		}
		List<SmartInt> tempIds = new List<SmartInt>(mGroup);
		// Each saved id removes one matching entry from the copy, so when sizes are equal any
		// leftover means the groups differ. Saved {1,2,2} against edited {1,2,3} removes 1 and 2,
		// finds no second 2, and leaves {3}, so the result is true.
		foreach (var id in mCardGroupData.Group)
		{
			int index = tempIds.FindIndex((SmartInt obj) => 
			{
				return obj == id;
			});
			if (index >= 0)
			{
				tempIds.RemoveAt(index);
				continue;
			}
		}
		if (tempIds.Count > 0)
		{
			return true;
		}
		return false;
	}

	void OnClickSure()
	{
		// Validation runs before the change test, so an invalid but unchanged group still shows
		// its tip.
		if (!Check())
		{
			return;
		}
		
		// A valid group that is unchanged skips the request and simply returns to the card-group
		// tab.
		if (!CheckGroupIsChange())
		{
			ShowCardGroupPanel();
			return;
		}
		Client.ExecuteEx(new SetCardGroupRequest(mGroup), (err, response) => 
		{
			if (!string.IsNullOrEmpty(response.error))
			{ 
				Window<SystemInfoWnd>.instance.Open(response.error);
				return;
			}
			// Stores a fresh copy so that later edits to mGroup do not alter the saved group.
			Singleton<UserInfoManager>.instance.cardGroupData.Group = new List<SmartInt>(mGroup);
			// The guide advances on step 4 of guide stage 4 or 8; Close handles step 5 of the same
			// stages.
			ShowCardGroupPanel();
			//新手引导
			if((int)Singleton<UserInfoManager>.instance.userInfo.Guide == 4 && (int)Singleton<UserInfoManager>.instance.Guide_Index == 4)
			{
				Window<OnlyClickTipsWnd>.instance.IntoGuid();
			}
			if((int)Singleton<UserInfoManager>.instance.userInfo.Guide == 8 && (int)Singleton<UserInfoManager>.instance.Guide_Index == 4)
			{
				Window<OnlyClickTipsWnd>.instance.IntoGuid();
			}
		});
	}
	void Close()
	{
		if(Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
		{
			Window<ClimbingTowerWnd>.instance.DiceVisable(true);
		}
		cardgrouppanel.firstAddCost = false;
		// Recopying the saved group discards any unsaved edits held in mGroup.
		mGroup = new List<SmartInt>(mCardGroupData.Group);
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
		allcardpanel.Close();
		cardgrouppanel.Close();
		scorepanel.Close();
		goldpanel.Close();
		//新手引导
		if((int)Singleton<UserInfoManager>.instance.userInfo.Guide == 4 && (int)Singleton<UserInfoManager>.instance.Guide_Index == 5)
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
		if((int)Singleton<UserInfoManager>.instance.userInfo.Guide == 8 && (int)Singleton<UserInfoManager>.instance.Guide_Index == 5)
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}	
	}

	/// <summary>
	/// Price set by AddFightPoint; ReturnBack compares it with Masonry and deducts it, so
	/// AddFightPoint has to run first.
	/// </summary>
	int masonryTemp = 0;
	/// <summary>
	/// 增加点击事件
	/// 点击增加战斗力接口
	/// </summary>
	void AddFightPoint()
	{
		print("增加战斗力");
		Client.ExecuteEx(new GetbuyPowerNumRequest(), (err, response) => 
		{
			if (!string.IsNullOrEmpty(err))
			{
				print(err);
				return;
			}
			if (!string.IsNullOrEmpty(response.error))
			{   
				Window<SystemInfoWnd>.instance.Open(response.error);
				return;
			}
			print(response.data);
			masonryTemp = int.Parse(response.data);
			// The same data string fills the placeholder in buyText and sets the price that
			// ReturnBack checks.
			string str = string.Format(buyText, response.data);
			Window<SystemInfoWnd>.instance.Open(str,delegate {
				ReturnBack();
			});
		});
	}
	/// <summary>
	/// 	增加战斗力返回
	/// 	升级卡牌组返回
	/// </summary> 
	void ReturnBack()
	{  
		Debug.Log("==============sssssss====================== "+masonryTemp);
		// If Masonry is below the price, no purchase request is sent and the dialog leads to the
		// recharge store instead.
		if(Singleton<UserInfoManager>.instance.userInfo.Masonry < masonryTemp)
		{
			Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, 
			() => 
			{
				Window<StoreWnd>.instance.OpenRecharge();
			});
			return;
		}
		Client.ExecuteEx(new GetbuyPowerRequest(), (err, response) => 
		{
			if (!string.IsNullOrEmpty(err))
			{
				print(err);
				return;
			}
			if (!string.IsNullOrEmpty(response.error))
			{   
				print(response.error);
				Window<SystemInfoWnd>.instance.Open(response.error);
				return;
			}
			string temps = response.data;
			int temp = 0;
			// The response data is the new TotalCost; if it fails to parse, nothing local changes,
			// so neither the cap nor Masonry is updated.
			if (int.TryParse(temps, out temp))
			{
				Singleton<UserInfoManager>.instance.cardGroupData.TotalCost = temp;
				// Masonry is reduced locally by the price fetched earlier, not by a value taken
				// from this response.
				Singleton<UserInfoManager>.instance.userInfo.Masonry = Singleton<UserInfoManager>.instance.userInfo.Masonry - masonryTemp;
				cardgrouppanel.AddZhandouli();
				allcardpanel.AddZhandouli();
			}
		});
	}
}
