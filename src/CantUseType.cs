/// <summary>
/// What a player's WuFaShiYong buffer blocks; the value is the buffer's ToValue (CardHand and
/// CardCombat test 1 to 3, 5 and 6 by number).
/// </summary>
public enum CantUseType
{
    Summon = 1,
    Magic = 2,
    Trap = 3,
    Attack = 5,
    Def = 6,
}
