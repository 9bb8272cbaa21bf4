/*
 * Validates an 18-character ID number by its format, a real birth date and its MOD 11-2 check
 * character, and checks that a name is made of CJK characters. It also picks num cell centres in
 * random order from a grid laid over an area.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 全局工具: 身份证、姓名校验，新币位置
/// </summary>
public class AppGlobal
{
    // ISO 7064 MOD 11-2 的权重与校验码
    private static readonly int[] idCardWeights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
    private static readonly char[] idCardCheckCodes = { '1', '0', 'X', '9', '8', '7', '6', '5', '4', '3', '2' };

    /// <summary>
    /// 18位身份证: 17位数字加数字或X，第7到14位是真实的出生日期，最后一位等于前17位的校验码
    /// </summary>
    public static bool CheckIDCard18(string idCard)
    {
        if (idCard == null || !Regex.IsMatch(idCard, "^[0-9]{17}[0-9X]$"))
        {
            return false;
        }

        DateTime birthday;
        // Characters 7 to 14 must form a real date under the invariant culture, so 20230230 fails.
        if (!DateTime.TryParseExact(idCard.Substring(6, 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out birthday))
        {
            return false;
        }

        int sum = 0;
        for (int i = 0; i < 17; i++)
        {
            sum += (idCard[i] - '0') * idCardWeights[i];
        }
        // The weighted sum modulo 11 picks the check character: a sum of 145 gives 2, so the last
        // character must be X.
        return idCard[17] == idCardCheckCodes[sum % 11];
    }

    /// <summary>
    /// 合法姓名: 只有汉字，或用间隔号·连接的几段汉字
    /// </summary>
    public static bool isLegalName(string name)
    {
        // A leading or trailing · fails, and so do two · in a row.
        return name != null && Regex.IsMatch(name, "^[\u4e00-\u9fa5]+(·[\u4e00-\u9fa5]+)*$");
    }

    /// <summary>
    /// 在区域内取num个中心点(从区域左下角算起)。区域按2倍halfSize均分成格子，格子随机排序后依次取用，
    /// 区域放得下num个时互不重叠
    /// </summary>
    public static void getRandomPositionInSize(Vector2 halfSize, Vector2 area, ref List<Vector2> positions, int num)
    {
        // Counts round down and never fall below one: halfSize (50, 50) in area (250, 120) gives 2
        // columns and 1 row, centred at (50, 50) and (150, 50).
        int cols = Math.Max(1, (int)(area.x / (halfSize.x * 2)));
        int rows = Math.Max(1, (int)(area.y / (halfSize.y * 2)));

        List<Vector2> cells = new List<Vector2>();
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < cols; col++)
            {
                cells.Add(new Vector2(halfSize.x * (col * 2 + 1), halfSize.y * (row * 2 + 1)));
            }
        }

        System.Random random = new System.Random();
        for (int i = cells.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            Vector2 temp = cells[i];
            cells[i] = cells[j];
            cells[j] = temp;
        }

        positions.Clear();
        for (int i = 0; i < num; i++)
        {
            // Once num passes the cell count, the shuffled cells repeat in the same order; num 0
            // leaves positions empty.
            positions.Add(cells[i % cells.Count]);
        }
    }
}
