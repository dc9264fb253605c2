/// <summary>
/// Holds the player's melee entry between the melee windows; null until a deck has been drawn.
/// </summary>
public class MeleeManager : Singleton<MeleeManager>
{
    public MeleePlayer meleePlayer { get; set; }
}
