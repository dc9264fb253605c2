/*
 * Turns one RandomDataTable row into int arrays. Each of the five Card columns and the Value
 * column is split on ';' and parsed by setArr, while Random is copied as it is.
 */
using System;

public class RandomData
{
    public SmartInt ID { get; set; }
    public int[] Card1 { get; set; }
    public int[] Card2 { get; set; }
    public int[] Card3 { get; set; }
    public int[] Card4 { get; set; }
    public int[] Card5 { get; set; }
    public int[] Value { get; set; }
    public int Random { get; set; }

    public void Deserialize(RandomDataTable rdt)
    {
        ID = rdt.ID;
        // None of these columns may be null, because Split is called without a check. An empty
        // column gives a one-element array whose parse throws.
        string[] Card1Arr = rdt.Card1.Split(';');
        string[] Card2Arr = rdt.Card2.Split(';');
        string[] Card3Arr = rdt.Card3.Split(';');
        string[] Card4Arr = rdt.Card4.Split(';');
        string[] Card5Arr = rdt.Card5.Split(';');
        string[] ValueArr = rdt.Value.Split(';');
        Random = rdt.Random;
        Card1 = setArr(Card1Arr);
        Card2 = setArr(Card2Arr);
        Card3 = setArr(Card3Arr);
        Card4 = setArr(Card4Arr);
        Card5 = setArr(Card5Arr);
        Value = setArr(ValueArr);
    }

    private int[] setArr(string[] arr)
    {
        int[] intArr = new int[arr.Length];
        for (int i = 0; i < arr.Length; i++)
        {
            intArr[i] = int.Parse(arr[i]);
        }
        return intArr;
    }
}
