/*
 * Holds one raw rank table row, with every column read as a SmartInt.
 */
using UnityEngine;

public class RankDataTable
{
    public SmartInt ID;
    public SmartInt X;
    public SmartInt ScoreAdd;
    public SmartInt ScoreSub;
    public SmartInt FeatsAdd;
    public SmartInt FeatsSub;
    public SmartInt CD;
    public SmartInt RCDM;
}
