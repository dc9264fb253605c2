//战斗管理类
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class CombatManager : Singleton<CombatManager>
{
	CombatInitDto mCurrent;
	/// <summary>
	/// Keeps the raw init JSON so Reset can rebuild mCurrent from scratch without the caller
	/// passing it again.
	/// </summary>
	string mCachedInitDto;
	CombatType mCombatType;
	/// <summary>
	/// Collects actions for the round in progress; AddRound moves it into mRounds.
	/// </summary>
	OneRoundActionRunDto mCurrentRound = new OneRoundActionRunDto ();
	List<OneRoundActionRunDto> mRounds = new List<OneRoundActionRunDto> ();
	/**
	 * 当前卡牌
	 * */
	public CardCombat currentCardCombat { get; set; }

	/**
	 * 当前战场卡牌
	 * */
	public Card currentCemeteryCard { get; set; }

	/**
	 * 初始化 CombatInitDto
	 * */
	public CombatInitDto current {
		get {
			return mCurrent;
		}
	}

	/**
	 * 当前关卡信息
	 * */
	public LevelData levelData { get; set; }

	public LevelInfo levelInfo  { get; set; }
	public LevelInfo cacheLevelInfo { get; set; }
	public CombatType combatType {
		get { return mCombatType; }
		set { mCombatType = value; }
	}
	/**
	 * 初始化
	 * @param initDto
	 * */
	public void Init (string initDto)
	{
	 	Init(initDto, CombatType.NORMAL);
	}
	public void Init(string initDto, CombatType type)
    {
		// The type has to be stored before Reset runs, because Reset reads it to decide whether to
		// swap the players.
		mCombatType = type;
		Debug.Log(initDto);
		mCachedInitDto = initDto;
		Reset ();
	}

	/**
	 * 重置
	 * */
	public void Reset ()
	{
		mCurrent = JsonMapper.ToObject<CombatInitDto> (mCachedInitDto);
		// In PVP the attacker is kept when its UserName matches the local NickName; otherwise the
		// two players are swapped and Self is set false to record the swap.
		if(mCombatType == CombatType.PVP)
		{
			if(mCurrent.AttackerDto.UserName == Singleton<UserInfoManager>.instance.userInfo.NickName)
			{
				mCurrent.Self = true;
			}else
			{
				var attacker = mCurrent.AttackerDto;
				mCurrent.AttackerDto = mCurrent.DefenderDto;
				mCurrent.DefenderDto = attacker;
				mCurrent.Self = false;
			}
		}else
		{ 
			mCurrent.Self = true;

		}
	    // Also clears the selected card and the round history, so every reset starts with an empty
	    // record.
	    currentCardCombat = null;
		mCurrentRound = new OneRoundActionRunDto ();
		mRounds.Clear ();
	}
    public OneRoundActionRunDto GetCurrentRoundActionRunDto()
    {
		return mCurrentRound;
	}

	public void AddActionRunDto (ActionRunDto ard)
	{
		// ars stays null until the first action is added, so the list is created on first use.
		if (mCurrentRound.ars == null) {
			mCurrentRound.ars = new List<ActionRunDto> ();
		}
		mCurrentRound.ars.Add (ard);
	}

	public List<OneRoundActionRunDto> rounds {
		get { return mRounds; }
	}
	public void AddRound ()
    {
		// Stores the finished round by reference and starts a new one, so later AddActionRunDto
		// calls leave the stored round unchanged.
		mRounds.Add (mCurrentRound);
		mCurrentRound = new OneRoundActionRunDto ();
	}
}
