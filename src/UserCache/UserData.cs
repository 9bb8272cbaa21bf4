/*
 * Lazily created singleton holding user and app fields as strings and counters, plus a list of
 * NewCoin entries. The constructor always starts with an empty NewCoins list. AddNewCoin recreates
 * the list if it was cleared, while the remove, count and re-sort methods treat a null list as
 * nothing to do. clearNewCoins drops the list entirely, so it stays null until initNewCoins or
 * AddNewCoin runs.
 */
using UnityEngine;

using System.Collections.Generic;

namespace UserCache
{
    public class UserData
    {
        /// <summary>
        /// Created by the first getInstance call; being public, it can also be replaced directly.
        /// </summary>
        public static UserData _instance;
        public int VerifyCode;
        public string Uid = string.Empty;
        public string CellNum = string.Empty;
        public string PhoneTimeZone = string.Empty;
        public string Name = string.Empty;
        public string Identity = string.Empty;
        public string NickName = string.Empty;
        public string Index = string.Empty;
        public string Notice = string.Empty;
        public string InviteCode = string.Empty;
        public string InviteContent = string.Empty;

        public int InviteCount;
        public int InviteTotal;

        public string ShowCoin1 = string.Empty;
        public string ShowCoin2 = string.Empty;
        public string ShowCoin3 = string.Empty;
        public List<NewCoin> NewCoins;

        public string AppConnact = string.Empty;
        public string AppTotalOut = string.Empty;
        public string AppYesterdayOut = string.Empty;

        public string AppTC00 = string.Empty;
        public string AppTC01 = string.Empty;
        public string AppTC02 = string.Empty;
        public string AppTC03 = string.Empty;
        public string AppTC04 = string.Empty;
        public string AppTC05 = string.Empty;
        public string AppTC06 = string.Empty;
        public string AppTC07 = string.Empty;
        public string AppTC08 = string.Empty;
        public string AppTC09 = string.Empty;
        public string AppTC10 = string.Empty;
        public string AppTC11 = string.Empty;
        public string AppTC12 = string.Empty;
        public string AppTC13 = string.Empty;
        public string AppTC14 = string.Empty;
        public string AppTC15 = string.Empty;
        public string AppTC16 = string.Empty;
        public string AppTC17 = string.Empty;
        public string AppTC18 = string.Empty;
        public string AppTC19 = string.Empty;
        public string AppTC20 = string.Empty;
        public string AppTC21 = string.Empty;
        public string AppTC22 = string.Empty;
        public string AppTC23 = string.Empty;
        public string AppTC24 = string.Empty;
        public string AppTC25 = string.Empty;
        public string AppTC26 = string.Empty;
        public string AppTC27 = string.Empty;
        public string AppTC28 = string.Empty;
        public string AppTC29 = string.Empty;
        public string AppTC30 = string.Empty;

        public string AppVersion = string.Empty;
        public string AppDownLoadUrl = string.Empty;
        public string AppReview = string.Empty;
        public string AppUmengKey = string.Empty;
        public UserData()
        {
            initNewCoins();
        }

        public static UserData getInstance()
        {
            if(_instance == null)
            {
                _instance = new UserData();
                return _instance;
            }
            return _instance;
        }

        /// <summary>
        /// Empties and drops NewCoins when the object is finalized.
        /// </summary>
        ~UserData()
        {
            clearNewCoins();
        }
        #region 存储领赠币的交易
        /// <summary>
        /// Any existing list is discarded first, since clearNewCoins nulls it, then a new empty
        /// list is created.
        /// </summary>
        public void initNewCoins()
        {
            if(null != NewCoins)
            {
                clearNewCoins();
            }
            NewCoins = new List<NewCoin>();
        }

        /// <summary>
        /// Null entries are accepted; getNewCoinsRemainCount skips them and ReSortNewCoins removes
        /// them.
        /// </summary>
        public void AddNewCoin(NewCoin _newCoin)
        {
            if(null == NewCoins)
            {
                initNewCoins();
            }
            NewCoins.Add(_newCoin);
        }

        /// <summary>
        /// Removes every entry whose DID matches, not just the first, and skips null slots. With
        /// [A, B, A] and did "A", index 2 and then index 0 are removed, leaving [B].
        /// </summary>
        public void RemoveNewCoin(string did)
        {
            if(null == NewCoins)
            {
                return;
            }
            int _start = NewCoins.Count;
            while ((--_start) >= 0)
            {
                if(NewCoins[_start] != null)
                {
                    NewCoin _temp = NewCoins[_start];
                    if(_temp.DID == did)
                    {
                        NewCoins.RemoveAt(_start);
                        _temp = null;
                    }
                }
            }
        }

        /// <summary>
        /// Only drops null entries and keeps the order of the rest; nothing is sorted.
        /// </summary>
        public void ReSortNewCoins()
        {
            if(null == NewCoins)
            {
                return;
            }
            NewCoins.RemoveAll(iter => iter == null);
        }

        /// <summary>
        /// Counts non-null entries, so [A, null, B] gives 2; a null list logs an error and gives 0.
        /// </summary>
        public int getNewCoinsRemainCount()
        {
            if(null == NewCoins)
            {
                Debuger.LogError("error: getNewCoinsRemainCount NewCoins == null");
                return 0;
            }
            if(NewCoins.Count == 0)
            {
                return 0;
            }
            int remainCount = 0;
            for(int i = 0; i < NewCoins.Count; i++)
            {
                if(NewCoins[i] != null)
                {
                    ++remainCount;
                }
            }
            return remainCount;
        }

        /// <summary>
        /// Removes entries from the end, then drops the list, so it must be recreated by
        /// initNewCoins or by AddNewCoin before new coins are stored.
        /// </summary>
        public void clearNewCoins()
        {
            if (null == NewCoins)
            {
                return;
            }
            int _start = NewCoins.Count;
            while ((--_start) >= 0)
            {
                NewCoin _temp = NewCoins[_start];
                NewCoins.RemoveAt(_start);
                _temp = null;
            }
            NewCoins.Clear();
            NewCoins.TrimExcess();
            NewCoins = null;
        }
        #endregion
    }
}
