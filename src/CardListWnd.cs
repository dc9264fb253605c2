/*
 * Shows a grid of cards the player has just received and offers three ways out: keep buying, go to
 * the bag, or trade through the chang_zuanshi server request. Open clears the grid, lays out the
 * buttons from StoreItem.buyId and shows a loading window. Half a second later InitAll hides that
 * window and fills the grid card by card. Close resets StoreItem.nengLiangCards and plays the
 * window's hide tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using AnimationOrTween;

/// <summary>
/// Server call that sends no parameters; its reply is read as MyData.
/// </summary>
internal class ChangZuanShiRequest : ApiRequest
{
	public ChangZuanShiRequest() : base("chang_zuanshi")
	{
	}
	
	public override void GetApiParams (IDictionary<string, string> dict)
	{
	}
}

/// <summary>
/// Reply of the exchange: num is added to the user's Masonry, and nengliang is subtracted from the
/// NengliangCard count.
/// </summary>
class MyData
{
	public int num {get;set;}
	public int nengliang{get;set;}
}

public class CardListWnd : Window<CardListWnd>
{
	
	public delegate void OnClickKeepDelegate();
	OnClickKeepDelegate mKeepDelegate;
	public UIGrid grid;
	public UIDraggablePanel dragPanel;
	List<SmartInt> mCards;
	
	public string zuanshiStr;
	public UIPanel  btnPan;
	public GameObject buyBtn;
	public GameObject bagBtn;
    public GameObject dicBtn; 

	public void Open(List<SmartInt> cards, OnClickKeepDelegate keepDelegate)
	{
		mCards = cards;
		mKeepDelegate = keepDelegate;
		UIHelper.TweenPlay(gameObject, Direction.Reverse);
		Window<DataLoadingWnd>.instance.Show();

        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        setBtn();
		// InitAll runs 0.5 s later, so the loading window stays up for at least that long.
		Invoke("InitAll",0.5f);
	}
	
	private void InitAll()
	{
		Window<DataLoadingWnd>.instance.Hide();
		LoadCards(mCards,0);	
		dragPanel.ResetPosition();
	}
	private void Close()
	{
		StoreItem.nengLiangCards = 0;
		UIHelper.TweenPlay(gameObject, Direction.Forward);
	}
	
	private void OnClickBack()
	{
		foreach (Transform child in grid.transform)
        {
            // Children are destroyed after 0.5 s, which leaves them visible while Close plays the
            // hide tween.
            Destroy(child.gameObject , 0.5f);
        }
        Close();
	}
	
	private void setBtn()
	{
		dicBtn.transform.localPosition = new Vector3(308,-238,0); 
		buyBtn.transform.localPosition = new Vector3(-227,-238,0);
		bagBtn.transform.localPosition = new Vector3(45,-238,0); 
		Debug.Log("==========my bugid=============== "+StoreItem.buyId);
		// Only buyId 2 or 4 keeps the third button. Otherwise it is moved far off to x=2000, and
		// the other two shift right by 100, from -227 and 45 to -127 and 145.
		if(StoreItem.buyId != 2 && StoreItem.buyId != 4)
		{
            dicBtn.transform.localPosition = new Vector3(2000,0,0);
			buyBtn.transform.localPosition = new Vector3(-127,-238,0);
			bagBtn.transform.localPosition = new Vector3(145,-238,0);
		}
	}
	private void OnClickKeepBuy()
	{
		if (mKeepDelegate != null)
		{
			mKeepDelegate();
			// Cleared after the call, so a second click does nothing until Open supplies a new
			// delegate.
			mKeepDelegate = null;
		}
	}
	
	private void onClickZuanshi()
	{
		Debug.Log("=======zuan  shi  click=========");
		Window<SystemInfoWnd>.instance.Open(string.Format(zuanshiStr), delegate()
		{
			Client.ExecuteEx(new ChangZuanShiRequest(), 
				delegate (string err, Response response) 
				{
				    if (!string.IsNullOrEmpty(response.error))
				    {
					    Window<SystemInfoWnd>.instance.Open(response.error);
				    }
				    else
				    {
					    Debug.Log("============zuanshi    success==========");
					    MyData reply = response.Parse<MyData>();
                        UserInfo userInfo = Singleton<UserInfoManager>.instance.userInfo;
                        userInfo.Masonry = userInfo.Masonry + reply.num;
					    CardGroupData cardGroupData = Singleton<UserInfoManager>.instance.cardGroupData;
					    cardGroupData.NengliangCard = cardGroupData.NengliangCard - reply.nengliang ;
					    StoreItem.nengLiangCards = 0;
					
                        Close();
				    }
				});
			
		},delegate ()
		{
							
		});
	}
	
	private void onClickBag()
	{
		Close();
		
		Debug.Log("==========bei  bao click============");
	}
    
	/// <summary>
	/// Adds cards recursively in list order; once index passes the end, the grid is told to
	/// reposition.
	/// </summary>
	void LoadCards(List<SmartInt> cards , int index)
	{
		if(index >= cards.Count)
		{
			grid.repositionNow = true;
            return;
		}
		SmartInt id = cards[index];
		
		CardData cardData = CardDataManager.Instance.GetNewItem((int)id);
		if (cardData != null)
		{
			AddCard(cardData);
			LoadCards(cards,++index);
		}
	}
	private void AddCard(CardData carddata)
	{
		CTCard card = Card.Create<CTCard>(carddata);
		card.transform.parent = grid.transform;
		card.name = carddata.ID.ToString();
		card.transform.localScale = Vector3.one;
		card.transform.localPosition = Vector3.zero;
	}
}
