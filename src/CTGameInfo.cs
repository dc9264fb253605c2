using System.Collections.Generic;

/// <summary>
/// A climbing tower run as the server holds it (into_ct, reset_ct): the tile reached, where the
/// bosses stand and the dice counters.
/// </summary>
public class CTGameInfo
{
    /// <summary>
    /// Tile reached, counted from 1; the run ends on the last route tile.
    /// </summary>
    public SmartInt CurDiceCount { get; set; }
    public List<CTBossIndex> BossIndexs { get; set; }

    /// <summary>
    /// Normal dice left to throw.
    /// </summary>
    public int Dice { get; set; }

    /// <summary>
    /// Normal dice bought in this run; the next one costs 50, 100 or 150 gems by this count.
    /// </summary>
    public int NDice { get; set; }

    /// <summary>
    /// Chosen-number dice left for free.
    /// </summary>
    public int FreeCDice { get; set; }

    /// <summary>
    /// Chosen-number dice bought in this run; prices step like NDice.
    /// </summary>
    public int CDice { get; set; }

    /// <summary>
    /// Free resets left; at 0 a reset costs the tower's ResetFee.
    /// </summary>
    public int FreeResect { get; set; }
}
