/*
 * Runs the map screen. Start hides the new-feature tip and, when logged in, refreshes map level
 * info, resets star and gain totals through LoadAllMap and, unless the combat trigger is Level,
 * checks upgrade rewards. LateUpdate runs checkNewTips every frame, but it does work only when the
 * user's level changes. Open and OnClickBack play the window tween and set the static isOpen that
 * MainWnd.IntoCheck reads; Open also starts IOpen, which may begin a guide step. The static maps
 * and levels lists persist across instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapWnd : Window<MapWnd>
{
	public UILabel label_name;
	public UILabel label_mapstar;
	public UILabel label_gain;
	public UILabel label_gainmax;
	public Button_level[] button_levels;

	public MapData currentMapData;
	public UISprite sprite_complete;
	public GameObject go_tips;
	public int totalStar = 0;
	private int mCurStar = 0;

	public UITexture mapTexture = null;
	public Texture2D[] mapsTexture2d = null;

	public int totalGain;
	public int totalGainMax;
	public GameObject plane;//effect
	private DragPanelEffect2D dragPanelEffect2d;
	private int cacheLv;
	public static int newmapindex = 0;


    public static bool isOpen = false;

	/// <summary>
	/// Static, so LoadAllMap fetches the list only when it is null or empty and later loads reuse
	/// it.
	/// </summary>
	public static List<MapData> maps {get;set;}
	public static List<LevelData> levels {get;set;}
	
	/// <summary>
	/// Setting the value toggles sprite_complete: at or above totalStar it shows. With totalStar 0,
	/// setting 0 shows it.
	/// </summary>
	public int curStar
	{
		get
		{
			return mCurStar;
		}
		set
		{
			mCurStar = value;
			if(mCurStar >= totalStar)
			{
                sprite_complete.enabled = true;
			}
			else
			{
                sprite_complete.enabled = false;
			}
		}
	}

	public override void OnAwkae ()
	{
		base.OnAwkae ();
        AutoGameOptionShow.haveNew = 0;

	}

	void Start()
	{
		UIHelper.SetActive(go_tips, false);
		// Without login data nothing is requested and the tip stays hidden.
		if(Singleton<UserInfoManager>.instance.loginData == null) return;
		
		if(levels == null)
		{
			levels = new List<LevelData>();
		}
		
		Window<DataLoadingWnd>.instance.OnlyShow();
		Client.ExecuteEx(new GetMapLevelInfoRequest(), (string err, Response response) => {
			Debug.Log(response.data);
			Window<DataLoadingWnd>.instance.OnlyHide();
			
			// A failed request keeps the map info already held.
			if(!string.IsNullOrEmpty(response.error))
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
			else
			{
				Singleton<UserInfoManager>.instance.mapLevelInfo = response.Parse<MapLevelInfo>();
			}

            LoadAllMap();
            
			// For other triggers the upgrade-reward check runs here; MainWnd.LevelContinue also
			// calls DelayCheck.
			if(Singleton<UserInfoManager>.instance.combatTrigger != CombatTrigger.Level){
				Window<UpgradeRewardWnd>.instance.DelayCheck();
			}
			
			return;
		});
	}
	
	void LateUpdate()
	{
		checkNewTips();
	}
	
	private void checkNewTips()
	{			
		// cacheLv is updated only past this check, so missing GameOptions retries next frame,
		// while an unchanged level skips all work.
		if(Singleton<UserInfoManager>.instance.userInfo == null || cacheLv == Singleton<UserInfoManager>.instance.userInfo.Lv || Singleton<UserInfoManager>.instance.GameOptions == null)
			return;
		
		cacheLv = Singleton<UserInfoManager>.instance.userInfo.Lv;

		GameOptionData[] allData = GameOptionDataManager.Instance.GetAllNewItem();
		int lv = Singleton<UserInfoManager>.instance.userInfo.Lv;

		// Below level 4 the tip keeps whatever state it had.
		if(lv < 4)
		{
			return;
		}
		
		ArrayList tips = new ArrayList();
		// Adds 1 for each option at or below lv that is absent from GameOptions, else 0; e.g. lv 5
		// with options at Level 3 and 6 checks only the first.
		for(int j=0; j<allData.Length; j++)
		{
			if(allData[j].Level <= lv && allData[j].ID != 5)//dis colosseum funciton
			{
				int tip = 1;
				SmartInt codeID = new SmartInt();
				codeID = allData[j].ID;
				
				for(int i=0; i<Singleton<UserInfoManager>.instance.GameOptions.Count; i++)
				{
					if(codeID == Singleton<UserInfoManager>.instance.GameOptions[i].ID)
					{
						tip = 0;
					}
				}
				tips.Add(tip);
			}
			
		}
		
		// Any 1 means an unlocked option is not yet in GameOptions, so the tip shows.
		if(tips.IndexOf(1) > -1)
		{
			UIHelper.SetActive(go_tips, true);
		}
		else
		{
			UIHelper.SetActive(go_tips, false);
		}
	}

	public void Open()
	{
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);

        // Read by MainWnd.IntoCheck to resume a level; OnClickBack clears it.
        isOpen = true;
		base.StartCoroutine(IOpen());
	}
	
	/// <summary>
	/// After 0.3 s, Guide and Guide_Index pairs (1,3), (2,1), (5,1), (6,1) and (9,1) start a guide
	/// step. userInfo must be set.
	/// </summary>
	private System.Collections.IEnumerator IOpen()
	{
		yield return new WaitForSeconds(0.3f);
		
		if(Singleton<UserInfoManager>.instance.userInfo.Guide==1&&Singleton<UserInfoManager>.instance.Guide_Index==3){
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
		
		if(Singleton<UserInfoManager>.instance.userInfo.Guide==2&&Singleton<UserInfoManager>.instance.Guide_Index==1){
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
		
		if(Singleton<UserInfoManager>.instance.userInfo.Guide == 5 && Singleton<UserInfoManager>.instance.Guide_Index==1)
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
		
		if(Singleton<UserInfoManager>.instance.userInfo.Guide == 6 && Singleton<UserInfoManager>.instance.Guide_Index==1)
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
		
		if(Singleton<UserInfoManager>.instance.userInfo.Guide == 9 && Singleton<UserInfoManager>.instance.Guide_Index==1)
		{
			Window<OnlyClickTipsWnd>.instance.IntoGuid();
		}
	}
	
	private void OnClickBack()
	{
		// While Button_level.ifclick is true the back button does nothing.
		if(Button_level.ifclick == true)
			return;
		
        UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Forward);
		Window<MainWnd>.instance.Open();

        isOpen = false;
	}
	

	
	private void LoadAllMap()
	{			
		totalStar = 0;
		// Setting curStar to 0 after totalStar 0 shows sprite_complete; totalGainMax is not reset.
		curStar = 0;
		totalGain = 0;
		if(maps != null && maps.Count > 0)
		{
		}
		else
		{
			maps = MapDataManager.Instance.GetAllNewItem();
		}
	}

    void InitAll()
    {
    }

	private void OnClickMapSelect(GameObject go)
	{
		Button_map button = go.GetComponent<Button_map>();
		button.OnClickSelected();
	}

    /// <summary>
    /// index must be within mapsTexture2d. After MakePixelPerfect, the scale is multiplied by 1.8
    /// and the texture tinted with (0.7, 0.9, 1).
    /// </summary>
    public void SetMapTexture( int index)
    {
        print("SetMapTexture");
        mapTexture.mainTexture = mapsTexture2d[index];
        mapTexture.MakePixelPerfect();
        mapTexture.transform.localScale *= 1.8f;
        mapTexture.color = new Color(0.7f, 0.9f, 1f);
    }
}
