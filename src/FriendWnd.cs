/*
 * Fetches the whole friend record from the server and shows it one page at a time in the fixed
 * frienditems slots. A selected friend can be gifted, collected from, removed, messaged or
 * challenged. Start disables all child colliders, and OnOpen and OnClose switch them together with
 * the tween, so the hidden window takes no clicks. The info and option popups never show together;
 * openinfo and openoption track which one is up. Actions act on curSelectFriendItem, which
 * OpenOption sets, then either refetch with UpdateAll or edit friendInfo locally and redraw with
 * InitAll.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendWnd : Window<FriendWnd>
{
	public FriendItem[] frienditems;
	public Transform info;
	public Transform option;
	public UILabel label_ti;
	public UILabel label_cost;
	public UILabel label_sheng;
	public UILabel label_fu;
	public UILabel label_shenglv;
	public UILabel label_page;
	public UIInput input_findfriendstr;
	public string shifoushanchuhaoyou;
	public string shifouhehaoyoujinxingqiecuo;
	private FriendItem curSelectFriendItem;
	public FriendInfo friendInfo;
	
	private int pageindex = 1;
	private int pagecount = 1;

	private string mCacheFindStr = string.Empty;
	
	private Collider[] allCollider;
	void Start()
	{
		// The true argument includes colliders on inactive children, so popups hidden at this
		// point are switched too.
		allCollider = gameObject.GetComponentsInChildren<Collider>(true);
		foreach(Collider c in allCollider)
		{
			c.enabled = false;
		}
		
		// Fetches only when no friendInfo was assigned beforehand.
		if(friendInfo == null)
		{
			UpdateAll();
		}
	}
	
	public void OnOpen()
	{
		collider.enabled = true;
		foreach(Collider c in allCollider)
		{
			c.enabled = true;
		}
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
		
		// After 0.3 s, IOpen hides both popups so the window reopens without a stale popup.
		Invoke("IOpen",0.3f);
	}
	
	void IOpen()
	{
		info.gameObject.SetActive(false);
		option.gameObject.SetActive(false);
	}
	
	public void OnClose()
	{
		foreach(Collider c in allCollider)
		{
			c.enabled = false;
		}
		collider.enabled = false;
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
	}
	
	private bool openinfo = false;
	private bool openoption = false;
	/// <summary>
	/// A click on the window root hides any open popup and closes the window.
	/// </summary>
	void OnClick()
	{
		if(openinfo)
		{
			openinfo = false;
			info.gameObject.SetActive(false);
		}
		
		if(openoption)
		{
			openoption = false;
			option.gameObject.SetActive(false);
		}
		
		OnClose();
	}
	
	void UpdateAll()
	{
		// Replaces friendInfo with the server's copy and redraws the current page. Only
		// response.error is checked; err is not read.
		Client.ExecuteEx(new GetFriendInfoRequest(), delegate(string err, Response response) 
		{
			if(!string.IsNullOrEmpty(response.error))
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
			else
			{
				Debug.Log(response.data);
				friendInfo = response.Parse<FriendInfo>();
				InitAll();
			}
		});
	}
	
	void InitAll()
	{
		if(friendInfo != null)
		{
			// Rounds the page count up. For example, 7 friends in 3 slots gives 7 % 3 = 1, so 7 /
			// 3 + 1 = 3 pages. With no friends pagecount becomes 0 while pageindex stays 1.
			if(friendInfo.list.Count % frienditems.Length == 0)
			{
				pagecount = friendInfo.list.Count / frienditems.Length;
			}
			else
			{
				pagecount = friendInfo.list.Count / frienditems.Length + 1;
			}
			
			label_page.text = string.Format(label_page.cacheText,pageindex,pagecount);	
			
			// For example, on page 3 with 3 slots and 7 friends, viewindex is 6 and viewcount is
			// 1. Slot 0 shows list[6], and slots 1 and 2 are hidden.
			int viewindex = (pageindex -1) * frienditems.Length;
			int viewcount = friendInfo.list.Count - viewindex;
			for(int i = 0; i < frienditems.Length; ++i)
			{
				if(i < viewcount)
				{
					frienditems[i].gameObject.SetActive(true);
					frienditems[i].SetSN(friendInfo.list[i+viewindex]);
				}
				else
				{
					frienditems[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the friend only to the local list, without a server call, then redraws.
	/// </summary>
	public void AddFriend(int sn)
	{
		friendInfo.list.Add(sn);
		InitAll();
	}
	
	public void OpenInfo(Vector3 pos,FriendItemInfoEx fiie)
	{
		if(openoption)
		{
			openoption = false;
			option.gameObject.SetActive(false);
		}
		
		openinfo = true;
		info.gameObject.SetActive(true);
		label_ti.text = fiie.Str + "/"+fiie.StrMax;
		label_cost.text = fiie.Cost.ToString();
		label_sheng.text = fiie.Win.ToString();
		label_fu.text = (fiie.Count - fiie.Win).ToString();
		// Integer division truncates; 2 wins of 3 games shows 66%, and zero games shows 0% instead
		// of dividing by zero.
		label_shenglv.text = fiie.Count > 0 ? (fiie.Win * 100 / fiie.Count).ToString() + "%" : "0%";
	}
	
	public void OpenOption(FriendItem fi)
	{
		if(openinfo)
		{
			openinfo = false;
			info.gameObject.SetActive(false);
		}
		
		openoption = true;
		option.gameObject.SetActive(true);
		curSelectFriendItem = fi;
		
		// When sprite_str is showing, the gift dialog opens straight away on top of the option
		// popup.
		if(fi.sprite_str.enabled)
		{
			OnClickZengli();
		}
	}
	
	void OnClickZengli()
	{
		if(curSelectFriendItem != null)
		{
			// These flags go directly to SetActive in FriendZengLiWnd.Open, so true shows the
			// button.
			bool zenglidisable = true;
			bool lingqudisable = true;
			
			// The give button is hidden once this friend is in togifts and giftsday has the same
			// day of the month as the local clock.
			if(friendInfo.giftsday.Day == System.DateTime.Now.Day
				&& friendInfo.togifts.IndexOf(curSelectFriendItem.mSN) >= 0)
			{
				zenglidisable = false;
			}
			
			// Collecting is hidden unless the selected friend has sent a gift.
			if(friendInfo.mygifts.IndexOf(curSelectFriendItem.mSN) < 0)
			{
				lingqudisable = false;
			}
			
			Window<FriendZengLiWnd>.instance.Open(zenglidisable,lingqudisable,
				delegate()
				{					
					Client.ExecuteEx(new GiftsFriendRequest(curSelectFriendItem.mSN),
					delegate(string err, Response response) 
					{
						if(!string.IsNullOrEmpty(response.error))
						{
							Window<SystemInfoWnd>.instance.Open(response.error);
						}
						else 
						{
							if(openoption)
							{
								openoption = false;
								option.gameObject.SetActive(false);
							}
							
							// The local change is overwritten anyway when UpdateAll replaces
							// friendInfo with the server's copy.
							friendInfo.togifts.Add(curSelectFriendItem.mSN);
							curSelectFriendItem = null;
							
							UpdateAll();
						}
					});
				},
				delegate()
				{
					Client.ExecuteEx(new GetGiftsRequest(curSelectFriendItem.mSN),
					delegate(string err, Response response) 
					{
						if(!string.IsNullOrEmpty(response.error))
						{
							Window<SystemInfoWnd>.instance.Open(response.error);
						}
						else 
						{
							if(openoption)
							{
								openoption = false;
								option.gameObject.SetActive(false);
							}
							
							friendInfo.mygifts.Remove(curSelectFriendItem.mSN);
							
							var strength = Singleton<UserInfoManager>.instance.strengthInfo;
							// Raises the cached strength by one locally for the collected gift.
							strength.Strength = (SmartInt)((int)strength.Strength + 1);
							
							curSelectFriendItem = null;
							
							UpdateAll();
						}
					});
				});
		}
	}
	
	void OnClickShanchu()
	{
		if(curSelectFriendItem != null)
		{
			// Asks for confirmation first. On success the friend is removed from the local list
			// and the page redrawn, without a refetch.
			Window<SystemInfoWnd>.instance.Open(shifoushanchuhaoyou,
				delegate()
				{
					Client.ExecuteEx(new RemoveFriendRequest(curSelectFriendItem.mSN),
					delegate(string err, Response response) 
					{
						if(!string.IsNullOrEmpty(response.error))
						{
							Window<SystemInfoWnd>.instance.Open(response.error);
						}
						else 
						{
							if(openinfo)
							{
								openinfo = false;
								info.gameObject.SetActive(false);
							}
							
							if(openoption)
							{
								openoption = false;
								option.gameObject.SetActive(false);
							}
							
							friendInfo.list.Remove(curSelectFriendItem.mSN);
							curSelectFriendItem = null;
							InitAll();
						}
					});
				});
		}
	}
	
	void OnClickDuihua()
	{
		if(curSelectFriendItem != null)
		{
			Window<ChatExWnd>.instance.OpenToSiliao(curSelectFriendItem.mFiie.Name);
		}
	}
	
	void OnClickQiecuo()
	{
		if(curSelectFriendItem != null)
		{
			Window<SystemInfoWnd>.instance.Open(shifouhehaoyoujinxingqiecuo,
				delegate()
				{
					// The loading screen stays up on success while the combat loads, and is hidden
					// only when the server returns an error.
					Window<DataLoadingWnd>.instance.Show();
					Client.ExecuteEx(new NormalCombatInitRequest(curSelectFriendItem.mSN),
					delegate(string err, Response response) 
					{
						if(string.IsNullOrEmpty(response.error))
	                	{
	                    	Singleton<CombatManager>.instance.Init(response.data);
	                    	Global.OnLoadCombat();
	                	}
	                	else
	                	{
		                   Window<DataLoadingWnd>.instance.Hide();
		                    Window<SystemInfoWnd>.instance.Open(response.error);
	                	}
					});
				});
		}
	}
	
	void OnClickXinxi()
	{
		if(curSelectFriendItem != null)
		{
			OpenInfo(curSelectFriendItem.transform.localPosition,curSelectFriendItem.mFiie);
		}
	}
	
	void OnClickAdd()
	{
		Window<AddFriendWnd>.instance.OnOpen();
	}
	
	void OnClickLeft()
	{
		// Each page change refetches the whole friend record rather than only redrawing from the
		// cached list.
		if(pageindex > 1)
		{
			pageindex--;
			UpdateAll();
		}
	}
	
	void OnClickRight()
	{
		if(pageindex < pagecount)
		{
			pageindex++;
			UpdateAll();
		}
	}
}
