/*
 * Holds a trade record, a list of entries with a timestamp, type and text plus a total string; the
 * finalizer empties and drops the list.
 */
using UnityEngine;

using System.Collections.Generic;

public class RecordCellData
{
    public long TimeStamp;
    public int Type;
    public string Content = string.Empty;
}

public class MyTradeRecord
{
   
    public List<RecordCellData> RecordList;
    public string Total = string.Empty;

    public MyTradeRecord()
    {
        RecordList = new List<RecordCellData>();
    }

    ~MyTradeRecord()
    {
        if(null == RecordList)
        {
            return;
        }
        int _start = RecordList.Count;
        // Walks from the last index down so that each RemoveAt only shifts entries already
        // visited.
        while ((--_start) >= 0)
        {
            RecordCellData _temp = RecordList[_start];
            RecordList.RemoveAt(_start);
            _temp = null;
        }
        RecordList.Clear();
        RecordList.TrimExcess();
        RecordList = null;
    }
}
