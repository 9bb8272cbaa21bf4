/*
 * One ranking row: position, nickname and three coin amounts held as strings.
 */
using UnityEngine;


public class RankCellData
{
    public int RankIndex;
    public string NickName = string.Empty;
    public string CountCoin1 = string.Empty;
    public string CountCoin2 = string.Empty;
    public string CountCoin3 = string.Empty;
}
