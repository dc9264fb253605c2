/*
 * Holds a user's starting config: the table row keeps plain ints and a card group string, and
 * UserInitData.Deserialize copies the ints and turns the card string into a list of ints through
 * LevelData.DeserializeForCards.
 */
#pragma warning disable 649 // 通知没有指定对序列化而言必要的值的变量
using System.Collections.Generic;
using UnityEngine;

// 初始化的配置数据
public class UserInitDataTable
{
    public int ID;
    public string CardGroup;
    public int Masonry;
    public int Magic;
    public int Gold;
}


/// <summary>
/// 初始化的数据结构
/// </summary>
public class UserInitData
{
    public UserInitData()
    { }
    public int ID { get; set; }
    public List<int> CardGroup { get; set; }
    public int Masonry { get; set; }
    public int Magic { get; set; }
    public int Gold { get; set; }
    public void Deserialize(UserInitDataTable uidt)
    {
        ID = uidt.ID;
        CardGroup = LevelData.DeserializeForCards(uidt.CardGroup);
        Masonry = uidt.Masonry;
        Magic = uidt.Magic;
        Gold = uidt.Gold;
    }

}
