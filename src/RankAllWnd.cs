/*
 * Shows the full leaderboard. Open shows a loading overlay and requests all ranks. The callback
 * then parents one AllUserRankInfoItem per entry under the grid, shows this window and closes
 * RankWnd's rank panel. Close plays the hide tween, reopens that panel and destroys the rows. Each
 * row is named with its zero-padded list index: OnClickSelectedUser parses that name back, and
 * SetScrollBar picks the grid child by that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankAllWnd : Window<RankAllWnd>
{
    public UIGrid grid;
    public UIDraggablePanel draggablePanel;
    public UILabel label_rank;

    SmartInt myIndex;
    /// <summary>
    /// This is a 0-based row index, which SetScrollBar uses as the grid child position.
    /// </summary>
    SmartInt selectedIndex;

    List<AllUserRankInfo> mAllRanks = new List<AllUserRankInfo>();

    public void Open()
    {
        Window<DataLoadingWnd>.instance.Show();
        InitAll();
    }

    public void Close()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        Window<RankWnd>.instance.OpenRankPanel();

        foreach (Transform t in grid.transform)
        {
            // The rows stay in place for 0.5 seconds before they are destroyed.
            Destroy(t.gameObject, 0.5f);
        }
    }

    void InitAll()
    {
        // The stored rank is shown first. The loop below overwrites it if the local user appears
        // in the list.
        label_rank.text = string.Format(label_rank.cacheText, Singleton<UserInfoManager>.instance.MyRankInfo.Rank.ToString());

        Client.ExecuteEx(new GetUserRankAllRequest(), delegate(string err, Response response)
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<DataLoadingWnd>.instance.Hide();
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Debug.Log(response.data);

                mAllRanks = response.Parse<List<AllUserRankInfo>>();

                for (int i = 0; i < mAllRanks.Count; i++)
                {
                    // Rank is the list index plus one, and "D4" pads the name, so index 7 becomes
                    // rank 8 in an object named "0007".
                    GameObject go = AllUserRankInfoItem.Create(mAllRanks[i], i + 1);
                    go.name = i.ToString("D4");//非常重要
                    go.transform.parent = grid.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;

                    // When the local user is found, the stored rank becomes i + 1 and the label is
                    // refreshed.
                    if (mAllRanks[i].SN == Singleton<UserInfoManager>.instance.userInfo.SN)
                    {
                        Debug.Log(" in top 50");
                        Singleton<UserInfoManager>.instance.MyRankInfo.Rank = i + 1;
                        label_rank.text = string.Format(label_rank.cacheText, Singleton<UserInfoManager>.instance.MyRankInfo.Rank.ToString());
                    }
                }
                if (mAllRanks.Count > 0)
                {
                    grid.repositionNow = true;
                }

                UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
                Window<RankWnd>.instance.CloseRankPanel();
                Window<DataLoadingWnd>.instance.Hide();
            }
        });
    }

    void OnClickFirst()
    {
        selectedIndex = 0;
        SetScrollBar();
    }

    void OnClickMy()
    {
        Debug.Log("=========myRank==========" + Singleton<UserInfoManager>.instance.MyRankInfo.Rank);
        // Ranks above 50 do nothing; otherwise rank 5, for example, selects row index 4.
        if (Singleton<UserInfoManager>.instance.MyRankInfo.Rank > 50) return;
        selectedIndex = Singleton<UserInfoManager>.instance.MyRankInfo.Rank - 1;
        SetScrollBar();
    }
    void OnClickSelectedUser(GameObject go, bool state)
    {
        // Toggles the row's highlight and reads its index back from the name, so "0012" parses to
        // 12.
        go.GetComponent<AllUserRankInfoItem>().selected_go.SetActive(state);

        selectedIndex = int.Parse(go.name);
    }

    void SetScrollBar()
    {
        Transform selectTransform = grid.transform.GetChild(selectedIndex);
        Vector3 pos = selectTransform.localPosition;

        // The target is the row's distance from the grid origin minus 340, with a floor of -71,
        // and the panel then springs to it at strength 10. A row at y = -500 gives 160; a row at y
        // = -100 gives -240, which is raised to -71.
        float value = Mathf.Abs(pos.y) - 340;
        if (value < -71) value = -71;
        SpringPanel.Begin(draggablePanel.gameObject, new Vector3(draggablePanel.transform.localPosition.x, value, draggablePanel.transform.localPosition.z), 10);
    }
}
