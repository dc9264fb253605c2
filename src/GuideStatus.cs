/// <summary>
/// Named steps of guide chapter 1, compared with UserInfoManager.Guide_Index.
/// </summary>
public enum GuideStatus
{
    /// <summary>
    /// Step 14: the enemy card's info is shown, and closing CardInfoWnd leads back out to the
    /// fight and on to the next step.
    /// </summary>
    OutCombat = 14,
}
