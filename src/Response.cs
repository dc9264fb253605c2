using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A reply or a push: data is the server's text, error its message. A failed send or a lost
/// connection sets error too.
/// </summary>
public class Response : ResponseData
{
    /// <summary>
    /// Reads data as JSON into T. Empty or unreadable data gives default(T) rather than an
    /// exception. LitJson reads only an object or an array at the top, so data is read as the one
    /// item of an array; a bare number such as "3600" parses the same way.
    /// </summary>
    public T Parse<T>()
    {
        if (string.IsNullOrEmpty(data))
        {
            return default(T);
        }
        try
        {
            return JsonMapper.ToObject<List<T>>("[" + data + "]")[0];
        }
        catch (Exception e)
        {
            Debug.Log("Parse " + typeof(T).Name + ": " + e.Message);
            return default(T);
        }
    }
}
