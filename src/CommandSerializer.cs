/// <summary>
/// Named by IBinaryCommand.Serialize only; nothing implements that interface.
/// </summary>
public class CommandSerializer
{
}
