/*
 * A level-up reward window where the player shuffles face-down reward cards and draws from them,
 * paying a price per draw taken from a list. CheckUpgrade asks the server for a reward. If one
 * exists, it chains the upgrade and TC windows, and then Open loads the cards; draws are allowed
 * once the shuffle ends. The checking flag blocks new checks from the request onward, until the
 * window is left through OnClickBack or the check finds nothing. OnClickBack sends the finish
 * request, runs the guide hooks and closes the window.
 */
using UnityEngine;
using System.Collections;

public class UpgradeRewardWnd : Window<UpgradeRewardWnd>
{
	// Lvup奖励弹窗
	public string zuanshi;
	public string mianfei;
	public UILabel label_price;
	public GameObject button_drow;
	public GameObject button_back;
	public UpgradeRewardCard[] urcs;

	private bool canShuffel;  //是否可以执行洗牌动画
	public bool canDraw;      //是否把洗牌动画执行完毕
	
	public UpgradeReward upgradeReward;
	
	public UILabel label_wuzhangtips;   //翻牌长提示了
	public UILabel label_onclicktips;   //翻牌短提示
	public UILabel label_onclicktips2;  //绿框提示
	
	private SmartInt drawCount;

	private bool checking = false;

	private float deltatime = 0.3f;
	
	/// <summary>
	/// The setter only turns drawing on: from 1 upward it sets canDraw and shows both buttons. A
	/// value of 0 leaves the state as it is, and ResetAllRewardCard clears the field directly
	/// before assigning.
	/// </summary>
	public SmartInt DrawCount {
		get {
			return drawCount;
		}
		
		set {
			drawCount = value;
			
			if (drawCount >= 1) 
			{
				canDraw = true;
				UIHelper.SetActive(button_back, true);
				UIHelper.SetActive(button_drow, true);
			}
			
		}
	}
	
	/// <summary>
	/// Starts with no draws, and the draw button stays hidden until DrawCount reaches 1.
	/// </summary>
	public override void OnAwkae ()
	{
		base.OnAwkae ();
		drawCount = 0;
		UIHelper.SetActive(button_drow, false);
	}
	
	void Start()
	{
		foreach(UpgradeRewardCard urc in urcs)
		{
			urc.Show(false);
		}
	}
	
	public void DelayCheck()
	{
		// Skips the 0.5 s delay entirely while a check is still open.
		if(checking) return;
		
		StartCoroutine(IDelayCheck());
	}
	
	private IEnumerator IDelayCheck()
	{
		yield return new WaitForSeconds(0.5f);
		
		CheckUpgrade();
	}
	
	public void CheckUpgrade()
	{
		Debug.Log("UpgradeRewardWnd CheckUpgrade");
		
		if(checking) return;	
		// Stays true even after a reward is found, until OnClickBack clears it.
		checking = true;
		
		Client.ExecuteEx(new GetUpgradeRewardRequest(), delegate (string err, Response response) {
			if(string.IsNullOrEmpty(response.error)) 
			{
		    	Debug.Log("GetUpgradeRewardRequest : " + response.data);
				
				upgradeReward = response.Parse<UpgradeReward>();
				
				if(upgradeReward != null)
				{
					Debug.Log("==================lv up=====================");
					// The upgrade window comes first, then the TC window. When TC finishes, the
					// upgrade window closes and the reward cards open.
					Window<UpgradeWnd>.instance.Open (delegate(){
                     Window<TCWnd>.instance.Open(delegate(){
							Window<UpgradeWnd>.instance.Close();
							Open(upgradeReward.cards);
                          });
                     });
                    
		        }
		        else
		        {
			        Debug.Log("==================not lv up =====================");
					Window<LevelInfoWnd>.instance.exploreing = false;
					checking = false;
					Window<SayWnd>.instance.CheckSay();  
		        }
		    }
		    else
		    {
		      	checking = false;
				Window<SystemInfoWnd>.instance.Open(response.error);
		    }
		});
	}
                 
	private void Open(System.Collections.Generic.List<SmartInt> cards)
	{
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
		StartCoroutine(ResetAllRewardCard(cards));
	}
	
	private IEnumerator ResetAllRewardCard(System.Collections.Generic.List<SmartInt> cards)
	{
		yield return new WaitForSeconds(0.1f);
		drawCount = 0;
		// index counts the draws already made. A nonzero value resumes with draws allowed and the
		// long tip shown instead of the shuffle.
		DrawCount = upgradeReward.index;
        if(upgradeReward.index > 0)
        {
          	canDraw = true;
			label_onclicktips.enabled = false;
	        label_wuzhangtips.enabled = true;
        }
        else
        {
	        canShuffel = false;
			canDraw = false;
	        label_onclicktips.enabled = true;
	        label_wuzhangtips.enabled = false;
        
	        UIHelper.SetActive(button_back, false);
	        UIHelper.SetActive(button_drow, false);
		}
		// LoadCards runs to the end synchronously and shows every card. The loop below then resets
		// them and, when resuming, hides those not yet drawn: index 2 marks cards 0 and 1 as drawn
		// and hides the rest.
		LoadCards(cards,0);
		for(int i = 0; i < urcs.Length; i++)
		{
			UpgradeRewardCard urc = urcs[i];
			urc.Reset();
			if(upgradeReward.index > 0)
			{
			    if(i < upgradeReward.index)
			    {
				    urc.drawed = true;
			    }
			    else
			    {
					urc.Show(false);
			    }
			}
		}
		UpdateInfo();
	}
	
	
	private void OnClick()
	{
		// The shuffle can start only once, only after loading, and only on a fresh reward with no
		// draws yet.
		if(!canShuffel) return;
		if(canDraw) return;
		if(upgradeReward.index > 0) return;
		
		canShuffel = false;
		Shuffle();
	}
	
	private void OnClickDraw()
	{
		foreach(UpgradeRewardCard urc in urcs)
		{
			urc.ShowDrowEffect();
		}
		// After the fifth draw, the window leaves on its own one second later.
		if(drawCount >= 5)
		{
			Invoke("OnClickBack",1.0f);
		}
	}
	
	private void Close()
	{
		Debug.Log("============================ close up lv view  ===============================");
		if(Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
		{
			Window<ClimbingTowerWnd>.instance.DiceVisable(true);
		}
		
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
 
	}

	private void OnClickBack()
	{
		Window<LevelInfoWnd>.instance.exploreing = false;
		checking = false;
		// With fewer than five draws, the player is asked to confirm (drawtips) before finishing;
		// otherwise the finish request goes out directly.
		if(drawCount < 5)
		{
			Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.drawtips,delegate()
			{
				Client.ExecuteEx(new UpgradeRewardFinishRequest(), delegate (string err, Response response) 
				    {
			        if(string.IsNullOrEmpty(response.error)) 
			        {
				    Window<SayWnd>.instance.CheckSay();   
					
					// Guide step 3 or 7 at sub-index 3 hands over to the click-tip guide.
					if(Singleton<UserInfoManager>.instance.userInfo.Guide == 3 && Singleton<UserInfoManager>.instance.Guide_Index ==3 )
					{
						Window<OnlyClickTipsWnd>.instance.IntoGuid();
					}
				    else
				    {
					     if(Singleton<UserInfoManager>.instance.userInfo.Guide == 7 && Singleton<UserInfoManager>.instance.Guide_Index ==3 )
					{
						Window<OnlyClickTipsWnd>.instance.IntoGuid();
					}
				    }   
				    Close();
			        }
			        else
			        {
				    Window<SystemInfoWnd>.instance.Open(response.error);
			        }
				});
				
			});
		}
		else
		{
			Client.ExecuteEx(new UpgradeRewardFinishRequest(), delegate (string err, Response response) 
			  {						
				if(string.IsNullOrEmpty(response.error)) 
				{
					Window<SayWnd>.instance.CheckSay();
					
					if(Singleton<UserInfoManager>.instance.userInfo.Guide == 3 && Singleton<UserInfoManager>.instance.Guide_Index ==3 )
					{
						Window<OnlyClickTipsWnd>.instance.IntoGuid();
					}
				    else
				    {
					     if(Singleton<UserInfoManager>.instance.userInfo.Guide == 7 && Singleton<UserInfoManager>.instance.Guide_Index ==3 )
					{
						Window<OnlyClickTipsWnd>.instance.IntoGuid();
					}
				    }
				    
					
					Close();
				}
				else
				{
					Window<SystemInfoWnd>.instance.Open(response.error);
				}
			});
		}
	}
	
	public void UpdateInfo()
	{
		// Past the last price there is nothing to show, so the label keeps its text.
		if(upgradeReward.index >= upgradeReward.prices.Count) return;
		SmartInt price = upgradeReward.prices[upgradeReward.index];
		// For example, prices [0, 10] with index 1 shows "10 " plus zuanshi, and a price of 0
		// shows mianfei.
		if(price > 0)
		{
			label_price.text = price.ToString() + " " + zuanshi;
		}
		else
		{
			label_price.text = mianfei;
		}
	}
	
	private void Shuffle()
	{
		StartCoroutine(IShuffle());
	}
	
	private IEnumerator IShuffle()
	{
		yield return new WaitForSeconds(0.5f);
		
		foreach(UpgradeRewardCard urc in urcs)
		{
			urc.Show(false);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		int count = 8;
		while(count > 0)
		{
			// Picks two distinct indices from 0 to 4, since the int Range excludes 5.
			int i = Random.Range(0, 5);
			int j = Random.Range(0, 5);
			while(i == j)
			{
				j = Random.Range(0, 5);
			}
			Transform ti = urcs[i].transform;
			Transform tj = urcs[j].transform;
			Vector3 ticenter = (ti.localPosition + tj.localPosition) / 2.0f;
			Vector3 tjcenter = ticenter;
			// The two arcs bow in opposite directions through the midpoint: cards at x -200 and
			// 200 pass through (0, 120) and (0, -120) and end in each other's place.
			ticenter.y += 120.0f;
			tjcenter.y -= 120.0f;
			Vector3[] tipath = { ti.localPosition, ticenter, tj.localPosition };
			Vector3[] tjpath = { tj.localPosition, tjcenter, ti.localPosition };
			
			iTween.MoveTo(ti.gameObject, iTween.Hash( "path",  tipath,
		                                       "movetopath", false,
		                                       "time", deltatime,
		                                       "islocal",true,
		                                       "easetype", iTween.EaseType.linear));
			iTween.MoveTo(tj.gameObject, iTween.Hash( "path",  tjpath,
		                                       "movetopath", false,
		                                       "time", deltatime,
		                                       "islocal",true,
		                                       "easetype", iTween.EaseType.linear));
			// Eight swaps at 0.45 s each take about 3.6 s before the guide check.
			yield return new WaitForSeconds(deltatime+0.15f);
			count -= 1;
		}
		if(Singleton<UserInfoManager>.instance.userInfo.Guide == 3 && Singleton<UserInfoManager>.instance.Guide_Index ==2 )
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
	    else
	    {
		     if(Singleton<UserInfoManager>.instance.userInfo.Guide == 7 && Singleton<UserInfoManager>.instance.Guide_Index ==2 )
		    {
		    	Window<OnlyClickTipsWnd>.instance.IntoGuid();
		    }
	    }
		yield return new WaitForSeconds(0.5f);
		// Drawing is enabled only after the whole shuffle and a final 0.5 s wait.
		canDraw = true;
	}
	
	
                 
	private void LoadCards(System.Collections.Generic.List<SmartInt> cards,int index )
	{
		// Reaching the end reveals all cards and allows the shuffle. Cards go into urcs in list
		// order, at the same index.
		if(index >= cards.Count)
		{
			foreach(UpgradeRewardCard urc in urcs)
		    {
			    urc.drawcarding = false;
			    urc.Show(true);
		    }
		    canShuffel = true;
		    return;
	    }
		SmartInt id = cards[index];
		
		CardData cardData = CardDataManager.Instance.GetNewItem((int)id);
		if(cardData != null)
		{
			AddCard(cardData,index);
			LoadCards(cards,++index);
	    }
								 
	}

	private void AddCard(CardData carddata, int index)
	{
		urcs[index].cardData = carddata;
		urcs[index].InitCard();
	}

}
