/*
 * Holds the global scene-switch state in a lazily created singleton, plus static fields that
 * LoadingScreen reads. A screen change stores nextScreenType and nextState, then createScreen
 * compares them with the current values. When the screen type differs, it fills the static scene
 * names for the target type, switches to the loading scene and attaches a LoadingScreen to the
 * global object; that component completes the load and copies nextScreenType into curScreenType. A
 * state change within a screen only moves curState and keeps the previous value in oldState. The
 * first getInstance call also runs init, which reads the screen size and takes references from
 * Appdelegete.
 */
using UnityEngine;
using System;

/// <summary>
/// 场景管理器(正常流程)
/// 
/// common->特殊场景为0，常规场景为100
/// 
/// loading场景状态：
/// common->开界面状态：0
/// common->即使切换场景：4
/// common->加载完成：3
/// 
/// </summary>
public class SceneMgr
{
    //-配置数据
    //--加载场景资源
    public static bool isOpenAssetBunlde = false;                       //是否加载AssetBunlde资源---------和unity原生一样不能同时加载多场景
    public static string curAssetBundleSceneName = string.Empty;        //加载assetbundle的场景名字
    public static string curAssetBundleConfigName = string.Empty;       //加载assetundle的prefab加载配置名称

    /// <summary>
    /// LoadingScreen loads this scene path asynchronously and logs it.
    /// </summary>
    public static string curSceneName = string.Empty;       //加载unity原生场景名称
    //--场景添加针对组件脚本
    public static string curAddScriptName = string.Empty;       //添加场景组件名称

    /// <summary>
    /// Public so LoadingScreen can read the callback through it directly; it stays null until the
    /// first getInstance call.
    /// </summary>
    public static SceneMgr _instance = null;
    public object curSubScreen;         //当前场景对象

    public Camera _mainCamera;              //主摄像机
    public GameObject _GlobalObj = null;    //游戏程序挂载rootobj
    public GameObject _UIRoot = null;       //UIRoot
    public UIManager _UIMgr;                //UI管理

    /// <summary>
    /// While this is set, LoadingScreen leaves activation of a finished load to this callback
    /// instead of activating the scene itself.
    /// </summary>
    public System.Action _loadSceneCallBack;//切换场景之后，执行回调

    /// <summary>
    /// -1 after init means no screen has been created yet; changeSubScreenWithoutTrans uses it to
    /// mark the first screen.
    /// </summary>
    public int curState;        //当前游戏状态
    public int oldState;

    public int curScreenType;   //当前场景索引
    public int nextScreenType;  //下一个场景索引
    public int nextState;       //下一个子状态（ps：场景内切换常用类型）

    public static float SCREEN_WIDTH;   //当前屏幕宽度

    public static float SCREEN_HEIGHT;  //当前屏幕高度

    #region 添加app_delegete类使用
    public LoadingScreen _loadingScene = null;      //加载场景

    public MonoBehaviour _curSceneScript = null;    //当前场景组件脚本

    #endregion

    /// <summary>
    /// 初始化判断
    /// </summary>
    public static bool isInitGameRes = false;

    public SceneMgr()
    {
    }

    ~SceneMgr()
    {
        Debuger.Log("删除场景管理器");
    }

    /// <summary>
    /// 获取场景管理实例
    /// </summary>
    /// <returns></returns>
    public static SceneMgr getInstance()
    {
        if (_instance == null)
        {
            _instance = new SceneMgr();
            // init runs right after construction, so its Appdelegete lookups happen during the
            // first getInstance call.
            _instance.init();

            return _instance;
        }
        return _instance;
    }

    /// <summary>
    /// 初始化场景管理器
    /// </summary>
    public void init()
    {
        curState = -1;
        oldState = -1;
        curScreenType = 0;
        nextState = 0;
        isInitGameRes = false;

        //初始化屏幕宽高
        SCREEN_WIDTH = UnityEngine.Screen.width;
        SCREEN_HEIGHT = UnityEngine.Screen.height;
        Debuger.Log("屏幕宽高:  [" + SCREEN_WIDTH + " X " + SCREEN_HEIGHT + "]");

        //初始化游戏主摄像机
        if (null == _mainCamera)
        {
            // If several cameras match either name, the last match in Camera.allCameras wins;
            // disabled cameras are not in that list.
            for (int i = 0; i < Camera.allCameras.Length; i++)
            {
                if (Camera.allCameras[i].name.Equals("Main Camera") || Camera.allCameras[i].name.Equals("Main Camera(Clone)"))
                {
                    _mainCamera = Camera.allCameras[i];
                }
            }
        }

        //游戏全局根物体
        if (null == _GlobalObj)
        {
            _GlobalObj = Appdelegete.getInstance()._global;
        }

        //全局UIRoot
        if (null == _UIRoot)
        {
            _UIRoot = Appdelegete.getInstance()._uiRoot;
        }
        if (null == _UIMgr)
        {
            _UIMgr = Appdelegete.getInstance()._uiMgr;
        }

        // Until a caller sets another type, the next screen change targets type 2, which differs
        // from curScreenType 0, so a load would start.
        nextScreenType = 2;
    }

    /// <summary>
    /// 创建场景内容
    /// </summary>
    /// <returns></returns>
    public void createScreen(bool isFirst)
    {
        //加载场景
        if (nextState != curState)
        {
            // A pending sub-state is applied first, but a screen change then overwrites curState
            // with 0, so nextState only takes effect when the screen type stays the same.
            oldState = curState;
            curState = nextState;
        }

        //界面创建
        if (nextScreenType != curScreenType)
        {
            curState = 0;   //设置新场景初始化状态

            if (isFirst)
            {
                // The first screen (curState was -1) loads with the UI flag false; every later
                // screen change passes true.
                loadingScreen(false);
            }
            else
            {
                //开启加载状态
                loadingScreen(true);
            }
        }
    }

    /// <summary>
    /// loading场景状态
    /// 1.加载UI界面
    /// 2.加载AssetBundle资源
    /// </summary>
    public void loadingScreen(bool isOpenUI =true)
    {
        //加载场景配置资源-静态类赋值
        loadLevelConfig();

        //加载loading场景
        runLoadingSence();

        // The static names were filled before this, so they are ready when LoadingScreen.Start
        // reads them.
        _loadingScene = _GlobalObj.AddComponent<LoadingScreen>();
        _loadingScene.isOpenUI = isOpenUI;
    }

    /// <summary>
    /// loading->加载配置资源
    /// </summary>
    public void loadLevelConfig()
    {
        // Types other than 2, 3 and 4 change nothing, and type 3 sets no curSceneName, so both
        // keep the names from the previous load.
        switch (nextScreenType)
        {
            case 2://封面
                curSceneName = "AssetBundleExport/Scenes/SceneMain";
                curAssetBundleSceneName = "Scenes/ScreenCover";
                curAssetBundleConfigName = string.Empty;
                curAddScriptName = "AppMain";
                break;
            case 3://大厅
                curAssetBundleSceneName = "Scenes/ScreenSelect";
                curAssetBundleConfigName = "Configdatas/ScreenSelectConfigData";
                curAddScriptName = "ScreenSelect";
                break;
            case 4://玩法
                curSceneName = "AssetBundleExport/Scenes/SceneMain";
                curAssetBundleSceneName = "UnityScenes/level001";
                curAssetBundleConfigName = "Configdatas/Level001ConfigData";
                curAddScriptName = "AppMain";
                break;
        }
    }

    /// <summary>
    /// 切换不同状态
    /// </summary>
    public void changeState(int _nextState)
    {
        // Setting the same state again leaves oldState unchanged.
        if (_nextState != curState)
        {
            oldState = curState;
            curState = _nextState;
        }
    }

    /// <summary>
    /// 在当前场景中切换不同窗体界面
    /// </summary>
    public void changeSubScreenWithoutTrans(int _newSubScreenType)
    {
        changeSubScreenWithoutTrans(_newSubScreenType, 0);
    }

    /// <summary>
    /// 在当前场景中切换不同窗体界面 - 有转场
    /// </summary>
    public void changeSubScreenWithoutTrans(int _newSubScreenType, int _nextState)
    {
        nextScreenType = _newSubScreenType;
        nextState = _nextState;
        // curState is -1 only before the first screen exists, so only that first change is treated
        // as the first.
        createScreen(curState == -1 ? true : false);
    }

    /// <summary>
    /// 在当前场景中切换不同窗体界面 - 有特效
    /// </summary>
    public void changeSubScreen(int _newSubScreenType)
    {
        changeSubScreen(_newSubScreenType, 0);
    }

    /// <summary>
    /// 在当前场景中切换不同窗体界面 - 有特效 - 状态
    /// </summary>
    public void changeSubScreen(int _newSubScreenType, int _nextState)
    {
        // Takes the same path as changeSubScreenWithoutTrans; no effect is added here.
        changeSubScreenWithoutTrans(_newSubScreenType, _nextState);
    }

    /// <summary>
    /// 在当前窗体中切换不同窗体状态(无特效)
    /// 注意：不是切换场景窗体，是切换窗口状态
    /// 例如select场景中，选择进入排位赛，就变成了gameRank状态
    /// </summary>
    public void changeSubScreenStateWithoutTrans(int _newSubScreenState)
    {
        nextState = _newSubScreenState;
        // Only curState and oldState change; no scene is loaded, even when the state differs.
        changeState(nextState);
    }

    /// <summary>
    /// 在当前窗体中切换不同窗体状态(有特效)
    /// 注意：不是切换场景，是切换窗口状态
    /// 例如select场景中，选择进入排位赛，就变成了gameRank状态
    /// </summary>
    public void changeSubScreenState(int _newSubScreenState)
    {
        //使用屏蔽转场，且使用异步加载
        changeSubScreenStateWithoutTrans(_newSubScreenState);
    }

    /// <summary>
    /// 加载loading场景
    /// </summary>
    private void runLoadingSence()
    {
        //切换到loading场景
        UnityEngine.SceneManagement.SceneManager.LoadScene("AssetBundleExport/Scenes/SceneLoading");
    }

    /// <summary>
    /// 将当前界面的操作对象装入
    /// </summary>
    /// <param name="_curScreen"></param>
    public void setCurScreen(object _curScreen)
    {
        curSubScreen = _curScreen;
    }

    /// <summary>
    /// 注册切换场景之后回调函数
    /// </summary>
    /// <param name="_callBack"></param>
    public void registerLoadSceneCallBack(Action _callBack)
    {
        // Only one callback is kept, so a later registration replaces an earlier one.
        _instance._loadSceneCallBack = _callBack;
    }

    /// <summary>
    /// 派发切换场景之后回调函数
    /// </summary>
    public void dispatchLoadSceneCallBack()
    {
        if (null != _instance._loadSceneCallBack)
        {
            // The callback is dropped without being invoked; LoadingScreen calls this during
            // teardown.
            _instance._loadSceneCallBack = null;
        }
    }
}
