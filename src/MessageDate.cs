using System;
using System.Text;

/// <summary>
/// One socket message: command pair, body buffer and read cursor. Integers are little-endian.
/// Writes append at MessageSize; reads past the end of the body give 0 or an empty string.
/// </summary>
public class MessageDate
{
    public UInt16 MessageCmd;
    public UInt16 MessageSCmd;
    public UInt16 MessageSize;
    public byte[] MessageValue;

    private int readPos = 0;

    public MessageDate()
    {
        MessageValue = new byte[4096];
    }

    /// <summary>
    /// A received message. The buffer keeps at least 4 bytes so fixed-offset reads stay inside it.
    /// </summary>
    public MessageDate(UInt16 cmd, UInt16 scmd, byte[] body)
    {
        MessageCmd = cmd;
        MessageSCmd = scmd;
        MessageSize = (UInt16)body.Length;
        MessageValue = new byte[Math.Max(body.Length, 4)];
        Array.Copy(body, MessageValue, body.Length);
    }

    #region Write
    public void WriteDate(byte value)
    {
        MessageValue[MessageSize] = value;
        MessageSize += 1;
    }

    public void WriteDate(int value)
    {
        for (int i = 0; i < 4; i++)
        {
            MessageValue[MessageSize + i] = (byte)(value >> (8 * i));
        }
        MessageSize += 4;
    }

    public void WriteDate(long value)
    {
        for (int i = 0; i < 8; i++)
        {
            MessageValue[MessageSize + i] = (byte)(value >> (8 * i));
        }
        MessageSize += 8;
    }

    public void WriteDate(byte[] value)
    {
        Array.Copy(value, 0, MessageValue, MessageSize, value.Length);
        MessageSize += (UInt16)value.Length;
    }

    /// <summary>
    /// Writes exactly len bytes: the UTF-8 text, cut or padded with zeros.
    /// </summary>
    public void WriteDate(string value, int len)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value == null ? string.Empty : value);
        int n = Math.Min(bytes.Length, len);
        Array.Copy(bytes, 0, MessageValue, MessageSize, n);
        Array.Clear(MessageValue, MessageSize + n, len - n);
        MessageSize += (UInt16)len;
    }
    #endregion

    #region Read
    bool CanRead(int len)
    {
        if (len < 0 || readPos + len > MessageSize)
        {
            readPos = MessageSize;
            return false;
        }
        return true;
    }

    long ReadLE(int len)
    {
        if (!CanRead(len))
        {
            return 0;
        }
        long value = 0;
        for (int i = 0; i < len; i++)
        {
            value |= (long)MessageValue[readPos + i] << (8 * i);
        }
        readPos += len;
        return value;
    }

    public byte ReadByte()
    {
        return (byte)ReadLE(1);
    }

    public short ReadInt16()
    {
        return (short)ReadLE(2);
    }

    public int ReadInt32()
    {
        return (int)ReadLE(4);
    }

    public long ReadInt64()
    {
        return ReadLE(8);
    }

    /// <summary>
    /// Reads exactly len bytes as UTF-8; the text ends at the first zero byte.
    /// </summary>
    public string ReadUTf8String(int len)
    {
        if (len <= 0 || !CanRead(len))
        {
            return string.Empty;
        }
        int end = Array.IndexOf(MessageValue, (byte)0, readPos, len);
        int n = end < 0 ? len : end - readPos;
        string s = Encoding.UTF8.GetString(MessageValue, readPos, n);
        readPos += len;
        return s;
    }

    /// <summary>
    /// Reads the rest of the body, up to the first zero byte.
    /// </summary>
    public string ReadString(Encoding encoding)
    {
        if (readPos >= MessageSize)
        {
            return string.Empty;
        }
        int end = Array.IndexOf(MessageValue, (byte)0, readPos, MessageSize - readPos);
        int n = end < 0 ? MessageSize - readPos : end - readPos;
        string s = encoding.GetString(MessageValue, readPos, n);
        readPos = end < 0 ? MessageSize : end + 1;
        return s;
    }
    #endregion

    /// <summary>
    /// Password digest sent at login: lower-case hex MD5 of the UTF-8 text, 32 characters.
    /// </summary>
    public static string JalrevexPwdMd5(string pwd)
    {
        return GameMath.getMd5Hash(pwd);
    }
}
