/*
 * Shows another user's head and sex sprites for a serial number. Show sends two identical
 * GetUserHeadRequest calls and parses each reply as an int, the first into head and the second
 * into mSex. trigger picks what is drawn: Head only the head, Sex only the sex, All both. InitHead
 * and InitSex can also be called directly with known values.
 */
using UnityEngine;

public class GetHeadShow : MonoBehaviour {

    public UISprite sprite_head;
    public UISprite sprite_sex;
    public int head;
    public enum Trigger
    {
        Head,
        Sex,
        All
    };
    public int mSex;
    public Trigger trigger = Trigger.Head;
    public void Show(int sn)
    {
        // An sn of 0 or less sends nothing.
        if (sn > 0)
        {
            Client.ExecuteEx(new GetUserHeadRequest(sn), (err, response) =>
                {
                    if (string.IsNullOrEmpty(response.error))
                    {
                        // int.Parse throws if the reply data is not numeric.
                        head = int.Parse(response.data);
                        if (trigger != Trigger.Sex)
                        {
                            InitHead(head);
                        }
                    }
                });

            Client.ExecuteEx(new GetUserHeadRequest(sn), (err, response) =>
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    mSex = int.Parse(response.data);
                    if (trigger != Trigger.Head)
                    {
                        InitSex(mSex);
                    }
                }
            });
        }
    }

    public void InitHead(int id)
    {
        head = id;
        CardData data = CardDataManager.Instance.GetNewItem(id);
        if (data != null)
        {
            sprite_head.atlas = data.GetHeadAtlas();
            sprite_head.spriteName = data.GetIconName();
        }
    }

    public void InitSex(int sex)
    {
        mSex = sex;
        // Sex 0 selects "Y-4" with its own scale; every other value selects "Y-2".
        if (mSex == 0)
        {
            sprite_sex.spriteName = "Y-4";
            sprite_sex.transform.localScale = new Vector3(101, 294, 1);
        }
        else
        {
            sprite_sex.spriteName = "Y-2";
            sprite_sex.transform.localScale = new Vector3(151, 299, 1);
        }
    }
}
