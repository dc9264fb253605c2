/*
 * Player sn lists for the eight, four and two slot rows of EntryInfoWnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntryInfo : object {
    public List<int> eight {
        get;
        set;
    }
    public List<int> four {
        get;
        set;
    }
    public List<int> two {
        get;
        set;
    }
}
