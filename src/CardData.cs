using System.Collections.Generic;

/// <summary>
/// One card of the card table. Type holds the kind: monster races up to 11, magic 21, trap 31
/// (see CardDataType). The sprite named by Icon sits in three atlases, one per size.
/// </summary>
public class CardData
{
    public int ID { get; set; }
    public string Name { get; set; }
    public int Type { get; set; }
    public int Star { get; set; }
    public int Atk { get; set; }
    public int Def { get; set; }
    public int Cost { get; set; }
    public SmartInt Gold { get; set; }  //卖出得金币
    public SmartInt Score { get; set; }  //卖出得积分
    public int Show { get; set; }  //效果动画ID
    public SmartInt LastRound { get; set; }  //效果持续回合
    public string Icon { get; set; }
    public string TypeInfo { get; set; }
    public string RaceInfo { get; set; }
    public string EffectInfo { get; set; }
    public string UseInfo { get; set; }
    public List<SmartInt> cs { get; set; }
    public List<SmartInt> vs { get; set; }
    public List<SmartInt> rs { get; set; }
    public List<SmartInt> rs2 { get; set; }

    const string HeadAtlas = "CardHead";
    const string MinAtlas = "CardMin";
    const string BigAtlas = "CardBig";

    /// <summary>
    /// The four effect lists are never null; a blank cell gives an empty list.
    /// </summary>
    public void Deserialize(CardDataTable cdt)
    {
        ID = cdt.ID;
        Name = cdt.Name;
        Type = cdt.Type;
        Star = cdt.Star;
        Atk = cdt.Atk;
        Def = cdt.Def;
        Cost = cdt.Cost;
        Gold = cdt.Gold;
        Score = cdt.Score;
        Show = cdt.Show;
        LastRound = cdt.LastRound;
        Icon = cdt.Icon;
        TypeInfo = cdt.TypeInfo;
        RaceInfo = cdt.RaceInfo;
        EffectInfo = cdt.EffectInfo;
        UseInfo = cdt.UseInfo;
        cs = DeserializeForList(cdt.cs);
        vs = DeserializeForList(cdt.vs);
        rs = DeserializeForList(cdt.rs);
        rs2 = DeserializeForList(cdt.rs2);
    }

    /// <summary>
    /// "3;2;800" gives [3, 2, 800].
    /// </summary>
    static List<SmartInt> DeserializeForList(string str)
    {
        List<SmartInt> list = new List<SmartInt>();
        if (!string.IsNullOrEmpty(str))
        {
            string[] ss = str.Split(';');
            foreach (string s in ss)
            {
                list.Add(int.Parse(s));
            }
        }
        return list;
    }

    /// <summary>
    /// Sacrifices a monster needs, by star as the combat AI counts them: up to 4 stars none, 5 to
    /// 6 one, 7 to 8 two, 9 and more three.
    /// </summary>
    public int GetSummonNeedOblation()
    {
        if (Star <= 4)
        {
            return 0;
        }
        if (Star <= 6)
        {
            return 1;
        }
        if (Star <= 8)
        {
            return 2;
        }
        return 3;
    }

    /// <summary>
    /// count is the number of own monsters on the field. Returns the sacrifices needed, or -1 when
    /// the summon is not possible: too few monsters to sacrifice, or all five field slots taken by
    /// a card that frees none.
    /// </summary>
    public int CheckSummon(int count)
    {
        int need = GetSummonNeedOblation();
        if (count < need)
        {
            return -1;
        }
        if (need == 0 && count >= 5)
        {
            return -1;
        }
        return need;
    }

    public string GetIconName()
    {
        return Icon;
    }

    public UIAtlas GetHeadAtlas()
    {
        return Singleton<AtlasPool>.instance.GetAtlas(HeadAtlas);
    }

    public UIAtlas GetMinAtlas()
    {
        return Singleton<AtlasPool>.instance.GetAtlas(MinAtlas);
    }

    public string GetTypeInfo()
    {
        return TypeInfo;
    }

    public string GetRaceInfo()
    {
        return RaceInfo;
    }

    public string GetEffectInfo()
    {
        return EffectInfo;
    }

    public string GetUseInfo()
    {
        return UseInfo;
    }

    /// <summary>
    /// Small card: card art, frame by kind, and the type icon, which is the sprite named by the
    /// Type number.
    /// </summary>
    public void Setting(UISprite sprite_card, UISprite sprite_kuang, UISprite sprite_type)
    {
        sprite_card.atlas = GetMinAtlas();
        sprite_card.spriteName = GetIconName();
        sprite_kuang.spriteName = CardDataManager.GetKuang(Type);
        sprite_type.spriteName = Type.ToString();
    }

    /// <summary>
    /// Same as Setting with the big card art.
    /// </summary>
    public void SettingBig(UISprite sprite_card, UISprite sprite_kuang, UISprite sprite_type)
    {
        sprite_card.atlas = Singleton<AtlasPool>.instance.GetAtlas(BigAtlas);
        sprite_card.spriteName = GetIconName();
        sprite_kuang.spriteName = CardDataManager.GetKuang(Type);
        sprite_type.spriteName = Type.ToString();
    }

    /// <summary>
    /// Hand card: head art and frame only.
    /// </summary>
    public void HeadSetting(UISprite sprite_card, UISprite sprite_kuang)
    {
        sprite_card.atlas = GetHeadAtlas();
        sprite_card.spriteName = GetIconName();
        sprite_kuang.spriteName = CardDataManager.GetKuang(Type);
    }
}
