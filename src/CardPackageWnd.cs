/*
 * Plays a card-pack opening. Open shows a TCWnd prompt whose callback opens CardsInfoWnd with
 * carIDsList and subscribes CardAnimation to its close. CardAnimation sends a request that appends
 * the ids to Cards and NewCards on success, while twenty card copies fly, shrink and fade out.
 * IntoGrid then pulses the map or main-menu target, closes the window and advances the guide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardPackageWnd : Window<CardPackageWnd>
{
	FinishDelegate mFinishDelegate;

	public delegate void FinishDelegate();

	public GameObject cardPrefab;
	public Transform mapTarget;

	public Transform mainManuTarget;

	public List<Transform> cardsList = new List<Transform>();
	/// <summary>
	/// 卡牌组ID列表
	/// </summary>
	public List<SmartInt> carIDsList;
	public string tcwndOpenStr;//tcw窗口“点击去拆开”字符串
	public void Open()
	{
		Window<TCWnd>.instance.Open(() => 
		{ClickPackage(null);},tcwndOpenStr);
		UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Reverse);
	}
	void Close()
	{
		// The finish callback is cleared right after it runs, so it fires at most once per
		// assignment.
		if (mFinishDelegate != null)
		{
			mFinishDelegate();
			mFinishDelegate = null;
		}

		UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Forward);
	}
	void ClickPackage(GameObject go)
	{
		print("点击卡牌包! 展示卡牌");
		Window<CardsInfoWnd>.instance.closeDelegate += CardAnimation;
		Window<CardsInfoWnd>.instance.Open(carIDsList);
	}
	void CardAnimation()
	{
		Client.ExecuteEx(new WriteShenmijiangliRequest(),(err,response)=>
		{
			if(!string.IsNullOrEmpty(err))
			{
				print(err);
				return;
			}
			if(!string.IsNullOrEmpty(response.error))
			{
				print(response.error);
				return;
			}
			print(response.data);
			Singleton<UserInfoManager>.instance.cardGroupData.Cards.AddRange(carIDsList);
			Singleton<UserInfoManager>.instance.cardGroupData.NewCards.AddRange(carIDsList);
		});
		print("卡牌动画");
		cardsList.Clear();
		// All twenty copies start at the window's origin at 1.5 scale; the second loop moves them.
		for (int i = 0; i < 20; i++)
		{
			Transform card = (Instantiate(cardPrefab) as GameObject).transform;
			card.parent = transform;
			card.localPosition = Vector3.zero;
			card.localScale = Vector3.one*1.5f;
			card.name = i.ToString();
			cardsList.Add(card);
		}
		for (int i = 0; i < 20; i++)
		{
			// Cards launch 0.1 s apart: card 5 starts at 0.6 s and is destroyed at 1.3 s, just
			// before its 0.8 s path ends.
			float delay = 0.1f+i*0.1f;
			Vector3[] path = new Vector3[3];
			path[0] = cardsList[i].position;
			// Each card's z shifts by -0.002 per index, so the copies do not share one depth along
			// the path.
			path[1] = new Vector3(0.55f,0.25f,transform.position.z-i*0.002f);
			path[2] = new Vector3(1.11f,0.241f,transform.position.z-i*0.002f);
			
			iTween.MoveTo(cardsList[i].gameObject,iTween.Hash("path",path,"time",0.8f,"delay", delay,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(cardsList[i].gameObject,iTween.Hash("scale",Vector3.one*0.2f,"time",1f,"delay", delay,"easetype",iTween.EaseType.easeOutCirc));
			cardsList[i].GetChild(0).GetComponent<TweenAlpha>().to = 0.3f;
			cardsList[i].GetChild(0).GetComponent<TweenAlpha>().delay = delay;
			Destroy(cardsList[i].gameObject, 0.7f+delay);
		}
		StartCoroutine(IntoGrid());
		// Unsubscribing keeps later CardsInfoWnd closes from replaying the animation and the
		// request.
		Window<CardsInfoWnd>.instance.closeDelegate -= CardAnimation;
	}
	IEnumerator IntoGrid()
	{
		// The 2.5 s wait lets the last card, which has a 2.0 s delay, cover most of its path
		// before the target pulses.
		yield return new WaitForSeconds(1.5f+1f);
		if(MapWnd.isOpen)
		{
			mapTarget.localScale = Vector3.one * 0.5f;
			iTween.ScaleTo(mapTarget.gameObject,iTween.Hash("scale",Vector3.one,"time",1.5f,"easeType",iTween.EaseType.easeOutElastic));
		}else{
			mainManuTarget.localScale = Vector3.one * 0.5f;
			iTween.ScaleTo(mainManuTarget.gameObject,iTween.Hash("scale",Vector3.one,"time",1.5f,"easeType",iTween.EaseType.easeOutElastic));
		}
		// Close runs the finish callback half a second into the pulse, and the guide step follows
		// half a second after that.
		yield return new WaitForSeconds(0.5f);
		Close();
		yield return new WaitForSeconds(0.5f);
		Window<OnlyClickTipsWnd>.instance.IntoGuid();
	}
}
