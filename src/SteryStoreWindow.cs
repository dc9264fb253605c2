/*
 * Runs the mystery shop that may appear after a won normal fight in a level or in the climbing
 * tower. SteryStoreWindow.GetRandomEvent checks the fight state and asks the server for offers. On
 * success, ShowSay shows an NPC line; closing it opens the window, and half a second later
 * ReceiveSome creates one SteryStoreItem per offer in the grid. Each item looks up its card, lays
 * out its face by card type and star count, and buys the card with a second server request,
 * deducting Masonry locally on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AnimationOrTween;

/// <summary>
/// One offer as parsed from the server reply: a card id and its price in Masonry.
/// </summary>
public class SteryStoreData
{
	public int id {get;set;}
	public int masonry{get;set;}
}

public class SteryStoreItem : MonoBehaviour
{
	public UILabel label_name;
	public UILabel label_consoum;
	
	public UISprite sprite_card_icon;
	public UISprite sprite_kuang;
	public UISprite sprite_type;
	public Transform grid;
	public UILabel label_atk;
	public UILabel label_def;
	public UILabel label_cost;
	public bool onclickbuy = false;
	public GameObject buybutton1;
	public GameObject button2;
	public GameObject background2; 
	public string isbugStr;
	private CardData cardData;
    public SteryStoreData mMsd;
	
	/// <summary>
	/// Returns the GameObject rather than the component; the fields are filled later, in Start,
	/// through InitItem.
	/// </summary>
	public static GameObject Create(SteryStoreData msd)
	{
		GameObject obj = Instantiate(Resources.Load("MysteryStoreItem")) as GameObject;
		SteryStoreItem item = obj.GetComponent<SteryStoreItem>();
		item.mMsd = msd;
	    return obj;
	}
	
	void Start()
	{
		InitItem();
	}
	
	
	public void InitItem()
	{
		cardData = CardDataManager.Instance.GetNewItem(mMsd.id);
		
		label_name.text = cardData.Name;
		label_consoum.text = mMsd.masonry.ToString();
		// The order of Type values decides the frame: up to Monster is a monster, up to MagicSpell
		// is a spell, and anything above that is a trap.
		if (cardData.Type <= (int)CardDataType.Monster)
		{
			SetMonsterCardDisplay();
			// The star row shifts left 4 units per extra star, so Star 3 gives x = 15 - 8 = 7.
			// Spell and trap rows lack the 15 offset and give -8.
			grid.transform.localPosition = new Vector3(15+(cardData.Star - 1)*-4, 66, 0);
			label_atk.text = string.Format(label_atk.cacheText, cardData.Atk);
			label_def.text = string.Format(label_def.cacheText, cardData.Def);
			sprite_kuang.spriteName = "Monster_kuang";
		}
		else if (cardData.Type <= (int)CardDataType.MagicSpell)
		{
			SetMagicTrapCardDisplay();
			grid.transform.localPosition = new Vector3((cardData.Star - 1)*-4, 66, 0);
			sprite_kuang.spriteName = "magic_kuang";
		}
		else
		{
			SetMagicTrapCardDisplay();
			grid.transform.localPosition = new Vector3((cardData.Star - 1)*-4, 66, 0);
			sprite_kuang.spriteName = "xianjing_kuang";
		}
		
		if (grid != null)
	    {
		    // Shows the first Star children and hides the rest; for example, Star 3 with five
		    // children leaves children 0 to 2 visible.
		    for (int i = 0; i < grid.childCount; i++)
		    {
			    if (cardData.Star > i)
				    grid.GetChild(i).gameObject.SetActive(true);
			    else
				    grid.GetChild(i).gameObject.SetActive(false);
		    }
	     }
		
		// These plain numbers are written for every card type, so for monsters they take the place
		// of the formatted texts set above.
		label_atk.text = cardData.Atk.ToString();
		label_def.text = cardData.Def.ToString();
		label_cost.text = cardData.Cost.ToString();
		
		cardData.Setting(sprite_card_icon,sprite_kuang,sprite_type);
	}
	
	void SetMonsterCardDisplay()
	{
		label_atk.gameObject.SetActive(true);
		label_def.gameObject.SetActive(true);
		sprite_type.gameObject.SetActive(true);

		sprite_card_icon.transform.localPosition = new Vector3(1, -15, 1);
	}
	
	void SetMagicTrapCardDisplay()
	{
		label_atk.gameObject.SetActive(false);
		label_def.gameObject.SetActive(false);
		sprite_type.gameObject.SetActive(false);
		sprite_card_icon.transform.localPosition = new Vector3(0, -2, 1);
	}
	
	
	//点击buy
	private void OnClickBuy(GameObject go)
	{
        // Checked locally before contacting the server. When the balance is short, the prompt's
        // confirm action opens the recharge page.
        if (Singleton<UserInfoManager>.instance.userInfo.Masonry < mMsd.masonry)
         {//没有足够的砖石购买
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi,
            delegate ()
            {//直接跳转到充值中心
               Window<StoreWnd>.instance.OpenRecharge();
            });
            return;
        }
        onclickbuy = true;
                
			Client.ExecuteEx(new GetbuyRandomEventquest((int)cardData.ID), delegate (string err, Response response) 
			{
				
				if (!string.IsNullOrEmpty(err))
				{

				}
				else
				{
					if (string.IsNullOrEmpty(response.error))
			        {
						// Rechecked so that the local deduction never takes Masonry below zero.
						if(Singleton<UserInfoManager>.instance.userInfo.Masonry >= mMsd.masonry)
					    {
						    Debug.Log(response.data);
				            Window<SystemInfoWnd>.instance.Open("购买成功");
						    UserInfo userinfo = Singleton<UserInfoManager>.instance.userInfo;
						    userinfo.Masonry = userinfo.Masonry - mMsd.masonry;

				            // The button is disabled both at the collider and in the UIButton, and
				            // its label becomes isbugStr wrapped in NGUI's white colour tags.
				            button2.collider.enabled = false;
					        button2.GetComponent<UIButton>().isEnabled = false;

				            button2.GetComponentInChildren<UILabel>().text = "[FFFFFF]" + isbugStr + "[-]";
					        // The card id goes into both the owned list and the new-card list.
					        Singleton<UserInfoManager>.instance.cardGroupData.Cards.Add(mMsd.id);

					        Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Add(mMsd.id);
					    }
				    
			    }
				else 
			    {
					// A server-side refusal allows buying again and shows the error text.
					onclickbuy = false;
					Debug.Log (response.data);
					Debug.Log (response.error);
					Window<SystemInfoWnd>.instance.Open(response.error);
			    }
			}
			});
				
	}
	
	void Show()
	{
		Window<CardsInfoWnd>.instance.Open(cardData.ID);
	}
}

public class GetRandomEventRequest : ApiRequest
{
	public GetRandomEventRequest() : base("get_RandomEvent")
	{
	}
	
	public override void GetApiParams (IDictionary<string, string> dict)
	{
	}
}
public class GetbuyRandomEventquest : ApiRequest
{
	string mID;
	public GetbuyRandomEventquest(int id):base("get_buyRandomEvent")
	{
		mID = string.Empty;
		mID = id.ToString();
	}
	
	public override void GetApiParams (IDictionary<string, string> dict)
	{
		// The id is sent as its decimal string under the key id.
		dict["id"] =mID;
		
	}
}

public class SteryStoreWindow : Window<SteryStoreWindow>
{	
	public UIGrid grid;
	public GameObject itemPrefab;
    public int id;
	public string say;
	public string npcname1;

    private bool first;
	
	private List<SteryStoreData> mysteryData;
	
	/// <summary>
	/// Static, so other code can see whether the shop window is showing; Open sets it and Close
	/// clears it.
	/// </summary>
	public static bool isOpen = false;
	public void GetRandomEvent()
	{
        // Only one mystery-shop request per window instance; one that fails to reach the server
        // resets first, so a later win asks again.
        if(first)return;
        UnityEngine.Debug.Log("================GetRandomEvent=====================");
        UnityEngine.Debug.Log("ClimbingTowerWnd.IsCTCombat=========== " + ClimbingTowerMaster.IsCombat);
        UnityEngine.Debug.Log("ClimbingTowerWnd.islevel=========== " +LevelInfoWnd.isLevel);
        // Needs a finished climbing-tower combat or level fight. Both flags are then cleared at
        // once, even if a later check returns, so each fight gets one chance.
        if(!ClimbingTowerMaster.IsCombat && !LevelInfoWnd.isLevel)
        {
            UnityEngine.Debug.Log("===============not level and combat fight================");
            return;
        }
        if(ClimbingTowerMaster.IsCombat)
        {
          ClimbingTowerMaster.IsCombat = false;
        }
        if(LevelInfoWnd.isLevel)
        {
		LevelInfoWnd.isLevel = false;
        }
		// Also requires Guide to be at least 11, a NORMAL combat type and a won fight
		// (upLevelResult).
		if(Singleton<UserInfoManager>.instance.userInfo.Guide < 11)
        {
          UnityEngine.Debug.Log("===============guide <11  ================");
          return;
        }
        if(Singleton<CombatManager>.instance.combatType ==  CombatType.NORMAL)
        {
        }
        else
        {
           UnityEngine.Debug.Log("===============not normal fight ================");
           return;
        }
        if(!Singleton<UserInfoManager>.instance.upLevelResult)
        {
		    UnityEngine.Debug.Log("=====================upLevelResult================ "+Singleton<UserInfoManager>.instance.upLevelResult);
            UnityEngine.Debug.Log("===============lose================");
            return;
        }  
        first = true;
            Client.ExecuteEx(new GetRandomEventRequest(), delegate (string err, Response response) 
			{
				if (!string.IsNullOrEmpty(err))
				{
					first = false;
				}
				else
				{
					// A server error only logs, and first stays set.
					if (!string.IsNullOrEmpty(response.error))
			        {
						Debug.Log (response.error);
						Debug.Log (response.data);
			        }
				else 
			    {
					Debug.Log("=============succes========================");
                   
					// The tower's dice is hidden while the shop is up and shown again in Close.
					if(Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
					{
						Window<ClimbingTowerWnd>.instance.DiceVisable(false);
					}
					
					if (response.data != null)
				    {
					    mysteryData = response.Parse<List<SteryStoreData>>();
					
					    ShowSay();
				    } 
			    }
			}
			});
	}
	public void ShowSay()
	{
		// Builds a one-entry dialogue; the shop opens only from the dialogue's close callback.
		SayInfo sayInfo = new SayInfo();
		sayInfo.say1 = new List<SayData>();
		
		SayData npcSay = new SayData();
		npcSay.Icon = new SpriteInfoBase();
		npcSay.Icon.Atlas = "60001";
		npcSay.Icon.Name = "6004";
		npcSay.Pos = 0;
		npcSay.Name =npcname1;
		npcSay.Say = say;
		sayInfo.say1.Add(npcSay);
		
		Window<SayWnd>.instance.Open(sayInfo, delegate()
        {
            Open();
		});
		
	}
	
	
	public void ReceiveSome()
	{
		for(int i = 0; i < mysteryData.Count; i++)
		{
			GameObject item = SteryStoreItem.Create(mysteryData[i]);
			item.transform.parent = grid.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.name = mysteryData[i].id.ToString();
		}
		
        grid.repositionNow = true;
		
	}
	
	private void Open()
	{
		isOpen = true;
		Debug.Log("MysteryStoreWindow isOpen " + isOpen);
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
		// Items are created 0.5 s after the open tween starts.
		Invoke("ReceiveSome",0.5f);
	}
	
	private void Close()
	{
		isOpen = false;
		
		if(Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
		{
			Window<ClimbingTowerWnd>.instance.DiceVisable(true);
		}
		Debug.Log("MysteryStoreWindow isOpen " + isOpen);
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
		
	}
}
