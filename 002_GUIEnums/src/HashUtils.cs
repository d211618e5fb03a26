/*
 * Computes the MD5 digest of a string's UTF-8 bytes and returns it as a 32-character lowercase
 * hexadecimal string, two digits per byte.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class HashUtils {
	
	public HashUtils() {
		
	}
	
	public static string Md5Sum(string input) {
        // Create a buffer of bytes
        var encoding = new UTF8Encoding();
		
        var bytes = encoding.GetBytes(input);
        
        var md5Hasher = new MD5CryptoServiceProvider();
        
        var hashBytes = md5Hasher.ComputeHash(bytes);
        
        var result = String.Empty;

        for (var i = 0; i < hashBytes.Length; i++) {
            // PadLeft keeps each byte at two digits, so a byte of 10 becomes "0a" rather than "a".
            result += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return result.PadLeft(32, '0');
    }
	
}
