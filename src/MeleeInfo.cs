/*
 * Melee state; Join is set after a successful card submission and chooses EntryInfoWnd's status
 * text.
 */
using UnityEngine;

public class MeleeInfo : object {

    public int Winner { get; set; }
    public SmartInt Reward { get; set; }
    public SmartInt Fee { get; set; }

    public SmartInt CFee { get; set; }

    public SmartInt WaitCD { get; set; }

    public bool Join { get; set; }
}
