/*
 * Player data parsed from the GetPlayerCards reply and passed to EntryAllCardWnd.OtherCardsShow.
 */
using UnityEngine;
using System.Collections.Generic;


public class EventPlayerInfo : object {

    public SmartInt lv {
        get;
        set;
    }
    public List<SmartInt> cards {
        get;
        set;
    }
    public SmartInt rewardcard {
        get;
        set;
    }
    public SmartInt hp {
        get;
        set;
    }

}
