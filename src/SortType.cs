/// <summary>
/// CardSelectorWnd's sort orders, as SelectorDrag indexes 0 to 6; -1 keeps the load order.
/// </summary>
public enum SortType
{
    NewUserFirst = 0,
    AtkDown = 1,
    AtkUp = 2,
    CostDown = 3,
    CostUp = 4,
    DefDown = 5,
    DefUp = 6,
}
