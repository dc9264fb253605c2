/*
 * Shared enums and constants for the game: unit kinds, scenes, input keys and operations, items,
 * attributes, events, and the card game's targets, actions and card types. Most members take
 * implicit values that count up from the last explicit one, so inserting a member shifts every
 * later value that has no explicit number. NoteSoulType reuses EPA values, so a cast moves between
 * the two. Several enums give two names one value, and equality or a switch cannot tell those
 * names apart.
 */
using System;
using UnityEngine;

public enum EUnitType
{
    EUT_NONE,

    EUT_LocalPlayer,
    EUT_OtherPlayer,
    EUT_Npc,
    EUT_Monster,
    EUT_MonsterItem,
    EUT_Pet,

    /// <summary>
    /// Sits after NONE and the six unit kinds, so its value is 7, the count of entries before it.
    /// </summary>
    EUT_MAX,
}

public enum SceneType
{
    Normal,
    Boss,
    Endless,
    Pass,
    Fun,
    System,
    Pet,
    Login,
    Init,
    Pvp,
}

public enum CombatType
{
    NORMAL,
    PVP,
    Play,
}

public enum ECompareType
{
    ECT_EQUAL,
    ECT_NOT_EUQAL,
    ECT_GREATER,
    ECT_LESS,
    ECT_GREATER_EQUAL,
    ECT_LESS_EQUAL,
}

public enum EUnitCamp
{
    EUC_NONE,
    EUC_FRIEND,
    EUC_ENEMY,
}

public enum NoteSoulType
{
    /// <summary>
    /// Each member takes its EPA value, so (EPA)(int)NoteSoulType.Critical is EPA.CRITICAL, 16;
    /// Damage is 6 and Defense is 9.
    /// </summary>
    Damage = EPA.DAMAGE,
    Defense = EPA.DEFENSE,
    Critical = EPA.CRITICAL,
 
    Dodge = EPA.DODGE,
    Hit = EPA.HIT,
    Tough = EPA.TOUGH,
}

public enum PackageType
{
    Equipment,
    Props,
    Skill,
    Soul,
    Gold,
    Silver,

    NoteSoul,
    Gift,

    EquipmentReplace,

    /// <summary>
    /// Members before this count up from 0, so EquipmentReplace is 8 and no member has a value from
    /// 9 to 19.
    /// </summary>
    Stuff = 20,

    ImmediatelyUse = 100,

    None = 101,
}
public enum EKeyList
{
    KL_Attack,
    KL_SubAttack,
    KL_SkillAttack,
    KL_AuxKey,
    KL_Grab,
    KL_Jump,
    KL_Move,
    KL_CameraUp,
    KL_CameraDown,
    KL_LastKey,
    
    KL_Max,
}

public enum EInputType
{
    EIT_Click,
    EIT_DoubleClick,
    EIT_Press,
    EIT_Release,
    EIT_Pressing,
    EIT_Releasing,
}

public enum EOperation
{
    EO_None,
    EO_Attack,
    EO_SpAttack,
    EO_Skill,
    EO_Move,
    EO_Jump,
    EO_Grab,
    EO_Front,
    EO_Back,
    EO_Last,
    EO_Auxiliary,
}

public enum PropsType
{
    /// <summary>
    /// Fury to ExpAdd take 1 to 4 implicitly, the same values Exp to Strength set below, so
    /// PropsType.Fury == PropsType.Exp and one switch cannot list both as case labels.
    /// </summary>
    HP = 0,
    Fury,
    Revive,
    ExpAp,
    ExpAdd,
    HunShi = 500,

    // Reward kinds, as RewardMail.I and PropsReward.I carry them.
    Exp = 1,
    Gold = 2,
    Masonry = 3,
    Strength = 4,
    Magic = 5,
    Card = 6,
    Score = 7,
}

public enum UIOption
{
    None,
    UI_Pvp_Join,
    UI_Pvp_Win,
    UI_pvp_ConWin,
    UI_Cry_Buy,
    UI_Cry_Mixed,
    UI_Open_Equip_Str,
    UI_Equip_Str,
    UI_Equip_Succ,
    UI_Chat_Send,
    UI_Riad,
    UI_Open_Chat,
    UI_Fashion_Str,
    UI_Fashion_Succ,
    UI_Weapon_Forgin,
    UI_Fashion_Forgin,
    UI_Pvp_Clearing,
    UI_Pvp_Loss,
    UI_Pvp_Add,
    UI_Cry_Lv,
    UI_Store_Buy,
    UI_Skill_Learn,
    UI_Note_Soul,
    UI_Turn_Soul,
    UI_Pet_Feed,
    UI_Pet_Traffic,
    UI_Pet_Fight,

}

public enum SkillType
{
    Normal,
    SuperSkill
}

public enum EquipType
{
    None,
    Weapon,
    Armor,
    Armet,
    Shoe,
    Phylactery,
    Necklace,
    Fashion,
    MAX,
}

#region EPA
public enum EPA
{
    HP,
    HPMax,
    HPMaxA,
    
    Fury,
    FuryMax,
    FuryMaxA,


    /// <summary>
    /// The explicit values leave 7, 8 and 11 without a member; DEFENSE_CHANCE is 10, and from LV =
    /// 12 the members count on to MAX = 24.
    /// </summary>
    DAMAGE = 6,     
    DEFENSE = 9, 
    DEFENSE_CHANCE,

    LV = 12,
    EXP,
    EXPAP,
    EXPMax,

    CRITICAL,
    CRITICAL_CHANCE,
    
    DODGE,
    DODGE_CHANCE,

    HIT,
    HIT_CHANCE,

    TOUGH,
    TOUGH_CHANCE,

    MAX,
};
#endregion

public enum EVariableIdx
{
    EVI_HP,
    EVI_HPPercent,
    EVI_Level,

    EVI_Custom,
    /// <summary>
    /// EVI_Custom is 3, the first value after the three fixed indexes; EVI_CustomMax is set to 20.
    /// </summary>
    EVI_CustomMax = 20,
}
public enum EPhysicsLayer
{

    Player = 9,
    Monster = 10,
}
public enum ECombatResult
{
    ECR_Normal,
    ECR_Dodge,
    ECR_Critical,
}
public enum EventOption
{
    None,
    TT_Kill,
    TT_Pass,
    TT_PlaySkill,
    TT_ValueConllide,
    TT_UIAct,
    TT_Enter,
    TT_Dead,
    /// <summary>
    /// TT_Revive = 8 is the value counting would give after TT_Dead (7); from here on every member
    /// has an explicit number, so inserting a member above does not shift these codes.
    /// </summary>
    TT_Revive = 8,

    TT_Drug = 9,

    TT_Endless = 10,

    TT_Crystal_Get = 11,
    TT_Crystal_Equip = 12,

    TT_Hurt=13,
	
    TT_Log = 100,
}

public enum PvPPropertyType
{
    PPT_Free,
    PPT_Speed,
    PPT_HP,
    PPT_Attact,
    PPT_Definse,
    PPT_Hit,
    PPT_Dodge,
    PPT_Critical,
    PPT_Tough,
}

public enum PveDifficulty
{
    One,
    Two,
    Three,
}

/// <summary>
/// Enemy targets use 1 to 9, ours add 10 (11 to 19), both sides use 21 to 25, and Self is 31.
/// </summary>
public enum Target
{
    None = 0,
	/// <summary>
	/// Takes 1 implicitly, after None.
	/// </summary>
	EnemyCardGroup,
    OurCardGroup = 11,
	
	EnemyHand = 2,
	OurHand = 12,
	
	EnemyCombat = 3,
	OurCombat = 13,
	
	EnemyCemetery = 4,
	OurCemetery =14,
	
	EnemyLife = 5,
	OurLife = 15,
	
	EnemyRandomCard = 6,
	OurRandomCard = 16,
	
    EnemyTrap = 7, OurTrap=17,
	/// <summary>
	/// SelfStar (21) and SelfType (22) below share values with DoubleCardGroup and DoubleCardHand,
	/// and All shares 11 with OurCardGroup, so a Target equal to one of these names equals its
	/// partner too.
	/// </summary>
	DoubleCardGroup = 21,
	DoubleCardHand,
	DoubleCardCombat,
	DoubleCemetery,
	DoubleTrap,
	
    Self = 31,

    // The attacking (our) and attacked (enemy) card of the current fight, 10 apart like the areas.
    LookEnemyCard = 8,
    LookOurCard = 18,

    // Every card of the enemy's side (DoubleGroup) or ours (DoubleOur): deck, hand, field and
    // cemetery.
    DoubleGroup = 9,
    DoubleOur = 19,

    // Filter codes in a card's effect list, as in its trap conditions: 21 star, 22 type. With the
    // type filter, All keeps every monster (types up to 11).
    SelfStar = 21,
    SelfType = 22,
    All = 11,
}

public enum CardCommand
{
	Action,
	Condition,
	Result,
}

public enum ActionID
{
    RoundOver,
    /// <summary>
    /// Implicit members count on from each explicit value: ChangeAtk is 4, Summom 8, AddHand 9,
    /// UseMagic 15, CardExchange 17 and IntoTrap 24; no member has the value 40.
    /// </summary>
    ChangeLife = 3,
    ChangeAtk,
    ChangeDef,
    IntoCemetery,
    RemovalCard,
    Summom,
    AddHand,
    CardAttack = 14,
    UseMagic,
    UseTrap,
    CardExchange,
	
    ChangeCardState=23,
	
    IntoTrap,
	
    JinGu = 31,
    XiaoGuoFanZhuan = 32,
    ShangHaiFanTan = 33,
    ShangHaiGongXiang = 34,
    HunLuan = 35,
    GongFangZhuanHuan = 36,
    TouZhenYingBi = 37,
    TouZhenShaiZi = 38,
    ChaKan = 39,
    XiQuShengMing = 41,
    WuFaShiYong = 42,
    TiaoGuoHuiHe = 43,
	
	CunZaiChangShang = 44,
	
    CannalBufferByCard =45,
    CannalBufferByPlayer=46,
	
    /// <summary>
    /// These three sit at 997 to 999, far above the card actions, which end at 46.
    /// </summary>
    ParticleShow = 997,
    DrawCards = 998,
    Begin = 999,
}

public static class CardType
{
    // Plain int constants: the card table's Type is an int and the views compare it with these
    // directly (Type <= CardType.MonsterCard).
    public const int
    King = 1,
    Savage = 2,
    Machinery = 3,
    Below = 4,

    Magic = 5,

    MonsterCard = 11,
    MagicCard = 21,
    TrapCard = 31,

    NengliangCard = 41;
}
public enum GameLink
{
    DrawCard,
    SummonCard,
    Magic,
    Combat,


    Combating,
}

public enum CardCombatState
{
	Attack,
    Defense,
}

public enum CombatTrigger
{
    None,
    Level,
}

/// <summary>
/// Marked Serializable so Unity can store it as a field; wrapping the int array this way lets a
/// list of these hold nested arrays, which Unity does not serialize directly.
/// </summary>
[System.Serializable]
public class ArrayIndexes
{
    public int[] indexes;
}


public enum BonjourType
{
    Normail, 
    PP_IOS,
    UC_Android,
    SanLiuLing_Android, 
    Tencent_Android, 
    Wandoujia_Android,
    AppStore,
}
