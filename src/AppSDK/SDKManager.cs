/*
 * Gives the game one shared entry point for native device features. getInstance lazily creates the
 * single SDKManager; init attaches a DeviceInfoPluginManager component to the Appdelegete game
 * object; the other methods pass their arguments straight to that plugin's static calls. Those
 * forwarding calls are static, so they work whether or not init has run.
 */
using UnityEngine;

namespace AppSDK
{
    /// <summary>
    /// SDK管理类
    /// </summary>
    public class SDKManager
    {
        /// <summary>
        /// Public and writable, so any code can replace or clear the shared object; getInstance
        /// builds a fresh one whenever this is null.
        /// </summary>
        public static SDKManager _instance;

        //设备信息管理器
        private DeviceInfoPluginManager _deviceinfoPlugin;

        public SDKManager() { }
        ~SDKManager()
        {

        }

        /// <summary>
        /// 获取SDK管理类实例
        /// </summary>
        /// <returns></returns>
        public static SDKManager getInstance()
        {
            //如果实例为空则new
            if (_instance == null)
            {
                _instance = new SDKManager();
                return _instance;
            }
            return _instance;
        }

        public void init()
        {
            //初始化设备管理器
            if (null == _deviceinfoPlugin)
            {
                // The null check stops repeated init calls from adding a second plugin component
                // to the same object.
                _deviceinfoPlugin = Appdelegete.getInstance().gameObject.AddComponent<DeviceInfoPluginManager>();
            }
        }

        public void initUmeng(string appkey)
        {
            DeviceInfoPluginManager.unity_call_os_initumeng(appkey);
        }

        /// <summary>
        /// 设置粘贴板内容
        /// </summary>
        public void SetClipBoard(string content)
        {
            DeviceInfoPluginManager.unity_call_os_setclipborad(content);
        }

        /// <summary>
        /// 设置状态栏颜色
        /// </summary>
        public void SetStatusBar(Color color)
        {
            //如果是黑色，就调用黑色状态栏
            if (color == Color.black)
            {
                // Only colors equal to black or white reach a native call: black passes false,
                // white passes true, and any other color leaves the status bar as it is.
                DeviceInfoPluginManager.unity_call_os_setstatusbar(false);
            }
            //如果是白色，就调用白色状态栏
            else if (color == Color.white)
            {
                DeviceInfoPluginManager.unity_call_os_setstatusbar(true);
            }
        }
        public void OpenUrl(string url)
        {
            DeviceInfoPluginManager.unity_call_os_open_url(url);
        }


    }

}
