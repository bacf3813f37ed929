using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers shared by the game: reading the JSON data files, colour conversions and a vector angle.
/// </summary>
public static class Extensions
{
    #region Data

    /// <summary>
    /// Reads the named file from the StreamingAssets folder and yields its parsed JSON once: objects
    /// as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, strings, whole numbers as
    /// long, numbers with a point or exponent as double, bools and null. Yields null when the file
    /// cannot be read or is not valid JSON. Run it through CoroutineWithData to get the value.
    /// </summary>
    public static IEnumerator DeserializeData(this string file)
    {
        object data = null;

        try
        {
            string text = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, file));
            int index = 0;

            data = ParseValue(text, ref index);
            SkipWhitespace(text, ref index);

            // Anything after the top value means the file is not one JSON document.
            if(index != text.Length)
            {
                data = null;
            }
        }

        catch(Exception)
        {
            data = null;
        }

        yield return data;
    }

    private static object ParseValue(string text, ref int index)
    {
        SkipWhitespace(text, ref index);

        char c = text[index];

        switch(c)
        {
            case '{': return ParseObject(text, ref index);
            case '[': return ParseArray(text, ref index);
            case '"': return ParseString(text, ref index);
            case 't': ReadWord(text, ref index, "true"); return true;
            case 'f': ReadWord(text, ref index, "false"); return false;
            case 'n': ReadWord(text, ref index, "null"); return null;
            default: return ParseNumber(text, ref index);
        }
    }

    private static Dictionary<string, object> ParseObject(string text, ref int index)
    {
        Dictionary<string, object> obj = new Dictionary<string, object>();
        index++;

        SkipWhitespace(text, ref index);
        if(text[index] == '}')
        {
            index++;
            return obj;
        }

        while(true)
        {
            SkipWhitespace(text, ref index);
            string key = ParseString(text, ref index);

            SkipWhitespace(text, ref index);
            Expect(text, ref index, ':');

            // A repeated key keeps the last value.
            obj[key] = ParseValue(text, ref index);

            SkipWhitespace(text, ref index);
            if(text[index] == ',')
            {
                index++;
                continue;
            }

            Expect(text, ref index, '}');
            return obj;
        }
    }

    private static List<object> ParseArray(string text, ref int index)
    {
        List<object> list = new List<object>();
        index++;

        SkipWhitespace(text, ref index);
        if(text[index] == ']')
        {
            index++;
            return list;
        }

        while(true)
        {
            list.Add(ParseValue(text, ref index));

            SkipWhitespace(text, ref index);
            if(text[index] == ',')
            {
                index++;
                continue;
            }

            Expect(text, ref index, ']');
            return list;
        }
    }

    private static string ParseString(string text, ref int index)
    {
        Expect(text, ref index, '"');
        StringBuilder builder = new StringBuilder();

        while(text[index] != '"')
        {
            char c = text[index++];

            if(c != '\\')
            {
                builder.Append(c);
                continue;
            }

            char escaped = text[index++];
            switch(escaped)
            {
                case 'b': builder.Append('\b'); break;
                case 'f': builder.Append('\f'); break;
                case 'n': builder.Append('\n'); break;
                case 'r': builder.Append('\r'); break;
                case 't': builder.Append('\t'); break;
                case 'u':
                    builder.Append((char)int.Parse(text.Substring(index, 4), NumberStyles.HexNumber));
                    index += 4;
                    break;
                // \" \\ and \/ stand for the character itself.
                default: builder.Append(escaped); break;
            }
        }

        index++;
        return builder.ToString();
    }

    /// <summary>
    /// A number with a point or an exponent becomes a double, any other a long, e.g. 4 gives 4L
    /// and 4.0 gives 4.0d.
    /// </summary>
    private static object ParseNumber(string text, ref int index)
    {
        int start = index;
        bool whole = true;

        while(index < text.Length && "+-0123456789.eE".IndexOf(text[index]) >= 0)
        {
            if(text[index] == '.' || text[index] == 'e' || text[index] == 'E')
            {
                whole = false;
            }

            index++;
        }

        string number = text.Substring(start, index - start);

        if(whole)
        {
            return long.Parse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    private static void ReadWord(string text, ref int index, string word)
    {
        if(string.CompareOrdinal(text, index, word, 0, word.Length) != 0)
        {
            throw new FormatException("Expected " + word + " at " + index);
        }

        index += word.Length;
    }

    private static void Expect(string text, ref int index, char c)
    {
        if(text[index] != c)
        {
            throw new FormatException("Expected " + c + " at " + index);
        }

        index++;
    }

    private static void SkipWhitespace(string text, ref int index)
    {
        while(index < text.Length && char.IsWhiteSpace(text[index]))
        {
            index++;
        }
    }

    #endregion

    #region Colour

    /// <summary>
    /// "#RRGGBB" or "RRGGBB", with an optional alpha pair after the blue one ("#RRGGBBAA"); without
    /// it the colour is opaque. "#FF8000" gives (1, 0.5, 0, 1).
    /// </summary>
    public static Color HexToColor(this string hex)
    {
        hex = hex.TrimStart('#');

        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = 255;

        if(hex.Length >= 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }

        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Scales the brightness: 0.85 gives 85% of each channel. Alpha is kept.
    /// </summary>
    public static Color ChangeColorBrightness(this Color color, float brightness)
    {
        return new Color(color.r * brightness, color.g * brightness, color.b * brightness, color.a);
    }

    #endregion

    #region Vector

    /// <summary>
    /// The direction from a to b in degrees, counter-clockwise from the positive x axis, in -180 to
    /// 180: b straight above a gives 90.
    /// </summary>
    public static float AngleBetweenVector2(Vector2 a, Vector2 b)
    {
        Vector2 difference = b - a;

        return Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
    }

    #endregion
}
