using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Nothing is logged unless EnableLog is true. With EnableConsoleShow off, messages go to the
/// cache, which exists only after openLoggerIO runs with EnableIO and EnableLog both true.
/// </summary>
public class Debuger
{
    /// <summary>
    /// 是否可以写入IO日志。
    /// <para>true : 可以写入IO日志。</para>
    /// <para>false : 不可以写IO日志。</para>
    /// </summary>
    public static bool EnableIO = false;
    /// <summary>
    /// 是否可以输出日志打印到控制台
    /// <para>true : 可以输出日志打印到控制台。直接使用Debug方式打印日志</para>
    /// <para>false : 不可以输出日志打印到控制台。日志则保存为缓存，方便IO输出</para>
    /// </summary>
    public static bool EnableConsoleShow = false;
    /// <summary>
    ///  表示开启Log输出
    /// </summary>
    public static bool EnableLog = false;

    static string fullPath;
    static List<string> logCache;
    static Application.LogCallback gc;

    /// <summary>
    /// 写日志
    /// </summary>
    /// <param name="message"></param>
    public static void Log(object message)
    {
        Debuger.Log(message, null);
    }

    /// <summary>
    /// 写日志
    /// </summary>
    /// <param name="message"></param>
    public static void Log(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            if (EnableConsoleShow)
            {
                Debug.Log(message, context);
            }
            else {
                addCache(message == null ? null : message.ToString());
            }
        }
    }

    /// <summary>
    /// 写错误日志
    /// </summary>
    /// <param name="message"></param>
    public static void LogError(object message)
    {
        Debuger.LogError(message, null);
    }

    /// <summary>
    /// 写错误日志
    /// </summary>
    /// <param name="message"></param>
    /// <param name="context"></param>
    public static void LogError(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            if (EnableConsoleShow)
            {
                Debug.LogError(message, context);
            }
            else {
                addCache("LOGERROR " + message);
            }
        }
    }

    /// <summary>
    /// 写警告日志
    /// </summary>
    /// <param name="message"></param>
    public static void LogWarning(object message)
    {
        Debuger.LogWarning(message, null);
    }

    /// <summary>
    /// 写警告日志
    /// </summary>
    /// <param name="message"></param>
    /// <param name="context"></param>
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            if (EnableConsoleShow)
            {
                Debug.LogWarning(message, context);
            }
            else {
                // Warnings and errors get a tag in the cache; plain messages are stored as they are.
                addCache("LOGWARNING " + message);
            }
        }
    }

    /// <summary>
    /// 开启Log IO.需要EnableLog & EnableIO 同时为true
    /// </summary>
    public static void openLoggerIO()
    {
        if (!EnableIO || !EnableLog) return;
        clearCache();
        logCache = new List<string>();
        fullPath = Path.Combine(Application.persistentDataPath, "log.txt");
    }

    /// <summary>
    /// 关闭Log IO
    /// </summary>
    public static void closeLoggerIO()
    {
        //移除监听输出信息.
        Application.logMessageReceived -= logCallBack;
        clearCache();
    }

    private static void logCallBack(string logString, string stackTrace, LogType type)
    {
        if (logCache == null) return;
    }

    /// <summary>
    /// 将缓存写入IO日志。
    /// </summary>
    public static void writeCache()
    {
        if (!EnableIO || !EnableLog) return;
        // Both flags are turned off before writing. After one write, all logging stops until they
        // are set again and openLoggerIO runs.
        EnableIO = EnableLog = false;
        if (logCache == null) return;
        if (logCache.Count <= 0) return;
        lock (logCache)
        {
            using (StreamWriter sw = System.IO.File.AppendText(fullPath))
            {
                string content = string.Empty;
                for (int i = 0; i < logCache.Count; i++)
                {
                    // Lines are joined with "\n", and WriteLine adds one more line break after the
                    // last.
                    content += logCache[i] + "\n";
                }
                sw.WriteLine(content);
                // clearCache also sets logCache to null, so later addCache calls are dropped.
                clearCache();
            }
        }
    }

    /// <summary>
    /// 添加缓存内容.
    /// </summary>
    /// <param name="logContent"></param>
    public static void addCache(string logContent)
    {
        if (logCache == null) return;
        logCache.Add(logContent);
    }

    /// <summary>
    /// 清除缓存
    /// </summary>
    public static void clearCache()
    {
        if (logCache != null)
        {
            // Entries are nulled and removed from the end, then the list is trimmed and released.
            int i = logCache.Count;
            while (--i >= 0)
            {
                logCache[i] = null;

                logCache.RemoveAt(i);
            }
            logCache.Clear();
            logCache.TrimExcess();
            logCache = null;
        }
    }
}
