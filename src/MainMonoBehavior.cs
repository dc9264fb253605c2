/*
 * Sets up the server connection and keeps it alive across scenes. GameBegin builds the Client,
 * resolves the server address and starts it. CheckServer waits for the socket to open, registers
 * the push handler for message 88 and loads the Login scene. Update then pumps the client's
 * message queue each frame and runs frame-counted jobs: strength refresh, reconnect attempts,
 * recharge polling, online-time stage checks and the scrolling PvP banner. Server pushes reach
 * OnGetServerMessage, which dispatches on a state code; the class also holds localised strings and
 * number formatting for other windows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMonoBehavior : Window<MainMonoBehavior>
{
    public BonjourType bonjourName = BonjourType.Tencent_Android;

    public string loaderPath = "http://127.0.0.1/kgamefile/";
    public string ServerIP = "192.168.2.118";
    public int ServerPort = 2059;
    public string AppSecret = "YOUR_APP_SECRET";

    public GameObject callbackGO;
    public Camera camera;
    public bool ifLoader = false;
    public bool ifLoaderAtlas = false;
	public string[] allTypes;
	public string str1;
	public string str2;
	public string str3;
	public string str4;
	public string str5;
	public string str6;
	public string str7;
	public string str8;
	public string rtpvptimeouttext;

    public UILabel m_text;
    public string deviceModel;
    public Material UIAtlasMaterial;

    public string[] cardIconName;
    public string[] sortTypes;
    public string[] cardTypes;
    public string[] cardStars;
    public string[] cardRaces;

    public string[] danStrs;

    public string[] combatAreas;

    public string[] propsName;

    public string xiangtongchaoguosange;
    public string costyuejie;
    public string kazuyuejie;
    public string baocunqueren;
    public string suoxujipinbuzu;
    public string addstrengthtips;
    public string nostrengthtips;
    public string drawtips;

    public string noCountSay;
    public string nozuanshi;
    public string nojinbi;
    public string nosuipian;
    public string nogongxun;

    public string upDan;

    public string gameoptionstr;
    public string gameoptionpassstr;

    public string gong;
    public string si;

    public string iosSwitchAccountTips;

    public string noSupperTips;

    /// <summary>
    /// Null until GameBegin and again after vOnDestroy; Update skips pumping messages while it is
    /// null.
    /// </summary>
    private Client mClient;
    public Client WSClient
    {
        get { return mClient; }
    }

    private float accum = 0;
    private int frames = 0;
    private float timeleft;
    private float updateInterval = 0.5f;

    // Use this for initialization
    public override void OnAwkae()
    {

        BindSDKCallBack();
        camera.enabled = false;
        camera.enabled = true;
        // Keeps the player running when it loses focus, so the message queue keeps being pumped.
        Application.runInBackground = true;
        base.OnAwkae();
       
        deviceModel = SystemInfo.deviceModel;
        Debug.Log(deviceModel);
       
        // The object survives scene loads, so the client and its coroutines outlive the switch to
        // Login and later scenes.
        DontDestroyOnLoad(gameObject);
    }
    private void BindSDKCallBack()
    {
        callbackGO.AddComponent<TencentCallBackMessage>();

    }

    void Start()
    {
        SDKPlugins.Init();
 
    }

    public override void vOnDestroy()
    {

        Debug.Log("vOnDestroy");
        base.vOnDestroy();
        if (mClient != null)
        {
            // Handler 88 is removed only if RegisterServerState added it.
            if (isRegisterServerState)
            {
                mClient.UnRegisterHandler(88, OnGetServerMessage);
            }
            mClient.ApplictionQuitCloseWebSocket();
        }
        mClient = null;
    }

    public void GameBegin()
    {
        Debug.Log("GameBegin");
        mClient = new Client();
        mClient.SetAppSecret(AppSecret);

        mClient.SetServerPort(ServerPort);

        // Dns.GetHostAddresses takes a host name or an address string and blocks until it
        // resolves. The first result is used, and if none come back SetServerIP is not called.
        System.Net.IPAddress[] addresses = System.Net.Dns.GetHostAddresses(ServerIP);
        if (addresses.Length > 0)
        {
            mClient.SetServerIP(addresses[0].ToString());
        }
        
        // Runs before StartServer, so it has finished by the time CheckServer sees the socket
        // open.
        Global.Initialize();

        mClient.StartServer();
        StartCoroutine(CheckServer());
    }

    IEnumerator CheckServer()
    {
        // Checked once per frame with no time limit; Login loads only after the socket opens.
        while (mClient.state != WebSocket4Net.WebSocketState.Open)
        {
            yield return null;
        }
        RegisterServerState();
        Application.LoadLevel("Login");
    }

    public void Reset()
    {
        mClient.Reset();
    }

    void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");
        SDKPlugins.ExitSDK();
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            //进入后台
        }
        else
        {
            //进入前台
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mClient != null)
        {
            mClient.UpdateMessageQueue();
        }

        // Needs strength data, an open socket and a successful login. The refresh counts frames,
        // so 1800 frames is 30 seconds only at 60 frames per second.
        if (Singleton<UserInfoManager>.instance.strengthInfo != null && mClient.state == WebSocket4Net.WebSocketState.Open && Global.loginSuccess)
        {
            //每隔半分钟刷新 体力  1800  30秒
            if (Time.frameCount % 1800 == 0)
            {
                Client.ExecuteEx(new GetUserStrengthRequest(), (err, response) =>
                {
                    Debug.Log(response.data);
                    Singleton<UserInfoManager>.instance.strengthInfo = response.Parse<StrengthInfo>();
                });
            }
        }

        if (reConnection)
        {
            //每隔60帧重连一下
            if (mClient.state != WebSocket4Net.WebSocketState.Open && Time.frameCount % 60 == 0)
            {
                reConnection = false;
                mClient.StartServer();

            }
        }

        FangChenMiCheck();


        movePvpPan();
        
        // Checks every 180 frames while a payment is pending. The 101st check pushes the counter
        // past 100, which clears the flag but still runs that last check.
        if (rechargeing && Time.frameCount % 180 == 0)
        {
            rechargeCheckCount++;
            if (rechargeCheckCount > 100)
            {
                rechargeing = false;
            }
            CheckRecharge();
        }

    }

	/// <summary>
	/// Stage of the online-time tracking: -1 inactive, 0 after BeginFangChenMi, 1 after
	/// WeiChengNianFangChenMi, 2 after 18000 seconds in stage 1.
	/// </summary>
	private int mFangChenMiLevel = -1;
	public void BeginFangChenMi ()
	{
		// Sent with (0, 0); the reply is parsed as an int and becomes the starting mOnlineTime in
		// seconds.
		Client.ExecuteEx (new FangChenMiRequest (0, 0), (err, response) => {
			Debug.Log (response.data);
			if (!string.IsNullOrEmpty (response.error)) {
				Window<SystemInfoWnd>.instance.Open (response.error);
			} else {
				mOnlineTime = response.Parse<int> ();
				mFangChenMiLevel = 0;
			}
		}); 
	}
	public void FangChenMiQuit ()
	{
		// Reports the time with code 2 only if tracking was started.
		if (mFangChenMiLevel >= 0) {
			Client.ExecuteEx (new FangChenMiRequest ((int)mOnlineTime, 2), null); 
		}
	}
	public void FangChenUpdate ()
	{
			
		
		Client.ExecuteEx (new FangChenMiRequest ((int)mOnlineTime, 1), null); 
	}
	public void WeiChengNianFangChenMi ()
	{
		FangChenUpdate ();
		mFangChenMiLevel = 1;
		Window<SystemInfoWnd>.instance.Open (fangchenmi1);
	}
	/// <summary>
	/// Seconds online, built up from Time.deltaTime in stages 0 and 1 and sent truncated to int
	/// with each request.
	/// </summary>
	private float mOnlineTime = 0;
	private float mFangchenMiTime2 = 0;
	private float mFangchenMiTime3 = 0;
	private void FangChenMiCheck ()
	{
		// Stage 0 ends at 3 * 60 * 60 = 10800 seconds: the stage goes back to -1 and the SDK check
		// takes over.
		if (mFangChenMiLevel == 0) {
			mOnlineTime += Time.deltaTime;
			if (mOnlineTime >= 3 * 60 * 60) {
				mFangChenMiLevel = -1;
				SDKPlugins.FangChenMiCheck ();
			}
		} else if (mFangChenMiLevel == 1) {
			// Stage 1 repeats the fangchenmi1 message and an update every 1800 seconds, and moves
			// to stage 2 when total time reaches 18000 seconds.
			mOnlineTime += Time.deltaTime;
			mFangchenMiTime2 += Time.deltaTime;
			if (mFangchenMiTime2 >= 30 * 60) {
				mFangchenMiTime2 = 0;
				Window<SystemInfoWnd>.instance.Open (fangchenmi1);
				FangChenUpdate ();
			}
			if (mOnlineTime >= 5 * 60 * 60) {
				mFangChenMiLevel = 2;
			}
		} else if (mFangChenMiLevel == 2) {
			// Stage 2 repeats fangchenmi2 and an update every 900 seconds; mOnlineTime no longer
			// grows here.
			mFangchenMiTime3 += Time.deltaTime;
			if (mFangchenMiTime3 >= 15 * 60) {
				mFangchenMiTime3 = 0;
				Window<SystemInfoWnd>.instance.Open (fangchenmi2);
				FangChenUpdate ();
			}
		}
	}

	public string fangchenmi1;
	public string fangchenmi2;

	public GameObject go_gonggaoPanel;
	public Transform sprite_gonggao;
	public UILabel label_gonggao;

	public GameObject go_PvpGongGaoPanel;
	public Transform sprite_PvpGongGao;
	public UILabel label_PvpGongGao;
	private void ShowGongGao (string info)
	{
		label_gonggao.text = info;
		int length = info.Length;
		int line = length / 40;
		sprite_gonggao.localScale = new Vector3 (1500 * (1 + line), 100, 1);
		go_gonggaoPanel.transform.localPosition = new Vector3 (3.5f + line, 0.7710929f, 0);
		TweenPosition.Begin (go_gonggaoPanel, 15, new Vector3 (-(3.5f + line), 0.7710929f, 0));
	}

	private void GetGongGao ()
	{
		Client.ExecuteEx (new GetGongGaoRequest (), (err, response) => {
			if (string.IsNullOrEmpty (response.error)) {
				ShowGongGao (response.data);
			}
		}); 
	}

	/// <summary>
	/// True while a PvP banner is scrolling; new messages wait in twList until it finishes.
	/// </summary>
	private bool isTween = false;
	private System.Collections.ArrayList twList = new System.Collections.ArrayList ();

	private float speed = 0;
	/// <summary>
	/// Takes the first queued message, widens the sprite by one step per 80 characters and sets
	/// speed to -0.4 units per second; movePvpPan does the moving.
	/// </summary>
	void ShowPvpGongGao ()
	{
		if (isTween) {
			return;
		}
		if (twList.Count > 0) {
			isTween = true;
			string info = (string)twList [0];
			twList.RemoveAt (0);

			label_PvpGongGao.text = info;
			int length = info.Length;
			int line = length / 80;
			sprite_PvpGongGao.localScale = new Vector3 (1500 * (1 + line), 100, 1);
			speed = -0.4f;
		}
	}
	/// <summary>
	/// Called every frame; at speed 0 the panel does not move. Once its world x passes -3.3, the
	/// panel returns to the right with the default width and the next queued message starts.
	/// </summary>
	void movePvpPan ()
	{
		
		
		go_PvpGongGaoPanel.transform.Translate (new Vector3 (speed * Time.deltaTime, 0, 0));
		if (go_PvpGongGaoPanel.transform.position.x < -3.3f) {
			speed = 0;
			label_PvpGongGao.text = string.Empty;
			isTween = false;
			go_PvpGongGaoPanel.transform.localPosition = new Vector3 (3.4f, 0.5f, -2);
			sprite_PvpGongGao.localScale = new Vector3 (1500, 100, 1);
			
			Debug.Log ("======tw num======================== " + twList.Count);
			ShowPvpGongGao ();
		}

	}
	private bool updateRachargeResult = true;
	private bool rechargeing = false;
	private int rechargeCheckCount = 0;
	/// <summary>
	/// A non-empty list means payments arrived: polling stops, the two currency values are copied
	/// from the reply and each amount is shown in turn.
	/// </summary>
	public void CheckRecharge ()
	{
		Client.ExecuteEx (new GetRechargeListRequest (), (err, response) => {
			RechargeInfo ri = response.Parse<RechargeInfo> ();
			if (ri != null && ri.list != null && ri.list.Count > 0) { 
				Debug.Log ("updateRachargeResult:" + response.data);
				updateRachargeResult = false;
				rechargeing = false;
                
                Singleton<UserInfoManager>.instance.userInfo.Masonry = ri.Masonry;
                Singleton<UserInfoManager>.instance.userInfo.EMasonry = ri.EMasonry;

				StartCoroutine (ShowRachargeResult (ri.list, 0));
			}
		});
	}

	/// <summary>
	/// One dialog per amount, half a second apart; the next one starts only from the previous
	/// dialog's callback, so a list of 60 and 300 gives two dialogs in that order.
	/// </summary>
	IEnumerator ShowRachargeResult (List<int> list, int index)
	{
		yield return new WaitForSeconds (0.5f);
		if (index < list.Count) {
			int num = list [index];
			Window<SystemInfoWnd>.instance.Open (string.Format (rachargeResultText, num), () => {
				StartCoroutine (ShowRachargeResult (list, index + 1));
			});
		} else {
			updateRachargeResult = true;
		}
	}

	public string rachargeResultText;
	
	/// <summary>
	/// Values must match the codes the server sends in ServerStateData.state.
	/// </summary>
	enum ServerState : int
	{
		Out = 0,
		UpdateRewardMail = 1,
		RachargeSuccess = 2,
		WeiHu = 3,
		GongGao = 4,
		PvpGongGao = 5
	}

	public string outStr;
	public string weihuStr;
	private bool isRegisterServerState = false;
	/// <summary>
	/// The flag makes registration happen only once, however often this is called.
	/// </summary>
	void RegisterServerState ()
	{
		if (!isRegisterServerState) {
			isRegisterServerState = true;
			mClient.RegisterHandler (88, OnGetServerMessage);
		}
	}

	/// <summary>
	/// Transport errors, server errors and replies that fail to parse are logged or dropped;
	/// unknown state codes are ignored.
	/// </summary>
	private void OnGetServerMessage (string err, Response response)
	{
		if (!string.IsNullOrEmpty (err)) {
			Debug.Log (err);
			return;
		}
		if (!string.IsNullOrEmpty (response.error)) {
			Debug.Log (response.error);
			return;
		}
		Debug.Log ("OnGetServerMessage: " + response.data);
		int state = -1;
		ServerStateData serverdata = response.Parse<ServerStateData> ();
		if (serverdata == null) {
			return;
		}
		state = serverdata.state;


		if (state == (int)ServerState.Out) {
			// First callback clears global data, marks the player logged out and loads login; the
			// second calls Global.Close.
			Window<SystemInfoWnd>.instance.Open (outStr, delegate {
				Global.ClearInfo ();
				Global.loginSuccess = false;
				Global.OnLoadLogin ();
				
			}, delegate {
                Global.Close();
			});
		} else if (state == (int)ServerState.UpdateRewardMail) {
			if (Window<RewardMailWnd>.instance != null) {
				Window<RewardMailWnd>.instance.CheckRewardMail ();
			}
		} else if (state == (int)ServerState.RachargeSuccess) {
			CheckRecharge ();
		} else if (state == (int)ServerState.WeiHu) {
			Window<SystemInfoWnd>.instance.Open (weihuStr, delegate {
				Global.ClearInfo ();
				Global.loginSuccess = false;
				Global.OnLoadLogin ();
				
			}, delegate {
                Global.Close();
			});
		} else if (state == (int)ServerState.GongGao) {
			GetGongGao ();
		} else if (state == (int)ServerState.PvpGongGao) {
			string message = serverdata.info;
			// Messages containing "PK" go to the front of the queue; others wait at the back.
			if (message.IndexOf ("PK") > -1) {
				Debug.Log ("-------------------------------pvp------------");
				twList.Insert (0, serverdata.info);
			} else {
				twList.Add (serverdata.info);
			}
			ShowPvpGongGao ();
		} 
	}

	public void UpdateUserInfo ()
	{
		UpdateUserInfo (null);
	}

	public bool reConnection = false;
	public void ReConnection ()
	{
		// Acts only while the socket is not open. The flag makes Update retry StartServer, and the
		// failed-login mark pauses the strength refresh.
		if (mClient.state != WebSocket4Net.WebSocketState.Open) {
			reConnection = true;
			Window<DataLoadingWnd>.instance.Show ();
			Global.loginSuccess = false;
		}
	}

	/// <summary>
	/// After the socket reopens the player is logged in again. Then a Combat scene returns to the
	/// main UI, or an open climbing tower window drops its game info and goes back.
	/// </summary>
	public void WebSocketOpened ()
	{
		Debug.Log ("WebSocketOpened");
		reConnection = false;
		
		
		Window<DataLoadingWnd>.instance.Hide ();
		UpdateUserInfo (delegate() {
			if (Application.loadedLevelName == "Combat") {
				Global.ClearInfo ();
				Global.OnLoadMainUI ();
			} else if (Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen) {
				Singleton<CTManager>.instance.ctGameInfo = null;
				Window<ClimbingTowerWnd>.instance.OnClickBack ();
			}
			
		});

	}

    public delegate void UpdateInfoDelegate();
    private UpdateInfoDelegate mUpdateInfoDelegate;
	/// <summary>
	/// With no saved login data it goes straight to login. Otherwise it chains IDLoginRequest
	/// (saved user) and GetUserInfo (returned sn and nickname). The callback is held in one field,
	/// so a second call before the first finishes replaces it.
	/// </summary>
	public void UpdateUserInfo (UpdateInfoDelegate onUpdated)
	{
		if (Singleton<UserInfoManager>.instance.loginData == null) {
			Global.OnLoadLogin ();
		} else {
            mUpdateInfoDelegate = onUpdated;
			Window<DataLoadingWnd>.instance.Show ();
			Client.ExecuteEx (new IDLoginRequest (Singleton<UserInfoManager>.instance.loginData.user), (err, response) => {
				if (!string.IsNullOrEmpty (response.error)) {
					Window<SystemInfoWnd>.instance.Open (response.error);
					Window<DataLoadingWnd>.instance.Hide ();
				} else {
					Singleton<UserInfoManager>.instance.loginData = response != null ? response.Parse<LoginData> () : null;

					Client.ExecuteEx (new GetUserInfo (Singleton<UserInfoManager>.instance.loginData.sn, Singleton<UserInfoManager>.instance.loginData.nickname), (err1, response1) => {
						Window<DataLoadingWnd>.instance.Hide ();
						if (!string.IsNullOrEmpty (response1.error)) {
							Window<SystemInfoWnd>.instance.Open (response1.error);

						} else {
							Debug.Log (response1.data);
							UserInfo user = response1 != null ? response1.Parse<UserInfo> () : null;

							if (user == null) {
								Global.OnLoadLogin ();
							} else {
								Global.loginSuccess = true;

								Singleton<UserInfoManager>.instance.userInfo = user;

                                // The callback runs once and is cleared.
                                if (mUpdateInfoDelegate != null)
                                {
                                    mUpdateInfoDelegate();
                                    mUpdateInfoDelegate = null;
                                }

								// If the level rose since the cached user info, the card group and
								// card counts are refreshed.
								if (Singleton<UserInfoManager>.instance.cacheUserInfo.Lv < Singleton<UserInfoManager>.instance.userInfo.Lv)
								{
									Window<MainMonoBehavior>.instance.UpdateCardGroupData();
									Window<MainMonoBehavior>.instance.UpdatePlayerCardCounts();
								}
							}

							// Set after any error-free GetUserInfo reply, including one whose user
							// failed to parse.
							MainWnd.isLogin = true;
						}


					}); 
				}


				
			}); 
		}
	}



	IEnumerator IDebug (float time)
	{
		yield return new WaitForSeconds (time);
		Debug.Log ("IDebug :" + time);
	}

	public void send_event_info (int op, int id)
	{
		
	}
	

	#region WebSocket
	public void RegisterHandler (int responseId, Client.OnResponse handler)
	{
		mClient.RegisterHandler (responseId, handler);
	}

	public void UnRegisterHandler (int responseId, Client.OnResponse handler)
	{
		mClient.UnRegisterHandler (responseId, handler);
	}

	/// <summary>
	/// The coroutine runs on this object, so it stops if this object is destroyed.
	/// </summary>
	public void Execute (Request request ,Client.OnResponse callback, bool wait)
	{
        StartCoroutine(mClient.Execute(request, callback,wait));

	}

	public void UpdateCardGroupData ()
	{
		Client.ExecuteEx (new GetCardGroupDataRequest (), (err, response) => {
			if (!string.IsNullOrEmpty (response.error)) {
				Window<SystemInfoWnd>.instance.Open (response.error);
			} else {
				Debug.Log (response.data);
				Singleton<UserInfoManager>.instance.cardGroupData = response.Parse<CardGroupData> ();
			}
		});
	}

	public void UpdatePlayerCardCounts ()
	{
		Client.ExecuteEx (new GetPlayerCardCountsRequest (), (err, response) => {
			if (!string.IsNullOrEmpty (response.error)) {
				Window<SystemInfoWnd>.instance.Open (response.error);
			} else {
				Debug.Log (response.data);
				Singleton<UserInfoManager>.instance.playerCardCounts = response.Parse<List<SmartInt>> ();
			}
			
		});
	}

	public void UpdateMapInfo ()
	{
        Client.ExecuteEx(new GetMapLevelInfoRequest(), (err, response) =>
        {
            Debug.Log(response.data);
            Singleton<UserInfoManager>.instance.mapLevelInfo = response.Parse<MapLevelInfo>();
        });
	}

	public void UpdateUserStrength ()
	{
		Client.ExecuteEx (new GetUserStrengthRequest (), (err, response) => {
			Debug.Log (response.data);
			Singleton<UserInfoManager>.instance.strengthInfo = response.Parse<StrengthInfo> ();
			
		});
	}

	public void RechargeMasonry (int paynum,string pid,int price,string title)
	{
		// Starts recharge polling in Update with a fresh counter before the SDK payment begins.
		rechargeing = true;
		rechargeCheckCount = 0;
		Window<DataLoadingWnd>.instance.Show ();
		SDKPlugins.Pay(paynum,pid,price,title);

	}


    public string message;

    public string Word_Hundred_million;
    public string Word_Ten_thousand;
    public string Word_Achivement_Get;

    /// <summary>
    /// displayLength is how many digits the length falls short of the next multiple of showsize -
    /// 1. E.g. 123456 with showsize 5: length 6, (4 - 2) % 4 = 2 decimals, so the Chinese style
    /// gives "12.35" plus Word_Ten_thousand and the other style "123.46K".
    /// </summary>
    public string GetNumberStyle(int number, int showsize, bool inchina)
    {
        int valueLength = number.ToString().Length;
        int displayLength = (showsize - 1 - valueLength % (showsize - 1)) % (showsize - 1);
        if (inchina)
        {
            if (valueLength > showsize)
            {
                int hundredMillions = number / 100000000;
                if (hundredMillions > 0)
                {
                    return (number / 100000000.0f).ToString("f" + displayLength) + Word_Hundred_million;
                }
                else
                {
                    // More than showsize digits but under 100000000 uses the ten-thousand unit.
                    return (number / 10000f).ToString("f" + displayLength) + Word_Ten_thousand;
                }
            }
            else
            {
                return number.ToString();
            }
        }
        else
        {
            if (valueLength > showsize - 1)
            {
                if (number / 1000000000 > 0)
                {
                    return (number / 1000000000.0f).ToString("f" + displayLength) + "B";
                }
                else if (number / 1000000 > 0)
                {
                    return (number / 1000000.0f).ToString("f" + displayLength) + "M";
                }
                else if (number / 1000 > 0)
                {
                    return (number / 1000f).ToString("f" + displayLength) + "K";
                }
            }
            else
            {
                // Short numbers use the "n" format with group separators.
                return number.ToString("n");
            }
        }
        // Reached when the other style has too many digits but is under 1000; e.g. 500 with
        // showsize 3 returns "500".
        return number.ToString();
    }

    public bool CheckCardGroup()
    {
        // Group.Count must equal the required Count. If not, noCountSay shows the required number,
        // the card group window opens after the dialog and false is returned.
        if (Singleton<UserInfoManager>.instance.cardGroupData.Group.Count != Singleton<UserInfoManager>.instance.cardGroupData.Count)
        {
            Window<SystemInfoWnd>.instance.Open(string.Format(noCountSay, Singleton<UserInfoManager>.instance.cardGroupData.Count), delegate
            {
                Window<CardGroupWnd>.instance.Open();
            });
            return false;
        }
        return true;
    }

	#endregion
}
