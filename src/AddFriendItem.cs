/*
 * A list entry for one player found by a friend search. Create instantiates the AddFriendItem
 * prefab and stores the player's SN. Start then asks the server for that player's extended info,
 * and Show fills the labels and head icon from the reply. Clicking the entry records it as
 * AddFriendWnd's selected item, and the window reads that item when adding a friend. Two small
 * request classes for the find and random-find calls sit beside it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddFriendItem : MonoBehaviour
{
    /// <summary>
    /// 玩家代号
    /// </summary>
    public int SN = 0;
    public UILabel label_name;
    public UILabel label_lv;
    public UILabel label_shenglv;
    public UILabel label_rank;
    public UISprite sprite_head;
    public UICheckbox checkbox;

    private FriendItemInfoEx mFiie;

    /// <summary>
    /// SN is set here, before Start runs, because Start sends it to the server.
    /// </summary>
    public static AddFriendItem Create(int sn)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("AddFriendItem")) as GameObject;
        AddFriendItem item = go.GetComponent<AddFriendItem>();
        item.SN = sn;
        return item;
    }

    void Start()
    {
        // The reply comes back through the callback, so Show runs only after the server answers;
        // until then this script leaves the labels untouched.
        Client.ExecuteEx(new GetFriendItemInfoExRequest(SN), delegate(string err, Response response)
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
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
        // Each label's format pattern comes from its cacheText, and the value is inserted into
        // that pattern.
        label_name.text = string.Format(label_name.cacheText, mFiie.Name);
        label_lv.text = string.Format(label_lv.cacheText, mFiie.Lv.ToString());
        // Win rate uses integer division and truncates, e.g. Win 7 of Count 9 gives 700 / 9 = 77,
        // shown as "77%"; a Count of zero shows "0%" without dividing.
        label_shenglv.text = string.Format(label_shenglv.cacheText, mFiie.Count > 0 ? (mFiie.Win * 100 / mFiie.Count).ToString() + "%" : "0%");//胜率
        label_rank.text = string.Format(label_rank.cacheText, mFiie.Rand.ToString());
        // When no card data exists for the Head id, the head sprite is left unchanged.
        CardData cd = CardDataManager.Instance.GetNewItem(mFiie.Head);
        if (cd != null)
        {
            sprite_head.atlas = cd.GetHeadAtlas();
            sprite_head.spriteName = cd.GetIconName();
        }
    }

    private void OnClick()
    {
        // This only records the selection; AddFriendWnd.OnClickAddFriend sends the add request for
        // it.
        Window<AddFriendWnd>.instance.selectedFriendItem = this;
    }
}

public class FindFriendInfo
{
    public string n { get; set; }

    public int l { get; set; }

    public int s { get; set; }

    public int r { get; set; }
}

/// <summary>
/// 寻找好友
/// </summary>
class FindFriendRequest : ApiRequest
{
    private string mStr;
    /// <summary>
    /// The search text is sent as the single "str" parameter of the find_friends call.
    /// </summary>
    public FindFriendRequest(string str)
        : base("find_friends")
    {
        this.mStr = str;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["str"] = mStr;
    }
}

/// <summary>
/// 随机寻找好友
/// </summary>
class RandonFindFriendRequest : ApiRequest
{
    public RandonFindFriendRequest()
        : base("randonfind_friends")
    {

    }

    /// <summary>
    /// The randonfind_friends call carries no parameters.
    /// </summary>
    public override void GetApiParams(IDictionary<string, string> dict)
    {
    }
}
