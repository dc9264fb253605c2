using System.Collections.Generic;

/// <summary>
/// Words that may not appear in role names and are masked in chat.
/// </summary>
public class ForbiddenWordManager
{
    public ForbiddenWordManager() { }

    private static ForbiddenWordManager sInstance = null;

    public static ForbiddenWordManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new ForbiddenWordManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "ForbiddenWord";
    }

    List<string> itemArray;

    /// <summary>
    /// Blank words are left out, since every text contains the empty string.
    /// </summary>
    public void InitForbiddenWordManager()
    {
        //TItem表数据
        ForbiddenWordTable[] items = CSVParser.Parse<ForbiddenWordTable>(TableName());
        itemArray = new List<string>();
        for (int i = 0; i < items.Length; i++)
        {
            if (!string.IsNullOrEmpty(items[i].Word))
            {
                itemArray.Add(items[i].Word);
            }
        }
    }

    /// <summary>
    /// False when the text contains any forbidden word; the match is case-sensitive.
    /// </summary>
    public bool IsValid(string text)
    {
        foreach (string word in itemArray)
        {
            if (text.Contains(word))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Replaces each forbidden word with as many '*', e.g. "damn" becomes "****".
    /// </summary>
    public string EscapeString(string text)
    {
        foreach (string word in itemArray)
        {
            text = text.Replace(word, new string('*', word.Length));
        }
        return text;
    }
}
