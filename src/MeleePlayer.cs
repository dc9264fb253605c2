using System.Collections.Generic;

/// <summary>
/// The player's melee entry as parsed from change_melee_cardgroup. Group is the drawn card pool,
/// Cards the deck picked from it (at most CardMax) and RewardCard the card staked as the prize.
/// </summary>
public class MeleePlayer
{
    public SmartInt Hp { get; set; }
    public SmartInt CardMax { get; set; }
    public List<SmartInt> Group { get; set; }
    public List<SmartInt> Cards { get; set; }
    public SmartInt RewardCard { get; set; }

    /// <summary>
    /// Rerolls made so far; the next costs ChangeCount * 50 + 50 gems.
    /// </summary>
    public SmartInt ChangeCount { get; set; }

    /// <summary>
    /// Gems won in the tournament.
    /// </summary>
    public SmartInt RewardMasonry { get; set; }
}
