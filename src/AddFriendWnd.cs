/*
 * Drives the add-friend window. Opening it plays its tween and fills the grid with entries for a
 * random set of player SNs from the server. Find and refresh replace the grid's entries with the
 * results of a text search or a new random set. Each entry fetches its own details, and clicking
 * one stores it in selectedFriendItem for the add button. A successful add passes the SN to
 * FriendWnd, and an error from any call opens SystemInfoWnd with the server's message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 添加好友
/// </summary>
public class AddFriendWnd : Window<AddFriendWnd>
{
    public UIInput input_text;
    public UIGrid grid;

    /// <summary>
    /// Set by AddFriendItem.OnClick; it stays null until an entry is clicked, so the add button
    /// does nothing before then.
    /// </summary>
    public AddFriendItem selectedFriendItem;
    void Start()
    {
    }

    void Update()
    {

    }

    public void OnOpen()
    {
        // Plays the tween in the direction opposite to OnClickBack.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);

        Client.ExecuteEx(new RandonFindFriendRequest(), delegate(string err, Response response)
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Debug.Log(response.data);
                List<int> sns = response.Parse<List<int>>();
                Show(sns);
            }
        });
    }

    private void OnClickBack()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);

        foreach (Transform trans in grid.transform)
        {
            // Entries are destroyed 0.5 seconds later, so they stay in place while the closing
            // tween runs.
            GameObject.Destroy(trans.gameObject, 0.5f);
        }
    }

    /// <summary>
    /// 寻找好友
    /// </summary>
    private void OnClickFind()
    {
        // An empty search box sends no request.
        if (string.IsNullOrEmpty(input_text.text))
        {
            return;
        }

        Client.ExecuteEx(new FindFriendRequest(input_text.text), delegate(string err, Response response)
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Debug.Log(response.data);
                List<int> sns = response.Parse<List<int>>();
                StartCoroutine(DelayShow(sns));
            }
        });
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the old children are still under
    /// the grid right after the loop. Waiting 0.1 seconds lets them go before Show adds new ones
    /// and the grid repositions.
    /// </summary>
    private IEnumerator DelayShow(List<int> sns)
    {
        foreach (Transform item in grid.transform)
        {
            GameObject.Destroy(item.gameObject);
        }
        yield return new WaitForSeconds(0.1f);
        Show(sns);
    }

    private void Show(List<int> sns)
    {
        for (int i = 0; i < sns.Count; i++)
        {
            AddFriendItem item = AddFriendItem.Create(sns[i]);
            item.transform.parent = grid.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            // Sharing the grid as the radio root groups all entries' checkboxes, so only one stays
            // checked.
            item.checkbox.radioButtonRoot = grid.transform;
        }
        // Asks the grid to lay out its children again on its next update.
        grid.repositionNow = true;
    }

    private void OnClickAddFriend()
    {
        if (selectedFriendItem != null)
        {
            // The SN is kept here, so a later selection before the reply does not change it.
            int sn = selectedFriendItem.SN;
            Client.ExecuteEx(new AddFriendRequest(sn), delegate(string err, Response response)
            {
                if (!string.IsNullOrEmpty(response.error))
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
                else
                {
                    Window<FriendWnd>.instance.AddFriend(sn);
                }
            });
        }
    }

    private void OnClickRefresh()
    {

        // Same random fill as OnOpen, but the grid is emptied first through DelayShow.
        Client.ExecuteEx(new RandonFindFriendRequest(), delegate(string err, Response response)
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Debug.Log(response.data);
                List<int> sns = response.Parse<List<int>>();
                StartCoroutine(DelayShow(sns));
            }
        });
    }
}
