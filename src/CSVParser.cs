using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads the data tables. Columns are separated by tabs, since the cells themselves use ';', '*'
/// and '|'. The first line holds the field names of the row class; every later line is one row,
/// and blank lines are skipped. A column with no field of that name is ignored.
/// </summary>
public class CSVParser
{
    /// <summary>
    /// Reads the TextAsset named tableName from Resources, e.g. "MapData".
    /// </summary>
    public static T[] Parse<T>(string tableName)
    {
        TextAsset asset = Resources.Load(tableName) as TextAsset;
        return Parse<T>(asset.text, typeof(T));
    }

    /// <summary>
    /// Fields may be SmartInt, int or string. A blank number cell gives 0; anything else that is
    /// not a whole number throws.
    /// </summary>
    public static T[] Parse<T>(string text, Type type)
    {
        List<T> rows = new List<T>();
        FieldInfo[] fields = null;
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Trim().Length == 0)
            {
                continue;
            }
            string[] cells = line.Split('\t');
            if (fields == null)
            {
                fields = new FieldInfo[cells.Length];
                for (int j = 0; j < cells.Length; j++)
                {
                    fields[j] = type.GetField(cells[j].Trim());
                }
                continue;
            }
            object row = Activator.CreateInstance(type);
            for (int j = 0; j < cells.Length && j < fields.Length; j++)
            {
                if (fields[j] != null)
                {
                    fields[j].SetValue(row, GetValue(cells[j], fields[j].FieldType));
                }
            }
            rows.Add((T)row);
        }
        return rows.ToArray();
    }

    static object GetValue(string cell, Type fieldType)
    {
        if (fieldType == typeof(string))
        {
            return cell;
        }
        int value = cell.Trim().Length == 0 ? 0 : int.Parse(cell);
        if (fieldType == typeof(SmartInt))
        {
            return (SmartInt)value;
        }
        return value;
    }
}
