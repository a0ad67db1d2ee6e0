// Stand-in for ZPlayerPrefs, a secured PlayerPrefs that cannot be had here: a small working replacement, not the
// original. Values live in UnityEngine.PlayerPrefs under an HMAC of the key, AES-encrypted (random IV, base64) with
// keys made by PBKDF2 from the password and salt; before Initialize, from fixed placeholder strings.
// A value that cannot be read back counts as missing. Left out: types other than int, deleting, the original format.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static byte[] aesKey;
    private static byte[] nameKey;

    public static void Initialize(string password, string salt)
    {
        byte[] keys = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? ""),
            Encoding.UTF8.GetBytes(salt ?? ""), 10000, HashAlgorithmName.SHA256, 64);
        aesKey = keys[..32];
        nameKey = keys[32..];
    }

    public static bool HasKey(string key)
    {
        int value;
        return TryGet(key, out value);
    }

    public static int GetInt(string key)
    {
        int value;
        return TryGet(key, out value) ? value : 0;
    }

    public static void SetInt(string key, int value)
    {
        string name = StoredName(key);
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        byte[] plain = Encoding.UTF8.GetBytes(value.ToString(CultureInfo.InvariantCulture));
        using (Aes aes = Aes.Create())
        {
            aes.Key = aesKey;
            PlayerPrefs.SetString(name, Convert.ToBase64String([.. iv, .. aes.EncryptCbc(plain, iv)]));
        }
    }

    internal static void ResetStandIn()
    {
        aesKey = null;
    }

    private static bool TryGet(string key, out int value)
    {
        value = 0;
        string name = StoredName(key);
        if (!PlayerPrefs.HasKey(name))
        {
            return false;
        }
        try
        {
            byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(name));
            if (data.Length < 32)
            {
                return false;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                byte[] plain = aes.DecryptCbc(data[16..], data[..16]);
                return int.TryParse(Encoding.UTF8.GetString(plain), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException)
        {
            return false;
        }
    }

    private static string StoredName(string key)
    {
        if (aesKey == null)
        {
            Initialize("stand-in placeholder password", "stand-in placeholder salt");
        }
        return "zpp_" + Convert.ToHexString(HMACSHA256.HashData(nameKey, Encoding.UTF8.GetBytes(key)));
    }
}
