/*
 * Holds one raw score exchange row with ID, Score and Card columns.
 */
using UnityEngine;

public class ScoreExchangeDataTable
{
    public SmartInt ID;
    public SmartInt Score;
    public SmartInt Card;
}
