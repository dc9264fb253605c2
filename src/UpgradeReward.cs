/*
 * Holds the upgrade draw's card ids, the price of each draw and the next draw index.
 */
using System.Collections.Generic;
public  class UpgradeReward
{
    public List<SmartInt> cards { get; set; }

    public List<SmartInt> prices { get; set; }

    public SmartInt index { get; set; }
}
