/*
 * Builds one row of an activity list from an ActivityListInfo. Create instantiates the
 * "ActivityItem" resource and stores the data, and Start then calls InitItem to fill the labels,
 * icon and layout. info.Type decides how the row behaves. Type 1 shows a countdown and claims a
 * reward by server request. Type 2 opens a store or world-boss window. Type 3 fetches cards into
 * the player's card lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityItem : MonoBehaviour {

    public UILabel label_desc;
    public UILabel label_desc1;


    public Transform iconPanel;

    public CountdownByUIlabel cdlab;

    public UILabel btnLab;

    public UISprite icon;
    public UIButton btn;

    public UISprite leftIcon;
    public string goTxt;
    public string getTxt;
    public string istype3over;

    private ActivityListInfo info;
    private Type1Info type1_info;
    // Use this for initialization
    void Start()
    {
        InitItem();
    }
    /// <summary>
    /// Returns the GameObject, not the component. Start runs after Instantiate returns, so info is
    /// already set when InitItem reads it.
    /// </summary>
    public static GameObject Create(ActivityListInfo data)
    {
        
        GameObject obj = Instantiate(Resources.Load("ActivityItem")) as GameObject;
        ActivityItem item = obj.GetComponent<ActivityItem>();
        item.info = data;

        return obj;
    }

    public void InitItem()
    {
        label_desc.text = info.Desc;
        label_desc1.text = string.Empty;
        // The countdown label starts hidden; only type 1 makes it visible again.
        cdlab.GetComponent<UILabel>().alpha = 0;
        btnLab.text = getTxt;

        icon.spriteName = info.Icon.Name;
        icon.atlas = Singleton<AtlasPool>.instance.GetAtlas(info.Icon.Atlas);
       

        Vector3 pos = iconPanel.transform.localPosition;

        // Shifts the icon panel by 28 units per description character, less 20. For example, a
        // 5-character description puts it at x = 120; y and z keep their prefab values.
        pos.x = info.Desc.Length * 28 - 20;
       
        iconPanel.transform.localPosition = pos;

        if (info.Type ==1)
        {
            cdlab.GetComponent<UILabel>().alpha = 1;
            // Limit[0] must hold an integer string, or int.Parse throws.
            cdlab.SetTime(int.Parse(info.Limit[0]));
        }
        else if(info.Type ==2)
        {
            btnLab.text = goTxt;
        }
        else if(info.Type ==3)
        {
            // Places the button relative to the icon panel position just computed: 600 left and 40
            // up, so x 120 becomes -480.
            pos.x = pos.x - 600;
            pos.y = pos.y + 40;
            btn.transform.localPosition = pos;
            label_desc1.text = info.Limit[0];
        }
    }

    /// <summary>
    /// Dispatches on info.Type; any type other than 1, 2 or 3 does nothing.
    /// </summary>
    void onBtnClick()
    {
        Debug.Log("===btn click");

        if (info.Type == 1)
        {
            getType1();

        }
        else if (info.Type == 2)
        {
            getType2();
        }
        else if (info.Type == 3)
        {
            getType3();
        }
    }

    /// <summary>
    /// Only type 3 responds, copying each Reward entry into a new list for the card info window.
    /// </summary>
    void onIconClick()
    {
        Debug.Log("===icon click");

        if (info.Type == 3)
        {
            Debug.Log("type3");
            List<SmartInt> cards = new List<SmartInt>();
            for (int i = 0; i < info.Reward .Length ; i++)
            {
                cards.Add(info.Reward [i]);
            }

            Window<CardsInfoWnd>.instance.Open(cards);
        }
    }
    /// <summary>
    /// On success it shows the server's text, restarts the countdown with the returned CD and adds
    /// Reward[1] to the local Masonry total. Errors are only logged.
    /// </summary>
    void getType1()
    {
        Client.ExecuteEx(new GetType1Request(), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Debug.Log(response.error);

            }
            else
            {
                Debug.Log("====type1 ====="+ response.data);

                Debug.Log("===========is have  type1=============");

                type1_info = response.Parse<Type1Info>();
                Window<SystemInfoWnd>.instance.Open(type1_info.str);
                cdlab.SetTime(type1_info.CD);

                UserInfo user = Singleton<UserInfoManager>.instance.userInfo;

                user.Masonry = user.Masonry + type1_info.Reward[1];
            }

        });
    }
    void getType2()
    {
        // Limit[0] picks the window: "1" opens the store, "10" the world boss, and other values
        // open nothing.
        if (info.Limit[0] == "1")
        {
            //充值
            Window<StoreWnd>.instance.OpenStore();
        }
        else if (info.Limit[0] == "10")
        {
            //世界boss
            Window<WordBossWnd>.instance.Open();
        }
        // Runs for every Limit[0] value, including those that opened no window.
        Window<ActivityWnd>.instance.OnClick();
    }

    void getType3()
    {
        Client.ExecuteEx(new GetType3Request(), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Debug.Log(response.error);
            }
            else
            {
                Debug.Log("type3  " + response.data);
                Debug.Log("===========is have  type3=============");
                // The same parsed list goes into both Cards and NewCards, then label_desc1
                // switches to istype3over.
                List<SmartInt> cards = response.Parse<List<SmartInt>>();
                Singleton<UserInfoManager>.instance.cardGroupData.Cards.AddRange(cards);
                Singleton<UserInfoManager>.instance.cardGroupData.NewCards.AddRange(cards);

                Window<CardsInfoWnd>.instance.Open(cards);
                label_desc1.text = istype3over;
            }
        });
    }

    
}
