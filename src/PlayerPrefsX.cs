/*
 * Saves and loads lists of strings, ints and floats in PlayerPrefs by joining the items into one
 * '|'-separated string under a single key and splitting it on read. Each Set method returns false
 * and writes nothing for an empty list, or when PlayerPrefs.SetString throws. Each Get method
 * returns a new parsed list when the key exists; otherwise it returns the caller's default list
 * itself (not a copy), or a new empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;


public static class PlayerPrefsX
{
    public static bool SetStringArray(string key, List<string> stringArray)
    {
        if (stringArray.Count == 0)
        {
            return false;
        }

        StringBuilder stringBuilder = new StringBuilder();
        // The loop stops one short of the end and the last item is appended on its own, so
        // separators only sit between items; [3, 7, 12] becomes "3|7|12" and splits back into
        // exactly three parts.
        for (int i = 0; i < stringArray.Count - 1; i++)
        {
            stringBuilder.Append(stringArray[i]).Append("|");
        }
        stringBuilder.Append(stringArray[stringArray.Count - 1]);
        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// When the key is missing, the returned default is the same list object the caller passed in,
    /// so changing it changes the caller's list.
    /// </summary>
    public static List<string> GetStringArray(string key, List<string> defaultList = null)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] StrArr = PlayerPrefs.GetString(key).Split('|');
            List<string> list = new List<string>();
            for (int i = 0; i < StrArr.Length; i++)
            {
                // A stored "a|b" comes back as ["a", "b"].
                list.Add(StrArr[i]);
            }
            return list;
        }
        if (defaultList == null)
        {
            return new List<string>();
        }
        else
        {
            return defaultList;
        }
    }

    public static bool SetIntArray(string key, List<int> intArray)
    {
        if (intArray.Count == 0)
        {
            return false;
        }

        // Values are appended with their default ToString text, and GetIntArray reads them back
        // with Convert.ToInt32.
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < intArray.Count - 1; i++)
        {
            stringBuilder.Append(intArray[i]).Append("|");
        }
        stringBuilder.Append(intArray[intArray.Count - 1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch
        {
            return false;
        }
        return true;
    }

    public static List<int> GetIntArray(string key, List<int> defaultList = null)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] StrArr = PlayerPrefs.GetString(key).Split('|');
            List<int> list = new List<int>();
            for (int i = 0; i < StrArr.Length; i++)
            {
                // Each part must parse as an int, or Convert.ToInt32 throws.
                list.Add(Convert.ToInt32(StrArr[i]));
            }
            return list;
        }
        if (defaultList == null)
        {
            return new List<int>();
        }
        else
        {
            return defaultList;
        }
    }

    public static bool SetFloatArray(string key, List<float> floatArray)
    {
        if (floatArray.Count == 0)
        {
            return false;
        }

        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < floatArray.Count - 1; i++)
        {
            stringBuilder.Append(floatArray[i]).Append("|");
        }
        // Values are joined the same way as the int version, and GetFloatArray reads each part
        // back with Convert.ToSingle.
        stringBuilder.Append(floatArray[floatArray.Count - 1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch
        {
            return false;
        }
        return true;
    }

    public static List<float> GetFloatArray(string key, List<float> defaultList = null)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] StrArr = PlayerPrefs.GetString(key).Split('|');
            List<float> list = new List<float>();
            for (int i = 0; i < StrArr.Length; i++)
            {
                list.Add(Convert.ToSingle(StrArr[i]));
            }
            return list;
        }
        if (defaultList == null)
        {
            return new List<float>();
        }
        else
        {
            return defaultList;
        }
    }
}
