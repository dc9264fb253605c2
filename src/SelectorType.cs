/// <summary>
/// Card list filters and sorts, as SelectorDrag indexes. All (0) switches the type or star filter
/// off; the sort indexes run NewOld 0 to DEFLow 6, in the same order as EntryCardGroupSettingWnd's.
/// </summary>
public enum SelectorType
{
    All = 0,

    NewOld = 0,
    ATKHigh = 1,
    ATKLow = 2,
    CostHigh = 3,
    CostLow = 4,
    DEFHigh = 5,
    DEFLow = 6,
}
