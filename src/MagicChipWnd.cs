using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the magic chip exchanges of the MagicChipData table, one line per row: its ID, then each
/// chip id with the count it takes, in the table's "id*count" form.
/// </summary>
public class MagicChipWnd : Window<MagicChipWnd>
{
    public UILabel label_chips;

    /// <summary>
    /// Read from the table on the first Open; the table is not loaded with the others at start.
    /// </summary>
    private List<MagicChipData> mMagicChipDatas;

    public void Open()
    {
        if (mMagicChipDatas == null)
        {
            mMagicChipDatas = new List<MagicChipData>();
            foreach (MagicChipDataTable mcdt in CSVParser.Parse<MagicChipDataTable>("MagicChipData"))
            {
                MagicChipData data = new MagicChipData();
                data.Deserialize(mcdt);
                mMagicChipDatas.Add(data);
            }
        }
        List<string> lines = new List<string>();
        foreach (MagicChipData data in mMagicChipDatas)
        {
            string line = data.ID.ToString();
            foreach (Exchange chip in data.Chips)
            {
                line += " " + chip.I + "*" + chip.N;
            }
            lines.Add(line);
        }
        label_chips.text = string.Join("\n", lines.ToArray());
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void OnClickBack()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }
}
