/*
 * A Unity panel that points the client at a server, sends a login request, and pushes local table
 * files to that server. Start restores the address, port and two passwords from PlayerPrefs into
 * the input fields and works out the folder the table files are read from; OnClickQueren saves the
 * edited values, connects, and calls GMLogin half a second later. Each Improt method reads one
 * file from that folder, parses it with CSVParser, in most cases converts each row to a data
 * object, and hands the array to ExecuteIteration. The server work then runs as a chain of
 * callbacks: remove the named table, import the elements one request at a time, reload the table,
 * and finally either show a success message or, for robot data, run UpdateRobot through
 * mOnSuccessDelegate. Every request goes through GMMainMonBehavior.instance and uses the nested
 * Request subclasses at the end of the class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// The folder path, the two passwords and the pending success delegate are instance state shared by
/// every import chain started from this panel.
/// </summary>
public class TabelPanel : MonoBehaviour {
  
	/// <summary>
	/// Editable address and port fields; after a confirm click they show "IP:" and "Port:"
	/// prefixes, which the next click strips again before use.
	/// </summary>
	public UIInput input_ip;
	public UIInput input_port;
	/// <summary>
	/// Password fields; their text is copied into tablepassword and robotpassword on confirm and
	/// written back without any prefix.
	/// </summary>
	public UIInput input_tablepassword;
	public UIInput input_robotpassword;

	/// <summary>
	/// Folder the table files are read from, ending in a slash so a file name can be appended
	/// directly; it is set once in Start.
	/// </summary>
	private string path;
	/// <summary>
	/// Signature of the step that runs after a successful table reload in place of the default
	/// success message.
	/// </summary>
	public delegate void SuccessDelegate();
	/// <summary>
	/// Set only by ImprotRobotDataTable and cleared only in UpdateRobot's response, so while it is
	/// set, every successful reload hands control to UpdateRobot instead of hiding the loading
	/// window.
	/// </summary>
	private SuccessDelegate mOnSuccessDelegate;
	/// <summary>
	/// Default table password, replaced in Start by a saved non-empty value and on each confirm
	/// click by the field text; it is sent with every remove, import and reload request.
	/// </summary>
	private string tablepassword = "<table-password>";
	/// <summary>
	/// Default robot password, kept up to date the same way; only UpdateRobotRequest sends it.
	/// </summary>
	private string robotpassword = "<robot-password>";
	
	// Use this for initialization
	void Start () 
	{
		// PlayerPrefs returns an empty string for a missing key, so on a first run the address
		// already held by GMMainMonBehavior stays in use.
		string ip = PlayerPrefs.GetString("ServerIP");
		if(!string.IsNullOrEmpty(ip))
			GMMainMonBehavior.instance.ServerIP = ip;

		// A missing int key reads as 0, and the port > 0 test also skips a saved negative value,
		// keeping the port GMMainMonBehavior already has.
		int port = PlayerPrefs.GetInt("ServerPort");
		if(port > 0)
			GMMainMonBehavior.instance.ServerPort = port;

		// A saved password replaces the default only when non-empty, so saving an empty field
		// brings the default back at the next start.
		string savedTablePassword = PlayerPrefs.GetString("TablePassWord");
		if(!string.IsNullOrEmpty(savedTablePassword))
			tablepassword = savedTablePassword;

		string savedRobotPassword = PlayerPrefs.GetString("RobotPassWord");
		if(!string.IsNullOrEmpty(savedRobotPassword))
			robotpassword = savedRobotPassword;

		// The fields are filled after the restores, so they show the values actually in use,
		// without the prefixes a confirm click adds.
		input_ip.text = GMMainMonBehavior.instance.ServerIP;
		input_port.text = GMMainMonBehavior.instance.ServerPort.ToString();	
		input_tablepassword.text = tablepassword;
		input_robotpassword.text = robotpassword;


		// In the editor dataPath is the project's Assets folder, so tables come from
		// Assets/Table/Resources/; in a build the last path segment is cut off and a Table folder
		// beside it is used.
		path = Application.dataPath;
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			path += "/Table/Resources/";
		}
		else
		{
			// Substring up to the last slash drops the final folder name; for example a dataPath
			// of /game/App_Data becomes /game/Table/.
			path = path.Substring(0,path.LastIndexOf("/"))+"/Table/";
		}
		Debug.Log ("------------Table path :"+path);

	}



	/// <summary>
	/// Called by name through Invoke in OnClickQueren, so that string must match this method name;
	/// it sends an IDLoginRequest with the fixed value "GM".
	/// </summary>
	void GMLogin()
	{
		Debug.Log("GMLogin");
		GMMainMonBehavior.instance.ExecuteRequest(new IDLoginRequest("GM"),(err, response)=> {
			// 接受服务端发送过来的客户端玩家ID
			Debug.Log(response.data);

			// The loading window shown by OnClickQueren is hidden whether the request succeeded or
			// failed; an error is additionally shown in a message window.
			if (!string.IsNullOrEmpty(response.error))
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
			}

			Window<DataLoadingWnd>.instance.Hide();
		});

	}

	/// <summary>
	/// Confirm handler that shows the loading window, stores the edited settings in
	/// GMMainMonBehavior and PlayerPrefs, connects, then schedules GMLogin. If the port text
	/// without "Port:" is not an integer, int.Parse throws, so the address is already saved but
	/// nothing after it runs and the loading window stays shown.
	/// </summary>
	void OnClickQueren()
	{
		Window<DataLoadingWnd>.instance.Show();
		// The prefixes that an earlier click put before the address and the port are taken off, so
		// each click uses and saves them bare.
		GMMainMonBehavior.instance.ServerIP = input_ip.text.Replace("IP:","");
		PlayerPrefs.SetString("ServerIP",GMMainMonBehavior.instance.ServerIP);
		// For example, typing myhost saves myhost and leaves the field reading IP:myhost, which
		// the next click turns back into myhost.
		input_ip.text = "IP:"+GMMainMonBehavior.instance.ServerIP;
		GMMainMonBehavior.instance.ServerPort = int.Parse(input_port.text.Replace("Port:",""));
		PlayerPrefs.SetInt("ServerPort",GMMainMonBehavior.instance.ServerPort);
		// Likewise a field reading Port:8080 parses back to 8080 on the next click and is saved as
		// that integer.
		input_port.text = "Port:"+GMMainMonBehavior.instance.ServerPort;

		tablepassword = input_tablepassword.text;
		PlayerPrefs.SetString("TablePassWord",tablepassword);
		// Written back unchanged, so the password fields never gain a prefix the next click would
		// have to strip.
		input_tablepassword.text = tablepassword;

		robotpassword = input_robotpassword.text;
		PlayerPrefs.SetString("RobotPassWord",robotpassword);
		input_robotpassword.text = robotpassword;
		
		// Connection is started before the login is scheduled; GMLogin then runs 0.5 seconds later
		// on this same object.
		GMMainMonBehavior.instance.Connection();

		Invoke("GMLogin",0.5f);
	}

	/// <summary>
	/// 读取文本文档
	/// </summary>
	private string OpenRead(string filename)
	{
		// The whole file is read in one call; a missing file or bad path throws here, so the
		// calling Improt method stops before showing the loading window or sending any request.
		StreamReader sr = new StreamReader(filename);
		string text = sr.ReadToEnd();
		sr.Close();
		return text;
	}


	/// <summary>
	/// Reads CardData.txt, turns each parsed CardDataTable row into a CardData through Deserialize,
	/// and uploads the results; most Improt methods below repeat this pattern with their own file
	/// and types, and each uses the file name without its extension as the server table name.
	/// </summary>
	void ImprotCardDataTable()
	{
		Debug.Log("ImprotCardDataTable");
		string csvpath = path+"CardData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		// The parsed array's length fixes how many import requests will be sent later, one per
		// element.
		CardDataTable[] datatabels = CSVParser.Parse<CardDataTable>(text, typeof(CardDataTable));

		// Converted objects go into an array of the same length and order, so row i becomes
		// element i.
		CardData[] datas = new CardData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			CardData data = new CardData();
			CardDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		// The loading window is hidden again only by a successful reload or by a successful
		// UpdateRobot; on any server error it stays shown behind the message.
		Window<DataLoadingWnd>.instance.Show();
		// A CardData[] is accepted as object[] through array covariance; each element is later
		// turned into JSON on its own.
		ExecuteIteration("CardData",datas,0);

	}

	/// <summary>
	/// Same flow for MapData.txt, converted to MapData objects and uploaded as the MapData table.
	/// </summary>
	void ImprotMapDataTable()
	{
		Debug.Log("ImprotMapDataTable");
		string csvpath = path+"MapData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		MapDataTable[] datatabels = CSVParser.Parse<MapDataTable>(text, typeof(MapDataTable));

		MapData[] datas = new MapData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			MapData data = new MapData();
			MapDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("MapData",datas,0);
		


	}

	/// <summary>
	/// Same flow for LevelData.txt, converted to LevelData objects.
	/// </summary>
	void ImprotLevelDataTable()
	{
		Debug.Log("ImprotLevelDataTable");
		string csvpath = path+"LevelData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		LevelDataTable[] datatabels = CSVParser.Parse<LevelDataTable>(text, typeof(LevelDataTable));

		LevelData[] datas = new LevelData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			LevelData data = new LevelData();
			LevelDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("LevelData",datas,0);
	}

	/// <summary>
	/// Same flow for NpcData.txt, converted to NpcData objects.
	/// </summary>
	void ImprotNpcDataTable()
	{
		Debug.Log("ImprotNpcDataTable");
		string csvpath = path+"NpcData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		NpcDataTable[] datatabels = CSVParser.Parse<NpcDataTable>(text, typeof(NpcDataTable));

		NpcData[] datas = new NpcData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			NpcData data = new NpcData();
			NpcDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("NpcData",datas,0);

	}



	/// <summary>
	/// Unlike the converting methods, PlayerData rows are uploaded as parsed, so each JSON element
	/// mirrors a PlayerDataTable object directly.
	/// </summary>
	void ImprotPlayerDataTable()
	{
		Debug.Log("ImprotPlayerDataTable");
		string csvpath = path+"PlayerData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		PlayerDataTable[] datatabels = CSVParser.Parse<PlayerDataTable>(text, typeof(PlayerDataTable));

		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("PlayerData",datatabels,0);

	}
	/// <summary>
	/// PropsData rows are also uploaded as parsed, with no conversion step.
	/// </summary>
	void ImprotPropsDataTable()
	{
		Debug.Log("ImprotPropsDataTable");
		string csvpath = path+"PropsData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		PropsDataTable[] datatabels = CSVParser.Parse<PropsDataTable>(text, typeof(PropsDataTable));

		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("PropsData",datatabels,0);
	}
	/// <summary>
	/// Same converting flow for CTData.txt into CTData objects.
	/// </summary>
	void ImprotCTDataTable()
	{
		Debug.Log("ImprotCTDataTable");
		string csvpath = path+"CTData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		CTDataTable[] datatabels = CSVParser.Parse<CTDataTable>(text, typeof(CTDataTable));

		CTData[] datas = new CTData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			CTData data = new CTData();
			CTDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("CTData",datas,0);
	}

	/// <summary>
	/// Same converting flow for CTBossData.txt into CTBossData objects.
	/// </summary>
	void ImprotCTBossDataTable()
	{
		Debug.Log("ImprotCTBossDataTable");
		string csvpath = path+"CTBossData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		CTBossDataTable[] datatabels = CSVParser.Parse<CTBossDataTable>(text, typeof(CTBossDataTable));

		CTBossData[] datas = new CTBossData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			CTBossData data = new CTBossData();
			CTBossDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("CTBossData",datas,0);
	}

	/// <summary>
	/// RankData rows are uploaded as parsed, with no conversion step.
	/// </summary>
	void ImprotRankDataTable()
	{
		Debug.Log("ImprotRankDataTable");
		string csvpath = path+"RankData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		RankDataTable[] datatabels = CSVParser.Parse<RankDataTable>(text, typeof(RankDataTable));

		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("RankData",datatabels,0);
	}
	
	/// <summary>
	/// Same converting flow for ScoreStoreData.txt into ScoreStoreData objects.
	/// </summary>
	void ImprotScoreStoreDataTable()
	{
		Debug.Log("ImprotScoreStoreDataTable");
		string csvpath = path+"ScoreStoreData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		ScoreStoreDataTable[] datatabels = CSVParser.Parse<ScoreStoreDataTable>(text, typeof(ScoreStoreDataTable));

		ScoreStoreData[] datas = new ScoreStoreData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			ScoreStoreData data = new ScoreStoreData();
			ScoreStoreDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("ScoreStoreData",datas,0);
	}

	/// <summary>
	/// ScoreExchangeData rows are uploaded as parsed, with no conversion step.
	/// </summary>
	void ImprotScoreExchangeDataTable()
	{
		Debug.Log("ImprotScoreExchangeDataTable");
		string csvpath = path+"ScoreExchangeData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		ScoreExchangeDataTable[] datatabels = CSVParser.Parse<ScoreExchangeDataTable>(text, typeof(ScoreExchangeDataTable));

		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("ScoreExchangeData",datatabels,0);
	}

	/// <summary>
	/// Same converting flow for MeleeData.txt into MeleeData objects.
	/// </summary>
	void ImprotMeleeDataTable()
	{
		Debug.Log("ImprotMeleeDataTable");
		string csvpath = path+"MeleeData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		MeleeDataTable[] datatabels = CSVParser.Parse<MeleeDataTable>(text, typeof(MeleeDataTable));

		MeleeData[] datas = new MeleeData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			MeleeData data = new MeleeData();
			MeleeDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("MeleeData",datas,0);
	}

	/// <summary>
	/// Same converting flow for StoreData.txt into StoreData objects.
	/// </summary>
	void ImprotStoreDataTable()
	{
		Debug.Log("ImprotStoreDataTable");
		string csvpath = path+"StoreData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		StoreDataTable[] datatabels = CSVParser.Parse<StoreDataTable>(text, typeof(StoreDataTable));

		StoreData[] datas = new StoreData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			StoreData data = new StoreData();
			StoreDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("StoreData",datas,0);

	}

	/// <summary>
	/// Same converting flow for LevelSayData.txt into LevelSayData objects.
	/// </summary>
	void ImprotLevelSayDataTable()
	{
		Debug.Log("ImprotLevelSayDataTable");
		string csvpath = path+"LevelSayData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		LevelSayDataTable[] datatabels = CSVParser.Parse<LevelSayDataTable>(text, typeof(LevelSayDataTable));

		LevelSayData[] datas = new LevelSayData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			LevelSayData data = new LevelSayData();
			LevelSayDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("LevelSayData",datas,0);
	}

	/// <summary>
	/// Same converting flow for SayData.txt into SayData objects.
	/// </summary>
	void ImprotSayDataTable()
	{
		Debug.Log("ImprotSayDataTable");
		string csvpath = path+"SayData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		SayDataTable[] datatabels = CSVParser.Parse<SayDataTable>(text, typeof(SayDataTable));

		SayData[] datas = new SayData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			SayData data = new SayData();
			SayDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("SayData",datas,0);

	}

	/// <summary>
	/// Same converting flow for MagicChipData.txt into MagicChipData objects.
	/// </summary>
	void ImprotMagicChipDataTable()
	{
		Debug.Log("ImprotMagicChipDataTable");
		string csvpath = path+"MagicChipData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		MagicChipDataTable[] datatabels = CSVParser.Parse<MagicChipDataTable>(text, typeof(MagicChipDataTable));

		MagicChipData[] datas = new MagicChipData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			MagicChipData data = new MagicChipData();
			MagicChipDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("MagicChipData",datas,0);

	}

	/// <summary>
	/// Same converting flow for UpgradeRewardData.txt into UpgradeRewardData objects.
	/// </summary>
	void ImprotUpgradeRewardDataTable()
	{
		Debug.Log("ImprotUpgradeRewardDataTable");
		string csvpath = path+"UpgradeRewardData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		UpgradeRewardDataTable[] datatabels = CSVParser.Parse<UpgradeRewardDataTable>(text, typeof(UpgradeRewardDataTable));

		UpgradeRewardData[] datas = new UpgradeRewardData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			UpgradeRewardData data = new UpgradeRewardData();
			UpgradeRewardDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("UpgradeRewardData",datas,0);

	}

	/// <summary>
	/// Same converting flow for UserInitData.txt into UserInitData objects.
	/// </summary>
	void ImprotUserInitDataTable()
	{
		Debug.Log("ImprotUserInitDataTable");
		string csvpath = path+"UserInitData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		UserInitDataTable[] datatabels = CSVParser.Parse<UserInitDataTable>(text, typeof(UserInitDataTable));

		UserInitData[] datas = new UserInitData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			UserInitData data = new UserInitData();
			UserInitDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("UserInitData",datas,0);

	}

	/// <summary>
	/// Same converting flow for GameOptionData.txt into GameOptionData objects.
	/// </summary>
	void ImprotGameOptionDataTable()
	{ 
		Debug.Log("ImprotGameOptionDataTable");
		string csvpath = path+"GameOptionData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		GameOptionDataTable[] datatabels = CSVParser.Parse<GameOptionDataTable>(text, typeof(GameOptionDataTable));

		GameOptionData[] datas = new GameOptionData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			GameOptionData data = new GameOptionData();
			GameOptionDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("GameOptionData",datas,0);

	}

	/// <summary>
	/// Same converting flow for QianDaoData.txt into QianDaoData objects.
	/// </summary>
	void ImprotQianDaoDataTable()
	{
		Debug.Log("ImprotQianDaoDataTable");
		string csvpath = path+"QianDaoData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		QianDaoDataTable[] datatabels = CSVParser.Parse<QianDaoDataTable>(text, typeof(QianDaoDataTable));

		QianDaoData[] datas = new QianDaoData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			QianDaoData data = new QianDaoData();
			QianDaoDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("QianDaoData",datas,0);

	}

	/// <summary>
	/// Same converting flow for WealData.txt into WealData objects.
	/// </summary>
	void ImprotWealDataTable()
	{ 
		Debug.Log("ImprotWealDataTable");
		string csvpath = path+"WealData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		WealDataTable[] datatabels = CSVParser.Parse<WealDataTable>(text, typeof(WealDataTable));

		WealData[] datas = new WealData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			WealData data = new WealData();
			WealDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("WealData",datas,0);
	}

	/// <summary>
	/// Same converting flow for InviteData.txt into InviteData objects.
	/// </summary>
	void ImprotInviteDataTable()
	{
		Debug.Log("ImprotInviteDataTable");
		string csvpath = path+"InviteData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		InviteDataTable[] datatabels = CSVParser.Parse<InviteDataTable>(text, typeof(InviteDataTable));

		InviteData[] datas = new InviteData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			InviteData data = new InviteData();
			InviteDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("InviteData",datas,0);
	}

	/// <summary>
	/// Same converting flow for ParticleData.txt into ParticleData objects.
	/// </summary>
	void ImprotParticleDataTable()
	{
		Debug.Log("ImprotParticleDataTable");
		string csvpath = path+"ParticleData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		ParticleDataTable[] datatabels = CSVParser.Parse<ParticleDataTable>(text, typeof(ParticleDataTable));

		ParticleData[] datas = new ParticleData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			ParticleData data = new ParticleData();
			ParticleDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("ParticleData",datas,0);

	}

	/// <summary>
	/// Same converting flow for NeedData.txt into NeedData objects.
	/// </summary>
	void ImprotNeedDataTable()
	{
		Debug.Log("ImprotNeedDataTable");
		string csvpath = path+"NeedData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		NeedDataTable[] datatabels = CSVParser.Parse<NeedDataTable>(text, typeof(NeedDataTable));

		NeedData[] datas = new NeedData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			NeedData data = new NeedData();
			NeedDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("NeedData",datas,0);
	}

	/// <summary>
	/// Same converting flow for RandomData.txt into RandomData objects.
	/// </summary>
	void ImprotRandomDataTable()
	{
		Debug.Log("ImprotRandomDataTableble");
		string csvpath = path+"RandomData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		RandomDataTable[] datatabels = CSVParser.Parse<RandomDataTable>(text, typeof(RandomDataTable));

		RandomData[] datas = new RandomData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			RandomData data = new RandomData();
			RandomDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("RandomData",datas,0);
	}

	/// <summary>
	/// Same converting flow for CdkData.txt into CdkData objects.
	/// </summary>
	void ImprotCdkDataTable()
	{
		Debug.Log("ImprotCdkDataTableble");
		string csvpath = path+"CdkData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		CdkDataTable[] datatabels = CSVParser.Parse<CdkDataTable>(text, typeof(CdkDataTable));

		CdkData[] datas = new CdkData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			CdkData data = new CdkData();
			CdkDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("CdkData",datas,0);
	}

	/// <summary>
	/// Same converting flow for ActivityData.txt into ActivityData objects.
	/// </summary>
	void ImprotActivityDataTable()
	{
		Debug.Log("ImprotActivityDataTable");
		string csvpath = path+"ActivityData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		ActivityDataTable[] datatabels = CSVParser.Parse<ActivityDataTable>(text, typeof(ActivityDataTable));

		ActivityData[] datas = new ActivityData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			ActivityData data = new ActivityData();
			ActivityDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("ActivityData",datas,0);
	}

	/// <summary>
	/// Same converting flow for WordBossData.txt into WordBossData objects.
	/// </summary>
	void ImprotWordBossDataTable()
	{
		Debug.Log("ImprotWordBossDataTable");
		string csvpath = path+"WordBossData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		WordBossDataTable[] datatabels = CSVParser.Parse<WordBossDataTable>(text, typeof(WordBossDataTable));

		WordBossData[] datas = new WordBossData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			WordBossData data = new WordBossData();
			WordBossDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("WordBossData",datas,0);
	}

	/// <summary>
	/// The only import with an extra final step: after the RobotData table reloads, UpdateRobot
	/// runs instead of the plain success message.
	/// </summary>
	void ImprotRobotDataTable()
	{
		// Set before anything else so that ReLoadTabel, at the end of this upload, calls
		// UpdateRobot rather than finishing on its own.
		mOnSuccessDelegate = UpdateRobot;
		Debug.Log("ImprotRobotDataTable");
		string csvpath = path+"RobotData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		RobotDataTable[] datatabels = CSVParser.Parse<RobotDataTable>(text, typeof(RobotDataTable));

		RobotData[] datas = new RobotData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			RobotData data = new RobotData();
			RobotDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("RobotData",datas,0);

	}

	/// <summary>
	/// Same converting flow for RechargeData.txt into RechargeData objects, ending with the plain
	/// success message.
	/// </summary>
	void ImprotRechargeDataTable()
	{
		Debug.Log("ImprotRechargeDataTable");
		string csvpath = path+"RechargeData.txt";
		Debug.Log(csvpath);
		string text = OpenRead(csvpath);
		RechargeDataTable[] datatabels = CSVParser.Parse<RechargeDataTable>(text, typeof(RechargeDataTable));

		RechargeData[] datas = new RechargeData[datatabels.Length]; 

		for (int i = 0; i < datatabels.Length; i++)
		{
			RechargeData data = new RechargeData();
			RechargeDataTable datatabel = datatabels[i];
			data.Deserialize(datatabel);
			
			datas[i] = data;
		}
		Window<DataLoadingWnd>.instance.Show();
		ExecuteIteration("RechargeData",datas,0);

	}


	/// <summary>
	/// Reached only through mOnSuccessDelegate after the RobotData reload succeeds; it sends the
	/// robot password, not the table password.
	/// </summary>
	void UpdateRobot()
	{
		GMMainMonBehavior.instance.ExecuteRequest(new UpdateRobotRequest(robotpassword),(err, response)=> {
			if (string.IsNullOrEmpty(response.error))
			{

				// Success hides the loading window that the import chain left open; on failure it
				// stays shown behind the error message.
				Window<DataLoadingWnd>.instance.Hide();
				Window<SystemInfoWnd>.instance.Open("Success!!!!!!!");
				
			}
			else
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
			}

			// Cleared after either outcome, so later imports of other tables end with the plain
			// success message again.
			mOnSuccessDelegate = null;
		});
	}


	/// <summary>
	/// First step of every upload: the named server table is removed before any element is sent, so
	/// the elements imported afterwards replace its content. A remove error stops the chain with
	/// nothing imported.
	/// </summary>
	private void ExecuteIteration(string tablename,object[] datas,int index)
	{
		GMMainMonBehavior.instance.ExecuteRequest(new RemoveTableRequest(tablepassword,tablename),(err, response)=> {
			if (string.IsNullOrEmpty(response.error))
			{
				// Every caller passes index 0, so importing always starts from the first element.
				ExecuteIterationUpdate(tablename,datas,index);
			}
			else
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
		});
	}

	/// <summary>
	/// Sends one element per request and sends the next only after the previous one succeeded, by
	/// calling itself from inside the callback. Example with 3 elements: indices 0, 1 and 2 are
	/// imported in turn, the callback after index 2 raises index to 3, which equals datas.Length,
	/// and ReLoadTabel runs.
	/// </summary>
	void ExecuteIterationUpdate(string tablename,object[] datas,int index)
	{
		// JsonMapper turns this single element into one JSON string, which becomes the tabledata
		// parameter of the request.
		string dataJson = JsonMapper.ToJson(datas[index]);
		Debug.Log(dataJson);
		GMMainMonBehavior.instance.ExecuteRequest(new ImportTableRequest(tablepassword,tablename,dataJson),(err, response)=> {
			if (string.IsNullOrEmpty(response.error))
			{
				// index is this call's own parameter captured by the lambda, so raising it only
				// selects the element for the next call.
				index++;
				if(index >= datas.Length)
				{

					ReLoadTabel(tablename);

				}
				else
				{
					ExecuteIterationUpdate(tablename,datas,index);
				}
			}
			else
			{
				// An import error ends the chain after the table was removed, so the server holds
				// only the elements before the failed one, and no reload is requested.
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
		});
	}



	/// <summary>
	/// Last server step after all elements are imported: asks the server to reload the named table,
	/// then finishes the chain.
	/// </summary>
	void ReLoadTabel(string tablename)
	{
		GMMainMonBehavior.instance.ExecuteRequest(new ReLoadTableRequest(tablepassword,tablename),(err, response)=> {
			if (string.IsNullOrEmpty(response.error))
			{
				// A set delegate takes over finishing and leaves the loading window for
				// UpdateRobot to hide.
				if(mOnSuccessDelegate != null)
				{
					mOnSuccessDelegate();
				}
				else
				{
					Window<DataLoadingWnd>.instance.Hide();
					Window<SystemInfoWnd>.instance.Open("Success!!!!!!!");
				}
			}
			else
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
		});
	}

	/// <summary>
	/// Request for the /import_table route carrying the table password, table name and one
	/// JSON-encoded element; GetParams writes them under the keys password, tablename and
	/// tabledata.
	/// </summary>
	class ImportTableRequest : Request
	{
		private string mPassWord;
		private string mTabelName;
		private string mTableData;
		public ImportTableRequest(string password,string tabelName,string tableData) : base("/import_table") 
		{
			mPassWord = password;
			mTabelName = tabelName;
			mTableData = tableData;
		}

		public override void GetParams(IDictionary<string, string> dict)
		{
			dict["password"] = mPassWord;
			dict["tablename"] = mTabelName;
			dict["tabledata"] = mTableData;
		}
	}

	/// <summary>
	/// Request for the /reload_table route; GetParams writes only the table password and table
	/// name.
	/// </summary>
	class ReLoadTableRequest : Request
	{
		private string mPassWord;
		private string mTabelName;
		public ReLoadTableRequest(string password,string tabelName) : base("/reload_table") 
		{
			mPassWord = password;
			mTabelName = tabelName;
		}

		public override void GetParams(IDictionary<string, string> dict)
		{
			dict["password"] = mPassWord;
			dict["tablename"] = mTabelName;
		}
	}

	/// <summary>
	/// Request for the /remove_table route, with the same two parameters as the reload request.
	/// </summary>
	class RemoveTableRequest : Request
	{
		private string mPassWord;
		private string mTabelName;
		public RemoveTableRequest(string password,string tabelName) : base("/remove_table") 
		{
			mPassWord = password;
			mTabelName = tabelName;
		}

		public override void GetParams(IDictionary<string, string> dict)
		{
			dict["password"] = mPassWord;
			dict["tablename"] = mTabelName;
		}
	}


	/// <summary>
	/// Request for the /update_robot route; it carries the robot password as its only parameter.
	/// </summary>
	class UpdateRobotRequest : Request
	{
		private string mPassWord;
		public UpdateRobotRequest(string password) : base("/update_robot") 
		{
			mPassWord = password;
		}

		public override void GetParams(IDictionary<string, string> dict)
		{
			dict["password"] = mPassWord;
		}
	}
}
