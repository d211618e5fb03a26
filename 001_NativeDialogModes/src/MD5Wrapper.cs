using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
///     Provides a wrapper around the native .net implementation of MD5
/// </summary>
[NotRenamed, NotConverted]
public static class MD5Wrapper
{
	/// <summary>
	///     Returns MD5 hash of the  string provided
	/// </summary>
	/// <param name="strToEncrypt">string to be hashed</param>
	/// <returns>string with the MD5 value</returns>
	[NotRenamed]
    public static string Md5Sum(string strToEncrypt)
    {
        var ue = new UTF8Encoding();
        var bytes = ue.GetBytes(strToEncrypt);

        // hash contents
        var md5 = new MD5CryptoServiceProvider();
        var hashBytes = md5.ComputeHash(bytes);

        var hashString = string.Empty;
        for (var i = 0; i < hashBytes.Length; i++)
        {
            // Hex digits of each byte padded to two, so 0x0a gives "0a" and the result is 32
            // lowercase chars.
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        // The padding changes nothing because every byte already adds two characters.
        return hashString.PadLeft(32, '0');
    }
}
