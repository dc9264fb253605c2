/// <summary>
/// Raw random table row; its text columns hold ';'-separated integers.
/// </summary>
public class RandomDataTable
{
    public int ID;
    public string Card1;
    public string Card2;
    public string Card3;
    public string Card4;
    public string Card5;
    public int Random;
    public string Value;
}
