/*
 * Runs the main menu. Start plays music, turns off the three button highlights and fires requests
 * whose callbacks fill shared state: game options into UserInfoManager.GameOptions, a tower tip
 * count into autoTips, melee status when the user's level allows, and map level info, which builds
 * the map grid, centers on the newest level and then runs IntoCheck. IntoCheck reopens a window
 * flagged by an earlier combat or plays the opening sequence. getActivity fetches activity data
 * once per login through the static isLogin flag. Open and Close play animations; onClickMap
 * blocks repeated map clicks between them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainWnd : Window<MainWnd>
{
    /// <summary>
    /// Start turns all three highlights off; OnClickOpenWeal, OnClickOpenQianDao and
    /// OnClickOpenGonggao each turn their own on.
    /// </summary>
    public GameObject go_weal_buttonlight;
    public GameObject go_qiandao_buttonlight;
    public GameObject go_gonggao_buttonlight;
    public GameObject logo;

    /// <summary>
    /// Tip targets may be unassigned and each use checks first; autoTips gets the tower tip count,
    /// the melee pair gets 1 or 0.
    /// </summary>
    public AutoTips autoTips;
    public AutoTips autoTipsMelee1;
    public AutoTips autoTipsMelee2;

	public GameObject gonggaoEffect;
	public GameObject wealEffect;
	public GameObject button_shouchong;
    public UIDraggablePanel leveldragPanel;
    public UIGrid levelGrid;
	public GameObject levelPrefab;

	/// <summary>
	/// Set by LevelClick and reset only by Open, so one map click is accepted per opening.
	/// </summary>
	private bool onClickMap = false;

	/// <summary>
	/// LoginWnd.IntoGame sets it; getActivity clears it, so the activity request runs once per
	/// login.
	/// </summary>
	public static bool isLogin = false;	//Is logged in (join activityWnd according to this state)
	private ActivityInfo info;
	/// <summary>
	/// Starts at -1 so the first LateUpdate with user info applies the button state, unless
	/// EMasonry is itself -1.
	/// </summary>
	private int cachaEMasonry = -1;
    /// <summary>
    /// Once Open has run, IntoCheck skips the logo animation and opens after 0.1 s instead of 2.3
    /// s.
    /// </summary>
    public static bool firstIntoMainWnd = false;
	#region 生命周期

	void Start ()
	{
		SoundManager.Singleton.PlaySound(new string[] { "bg1", "bg2", "bg3"});
		CloseGonggaoButtonLight ();
		CloseQianDaoButtonLight ();
		CloseWealButtonLight ();

		Client.ExecuteEx(new GetGameOption(), (string err, Response response) => {
			if(!string.IsNullOrEmpty(response.error))
			{
				print(response.error);
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
			else
			{
				Debug.Log(response.data);
				// Stored for MapWnd, whose new-feature tip compares these options against the
				// configured option list.
				Singleton<UserInfoManager>.instance.GameOptions = response.Parse<List<GameOption>>();
			}

			return;
		});

		Client.ExecuteEx(new GetCtTipsRequest(), (string err, Response response) => {
			if(!string.IsNullOrEmpty(response.error))
			{
				Debug.Log(response.error);
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
			else
			{
				int tipsvalue=0;
				// Non-numeric data or an unassigned autoTips skips the tip.
				if(int.TryParse(response.data, out tipsvalue) && autoTips != null)
				{
					autoTips.ShowTips(tipsvalue);
				}
			}
			
			return;
		});

		// Melee status is fetched only when userInfo.Lv reaches option 3's Level: Level 10 with Lv
		// 9 skips it. userInfo must already be set.
		GameOptionData meleeOption = GameOptionDataManager.Instance.GetNewItem(3);
		if(meleeOption.Level <= Singleton<UserInfoManager>.instance.userInfo.Lv){
			Client.ExecuteEx(new GetMeleeInfoRequest(), (string err, Response response) => {
				if(string.IsNullOrEmpty(response.error))
				{
					Debug.Log(response.data);
					MeleeInfo data = response.Parse<MeleeInfo>();
					// WaitCD above 0 and not joined shows tip 1; above 0 and joined changes
					// nothing; 0 or below shows tip 0.
					if (data.WaitCD>0){
						if (!data.Join){
							if(autoTipsMelee1 != null){
								autoTipsMelee1.ShowTips(1);
							}
							if(autoTipsMelee2 != null){
								autoTipsMelee2.ShowTips(1);
							}
						}
						
					}else{				
						if(autoTipsMelee1 != null){
							autoTipsMelee1.ShowTips(0);
						}
						if(autoTipsMelee2 != null){
							autoTipsMelee2.ShowTips(0);
						}
					}
				}else{
					Window<SystemInfoWnd>.instance.Open(response.error);
				}
				return;
			});
		}

		Window<MainMonoBehavior>.instance.CheckRecharge();
		Client.ExecuteEx(new GetMapLevelInfoRequest(), (string err, Response response) => {
			// The loading overlay hides first; a null parse keeps mapMax at 1, unlocking only the
			// first map.
			Window<DataLoadingWnd>.instance.OnlyHide();
			
			Singleton<UserInfoManager>.instance.mapLevelInfo = response.Parse<MapLevelInfo>();
			
			int mapMax = 1;
			if(Singleton<UserInfoManager>.instance.mapLevelInfo != null)
			{
				mapMax = Singleton<UserInfoManager>.instance.mapLevelInfo.GetPassMapCount();
			}
			
			InitMap(mapMax);
			
			if(Singleton<UserInfoManager>.instance.mapLevelInfo != null && Singleton<UserInfoManager>.instance.mapLevelInfo.NewLevelTips != null && Singleton<UserInfoManager>.instance.mapLevelInfo.NewLevelTips.Count > 0)
			{
				// The first NewLevelTips level picks the map index to scroll to.
				int newLevel = Singleton<UserInfoManager>.instance.mapLevelInfo.NewLevelTips[0];
				int index = Singleton<UserInfoManager>.instance.mapLevelInfo.GetMapIndexByLevelID(newLevel);
				CenterMap(index);
			}
			
			// IntoCheck runs after InitMap because LevelContinue finds map buttons by name in
			// levelGrid.
			IntoCheck();
			
			return;
		});

        getActivity();
    }


	private void getActivity()
	{
		Debug.Log("=======get activity  isLogin==========  "+isLogin);
		if(isLogin)
		{
			// Cleared before the request is sent, so a later Start does not fetch again even if
			// this one fails.
			isLogin = false;

			Client.ExecuteEx(new GetActivityInfoRequest(), (string err, Response response) => {
				if(!string.IsNullOrEmpty(response.error))
				{
					Debug.Log(response.error);
					// AutoActivityShow is told to skip on error, or given the parsed info and told
					// to show it.
					AutoActivityShow.isDo=false;
				}
				else
				{
					Debug.Log("===========is have  activity=============");
					info=response.Parse<ActivityInfo>();
					AutoActivityShow.info = info;
					AutoActivityShow.isDo=true;
				}
				
				return;
			});
		}
    }

	#endregion

    /// <summary>
    /// Button state changes only when EMasonry changes: above 0 hides button_shouchong, 0 or below
    /// shows it.
    /// </summary>
    void LateUpdate()
    {
        if (Singleton<UserInfoManager>.instance == null || Singleton<UserInfoManager>.instance.userInfo == null)
            return;
        if (Singleton<UserInfoManager>.instance.userInfo.EMasonry != cachaEMasonry)
        {
            cachaEMasonry = Singleton<UserInfoManager>.instance.userInfo.EMasonry;
            if (cachaEMasonry > 0)
            {
                UIHelper.SetActive(button_shouchong, false);
            }
            else
            {
                UIHelper.SetActive(button_shouchong, true);
            }
        }
    }

    /// <summary>
    /// Flags are checked in order and only the first set one is handled; each combat flag is
    /// cleared before its window reopens, while MapWnd.isOpen is left as is. With no flag set, the
    /// opening sequence runs. OnlyClickTipsWnd.Check runs in every case when that window exists.
    /// </summary>
    private void IntoCheck()
    {
        bool isPlayOpenAnimation = false;
        if (Singleton<CTManager>.instance.isIntoCombat)
        {
            Singleton<CTManager>.instance.isIntoCombat = false;
            StartCoroutine(Window<ClimbingTowerWnd>.instance.DelayOpen());
        }
        else if (SportsWnd.isIntoMeleeWnd)
        {
            SportsWnd.isIntoMeleeWnd = false;
            StartCoroutine(Window<SportsWnd>.instance.DelayOpen());
        }
        else if (RankWnd.isRankIntoCombat)
        {
            RankWnd.isRankIntoCombat = false; //citywisedominating
            StartCoroutine(Window<RankWnd>.instance.DelayOpen());
        }
        else if (PvpRoomWnd.isPVPRoomIntoCombat)
        {
            PvpRoomWnd.isPVPRoomIntoCombat = false; //Room vs
            StartCoroutine(Window<PvpRoomWnd>.instance.DelayOpen());
        }
        else if (WordBossWnd.isWordBossInto)
        {
            WordBossWnd.isWordBossInto = false; //worldboss
            Open();
            // The world-boss path also opens the main window before its own window reopens.
            StartCoroutine(Window<WordBossWnd>.instance.DelayOpen());
        }
        else if (MapWnd.isOpen)
        {
            StartCoroutine(Window<MainWnd>.instance.LevelContinue());
        }
        else
        {
            isPlayOpenAnimation = true;
            if(firstIntoMainWnd)
            {
                UIHelper.SetActive(gonggaoEffect, false);
                UIHelper.SetActive(wealEffect, false);
                Invoke("Open", 0.1f);  // delay open main window, for waiting other window close
            }
            else
            {
            // First entry shows the notice and welfare effects and plays the logo animation before
            // opening.
            UIHelper.SetActive(gonggaoEffect, true);
            UIHelper.SetActive(wealEffect, true);
            logo.animation.Play();
            // Open is invoked by its method name, here and above, so renaming it breaks both
            // calls.
            Invoke("Open", 2.3f);
            }    
        }

        if (Window<OnlyClickTipsWnd>.instance != null) Window<OnlyClickTipsWnd>.instance.Check();
    }

	
	/// <summary>
	/// Resets the panel, then shifts it left by index cells: index 3 with cellWidth 200 moves x by
	/// -600. UICenterOnChild stays off until LaterCenterChild turns it on 3 s later.
	/// </summary>
	private void CenterMap(int index)
	{
		print("地图居中");
		levelGrid.GetComponent<UICenterOnChild>().enabled = false;

		leveldragPanel.ResetPosition();
		leveldragPanel.MoveRelative(new Vector3(-index * levelGrid.cellWidth, 0, 0));
		Invoke("LaterCenterChild", 3);
	}

	private void LaterCenterChild()
	{
		levelGrid.GetComponent<UICenterOnChild>().enabled = true;
	}

    /// <summary>
    /// Needs mapLevelInfo set. After 0.3 s, a non-null PassLevel and non-zero MoveLevel pick the
    /// map holding MoveLevel; its button, named by map ID in InitMap, is clicked as if by the
    /// player.
    /// </summary>
    public IEnumerator LevelContinue ()
	{
		print("LevelContinue");

		yield return new WaitForSeconds(0.3f);
        if (Singleton<UserInfoManager>.instance.mapLevelInfo.PassLevel != null
			&& Singleton<UserInfoManager>.instance.mapLevelInfo.MoveLevel != 0)
		{
			int curMapID = Singleton<UserInfoManager>.instance.mapLevelInfo.GetMapIDByLevelID(Singleton<UserInfoManager>.instance.mapLevelInfo.MoveLevel);

			Close();
			LevelClick(levelGrid.transform.FindChild(curMapID.ToString()).gameObject);
			Window<UpgradeRewardWnd>.instance.DelayCheck();
		}
	}

	

	#region 地图
	/// <summary>
	/// Creates one button per map in list order, named by map ID. The first unLock buttons get
	/// LevelClick and a white icon; the rest lose UIButton and show a gray lock. With 5 maps and
	/// unLock 2, indexes 0 and 1 open.
	/// </summary>
	private void InitMap(int unLock)
	{
		// The panel stays hidden until Open activates it and replays its fade.
		leveldragPanel.gameObject.SetActive(false);
        List<MapData> maps = MapDataManager.Instance.GetAllNewItem();
        for (int index = 0; index < maps.Count; index++)
        {
            MapData map = maps[index];
			
			GameObject go = Instantiate(levelPrefab) as GameObject;
			go.transform.parent = levelGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.name = map.ID.ToString();
			
			go.GetComponent<Button_map>().Set(map, map.Icon.Name, map.Name, (int)map.ID);

			if(index < unLock)
			{
				UIEventListener.Get(go).onClick += LevelClick;
				go.GetComponent<Button_map>().sprite_levelIcon.color = Color.white;
				go.GetComponent<Button_map>().sprite_lock.gameObject.SetActive(false);
			}
			else
			{
				go.GetComponent<UIButton>().enabled = false;
				go.GetComponent<Button_map>().sprite_levelIcon.color = Color.gray;
				go.GetComponent<Button_map>().sprite_lock.gameObject.SetActive(true);
				go.GetComponent<Button_map>().sprite_lock.color = Color.gray;
			}
		}
		
		// Asks the grid to lay out the newly added children.
		levelGrid.repositionNow = true;
	}
	
	public void LevelClick(GameObject go)
	{
		if(onClickMap)
			return;
		onClickMap = true;

		// Closes this window before MapWnd opens and the clicked map is selected.
		Close();
		Window<MapWnd>.instance.Open();
		Button_map button = go.GetComponent<Button_map>();
		button.OnClickSelected();
	}
	
	private void DisableLevelButton()
	{
		for(int i=0; i<levelGrid.transform.childCount; i++)
		{
			levelGrid.transform.GetChild(i).collider.enabled = false;
		}
	}
	
	private void EnableLevelButton()
	{
		for(int i=0; i<levelGrid.transform.childCount; i++)
		{
			levelGrid.transform.GetChild(i).collider.enabled = true;
		}
	}
	#endregion

	#region 事件
	private void OnClickRewardBaoXiang()
	{
		Window<RewardMailWnd>.instance.Open();
	}
	
	private void OpenMapWnd()
	{
		Close();
		Window<MapWnd>.instance.Open();
	}

	private void OpenClimbingTowerMapWnd()
	{
		Window<ClimbingTowerMapWnd>.instance.Open();
	}

	private void OpenSportWnd()
	{
		Close();
		Window<SportsWnd>.instance.Open();
	}

	private void OpenPvpWnd()
	{
		Window<PvpWnd>.instance.Open();
	}
	/// <summary>
	/// Only plays the close animation; the GameObject stays active.
	/// </summary>
	public void Close ()
	{
        print("Close");
        animation.Play("close");
	}

	public void Open ()
	{
		print("Open MainWnd");
		// Resets the map-click guard and marks the first entry as done.
		onClickMap = false;
        firstIntoMainWnd = true;
		leveldragPanel.gameObject.SetActive(true);
		// Reset before Play restarts the fade from its starting alpha.
		leveldragPanel.GetComponent<TweenAlpha>().Reset();
		leveldragPanel.GetComponent<TweenAlpha>().Play(true);

		animation.Play("open");
	}
	
	private void OnClickOpenExchangeWnd()
	{
		Window<CardGroupWnd>.instance.Open();
	}

	private void OnClickOpenStore() {
		Window<StoreWnd>.instance.OpenStore ();
	}
	
	private void OnClickOpenActivity()
	{
		Debug.Log("====open activityWnd=======");
		Window<ActivityWnd>.instance.Open();
	}

	private void OpenMagicChip(){
		Window<MagicChipWnd>.instance.Open();
	}

	private void OnClickOpenMenu()
	{
		Close();
		Window<MenuWnd>.instance.Open();
	}
	
	private void OnClickOpenChangeHeadWnd()
	{
		Window<ChangeHeadWnd>.instance.Open();
	}

	private void OnClickOpenWeal()
	{
		// Clicking hides the attention effect and lights the button; CloseWealButtonLight turns
		// the light off.
		UIHelper.SetActive (wealEffect, false);
		UIHelper.SetActive (go_weal_buttonlight, true);
		Window<WealWnd>.instance.Open();
	}
	
	private void OnClickOpenGonggao()
	{
		UIHelper.SetActive (gonggaoEffect, false);
		UIHelper.SetActive (go_gonggao_buttonlight, true);
		Window<GongGaoWnd>.instance.Open();
	}

	public void CloseGonggaoButtonLight ()
	{
		UIHelper.SetActive (go_gonggao_buttonlight, false);
	}
		
	public void CloseWealButtonLight ()
	{
		UIHelper.SetActive (go_weal_buttonlight, false);
	}

	private void OnClickOpenQianDao()
	{
		Window<QianDaoWnd>.instance.Open();
		UIHelper.SetActive (go_qiandao_buttonlight, true);
	}

	public void CloseQianDaoButtonLight()
	{
		UIHelper.SetActive (go_qiandao_buttonlight, false);
	}

	
	private void OnClickOpenSocial()
	{
		Window<InviteWnd>.instance.Open();
	}

	private void OnClickOpenFriend()
	{
		Window<FriendWnd>.instance.OnOpen();
	}

	private void OnClickOpenMemberCenter()
	{
		SDKPlugins.ShowCenterView ();
	}

	private void OnClickOpenShouChong(){
		Window<ShouChongWnd>.instance.Open ();
	}
    
	private void OnClickOpenWordBoss()
	{
	}
	#endregion
}
