/*
 * Encrypts and decrypts byte arrays with AES in CBC mode and PKCS7 padding; the key and IV are
 * derived from strings, so decrypting needs the same two strings.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary> AES-CBC 加解密，密钥为字符串的 SHA256，偏移量为其 SHA256 的前16字节 </summary>
public static class AesEncryptTools
{
    public static byte[] AesEncrypt(byte[] data, string key, string iv)
    {
        using (Aes aes = CreateAes(key))
        {
            return aes.EncryptCbc(data, CreateIv(iv), PaddingMode.PKCS7);
        }
    }

    public static byte[] AesDecrypt(byte[] data, string key, string iv)
    {
        using (Aes aes = CreateAes(key))
        {
            return aes.DecryptCbc(data, CreateIv(iv), PaddingMode.PKCS7);
        }
    }

    private static Aes CreateAes(string key)
    {
        Aes aes = Aes.Create();
        // SHA-256 gives 32 bytes, so the key is 256 bits; CreateIv keeps the first 16 bytes of its
        // hash to fill one block.
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return aes;
    }

    private static byte[] CreateIv(string iv)
    {
        return SHA256.HashData(Encoding.UTF8.GetBytes(iv)).Take(16).ToArray();
    }
}
