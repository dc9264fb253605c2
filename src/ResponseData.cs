/// <summary>
/// Holds a reply's payload, as text or typed, with its error message.
/// </summary>
public class ResponseData
{
    public string data { get; set; }
    public string error { get; set; }

}

public class ResponseData<T>
{
    public T data { get; set; }
    public string error { get; set; }
}
