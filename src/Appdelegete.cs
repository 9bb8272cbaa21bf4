/*
 * Starts the app. In Awake it records the static instance, sets a target frame rate and sets up
 * the managers in a fixed order. In Start it logs device information and asks SceneMgr to build
 * the first screen. The UI and audio managers are added as components on this GameObject, while
 * the SDK and data managers are singletons set up through their own calls. AddComponent runs
 * AudioMgr's Awake at once, and that Awake loads the media table on demand, so the audio manager
 * does not depend on initDatasManager having run before it.
 */
using System;
using AppAudio;
using DataDefine;
using AppSDK;

public class Appdelegete : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Set in Awake; getInstance returns null before then.
	/// </summary>
	public static Appdelegete instance = null;

    private DatasManager _dataMgr;
    [System.NonSerialized]
    public UIManager _uiMgr;
    [System.NonSerialized]
    public AudioMgr _audioMgr;

    [System.NonSerialized]
    public UnityEngine.GameObject _uiRoot;

    [System.NonSerialized]
    public UnityEngine.GameObject _global;

    public Appdelegete()
    {
        
    }

    public static Appdelegete getInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
        Debuger.Log("App启动");
        UnityEngine.Application.targetFrameRate = 80;

        initGameManager();
    }

    private void Start()
    {
        logSystemInfo();
        createScene();
    }

    /// <summary>
    /// Data tables are built after UI, SDK and audio setup, and initGlobal runs last, once every
    /// manager exists.
    /// </summary>
    private void initGameManager()
    {
        initUIManager();
        initSDKManager();
        initAudioManager();
        initDatasManager();
        initGlobal();
    }

    private void initSceneManager()
    {
        Debuger.Log("--------------------------------------------------------------------");
        Debuger.Log("初始化场景管理器");
        Debuger.Log("初始化场景管理器完毕");
    }

    private void initUIManager()
    {
        Debuger.Log("--------------------------------------------------------------------");
        Debuger.Log("初始化UI管理器");
        _uiMgr = gameObject.AddComponent<UIManager>();
        Debuger.Log("初始化UI管理器完毕");
    }

    private void initSDKManager()
    {
        Debuger.Log("--------------------------------------------------------------------");
        Debuger.Log("初始化SDK管理器");
        SDKManager.getInstance().init();
        Debuger.Log("初始化SDK管理器完毕");
    }

    private void initAudioManager()
    {
        Debuger.Log("--------------------------------------------------------------------");
        Debuger.Log("初始化音效管理器");
        _audioMgr = gameObject.AddComponent<AudioMgr>();
        Debuger.Log("初始化音效管理器完毕");
    }

    private void initDatasManager()
    {
        Debuger.Log("--------------------------------------------------------------------");
        Debuger.Log("初始化数据管理器");
        DatasManager.getDataInstance().CreatAllGameDataTable();
        Debuger.Log("初始化数据管理器完毕");
    }

    private void initGlobal()
    {
        if (null == _global)
        {
            // GameObject.Find only sees active objects and returns null when none carries the
            // name, so a field stays null if its object is missing or inactive.
            _global = UnityEngine.GameObject.Find("_Global");
        }
        if (null == _uiRoot)
        {
            _uiRoot = UnityEngine.GameObject.Find("_UIRoot");
        }
    }

    private void logSystemInfo()
    {
        Debuger.Log("--------------------------------------------------------------------");
        // Builds one multi-line log entry with CPU type and core count, RAM, GPU name, screen
        // size, refresh rate and VRAM.
        string systemInfoLabel = "\n CPU型号：" + UnityEngine.SystemInfo.processorType + "( " + UnityEngine.SystemInfo.processorCount + " cores核心数, " + UnityEngine.SystemInfo.systemMemorySize + "MB RAM内存)" + "\n 显卡型号：" + UnityEngine.SystemInfo.graphicsDeviceName + "," + UnityEngine.Screen.width + "*" + UnityEngine.Screen.height + " @" + UnityEngine.Screen.currentResolution.refreshRate + " (" + UnityEngine.SystemInfo.graphicsMemorySize + "MB VRAM显存)";
        Debuger.Log("systemInfoLabel: " + systemInfoLabel);
        Debuger.Log("--------------------------------------------------------------------");
    }

    /// <summary>
    /// Runs from Start, after every manager has been set up in Awake.
    /// </summary>
    private void createScene()
    {
		// 创建场景
		SceneMgr.getInstance().createScreen( true );
    }
}
