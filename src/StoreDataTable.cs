/*
 * Raw store row; StoreData.Deserialize parses its Icon, Group and Consume strings.
 */
#pragma warning disable 649 // 通知没有指定对序列化而言必要的值的变量
using UnityEngine;

public class StoreDataTable
{
    public SmartInt ID;
    public string Name;
    public string Description;
    public string Icon;
    public string Group;
    public SmartInt Count;
    public string Consume;
}
