using System.Collections.Generic;

/// <summary>
/// Holds the logged-in player's data shared between windows and scenes. Each part is set from its
/// own request and stays null until then.
/// </summary>
public class UserInfoManager : Singleton<UserInfoManager>
{
    private UserInfo mUserInfo;
    private CardGroupData mCardGroupData;

    public LoginData loginData { get; set; }

    /// <summary>
    /// The first user info set also becomes cacheUserInfo. After that only UpgradeWnd moves the
    /// cache on, so a level gained since then can be found by comparing the two.
    /// </summary>
    public UserInfo userInfo
    {
        get { return mUserInfo; }
        set
        {
            mUserInfo = value;
            if (cacheUserInfo == null)
            {
                cacheUserInfo = value;
            }
        }
    }

    public UserInfo cacheUserInfo { get; set; }

    public StrengthInfo strengthInfo { get; set; }

    /// <summary>
    /// Kept the same way as userInfo: the first card group set also becomes cacheCardGroupData.
    /// </summary>
    public CardGroupData cardGroupData
    {
        get { return mCardGroupData; }
        set
        {
            mCardGroupData = value;
            if (cacheCardGroupData == null)
            {
                cacheCardGroupData = value;
            }
        }
    }

    public CardGroupData cacheCardGroupData { get; set; }

    public List<SmartInt> playerCardCounts { get; set; }

    public MapLevelInfo mapLevelInfo { get; set; }

    public RankInfo MyRankInfo { get; set; }

    public PvpInfo pvpInfo { get; set; }

    public WealInfo wealInfo { get; set; }

    /// <summary>
    /// Features the server has opened for the player.
    /// </summary>
    public List<GameOption> GameOptions { get; set; }

    /// <summary>
    /// Step inside the tutorial chapter userInfo.Guide.
    /// </summary>
    public SmartInt Guide_Index { get; set; }

    /// <summary>
    /// Level once a fight has been started from a map level. LevelInfoWnd.Open and a switch of
    /// account set it back to None.
    /// </summary>
    public CombatTrigger combatTrigger { get; set; }

    /// <summary>
    /// Whether the last fight was won. The tutorial and the dialogues after a fight read it.
    /// </summary>
    public bool upLevelResult { get; set; }
}
