/*
 * Computes MD5 digests of strings or bytes as lowercase hex, with strings encoded as UTF-8 unless
 * another encoding is given.
 */
using System.Text;
using System.Security.Cryptography;

public class MD5Helper
{
    private MD5Helper()
    {
    }

    private static MD5 md5 = System.Security.Cryptography.MD5.Create();
    
    public static string HashString(string strSource)
    {
        return HashString(Encoding.UTF8, strSource);
    }

    public static string HashString(Encoding encode, string strSource)
    {
        return HashString(encode.GetBytes(strSource));
    }

    public static string HashString(byte[] bySource)
    {
        byte[] hashCode = md5.ComputeHash(bySource);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashCode.Length; i++)
        {
            // Each of the 16 digest bytes gives two digits, so 0x0A becomes "0a" and the result is
            // 32 characters.
            sb.Append(hashCode[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
