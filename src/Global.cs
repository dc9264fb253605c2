/*
 * Holds the game's shared static state and helpers: constants for card types, action codes and
 * targets used in combat, login and session fields, scene switching, list shuffling, a debug label
 * and digit grouping. Scene changes take two steps. First OnLevelLoad, or one of its OnLoad
 * wrappers, resets state and stores the target in SceneName. Later, OnLoadingLeave actually loads
 * that scene and clears the field.
 */
using UnityEngine;

public class Global
{
    #region 战斗
    /// <summary>
    /// Card categories as CardData.Type holds them: a Type up to CardMonsterType is a monster.
    /// </summary>
    public const int CardMonsterType = CardType.MonsterCard;
    public const int CardMagicType = CardType.MagicCard;
    public const int CardTrapType = CardType.TrapCard;

    /// <summary>
    /// Action codes, the first value of an ActionRunDto and of a card's effect lists.
    /// </summary>
    public const int Action_RoundOver = (int)ActionID.RoundOver;
    public const int Action_ChangeLife = (int)ActionID.ChangeLife;
    public const int Action_ChangeAtk = (int)ActionID.ChangeAtk;
    public const int Action_ChangeDef = (int)ActionID.ChangeDef;
    public const int Action_IntoCemetery = (int)ActionID.IntoCemetery;
    public const int Action_RemovalCard = (int)ActionID.RemovalCard;
    public const int Action_Summom = (int)ActionID.Summom;
    public const int Action_AddHand = (int)ActionID.AddHand;
    public const int Action_CardAttack = (int)ActionID.CardAttack;
    public const int Action_UseMagic = (int)ActionID.UseMagic;
    public const int Action_UseTrap = (int)ActionID.UseTrap;
    public const int Action_ChangeOurs = (int)ActionID.CardExchange;
    public const int Action_ChangeCardState = (int)ActionID.ChangeCardState;
    public const int Action_IntoTrap = (int)ActionID.IntoTrap;
    public const int Action_JinGu = (int)ActionID.JinGu;
    public const int Action_XiaoGuoFanZhuan = (int)ActionID.XiaoGuoFanZhuan;
    public const int Action_ShangHaiFanTan = (int)ActionID.ShangHaiFanTan;
    public const int Action_ShangHaiGongXiang = (int)ActionID.ShangHaiGongXiang;
    public const int Action_HunLuan = (int)ActionID.HunLuan;
    public const int Action_GongFangZhuanHuan = (int)ActionID.GongFangZhuanHuan;
    public const int Action_TouZhenYingBi = (int)ActionID.TouZhenYingBi;
    public const int Action_TouZhenShaiZi = (int)ActionID.TouZhenShaiZi;
    public const int Action_LookSelf = (int)ActionID.ChaKan;
    public const int Action_XiQuShengMing = (int)ActionID.XiQuShengMing;
    public const int Action_WuFaShiYong = (int)ActionID.WuFaShiYong;
    // A trap whose result is Cannal makes the action that set it off be skipped.
    public const int Action_Cannal = (int)ActionID.TiaoGuoHuiHe;
    public const int Action_CannalBufferByCard = (int)ActionID.CannalBufferByCard;
    public const int Action_CannalBufferByPlayer = (int)ActionID.CannalBufferByPlayer;
    public const int Action_DrawCards = (int)ActionID.DrawCards;

    /// <summary>
    /// Side of an action, the player's life codes: the enemy player or our player.
    /// </summary>
    public const int Action_Enemy = (int)Target.EnemyLife;
    public const int Action_Our = (int)Target.OurLife;

    /// <summary>
    /// Target codes from SelfPlayer up are our side's; an enemy code plus SelfPlayerOffset is the
    /// same area on our side.
    /// </summary>
    public const int SelfPlayer = (int)Target.OurCardGroup;
    public const int SelfPlayerOffset = (int)Target.OurCardGroup - (int)Target.EnemyCardGroup;

    /// <summary>
    /// How an effect picks its cards (value 6 of its list): all of them, the first ones, random
    /// ones, or ones the player chooses.
    /// </summary>
    public const int TargetType_OneVersus = 1;
    public const int TargetType_Head = 2;
    public const int TargetType_Rand = 3;
    public const int TargetType_Type = 4;

    /// <summary>
    /// Clips of the combat tips animation.
    /// </summary>
    public const string CombatTipsAnimationClipName_Kaizhan = "Kaizhan";
    public const string CombatTipsAnimationClipName_Drawcard = "Drawcard";
    #endregion

    /// <summary>
    /// Static session state: loginSuccess is cleared by SwitchAccount, and SceneName holds the
    /// scene chosen by OnLevelLoad until OnLoadingLeave loads it.
    /// </summary>
    public static string PassWord = "CHANGE_ME";    
    public static bool loginSuccess;
	public static string NickName = string.Empty;
	public static string SceneName;    
    public static string ToJumpByOnClickName;    
    /// <summary>
    /// Reads the setting from the MainMonoBehavior window, or gives Normail while that window does
    /// not exist.
    /// </summary>
    public static BonjourType bonjourName {
        get {
            return (Window<MainMonoBehavior>.instance != null) ? Window<MainMonoBehavior>.instance.bonjourName : BonjourType.Normail;
        }
    }
    /// <summary>
    /// Returns a fixed string, whatever bonjourName is.
    /// </summary>
    public static string GetBonjourName()
    {        
        return "Tencent";
    }
	public static void Initialize()
	{
        SoundManager.Singleton.Init();
	}    
    /// <summary>
    /// Fills each data table manager in turn. HeaderLoader calls this before GameBegin, either once
    /// its downloads finish or straight away when no download is needed.
    /// </summary>
    public static void InitTable()
    {
        CardDataManager.Instance.InitCardDataManager();
        MapDataManager.Instance.InitMapDataManager();
        LevelDataManager.Instance.InitLevelDataManager();        
        LevelSayDataManager.Instance.InitLevelSayDataManager();
        SayDataManager.Instance.InitSayDataManager();
        QianDaoDataManager.Instance.InitQianDaoDataManager();
        CTDataManager.Instance.InitCTDataManager();       
        ParticleDataManager.Instance.InitParticleDataManager();
        GameOptionDataManager.Instance.InitGameOptionDataManager();
        ForbiddenWordManager.Instance.InitForbiddenWordManager();
        RandomNameManager.Instance.InitRandomNameManager();
        RechargeDataManager.Instance.InitRechargeDataManager();
    }

    /// <summary>
    /// Drops per-run data: the say info, the combat level data and info, the guide index and the CT
    /// game info.
    /// </summary>
    public static void ClearInfo()
    {
        SayWnd.mSayInfo = null;
		Singleton<CombatManager>.instance.levelData = null;
        Singleton<CombatManager>.instance.levelInfo = null;
        Singleton<UserInfoManager>.instance.Guide_Index = 0;
        Singleton<CTManager>.instance.ctGameInfo = null;
    }
    public static void Close()
    {
        SDKPlugins.ExitSDK();        
    }
	/// <summary>
	/// Only records the target scene; nothing is loaded here. Rest runs first and clears any older
	/// SceneName before the new one is stored. A null or empty name changes nothing and returns
	/// false.
	/// </summary>
	public static bool OnLevelLoad( string name )
	{
        if (!string.IsNullOrEmpty(name))
        {            
            Rest();
			SceneName = name;
            if (Window<LoadingWnd>.instance != null)
            {
                Window<LoadingWnd>.instance.Hide();
            }
			return true;
		}
		return false;
	}
    public static void OnLoadMainMonoBehavior()
    {
        OnLevelLoad("MainMonoBehavior");
    }
    public static void SwitchAccount()
    {
        // The user session is cleared before the login window check, so whatever runs next sees no
        // logged-in user.
        Singleton<UserInfoManager>.instance.Guide_Index = 0;
        Singleton<UserInfoManager>.instance.combatTrigger = CombatTrigger.None;
        Singleton<UserInfoManager>.instance.loginData = null;
        Singleton<UserInfoManager>.instance.userInfo = null;
        loginSuccess = false;
        // If the login window already exists, only the session is cleared and no scene change is
        // queued.
        if (Window<LoginWnd>.instance == null)
        {
            OnLoadLogin();            
        }
    }

    public static void OnLoadLogin()
    {
        Singleton<UserInfoManager>.instance.Guide_Index = 0;
        OnLevelLoad("Login");
    }
    public static void OnLoadMainUI()
    {
        OnLevelLoad( "Main" );
    }
    public static void OnLoadCombat()
    {
        OnLevelLoad( "Combat" );
    }
    public static void OnLoadMelee()
    {
        OnLevelLoad( "Melee" );
    }
    public static void OnLoadMainUI(string clickname)
    {
        // The scene load is only queued, so setting the jump name after it still happens before
        // the real load in OnLoadingLeave.
        OnLoadMainUI();
        ToJumpByOnClickName = clickname;
    }
    public static bool OnLevelReplay()
    {
        // Queues the scene that is loaded now, so it loads again.
        return OnLevelLoad( Application.loadedLevelName );
    }
	/// <summary>
	/// Performs the load queued by OnLevelLoad. It frees unused assets, restores normal time, then
	/// loads SceneName and clears it. A second call with nothing queued does nothing.
	/// </summary>
	public static void OnLoadingLeave()
	{
        Resources.UnloadUnusedAssets();
		Time.timeScale = 1f;
		if ( !string.IsNullOrEmpty(SceneName) )
		{
			Application.LoadLevel( SceneName );
			SceneName = null;
		}
    }
    
    public static void Rest()
    {
        // Cancels any queued scene and restores the time scale before the main window is reset.
        SceneName = null;
        Time.timeScale = 1f;        
        // As in the bonjourName getter, the MainMonoBehavior window may not exist.
        if (Window<MainMonoBehavior>.instance != null)
        {
            Window<MainMonoBehavior>.instance.Reset();
        }
    }

    #region  区间获取随机值
    // One generator for every shuffle: a new one per call could take the same time seed as the last.
    static System.Random random = new System.Random();
    /// <summary>
    /// 将cs泛型列表随机排序，返回一个新的泛型列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="ListT"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<T> RandomSortList<T>(System.Collections.Generic.List<T> ListT)
    {
        // Each item goes in at a random index from 0 to the current count, so any position,
        // including the end, can be chosen. The input list is not changed, and an empty list gives
        // an empty result.
        System.Collections.Generic.List<T> newList = new System.Collections.Generic.List<T>();
        foreach (T item in ListT)
        {
            newList.Insert(random.Next(newList.Count + 1), item);
        }
        return newList;
    }
    /// <summary>
    /// 随机取出list中的count个数
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="ListT"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<T> RandomSortList<T>(System.Collections.Generic.List<T> ListT, int count)
    {
        // Shuffles the whole list and keeps the first count items. count must be from 0 to the
        // list's size, or GetRange throws.
        return RandomSortList<T>(ListT).GetRange(0, count);
    }
    #endregion

    #region 调试
    /// <summary>
    /// Stays null until SetDebug is called; DebugText needs it to be set first.
    /// </summary>
    static UILabel ms_debug;                                
    public static void SetDebug(UILabel text)
    {
        ms_debug = text;
    }
    public static void DebugText( string text )
    {
        ms_debug.text = text;
    }
    #endregion


    #region 数字千，百转换
    /// <summary>
    /// Puts a comma between groups of three digits, counting from the right. The digits are
    /// reversed, a comma is added before positions 3, 6, 9 and so on, and the string is reversed
    /// back. For 1234567: reversed 7654321, grouped 765,432,1, result 1,234,567. Strings shorter
    /// than three characters are returned as they are.
    /// </summary>
    public static string NumEx(SmartInt num)
    {
        string data = num.ToString();
        int nextComma = 3;
        if (data.Length < nextComma)
        {
            return data;
        }
        string reversed = string.Empty, grouped = string.Empty, result = string.Empty;

        for (int i = data.Length - 1; i >= 0; i--)
        {
            reversed += data[i];
        }

        for (int i = 0; i < reversed.Length; i++)
        {
            if (i >= nextComma)
            {
                grouped += ",";
                nextComma += 3;
            }
            grouped += reversed[i];
        }

        for (int i = grouped.Length - 1; i >= 0; i--)
        {
            result += grouped[i];
        }
        return result;
    }
    #endregion
}
