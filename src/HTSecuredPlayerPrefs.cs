/*
 * Stores each string as the Base64 of a fresh random IV followed by the Base64 of its AES-CBC
 * ciphertext, under a 256-bit key hashed from a fixed string; GetString splits the two parts again
 * and decrypts.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// PlayerPrefs with the value encrypted (AES), so that the saved prefs do not show it.
public static class HTSecuredPlayerPrefs {

    private static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("HTSecuredPlayerPrefs"));

    public static void SetString(string key, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = KEY;
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
            PlayerPrefs.SetString(key, Convert.ToBase64String(aes.IV) + Convert.ToBase64String(data));
        }
    }

    public static string GetString(string key)
    {
        string stored = PlayerPrefs.GetString(key, string.Empty);
        // A missing or empty stored value gives empty without any decryption.
        if (stored.Equals(string.Empty)) return string.Empty;

        using (Aes aes = Aes.Create())
        {
            aes.Key = KEY;
            // A 16-byte IV always encodes to 24 Base64 characters, so the ciphertext starts at
            // character 24.
            byte[] iv = Convert.FromBase64String(stored.Substring(0, 24));
            byte[] data = aes.DecryptCbc(Convert.FromBase64String(stored.Substring(24)), iv);
            return Encoding.UTF8.GetString(data);
        }
    }
}
