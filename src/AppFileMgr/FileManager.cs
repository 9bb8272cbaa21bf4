/*
 * Lazily created singleton that writes, reads and wipes string values in Unity PlayerPrefs,
 * logging each key and value.
 */
using UnityEngine;


namespace AppFileMgr
{
    public class FileManager
    {
        public static FileManager _instance;

        public FileManager()
        {
        }

        public static FileManager getInstance()
        {
            if (_instance == null)
            {
                _instance = new FileManager();
                return _instance;
            }
            return _instance;
        }
       

        ~FileManager()
        {
        }
        #region 保存存档

        /// <summary>
        /// Always returns true; PlayerPrefs.SetString replaces any earlier value under the same
        /// key.
        /// </summary>
        public bool writeSaveData(string saveType, string data)
        {
            Debuger.Log("存档:: 写入数据  key [" + saveType + "]  value [" + data + "]");
            PlayerPrefs.SetString(saveType, data);
            return true;
        }
        public string readUserInfo(string saveType)
        {
            // PlayerPrefs.GetString gives an empty string for a key that was never written.
            string retString = PlayerPrefs.GetString(saveType);
            Debuger.Log("读档:: 读取数据  key [" + saveType + "]  value [" + retString + "]");
            return retString;

        }

        public bool clearAllSaveData()
        {
            Debuger.Log("清除所有存档");
            // DeleteAll removes every PlayerPrefs key, including keys written outside this class.
            PlayerPrefs.DeleteAll();
            return true;
        }
        #endregion
    }
}
