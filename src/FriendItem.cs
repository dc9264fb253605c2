/*
 * One entry in the friend list. SetSN stores a player SN and requests that player's extended info.
 * Show then fills name, level and head, and turns on two markers from FriendWnd's friendInfo
 * lists: one when the SN is in mygifts, one when it is in newfriends. Clicking opens FriendWnd's
 * option panel for the entry, and for a new friend it tells the server, then drops the SN from
 * newfriends and hides the marker.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour {

	/// <summary>
	/// 玩家代号
	/// </summary>
	public int mSN = -1;
	
    public UILabel label_name;
    public UILabel label_lv;
    public UISprite sprite_head;
    public UISprite sprite_str;
    public FriendItemInfoEx mFiie;
	
	public UISprite sprite_new;
	
	private bool isnew = false;
	

    public void SetSN(int sn)
    {
        mSN = sn;
        Client.ExecuteEx(new GetFriendItemInfoExRequest(mSN), delegate(string err, Response response)
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                // Errors here are only logged, whereas the add-friend window opens SystemInfoWnd.
                Debug.Log(response.error);
            }
            else
            {
                Debug.Log(response.data);
                mFiie = response.Parse<FriendItemInfoEx>();
                Show();
            }
        });
    }

    private void Show()
    {
        label_name.text = mFiie.Name;
        label_lv.text = string.Format(label_lv.cacheText, mFiie.Lv.ToString());
        bool giftToCollect = false;
        // The gift marker shows when this SN appears anywhere in friendInfo.mygifts.
        if(Window<FriendWnd>.instance.friendInfo.mygifts.IndexOf(mSN)>=0)
        {
            giftToCollect = true;
        }
        sprite_str.enabled = giftToCollect;
		
		// isnew follows the list for the friend shown; it is cleared after the server confirms on click.
		isnew = Window<FriendWnd>.instance.friendInfo.newfriends.IndexOf(mSN) >= 0;
		
		sprite_new.enabled = isnew;

        CardData cd = CardDataManager.Instance.GetNewItem(mFiie.Head);
        if (cd != null)
        {
            sprite_head.atlas = cd.GetHeadAtlas();
            sprite_head.spriteName = cd.GetIconName();
        }
    }

    private void OnClick()
    {
        Window<FriendWnd>.instance.OpenOption(this);
		
		if(isnew)
		{
			Client.ExecuteEx(new CannelNewFriendRequest(mSN), delegate(string err, Response response)
	        {
	            if (!string.IsNullOrEmpty(response.error))
	            {
	                Window<SystemInfoWnd>.instance.Open(response.error);
	            }
	            else
	            {
					// The local list and marker change only after the server reports success.
					Window<FriendWnd>.instance.friendInfo.newfriends.Remove(mSN);
					
					isnew = false;
					
					sprite_new.enabled = isnew;
	            }
	        });
		}
    }
}
