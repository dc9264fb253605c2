/// <summary>
/// The player's own state from the server. Windows change the currencies locally after a purchase
/// or reward, until the next refresh replaces the whole record.
/// </summary>
public class UserInfo
{
    public int SN { get; set; }
    public string NickName { get; set; }
    /// <summary>
    /// "0" or "1", as in LoginData.sex.
    /// </summary>
    public string Sex { get; set; }
    public SmartInt Head { get; set; }
    public SmartInt Lv { get; set; }
    public SmartInt Exp { get; set; }
    public SmartInt ExpMax { get; set; }
    public SmartInt Hp { get; set; }
    public SmartInt Gold { get; set; }
    public SmartInt Masonry { get; set; }
    /// <summary>
    /// Recharged gems. Above 0 it hides the first-recharge button and allows auto combat.
    /// </summary>
    public int EMasonry { get; set; }
    public SmartInt Magic { get; set; }
    /// <summary>
    /// Tutorial chapter; UserInfoManager.Guide_Index is the step inside it.
    /// </summary>
    public SmartInt Guide { get; set; }
}
