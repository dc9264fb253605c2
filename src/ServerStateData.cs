/// <summary>
/// Holds a numeric state code and its accompanying info text.
/// </summary>
public class ServerStateData
{
    //门户网站的返回协议，获取服务器状态
    public int state { get; set; }
    public string info { get; set; }
}
