using System;
using System.Text;

/// <summary>
/// Base64 of text in a given encoding (used for the uploaded save file).
/// </summary>
public static class CustomConvert
{
    public static string Base64Encode(string s, Encoding e)
    {
        return Convert.ToBase64String(e.GetBytes(s));
    }

    public static string Base64Decode(string s, Encoding e)
    {
        return e.GetString(Convert.FromBase64String(s));
    }
}
