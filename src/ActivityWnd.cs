/*
 * Fetches the activity list from the server and shows it in this window. Open plays the window
 * tween in reverse and sends a GetActivityRequest. On success, the reply is parsed into
 * activities: the first entry's description becomes the title, and one grid item is added for each
 * later entry. A click schedules every grid child for destruction after half a second and plays
 * the tween forward.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityWnd : Window<ActivityWnd>
{
	public UIGrid grid;
	public UILabel label_title;
	List<ActivityListInfo> activities;
	public void Open()
	{
		InitAll();
	}

	void InitAll()
	{
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);
		getInfo ();
	}

 void getInfo(){
		Debug.Log ("===========get  activity   info=============");
		Client.ExecuteEx(new GetActivityRequest(),
		                 (string err, Response response) =>
		                 {
			// Only response.error is checked; when it is set, the message goes to the system info
			// window and the list is left unchanged.
			if(!string.IsNullOrEmpty(response.error))
			{
				Debug.Log (response.error);
				Window<SystemInfoWnd>.instance.Open (response.error);
				return;
			}
			Debug.Log ("===========is have  activity============="+response.data);
			activities = response.Parse<List<ActivityListInfo>>();
			setItem();	//open UI
		});
	}

	public void setItem(){
	    // Entry 0 is used only as the title, so the loop below starts at index 1.
	    label_title.text=activities[0].Desc;

	    for(var i=1;i<activities.Count;i++){
		    GameObject  item= ActivityItem.Create(activities[i]);
		    Debug.Log("============clone=========== "+ item);
			item.transform.parent = grid.transform;
			item.transform.localPosition=Vector3.zero;
			item.transform.localScale= Vector3.one;
	     }
	    // The grid is re-laid out only after all items are parented.
	    grid.repositionNow = true;
	}

	public void OnClick()
	{
		foreach(Transform item in grid.transform)
		{
			Destroy(item.gameObject,0.5f);
		}
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Forward);
	}

}
