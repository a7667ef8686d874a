/*
 * Reversibly scrambles strings for PlayerPrefsHelper. Each character is XORed with the matching
 * character of PASSWORD_HASH, with the key repeating as needed, and the resulting text is stored
 * as Base64 of its UTF-8 bytes. Numbers are converted to text first, and FloatDecrypt and
 * IntDecrypt parse the decoded text back, yielding 0 when parsing fails. Decrypt applies the same
 * XOR after undoing Base64, since XOR with the same key character restores the original.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public static class SecurityHelper
{
    private static readonly string PASSWORD_HASH = "<PASSWORD_HASH>";

    public static string Encrypt(string plainText)
    {
        return FastEncrypt(plainText, PASSWORD_HASH);
    }

    public static string Encrypt(float value)
    {
        string plainText = Convert.ToString(value);
        return FastEncrypt(plainText, PASSWORD_HASH);
    }

    public static string Encrypt(int value)
    {
        string plainText = Convert.ToString(value);
        return FastEncrypt(plainText, PASSWORD_HASH);
    }

    /// <summary>
    /// Character i is combined with key character i mod key length; with a four-character key,
    /// position 5 uses key position 1. An empty plainText gives an empty Base64 string.
    /// </summary>
    private static string FastEncrypt(string plainText, string passwordHash)
    {
        string result = string.Empty;

        for (int i = 0; i < plainText.Length; ++i)
        {
            result += (char)(plainText[i] ^ passwordHash[i % passwordHash.Length]);
        }

        // The XOR output can hold arbitrary character codes, so it is stored as Base64 text.
        byte[] data = Encoding.UTF8.GetBytes(result);
        result = Convert.ToBase64String(data);
        return result;
    }

    private static string Encrypt(string plainText, string passwordHash, string saltKey, string VIKey)
    {
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        byte[] keyBytes = new Rfc2898DeriveBytes(passwordHash, Encoding.ASCII.GetBytes(saltKey)).GetBytes(256 / 8);
        RijndaelManaged symmetricKey = new RijndaelManaged()
        {
            Mode = CipherMode.CBC,
            Padding = PaddingMode.Zeros
        };

        ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
        byte[] cipherTextBytes;

        using (var memoryStream = new MemoryStream())
        {
            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                cryptoStream.FlushFinalBlock();
                cipherTextBytes = memoryStream.ToArray();
                cryptoStream.Close();
            }
            memoryStream.Close();
        }
        return Convert.ToBase64String(cipherTextBytes);
    }

    public static string Decrypt(string encriptedText)
    {
        return FastDecrypt(encriptedText, PASSWORD_HASH);
    }

    public static float FloatDecrypt(string encriptedText)
    {
        float value = 0f;
        string data = FastDecrypt(encriptedText, PASSWORD_HASH);
        if (!float.TryParse(data, out value))
        {
            value = 0f;
        }

        return value;
    }

    /// <summary>
    /// Callers cannot tell a stored 0 from undecodable text, since both return 0.
    /// </summary>
    public static int IntDecrypt(string encriptedText)
    {
        int value = 0;
        string data = FastDecrypt(encriptedText, PASSWORD_HASH);
        if (!int.TryParse(data, out value))
        {
            value = 0;
        }

        return value;
    }

    private static string Decrypt(string encriptedText, string passwordHash, string saltKey, string VIKey)
    {
        byte[] cipherTextBytes = Convert.FromBase64String(encriptedText);
        byte[] keyBytes = new Rfc2898DeriveBytes(passwordHash, Encoding.ASCII.GetBytes(saltKey)).GetBytes(256 / 8);
        var symmetricKey = new RijndaelManaged()
        {
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7
        };

        var decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
        byte[] plainTextBytes;
        int decryptedByteCount;

        using (var memoryStream = new MemoryStream(cipherTextBytes))
        {
            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
            {
                plainTextBytes = new byte[cipherTextBytes.Length];

                try
                {
                    decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                }
                catch (Exception)
                {
                    decryptedByteCount = 0;
                }

                cryptoStream.Close();
            }
            memoryStream.Close();
        }

        return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
    }

    /// <summary>
    /// Reverses FastEncrypt: Base64 to bytes, bytes to text as UTF-8, then the same per-position
    /// XOR. Text that is not valid Base64 makes Convert.FromBase64String throw a FormatException.
    /// </summary>
    private static string FastDecrypt(string encriptedText, string passwordHash)
    {
        byte[] cipherTextBytes = Convert.FromBase64String(encriptedText);
        encriptedText = Encoding.UTF8.GetString(cipherTextBytes);
        string plainText = string.Empty;

        for (int i = 0; i < encriptedText.Length; ++i)
        {
            plainText += (char)(encriptedText[i] ^ passwordHash[i % passwordHash.Length]);
        }
        return plainText;
    }
}
