/*
 * Static helpers that turn bytes into uppercase hex text and back, decode UTF-8 byte arrays with
 * or without a leading byte-order mark, cut a string at its first NUL, and hash ASCII text to
 * lowercase hex MD5.
 */
using System;
using System.Security.Cryptography;
using System.Text;

//字符串工具类
public class StringUtils
{
    /// <summary>
    /// The index is a 4-bit nibble from 0 to 15 and the entry is its uppercase hex digit.
    /// </summary>
    public static string[] strTable = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F" };

    /// <summary>
    /// 二进制转换成16进制
    /// </summary>
    public static string Bytes2HexString(byte bytes)
    {
        // For 171 (0xAB), 171 >> 4 = 10 gives "A" and 171 & 0xF = 11 gives "B", so the result is
        // "AB".
        return strTable[bytes >> 4] + strTable[bytes & 0xF];
    }

    public static string Bytes2HexString(byte[] bytes)
    {
        var str_result = new StringBuilder();
        for (int n = 0; n < bytes.Length; n++)
        {
            str_result.Append(strTable[bytes[n] >> 4]);
            str_result.Append(strTable[bytes[n] & 0xF]);
        }
        return str_result.ToString();
    }

    public static string EraseZeroTail(string str)
    {
        if (str == null)
        {
            Debuger.LogError("eraseZeroTail: null found.");
            return string.Empty;
        }

        // If no NUL is found, index ends at Length and the whole string comes back, while "ab\0c"
        // gives "ab".
        int index = 0;
        for (; index < str.Length; index++)
        {
            if (str[index] == '\0')
                break;
        }
        if (index == 0) return string.Empty;
        return str.Substring(0, index);
    }

    public static string GetStringUtf8(byte[] bytes)
    {
        string str;
        //判断是否有BOM
        if (bytes.Length > 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
            str = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
        else
            str = Encoding.UTF8.GetString(bytes);

        // An input of exactly the three BOM bytes fails the length test above and decodes to a
        // lone U+FEFF, which is dropped here to give an empty string.
        if (!String.IsNullOrEmpty(str) && str.Length > 0 && str[0] == 0xFEFF)
            str = str.Substring(1);

        return str;
    }
    public static string GetStringUtf8NoBom(byte[] bytes,int index)
    {
        return Encoding.UTF8.GetString(bytes, index, bytes.Length - index);
    }
    public static string GetStringUtf8NoBom(byte[] bytes, int index,int iLen)
    {
        return Encoding.UTF8.GetString(bytes,index, iLen);
    }

    //字符串转Byte
    public static byte[] HexString2Bytes(string strHex)
    {
        // Two characters make one byte, so an odd last character is ignored and "ABC" yields the
        // single byte 0xAB.
        int iCount = strHex.Length / 2;
        byte[] bRet = new byte[iCount];
        byte[] bTmp = new byte[2];
        for (int i = 0; i < iCount; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                if (strHex[i * 2 + j] >= '0' && strHex[i * 2 + j] <= '9')
                {
                    bTmp[j] = System.Convert.ToByte(strHex[i * 2 + j] - '0');     // '0' 
                }
                else if (strHex[i * 2 + j] >= 'A' && strHex[i * 2 + j] <= 'F')
                {
                    bTmp[j] = System.Convert.ToByte(strHex[i * 2 + j] - 'A' + 10);  // 'A'  
                }
                else if (strHex[i * 2 + j] >= 'a' && strHex[i * 2 + j] <= 'f')
                {
                    bTmp[j] = System.Convert.ToByte(strHex[i * 2 + j] - 'a' + 10);  // 'a'
                }
            }
            // The first digit fills the upper nibble, so 'A' and 'B' give (10 << 4) | 11 = 171.
            bRet[i] = System.Convert.ToByte((bTmp[0] << 4) | bTmp[1]);
        }
        return bRet;
    }
    public static string StrToMD5(string str)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] bytes = Encoding.ASCII.GetBytes(str);
        byte[] hash = md5.ComputeHash(bytes);
        string md5Str = string.Empty;
        // Each of the 16 hash bytes becomes two lowercase hex digits, giving 32 characters.
        for (int i = 0; i < hash.Length; i++)
        {
            md5Str += hash[i].ToString("x2");
        }
        return md5Str.ToLower();
    }
}
