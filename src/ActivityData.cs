/// <summary>
/// An activity as uploaded by the GM tool; the server hands it out again as ActivityInfo and
/// ActivityListInfo (Type, Desc, Limit, Reward, Icon).
/// </summary>
public class ActivityData
{
    public SmartInt ID { get; set; }
    public string Name { get; set; }
    public int Type { get; set; }
    public string Desc { get; set; }
    public string[] Limit { get; set; }
    public int[] Reward { get; set; }
    public SpriteInfoBase Icon { get; set; }

    /// <summary>
    /// Blank Limit or Reward cells give empty arrays; Reward must hold whole numbers.
    /// </summary>
    public void Deserialize(ActivityDataTable adt)
    {
        ID = adt.ID;
        Name = adt.Name;
        Type = adt.Type;
        Desc = adt.Desc;
        Limit = string.IsNullOrEmpty(adt.Limit) ? new string[0] : adt.Limit.Split(';');
        string[] rewards = string.IsNullOrEmpty(adt.Reward) ? new string[0] : adt.Reward.Split(';');
        Reward = new int[rewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            Reward[i] = int.Parse(rewards[i]);
        }
        Icon = SpriteInfoBase.Deserialize(adt.Icon);
    }
}
