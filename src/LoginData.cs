/// <summary>
/// Account record returned by the ID login. sn is the player's number, user the login name sent
/// again when the info is refreshed.
/// </summary>
public class LoginData
{
    public string user { get; set; }
    public int sn { get; set; }
    public string nickname { get; set; }
    /// <summary>
    /// "0" or "1", as CreateRoleWnd writes it from RoleSelectWnd.sex.
    /// </summary>
    public string sex { get; set; }
}
