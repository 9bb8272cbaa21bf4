/*
 * Coin entry; UserData.RemoveNewCoin finds entries by their DID string.
 */
using UnityEngine;


public class NewCoin
{
    public string Name = string.Empty;
    public int type;
    public string Count = string.Empty;
    public string DID = string.Empty;
}
