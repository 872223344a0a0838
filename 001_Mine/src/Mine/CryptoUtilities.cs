/*
 * Applies the RC4 stream cipher in place to a byte array, keyed by the UTF-8 bytes of a string.
 * Running it twice with the same key restores the original data.
 */
using System.Text;

public static class CryptoUtilities
{
    // RC4 in place; the same call decrypts.
    public static void gc_rc4_byte_encrypt(byte[] data, string key)
    {
        rc4(data, key);
    }

    public static bool gc_rc4_byte_decrypt(byte[] data, string key)
    {
        return rc4(data, key);
    }

    private static bool rc4(byte[] data, string key)
    {
        // Null data, or a null or empty key, leaves the data untouched and returns false. The
        // encrypt call drops that result.
        if (data == null || string.IsNullOrEmpty(key))
        {
            return false;
        }

        byte[] k = Encoding.UTF8.GetBytes(key);
        byte[] s = new byte[256];
        for (int i = 0; i < 256; i++)
        {
            s[i] = (byte)i;
        }
        // Key schedule: each step swaps s[i] with s[j], where j adds the key bytes cyclically,
        // modulo 256.
        for (int i = 0, j = 0; i < 256; i++)
        {
            j = (j + s[i] + k[i % k.Length]) & 255;
            byte t = s[i]; s[i] = s[j]; s[j] = t;
        }
        for (int n = 0, i = 0, j = 0; n < data.Length; n++)
        {
            i = (i + 1) & 255;
            j = (j + s[i]) & 255;
            byte t = s[i]; s[i] = s[j]; s[j] = t;
            data[n] ^= s[(s[i] + s[j]) & 255];
        }
        return true;
    }
}
