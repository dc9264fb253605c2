/*
 * A data holder with seven SmartInt values and one DateTime, and no logic of its own.
 */
using System;

public class RankInfo
{
    public SmartInt Score { get; set; }
    public SmartInt Feats { get; set; }
    public SmartInt Rank { get; set; }
    public DateTime Time { get; set; }
    public SmartInt WaitCD { get; set; }
    public SmartInt Dan { get; set; }
    public SmartInt FeatsMax { get; set; }
    public SmartInt RCDM { get; set; }
}
