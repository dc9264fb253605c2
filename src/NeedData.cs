/// <summary>
/// Parses a NeedDataTable row, turning its ';'-separated Reward text into an int array; for
/// example, "5;10" gives {5, 10}.
/// </summary>
public class NeedData
{
    public SmartInt ID { get; set; }
    public int[] Reward { get; set; }

    public void Deserialize(NeedDataTable ndt)
    {
        ID = ndt.ID;
        string[] strarr = ndt.Reward.Split(';');
        Reward = new int[strarr.Length];
        for (int i = 0; i < strarr.Length; i++)
        {
            Reward[i] = int.Parse(strarr[i]);
        }
    }
}
