/// <summary>
/// Card kinds as held in the card table's Type column. The five monster races come first, and
/// Monster is the upper bound of all of them, so "Type <= Monster" means any monster.
/// </summary>
public enum CardDataType
{
    CMonsterWater = 1,
    CMonsterFire = 2,
    CMonsterWood = 3,
    CMonsterEarth = 4,
    CMonsterGold = 5,

    Monster = 11,
    MagicSpell = 21,
    MagicTrap = 31,
}
