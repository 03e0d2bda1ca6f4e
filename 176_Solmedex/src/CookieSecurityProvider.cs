/*
 * Encrypts and decrypts cookie values with Rijndael at its default 256-bit key and 128-bit block.
 * The key and IV both come from a fixed secret and a fixed salt through PBKDF2, so equal plain
 * text always yields equal Base64 cipher text. Encrypt changes the cookie it is given and returns
 * that same object. Decrypt leaves its argument untouched and returns a new cookie named tmp
 * holding the plain value.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class CookieSecurityProvider
{
    private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

    public static System.Web.HttpCookie Encrypt(System.Web.HttpCookie httpCookie)
    {
        string key = "COOKIE_SECRET_PLACEHOLDER";
        // Value here is the whole subkey string built through the cookie indexer, so every subkey
        // is hidden until Decrypt.
        httpCookie.Value = EncryptStringAES(httpCookie.Value, key);
        return httpCookie;
    }

    public static System.Web.HttpCookie Decrypt(System.Web.HttpCookie httpCookie)
    {
        string key = "COOKIE_SECRET_PLACEHOLDER";
        // Assigning Value re-parses the decrypted text into subkeys. This is what lets callers
        // read entries such as ["BranchID"] from the returned cookie.
        return new System.Web.HttpCookie("tmp") { Value = DecryptStringAES(httpCookie.Value, key) };
    }

    private static string EncryptStringAES(string plainText, string sharedSecret)
    {
        // A null or empty value throws ArgumentNullException, so a cookie with no value can be
        // neither encrypted nor decrypted.
        if (string.IsNullOrEmpty(plainText))
            throw new ArgumentNullException("plainText");
        if (string.IsNullOrEmpty(sharedSecret))
            throw new ArgumentNullException("sharedSecret");

        RijndaelManaged aesAlg = null;
        try
        {
            var key = new Rfc2898DeriveBytes(sharedSecret, Salt);
            aesAlg = new RijndaelManaged();
            // Key and IV are read in order from one derivation stream: the first 32 bytes become
            // the key and the next 16 the IV. Decrypt must read them in the same order to get the
            // same pair.
            aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
            aesAlg.IV = key.GetBytes(aesAlg.BlockSize / 8);
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (var msEncrypt = new MemoryStream())
            {
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                using (var swEncrypt = new StreamWriter(csEncrypt))
                {
                    // The writer is disposed before ToArray so that CryptoStream flushes the final
                    // padded block. Reading the buffer earlier would lose it.
                    swEncrypt.Write(plainText);
                }
                return Convert.ToBase64String(msEncrypt.ToArray());
            }
        }
        finally
        {
            if (aesAlg != null)
            {
                // Runs even when an exception escapes, so the algorithm object is always cleared.
                aesAlg.Clear();
            }
        }
    }

    private static string DecryptStringAES(string cipherText, string sharedSecret)
    {
        if (string.IsNullOrEmpty(cipherText))
            throw new ArgumentNullException("cipherText");
        if (string.IsNullOrEmpty(sharedSecret))
            throw new ArgumentNullException("sharedSecret");

        RijndaelManaged aesAlg = null;
        try
        {
            var key = new Rfc2898DeriveBytes(sharedSecret, Salt);
            aesAlg = new RijndaelManaged();
            aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
            aesAlg.IV = key.GetBytes(aesAlg.BlockSize / 8);
            aesAlg.Padding = PaddingMode.PKCS7;
            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            // Text that is not valid Base64 throws FormatException here, before any decryption.
            using (var msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
            using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
            using (var srDecrypt = new StreamReader(csDecrypt))
            {
                return srDecrypt.ReadToEnd();
            }
        }
        finally
        {
            if (aesAlg != null)
            {
                aesAlg.Clear();
            }
        }
    }
}
