/*
 * Bridges Unity script and native platform code. The static unity_call_os_* methods that have
 * bodies reach the running Android activity through UnityPlayer.currentActivity and call a named
 * Java method on it with one string argument. The DllImport("__Internal") declarations describe
 * iOS entry points linked into the app binary, though none of the methods here calls them. The
 * public instance methods named devicesCallBackUnity* each take one string, parse it to the type
 * their parameter name suggests and log the result; they are instance methods of a MonoBehaviour,
 * so they need this component on a live game object, which SDKManager.init provides.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// 设备信息插件
/// </summary>
public class DeviceInfoPluginManager : MonoBehaviour
{
    /// <summary>
    /// ios语言支持
    /// </summary>
    ///u3d调用iosSDK
    [DllImport("__Internal")]
    private static extern void unity_call_ios_initumeng(string _str);

    [DllImport("__Internal")]
    private static extern void unity_call_ios_setstatusbar(bool isWhite);

    [DllImport("__Internal")]
    private static extern void unity_call_ios_setclipborad(string _str);

    //ios->unity设备信息
    [DllImport("__Internal")]
    private static extern void unity_call_ios_setclipborad();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_is_ioscrack();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_device_info();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_device_vibrate();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_device_battery();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_deviceinfoplist();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_total_diskspace();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_free_diskspace();

    [DllImport("__Internal")]
    private static extern void unity_call_ios_open_url(string str_url);

    //u3d调用android

    public static void unity_call_os_initumeng(string appkey)
    {
        //android
        AndroidJavaClass tempAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // currentActivity is the static field UnityPlayer exposes for the running activity; the
        // string passed to Call must match a method on that activity's Java class.
        AndroidJavaObject currentActivityObject = tempAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivityObject.Call("u3d_call_android_initumeng", appkey);
    }

    public static void unity_call_os_setstatusbar(bool isWhite)
    {
        // The Java side receives the word "white" or "black", not a boolean.
        string str_white_or_black = isWhite == true ? "white" : "black";

        //android
        AndroidJavaClass tempAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivityObject = tempAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivityObject.Call("u3d_call_android_setstatusbar", str_white_or_black);
    }

    //app功能
    public static void unity_call_os_setclipborad(string str)
    {
        //android
        AndroidJavaClass tempAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivityObject = tempAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivityObject.Call("u3d_call_android_setclipboard", str);
    }

    //设备判断信息
    public static void unity_call_os_is_crack()
    {
    }

    public static void unity_call_os_device_info()
    {
    }

    public static void unity_call_os_device_vibrate()
    {
    }

    public static void unity_call_os_device_battery()
    {
    }

    public static void unity_call_os_deviceinfoplist()
    {
    }

    public static void unity_call_os_total_diskspace()
    {
    }

    public static void unity_call_os_free_diskspace()
    {
    }

    public static void unity_call_os_open_url(string str_url)
    {
        //android
        AndroidJavaClass tempAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivityObject = tempAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivityObject.Call("u3d_call_android_openurl", str_url);
    }

    //ios->unity设备信息
    public void devicesCallBackUnityCrack(string _str_bool)
    {
        // bool.Parse accepts "true" or "false" in any letter case, with surrounding whitespace;
        // any other text throws FormatException, and null throws ArgumentNullException.
        bool isCrack = bool.Parse(_str_bool);
        Debuger.Log("devicesCallBackUnityCrack: " + isCrack);
    }
    public void devicesCallBackUnityDeviceInfo(string _str_array)
    {
        // Split never returns null, and an empty message still gives one empty entry, so at least
        // one line is logged; a null message throws before this point.
        string[] strDeviceInfoArray = _str_array.Split(',');
        if (null != strDeviceInfoArray)
        {
            for (int i = 0; i < strDeviceInfoArray.Length; i++)
            {
                Debuger.Log("strDeviceInfoArray[" + i + "]: " + strDeviceInfoArray[i]);
            }
        }
    }
    public void devicesCallBackUnityBattery(string _str_float)
    {
        // float.Parse reads the number with the current culture's decimal separator, so the same
        // text can parse differently on devices with different locales.
        float devicesBattery = float.Parse(_str_float);
        Debuger.Log("devicesBattery: " + devicesBattery);
    }
    public void devicesCallBackUnityDeviceInfoPlist(string _str_str)
    {
        Debuger.Log("str_info_porperty: " + _str_str);
    }
    public void devicesCallBackUnityTotalDiskSpace(string _str_longlong)
    {
        // ulong.Parse throws on a minus sign, on non-digits and on values above ulong.MaxValue.
        ulong total_disksapce = ulong.Parse(_str_longlong);
        Debuger.Log("total_disksapce: " + total_disksapce);
    }
    public void devicesCallBackUnityFreeDiskSpace(string _str_longlong)
    {
        ulong free_disksapce = ulong.Parse(_str_longlong);
        Debuger.Log("free_disksapce: " + free_disksapce);
    }

    ////////////////////////////////////////////////////////////
    //TIPS

    public static ulong calcBytesToMb(long _byte_len)
    {
        // A zero or negative length returns 0 here, so the cast below never turns a negative long
        // into a huge ulong.
        if (_byte_len <= 0)
        {
            return 0;
        }
        else
        {
            // Both divisions truncate: 3,145,727 bytes gives 3071 KB and then 2 MB, not 3.
            return (ulong)(_byte_len / 1024 / 1024);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnGUI()
    {
        
    }
}
