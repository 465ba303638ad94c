/*
 * Hashes text for logins and signing: the UTF-8 bytes go through MD5, and each of the 16 result
 * bytes becomes two lower-case hex digits, 32 characters in all.
 */
using System.Security.Cryptography;
using System.Text;

public static class GameMath
{
    /// <summary>
    /// UTF-8 字符串的 MD5, 32 位小写十六进制
    /// </summary>
    public static string getMd5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
