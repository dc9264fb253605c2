/*
 * Builds and fills one leaderboard row. Create instantiates the "AllUserRankInfoItem" prefab from
 * Resources and stores the row data and position, and Unity's later Start call renders them. Each
 * label is filled by formatting its cacheText template, so a template needs a {0} placeholder for
 * the value to appear. The row belonging to the logged-in user gets a yellow highlight.
 */
using UnityEngine;

public class AllUserRankInfoItem : MonoBehaviour
{
    public AllUserRankInfo allUserRankInfo;

    public GetNickNameShow label_name;
    public UILabel label_lv;
    public UILabel label_rank2;
    public UILabel label_feats;
    public GetHeadShow sprite_head;
    public int rank;
    public GameObject selected_go;
    public UISprite sprite_icon;

    /// <summary>
    /// Returns the GameObject rather than the component. Both fields are set here before Start
    /// runs, which is what lets Start read them. RankAllWnd passes the 1-based position, so list
    /// index 0 becomes rank 1.
    /// </summary>
    public static GameObject Create(AllUserRankInfo allUserRankInfo, int rank)
    {
        GameObject go = Instantiate(Resources.Load("AllUserRankInfoItem")) as GameObject;

        AllUserRankInfoItem item = go.GetComponent<AllUserRankInfoItem>();
        item.allUserRankInfo = allUserRankInfo;
        item.rank = rank;

        return go;
    }

    void Start()
    {
        label_name.Show(allUserRankInfo.SN);
        label_lv.text = string.Format(label_lv.cacheText, allUserRankInfo.Lv);
        label_rank2.text = string.Format(label_rank2.cacheText, rank);
        label_feats.text = string.Format(label_feats.cacheText, allUserRankInfo.Feats);

        sprite_head.Show(allUserRankInfo.SN);

        // Only ranks 1, 2 and 3 get their own icon sprite; any other value, including 0, hides the
        // icon.
        if (rank == 1)
        {
            sprite_icon.spriteName = "V-4A";
        }
        else if (rank == 2)
        {
            sprite_icon.spriteName = "V-4C";
        }
        else if (rank == 3)
        {
            sprite_icon.spriteName = "V-4B";
        }
        else
        {
            sprite_icon.enabled = false;
        }

        // The row is matched to the logged-in user by comparing its SN with the login sn.
        if (allUserRankInfo.SN == Singleton<UserInfoManager>.instance.loginData.sn)
        {
            ShowMyRank();
        }
    }

    void ShowMyRank()
    {
        selected_go.SetActive(true);
        // The tint is R 1, G 234/255, B 0; the name label keeps its colour.
        label_rank2.color = new Color(1, 234f / 255f, 0);
        label_lv.color = new Color(1, 234f / 255f, 0);
        label_feats.color = new Color(1, 234f / 255f, 0);
    }
}
