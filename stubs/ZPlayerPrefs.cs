/*
 * Stand-in for ZPlayerPrefs (encrypted PlayerPrefs): keys and values are kept in PlayerPrefs,
 * both AES-encrypted with a key derived from the password and salt given to Initialize, never in
 * plain text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static Aes aes;

    private static Aes Cipher => aes ?? throw new InvalidOperationException("ZPlayerPrefs.Initialize has not been called");

    public static void Initialize(string newPassword, string newSalt)
    {
        byte[] secret = Rfc2898DeriveBytes.Pbkdf2(newPassword, Encoding.UTF8.GetBytes(newSalt), 10000, HashAlgorithmName.SHA256, 48);
        aes = Aes.Create();
        aes.Key = secret[..32];
        aes.IV = secret[32..];
    }

    public static int GetInt(string key)
    {
        string value = PlayerPrefs.GetString(Encrypt(key));
        return value == "" ? 0 : int.Parse(Decrypt(value));
    }

    public static void SetInt(string key, int value) => PlayerPrefs.SetString(Encrypt(key), Encrypt(value.ToString()));

    public static void Save() => PlayerPrefs.Save();

    internal static void Reset() => aes = null;

    private static string Encrypt(string plain) => Convert.ToBase64String(Cipher.EncryptCbc(Encoding.UTF8.GetBytes(plain), Cipher.IV));

    private static string Decrypt(string encrypted) => Encoding.UTF8.GetString(Cipher.DecryptCbc(Convert.FromBase64String(encrypted), Cipher.IV));
}
