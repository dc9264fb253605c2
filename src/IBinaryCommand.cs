/// <summary>
/// Contract for commands that pass themselves to a CommandSerializer through Serialize.
/// </summary>
public interface IBinaryCommand
{
    void Serialize(CommandSerializer ser);
}
